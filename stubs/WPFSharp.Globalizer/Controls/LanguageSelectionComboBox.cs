// Stands in for the WPFSharp.Globalizer library: only the members the callers use.
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace WPFSharp.Globalizer.Controls
{
    // Lists the available languages by their native name; picking one selects it and switches the application to it.
    public class LanguageSelectionComboBox : ComboBox
    {
        public LanguageSelectionComboBox()
        {
            DisplayMemberPath = nameof(CultureInfo.NativeName);
            SelectedValuePath = nameof(CultureInfo.Name);
            ItemsSource = AvailableLanguages.Instance.Select(name => new CultureInfo(name)).ToList();
            SelectedValue = AvailableLanguages.Instance.SelectedLanguage;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            string cultureName = SelectedValue as string;
            if (cultureName == null || cultureName == AvailableLanguages.Instance.SelectedLanguage) {
                return;
            }

            AvailableLanguages.Instance.SelectedLanguage = cultureName;
            GlobalizedApplication.Instance?.SwitchLanguage(cultureName);
        }
    }
}
