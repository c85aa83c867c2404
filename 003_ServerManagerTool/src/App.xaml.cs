/*
 * Starts the application: applies the saved language, lets the user pick one on first run, loads
 * the server profiles, refreshes their statuses every five seconds, starts the web control and
 * public admin list services, then shows the main window, whose closing ends the program. On exit
 * it stops the polling and waits for both services to shut down.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ServerManagerTool.Lib;
using ServerManagerTool.Lib.WebControl;
using ServerManagerTool.Windows;
using WPFSharp.Globalizer;

namespace ServerManagerTool
{
    public partial class App : GlobalizedApplication
    {
        private DispatcherTimer _statusTimer;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            SwitchLanguage(Config.Default.CultureName);
            if (!Config.Default.InitialLanguageSelected)
            {
                new InitialLanguageWindow().ShowDialog();
                SwitchLanguage(Config.Default.CultureName);
            }

            ServerManager.Instance.LoadProfiles();
            ServerManager.Instance.RefreshStatuses();
            // This constructor starts the timer at once, and its ticks run on the UI dispatcher,
            // where the server list is kept.
            _statusTimer = new DispatcherTimer(TimeSpan.FromSeconds(5), DispatcherPriority.Background, (sender, args) => ServerManager.Instance.RefreshStatuses(), Dispatcher);

            WebControlService.Instance.Initialize();
            PublicAdminListService.Instance.Initialize();

            MainWindow = new MainWindow();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _statusTimer?.Stop();
            // Task.Run runs the async shutdowns off the UI thread, so blocking on Wait cannot
            // deadlock on continuations that would be posted back to it.
            Task.Run(async () =>
            {
                await WebControlService.Instance.ShutdownAsync();
                await PublicAdminListService.Instance.ShutdownAsync();
            }).Wait();

            base.OnExit(e);
        }
    }
}
