// Stands in for the WPFSharp.Globalizer library: only the members the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WPFSharp.Globalizer
{
    // The culture names that have a folder under <BaseDirectory>/Globalization/.
    public class AvailableLanguages : IEnumerable<string>
    {
        internal static readonly string GlobalizationFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Globalization");

        public static AvailableLanguages Instance { get; } = new AvailableLanguages();

        public string SelectedLanguage { get; set; }

        public IEnumerator<string> GetEnumerator()
        {
            if (!Directory.Exists(GlobalizationFolder)) {
                return Enumerable.Empty<string>().GetEnumerator();
            }

            return Directory.GetDirectories(GlobalizationFolder)
                            .Select(Path.GetFileName)
                            .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                            .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
