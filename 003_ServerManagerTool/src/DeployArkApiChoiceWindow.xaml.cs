/*
 * Modal dialog that asks whether to deploy to the current server or to all servers, showing server
 * counts passed in by the caller. Each button handler sets SelectedChoice and then DialogResult to
 * true, which closes the dialog when it was opened with ShowDialog. If the window is closed any
 * other way, SelectedChoice stays None.
 */
using System.Windows;

namespace ServerManagerTool
{
    public partial class DeployArkApiChoiceWindow : Window
    {
        public DeployArkApiChoice SelectedChoice { get; private set; } = DeployArkApiChoice.None;

        public DeployArkApiChoiceWindow(string currentServerName, int totalServerCount, int deployableServerCount, int skippedServerCount)
        {
            InitializeComponent();
            ServerManagerTool.Common.Utils.WindowUtils.RemoveDefaultResourceDictionary(this, Config.Default.DefaultGlobalizationFile);

            CurrentServerName = currentServerName;
            TotalServerCount = totalServerCount;
            DeployableServerCount = deployableServerCount;
            SkippedServerCount = skippedServerCount;
            // The window binds to itself so the XAML can read the name and three counts; these are
            // get-only and are set above, before binding.
            DataContext = this;
        }

        public string CurrentServerName { get; }
        public int TotalServerCount { get; }
        public int DeployableServerCount { get; }
        public int SkippedServerCount { get; }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Caps the dialog at 85% of the usable screen height, so tall content cannot push it
            // past the taskbar.
            MaxHeight = SystemParameters.WorkArea.Height * 0.85;
        }
        private void CurrentServer_Click(object sender, RoutedEventArgs e)
        {
            SelectedChoice = DeployArkApiChoice.CurrentServer;
            DialogResult = true;
        }

        private void AllServers_Click(object sender, RoutedEventArgs e)
        {
            SelectedChoice = DeployArkApiChoice.AllServers;
            DialogResult = true;
        }
    }
}
