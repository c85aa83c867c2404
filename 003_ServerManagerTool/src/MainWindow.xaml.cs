/*
 * Code-behind of the main window: it binds the window to the shared ServerManager instance and
 * opens the web control, plugin and save wipe tool windows. Each of these windows is owned by this
 * window and shown without blocking it.
 */
using System.Windows;
using ServerManagerTool.Lib;

namespace ServerManagerTool
{
    /// <summary>
    /// The list of servers and the tool windows that work on them.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = ServerManager.Instance;
        }

        /// <summary>
        /// Null when no row is selected or the row is not a Server; the plugin and save wipe
        /// windows receive that value as it is.
        /// </summary>
        private Server SelectedServer => ServersGrid.SelectedItem as Server;

        private void WebControl_Click(object sender, RoutedEventArgs e)
        {
            new WebControlWindow { Owner = this }.Show();
        }

        private void ArkApiPlugins_Click(object sender, RoutedEventArgs e)
        {
            new ArkApiPluginManagerWindow(ServerManager.Instance, SelectedServer) { Owner = this }.Show();
        }

        private void SaveWipe_Click(object sender, RoutedEventArgs e)
        {
            new SaveWipeToolWindow(ServerManager.Instance, SelectedServer) { Owner = this }.Show();
        }
    }
}
