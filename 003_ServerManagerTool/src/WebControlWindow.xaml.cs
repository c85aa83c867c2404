/*
 * Edits the web control settings (enabled flag, port, password) held by the WebControlService
 * singleton. The constructor copies the stored settings into the controls and shows the panel URLs
 * and status. Save, Start and Stop each go through TryReadSettings, which checks the port and lays
 * the three control values over the service's current settings. Each then calls ApplySettingsAsync
 * and refreshes the status text. Save keeps whatever the checkbox says, while Start and Stop force
 * Enabled on or off and update the checkbox to match. Errors from any button are shown in a
 * message box with the localized window title.
 */
using System;
using System.Diagnostics;
using System.Windows;
using ServerManagerTool.Lib.WebControl;
using WPFSharp.Globalizer;

namespace ServerManagerTool
{
    public partial class WebControlWindow : Window
    {
        public WebControlWindow()
        {
            InitializeComponent();
            ServerManagerTool.Common.Utils.WindowUtils.RemoveDefaultResourceDictionary(this, Config.Default.DefaultGlobalizationFile);
            // Loading here fills the controls with the stored values before the window is shown.
            LoadSettings();
        }

        private void LoadSettings()
        {
            WebControlSettings settings = WebControlService.Instance.GetSettings();
            EnableCheckBox.IsChecked = settings.Enabled;
            PortTextBox.Text = settings.Port.ToString();
            // A null stored password shows as an empty box.
            PasswordTextBox.Password = settings.Password ?? string.Empty;
            RefreshStatus();
        }

        /// <summary>
        /// The URL lines are always rewritten from the service. The status has three outcomes:
        /// stopped when the service is not running, otherwise local-only or running depending on
        /// IsLocalOnly.
        /// </summary>
        private void RefreshStatus()
        {
            LocalUrlTextBlock.Text = string.Format(GlobalizedApplication.Instance.GetResourceString("WebControlWindow_LocalUrlFormat"), WebControlService.Instance.GetLocalPanelUrl());
            RemoteUrlTextBlock.Text = string.Format(GlobalizedApplication.Instance.GetResourceString("WebControlWindow_RemoteUrlFormat"), WebControlService.Instance.GetSuggestedRemoteUrl());
            if (!WebControlService.Instance.IsRunning)
            {
                StatusTextBlock.Text = GlobalizedApplication.Instance.GetResourceString("WebControlWindow_StatusStopped");
            }
            else
            {
                StatusTextBlock.Text = WebControlService.Instance.IsLocalOnly
                    ? GlobalizedApplication.Instance.GetResourceString("WebControlWindow_StatusLocalOnly")
                    : GlobalizedApplication.Instance.GetResourceString("WebControlWindow_StatusRunning");
            }
        }

        private bool TryReadSettings(out WebControlSettings settings)
        {
            settings = null;
            int port;
            // Null text is treated as empty and whitespace is trimmed, so " 8080 " is accepted.
            // Input such as "0", "70000" or "abc" shows the warning and returns false with
            // settings left null.
            if (!int.TryParse((PortTextBox.Text ?? string.Empty).Trim(), out port) || port < 1 || port > 65535)
            {
                MessageBox.Show(
                            GlobalizedApplication.Instance.GetResourceString("WebControlWindow_InvalidPortLabel"),
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }

            // Start from the current settings so that schedules and backup settings are kept.
            settings = WebControlService.Instance.GetSettings();
            // IsChecked is a nullable bool, so an indeterminate checkbox counts as disabled.
            settings.Enabled = EnableCheckBox.IsChecked == true;
            settings.Port = port;
            settings.Password = PasswordTextBox.Password ?? string.Empty;
            return true;
        }

        /// <summary>
        /// Shared by Start and Stop, which both pass showMessage false. An invalid port ends the
        /// method silently after the warning that TryReadSettings already showed.
        /// </summary>
        private async System.Threading.Tasks.Task SaveSettingsAsync(bool enabledOverride, bool showMessage)
        {
            WebControlSettings settings;
            if (!TryReadSettings(out settings))
            {
                return;
            }

            // This replaces the checkbox value that TryReadSettings just copied. The checkbox is
            // updated before the await, so it already shows the new state even if
            // ApplySettingsAsync throws.
            settings.Enabled = enabledOverride;
            EnableCheckBox.IsChecked = enabledOverride;

            await WebControlService.Instance.ApplySettingsAsync(settings);
            // Refreshing after the await makes the status reflect what the service did with the
            // new settings.
            RefreshStatus();

            if (showMessage)
            {
                MessageBox.Show(
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_SaveSuccessLabel"),
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Applies the checkbox state unchanged, unlike Start and Stop. Because this is an async
        /// void handler, this catch is where failures from ApplySettingsAsync are caught and shown.
        /// </summary>
        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WebControlSettings settings;
                if (!TryReadSettings(out settings))
                {
                    return;
                }

                await WebControlService.Instance.ApplySettingsAsync(settings);
                RefreshStatus();

                MessageBox.Show(
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_SaveSuccessLabel"),
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Forces Enabled on, saves, and skips the success message.
                await SaveSettingsAsync(true, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private async void Stop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Forces Enabled off and saves through the same path as Start.
                await SaveSettingsAsync(false, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void OpenPanel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the operating system open the URL in the default browser.
                // Without it, the URL would be treated as an executable name and fail to start.
                Process.Start(new ProcessStartInfo(WebControlService.Instance.GetLocalPanelUrl()) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    GlobalizedApplication.Instance.GetResourceString("WebControlWindow_MessageTitle"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
