// Stands in for the WPFSharp.Globalizer library: only the members the callers use.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace WPFSharp.Globalizer
{
    public class GlobalizedApplication : Application
    {
        private readonly List<ResourceDictionary> _languageDictionaries = new List<ResourceDictionary>();
        // A copy of the strings, so worker threads can read them without touching Application.Resources.
        private volatile Dictionary<string, string> _strings = new Dictionary<string, string>();

        public GlobalizedApplication()
        {
            Instance = this;
        }

        public static GlobalizedApplication Instance { get; private set; }

        // Loads every *.xaml dictionary of <BaseDirectory>/Globalization/<cultureName>/ in place of the previous language's.
        public void SwitchLanguage(string cultureName)
        {
            string folder = Path.Combine(AvailableLanguages.GlobalizationFolder, cultureName);
            var loaded = new List<ResourceDictionary>();
            var strings = new Dictionary<string, string>();
            foreach (string file in Directory.GetFiles(folder, "*.xaml")) {
                using (FileStream stream = File.OpenRead(file)) {
                    var dictionary = (ResourceDictionary)XamlReader.Load(stream);
                    foreach (DictionaryEntry entry in dictionary) {
                        if (entry.Key is string key && entry.Value is string value) {
                            strings[key] = value;
                        }
                    }
                    loaded.Add(dictionary);
                }
            }

            foreach (ResourceDictionary dictionary in _languageDictionaries) {
                Resources.MergedDictionaries.Remove(dictionary);
            }
            _languageDictionaries.Clear();
            _languageDictionaries.AddRange(loaded);
            foreach (ResourceDictionary dictionary in loaded) {
                Resources.MergedDictionaries.Add(dictionary);
            }

            _strings = strings;
            AvailableLanguages.Instance.SelectedLanguage = cultureName;
        }

        public string GetResourceString(string key)
        {
            return _strings.TryGetValue(key, out string value) ? value : key;
        }
    }
}
