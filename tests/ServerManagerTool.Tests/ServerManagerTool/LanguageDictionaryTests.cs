/*
 * Collects every resource key the ServerManagerTool sources ask for and checks each is defined by
 * x:Key in each tested culture's language dictionary. Keys come from GetResourceString or Text
 * calls with a literal argument in code-behind files, and from DynamicResource references in XAML.
 * FindRepoRoot walks up from the test binaries to the folder holding 003_ServerManagerTool, so the
 * live source tree is read rather than copied files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ServerManagerTool.Tests
{
    public class LanguageDictionaryTests
    {
        /// <summary>
        /// x:Key attributes live in the XAML language namespace; asking for a plain Key attribute
        /// would find none.
        /// </summary>
        private static readonly XNamespace XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";

        [Theory]
        [InlineData("en-US")]
        [InlineData("zh-CN")]
        public void EveryKeyTheCodeAsksForIsInTheLanguageDictionary(string culture)
        {
            string src = Path.Combine(FindRepoRoot(), "003_ServerManagerTool", "src");
            var used = new HashSet<string>();
            foreach (string file in Directory.GetFiles(src, "*.xaml.cs", SearchOption.AllDirectories)) {
                // Only literal string arguments are seen: Text("Start") yields Start, while a key
                // built at run time is missed.
                foreach (Match match in Regex.Matches(File.ReadAllText(file), @"(?:GetResourceString|Text)\(""([^""]+)""\)")) {
                    used.Add(match.Groups[1].Value);
                }
            }
            foreach (string file in Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories)) {
                // {DynamicResource General_Save} yields General_Save; the key ends at whitespace
                // or the closing brace.
                foreach (Match match in Regex.Matches(File.ReadAllText(file), @"\{DynamicResource\s+([^}\s]+)\}")) {
                    used.Add(match.Groups[1].Value);
                }
            }

            // Each top-level dictionary element gives its x:Key; one without the attribute adds
            // null, which matches no key.
            var defined = XDocument.Load(Path.Combine(src, "Globalization", culture, culture + ".xaml"))
                                   .Root.Elements()
                                   .Select(element => (string)element.Attribute(XamlNs + "Key"))
                                   .ToList();

            // Guards against the patterns matching nothing, which would let the next check pass on
            // an empty set.
            Assert.NotEmpty(used);
            // Sorted so a failure lists the missing keys in a stable order.
            Assert.Empty(used.Except(defined).OrderBy(key => key));
        }

        private static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Reaches null past the file-system root, which the assertion below then reports.
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "003_ServerManagerTool"))) {
                dir = dir.Parent;
            }
            Assert.NotNull(dir);
            return dir.FullName;
        }
    }
}
