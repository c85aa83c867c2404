/*
 * First-run dialog that stores the interface language. On confirm, a blank or unlisted selection
 * falls back to zh-CN if available, else the first available language, else en-US. The choice is
 * saved as the culture name with a flag marking it made, and the window closes with a true dialog
 * result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPFSharp.Globalizer;

namespace ServerManagerTool.Windows {
    /// <summary>
    /// Interaction logic for InitialLanguageWindow.xaml
    /// </summary>
    public partial class InitialLanguageWindow : Window {
        public InitialLanguageWindow() {
            this.InitializeComponent();

            ServerManagerTool.Common.Utils.WindowUtils.RemoveDefaultResourceDictionary(this, Config.Default.DefaultGlobalizationFile);
        }

        private void Confirm_Click(object sender, RoutedEventArgs e) {
            string selectedLang = AvailableLanguages.Instance.SelectedLanguage;
            if (string.IsNullOrWhiteSpace(selectedLang) || !AvailableLanguages.Instance.Contains(selectedLang)) {
                selectedLang = AvailableLanguages.Instance.Contains("zh-CN")
                    ? "zh-CN"
                    : AvailableLanguages.Instance.FirstOrDefault() ?? "en-US";
            }

            Config.Default.CultureName = selectedLang;
            Config.Default.InitialLanguageSelected = true;
            Config.Default.Save();

            this.DialogResult = true;
            this.Close();
        }
    }
}
