using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace ServerManagerTool.Common.Utils
{
    public static class WindowUtils
    {
        // Drops the default-language dictionary a window merges for the designer, so its
        // DynamicResource texts come from the application's current language dictionary.
        public static void RemoveDefaultResourceDictionary(Window window, string defaultDictionaryFile)
        {
            string fileName = Path.GetFileName(defaultDictionaryFile ?? string.Empty);
            if (window == null || string.IsNullOrEmpty(fileName)) {
                return;
            }

            ResourceDictionary dictionary = window.Resources.MergedDictionaries.FirstOrDefault(item =>
                item.Source != null && item.Source.OriginalString.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
            if (dictionary != null) {
                window.Resources.MergedDictionaries.Remove(dictionary);
            }
        }
    }
}
