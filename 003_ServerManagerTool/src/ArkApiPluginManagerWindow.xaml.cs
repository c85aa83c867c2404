/*
 * Shows every server profile, a shared plugin library folder and the plugin folders of the
 * selected server, and copies or deletes plugin folders between them. Each plugin is one
 * subfolder: installing replaces the folder of the same name under a server's plugin path with a
 * copy from the library, and uninstalling deletes it. The three observable collections and the
 * selection properties are the shared state; each Refresh method rebuilds one collection from
 * disk, and changing SelectedServer rebuilds the installed list. Install and uninstall confirm
 * first, then do the file work on a worker thread with the window disabled, then show a per-server
 * summary and rebuild the lists. Only servers whose status is Stopped or Error are changed; all
 * others are reported as skipped.
 */
using ServerManagerTool.Common.Enums;
using ServerManagerTool.Common.Utils;
using ServerManagerTool.Lib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WPFSharp.Globalizer;

namespace ServerManagerTool
{
    public partial class ArkApiPluginManagerWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Falls back to ServerManager.Instance in the constructor, so it is never null after
        /// construction.
        /// </summary>
        private readonly ServerManager _serverManager;
        /// <summary>
        /// Backing field for SelectedServer; it points at an item in Servers, and a rebuild of
        /// Servers replaces every item with a new instance.
        /// </summary>
        private ArkApiPluginServerItem _selectedServer;
        private ArkApiPluginItem _selectedInstalledPlugin;
        private ArkApiPluginItem _selectedLibraryPlugin;
        /// <summary>
        /// Starts empty and is replaced by the localized prompt in the constructor before any
        /// binding reads it.
        /// </summary>
        private string _selectedServerSummary = string.Empty;

        public ObservableCollection<ArkApiPluginServerItem> Servers { get; } = new ObservableCollection<ArkApiPluginServerItem>();
        public ObservableCollection<ArkApiPluginItem> InstalledPlugins { get; } = new ObservableCollection<ArkApiPluginItem>();
        public ObservableCollection<ArkApiPluginItem> LibraryPlugins { get; } = new ObservableCollection<ArkApiPluginItem>();

        public ArkApiPluginManagerWindow(ServerManager serverManager, Server selectedServer)
        {
            _serverManager = serverManager ?? ServerManager.Instance;

            InitializeComponent();
            WindowUtils.RemoveDefaultResourceDictionary(this, Config.Default.DefaultGlobalizationFile);

            // Written straight to the field, because no binding listens yet and no change notice
            // is needed.
            _selectedServerSummary = Text("ArkApiPluginManagerWindow_SelectServerMessage");
            // Must be set before RefreshLibraryPlugins, which reads this path.
            PluginLibraryPath = GetPluginLibraryPath();
            Directory.CreateDirectory(PluginLibraryPath);

            DataContext = this;
            // RefreshServers sets SelectedServer, which already rebuilds the installed list; the
            // later explicit call covers the case where the selection stays null (no servers),
            // because then the setter returns early.
            RefreshServers(selectedServer);
            RefreshLibraryPlugins();
            RefreshInstalledPlugins();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string PluginLibraryPath { get; }

        /// <summary>
        /// The window's current server; the single target of the "current" actions and the source
        /// of the installed-plugin list.
        /// </summary>
        public ArkApiPluginServerItem SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                // Same-instance guard: re-selecting the current item does no disk work, while a
                // rebuilt Servers list always holds new instances, so a rebuild always triggers a
                // refresh here.
                if (ReferenceEquals(_selectedServer, value))
                    return;

                _selectedServer = value;
                OnPropertyChanged(nameof(SelectedServer));
                RefreshInstalledPlugins();
            }
        }

        public ArkApiPluginItem SelectedInstalledPlugin
        {
            get { return _selectedInstalledPlugin; }
            set
            {
                _selectedInstalledPlugin = value;
                OnPropertyChanged(nameof(SelectedInstalledPlugin));
            }
        }

        public ArkApiPluginItem SelectedLibraryPlugin
        {
            get { return _selectedLibraryPlugin; }
            set
            {
                _selectedLibraryPlugin = value;
                OnPropertyChanged(nameof(SelectedLibraryPlugin));
            }
        }

        /// <summary>
        /// Text for the header of the installed list: the localized prompt when no server is
        /// selected, else "name | plugin path".
        /// </summary>
        public string SelectedServerSummary
        {
            get { return _selectedServerSummary; }
            set
            {
                _selectedServerSummary = value;
                OnPropertyChanged(nameof(SelectedServerSummary));
            }
        }

        /// <summary>
        /// Returns the configured data directory plus "ArkApiPluginLibrary", or, when DataDir is
        /// blank, the folder of the running assembly, falling back to the app domain base directory
        /// if GetDirectoryName yields null.
        /// </summary>
        private static string GetPluginLibraryPath()
        {
            string dataDirectory = string.IsNullOrWhiteSpace(Config.Default.DataDir)
                ? (Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? AppDomain.CurrentDomain.BaseDirectory)
                : Config.Default.DataDir;

            return Path.Combine(dataDirectory, "ArkApiPluginLibrary");
        }

        /// <summary>
        /// Null is turned into an empty string because Path.Combine throws on null arguments;
        /// callers that change files check HasValidInstallDirectory first.
        /// </summary>
        private static string GetServerPluginPath(string installDirectory)
        {
            return Path.Combine(installDirectory ?? string.Empty, Config.Default.ServerBinaryRelativePath, "ArkApi", "Plugins");
        }

        private void RefreshServers(Server selectedServer = null)
        {
            // The passed server wins; with no argument the current selection's profile id is kept,
            // so a rebuild does not lose the user's choice.
            string selectedProfileId = selectedServer?.Profile?.ProfileID ?? SelectedServer?.ProfileId;

            Servers.Clear();

            // Entries with no server or no profile are left out, since every field below is read
            // from the profile.
            foreach (Server server in _serverManager.Servers.Where(item => item?.Profile != null))
            {
                string installDirectory = server.Profile.InstallDirectory ?? string.Empty;
                string pluginPath = GetServerPluginPath(installDirectory);
                // Name falls back from ServerName to ProfileName to ProfileID, and if all are
                // blank the localized "unnamed" text is used.
                string serverName = !string.IsNullOrWhiteSpace(server.Profile.ServerName)
                    ? server.Profile.ServerName
                    : (!string.IsNullOrWhiteSpace(server.Profile.ProfileName) ? server.Profile.ProfileName : server.Profile.ProfileID);

                // Status and PluginCount are snapshots taken now; they change only when this list
                // is rebuilt, or, for the count, when the installed list is refreshed.
                Servers.Add(new ArkApiPluginServerItem
                {
                    ProfileId = server.Profile.ProfileID,
                    Name = string.IsNullOrWhiteSpace(serverName) ? Text("ArkApiPluginManagerWindow_UnnamedServerName") : serverName,
                    InstallDirectory = installDirectory,
                    PluginPath = pluginPath,
                    Status = server.Runtime?.Status ?? default(ServerStatus),
                    PluginCount = GetPluginDirectoryCount(pluginPath)
                });
            }

            // Matches the remembered profile id ignoring case; if it is gone (or null), the first
            // server is chosen, or null when the list is empty.
            SelectedServer = Servers.FirstOrDefault(item => string.Equals(item.ProfileId, selectedProfileId, StringComparison.OrdinalIgnoreCase))
                ?? Servers.FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds the installed list for SelectedServer from the folders on disk and syncs that
        /// server's PluginCount with what was found.
        /// </summary>
        private void RefreshInstalledPlugins()
        {
            // Cleared first so that a null server or a missing plugin folder leaves an empty list
            // rather than the previous server's plugins.
            InstalledPlugins.Clear();
            SelectedInstalledPlugin = null;

            if (SelectedServer == null)
            {
                SelectedServerSummary = Text("ArkApiPluginManagerWindow_SelectServerMessage");
                return;
            }

            SelectedServerSummary = SelectedServer.Name + " | " + SelectedServer.PluginPath;

            // A server that has never had plugins has no folder yet; the list stays empty and the
            // count is left as it was.
            if (!Directory.Exists(SelectedServer.PluginPath))
                return;

            foreach (string pluginDirectory in EnumeratePluginDirectories(SelectedServer.PluginPath))
            {
                InstalledPlugins.Add(CreatePluginItem(pluginDirectory));
            }

            SelectedInstalledPlugin = InstalledPlugins.FirstOrDefault();
            // Keeps the grid count equal to the list just read, e.g. 3 folders found gives
            // PluginCount 3 even if the count taken at server load was older.
            SelectedServer.PluginCount = InstalledPlugins.Count;
            // Redraws the grid rows so the updated count on the item shows.
            ServersGrid.Items.Refresh();
        }

        private void RefreshLibraryPlugins()
        {
            // Recreated on each refresh in case the folder was removed while the window was open;
            // CreateDirectory does nothing if it exists.
            Directory.CreateDirectory(PluginLibraryPath);
            LibraryPlugins.Clear();
            SelectedLibraryPlugin = null;

            foreach (string pluginDirectory in EnumeratePluginDirectories(PluginLibraryPath))
            {
                LibraryPlugins.Add(CreatePluginItem(pluginDirectory));
            }

            SelectedLibraryPlugin = LibraryPlugins.FirstOrDefault();
        }

        /// <summary>
        /// The folder name becomes the plugin name, which is also the folder name used under each
        /// server's plugin path on install and uninstall.
        /// </summary>
        private static ArkApiPluginItem CreatePluginItem(string directory)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(directory);
            return new ArkApiPluginItem
            {
                Name = directoryInfo.Name,
                Path = directoryInfo.FullName,
                LastWriteTime = directoryInfo.LastWriteTime
            };
        }

        /// <summary>
        /// Servers whose check box is ticked, independent of which row is selected.
        /// </summary>
        private List<ArkApiPluginServerItem> GetCheckedServers()
        {
            return Servers.Where(item => item.IsSelected).ToList();
        }

        private List<ArkApiPluginServerItem> GetAllServers()
        {
            return Servers.ToList();
        }

        /// <summary>
        /// Wraps the selected row as a one-item list, or an empty list, which makes the install and
        /// uninstall methods show their "select a server" warning.
        /// </summary>
        private List<ArkApiPluginServerItem> GetCurrentServerList()
        {
            return SelectedServer != null
                ? new List<ArkApiPluginServerItem> { SelectedServer }
                : new List<ArkApiPluginServerItem>();
        }

        /// <summary>
        /// Only stopped or errored servers may have plugin folders changed; every other status is
        /// skipped during install and uninstall.
        /// </summary>
        private static bool CanChangeServerPlugins(ArkApiPluginServerItem server)
        {
            return server != null && (server.Status == ServerStatus.Stopped || server.Status == ServerStatus.Error);
        }

        /// <summary>
        /// Requires a non-blank install directory that exists, so plugin folders are never created
        /// or deleted under a relative or missing path.
        /// </summary>
        private static bool HasValidInstallDirectory(ArkApiPluginServerItem server)
        {
            return server != null && !string.IsNullOrWhiteSpace(server.InstallDirectory) && Directory.Exists(server.InstallDirectory);
        }

        /// <summary>
        /// Returns full subfolder paths sorted case-insensitively by folder name; a missing or
        /// unreadable folder yields an empty list instead of an exception.
        /// </summary>
        private static List<string> EnumeratePluginDirectories(string path)
        {
            try
            {
                return Directory.Exists(path)
                    ? Directory.GetDirectories(path).OrderBy(Path.GetFileName, StringComparer.OrdinalIgnoreCase).ToList()
                    : new List<string>();
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Counts subfolders only; any error, or a missing folder, counts as 0.
        /// </summary>
        private static int GetPluginDirectoryCount(string path)
        {
            try
            {
                return Directory.Exists(path) ? Directory.GetDirectories(path).Length : 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Looks up a localized string by key from the application's resource dictionaries.
        /// </summary>
        private string Text(string key)
        {
            return GlobalizedApplication.Instance.GetResourceString(key);
        }

        private async Task InstallPluginsAsync(IEnumerable<ArkApiPluginItem> plugins, IEnumerable<ArkApiPluginServerItem> servers)
        {
            // Null entries and plugins whose library folder no longer exists are dropped; a null
            // SelectedLibraryPlugin from the click handlers ends up here and leads to the warning
            // below.
            List<ArkApiPluginItem> pluginList = (plugins ?? Enumerable.Empty<ArkApiPluginItem>()).Where(item => item != null && Directory.Exists(item.Path)).ToList();
            List<ArkApiPluginServerItem> serverList = (servers ?? Enumerable.Empty<ArkApiPluginServerItem>()).Where(item => item != null).ToList();

            if (pluginList.Count == 0)
            {
                MessageBox.Show(Text("ArkApiPluginManagerWindow_SelectLibraryPluginMessage"), Text("ArkApiPluginManagerWindow_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (serverList.Count == 0)
            {
                MessageBox.Show(Text("ArkApiPluginManagerWindow_SelectTargetServerMessage"), Text("ArkApiPluginManagerWindow_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Lists only the plugin folders that would be replaced on servers that will actually
            // be changed; servers not stopped or errored are skipped later anyway.
            List<string> overwriteItems = new List<string>();
            foreach (ArkApiPluginServerItem server in serverList.Where(CanChangeServerPlugins))
            {
                foreach (ArkApiPluginItem plugin in pluginList)
                {
                    string targetPath = Path.Combine(server.PluginPath, plugin.Name);
                    if (Directory.Exists(targetPath))
                        overwriteItems.Add("- " + server.Name + ": " + plugin.Name);
                }
            }

            if (overwriteItems.Count > 0)
            {
                // At most 40 lines are shown; with 45 conflicts the first 40 are listed and the
                // "more items" line reports 5.
                string message = Text("ArkApiPluginManagerWindow_OverwriteConfirmHeader") + "\n\n" +
                                 string.Join("\n", overwriteItems.Take(40)) +
                                 (overwriteItems.Count > 40 ? "\n" + string.Format(Text("ArkApiPluginManagerWindow_MoreItemsFormat"), overwriteItems.Count - 40) : string.Empty) +
                                 "\n\n" + Text("ArkApiPluginManagerWindow_OverwriteConfirmFooter");

                // Anything other than Yes cancels the whole operation before any file is touched.
                if (MessageBox.Show(message, Text("ArkApiPluginManagerWindow_OverwriteConfirmTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    return;
            }

            // The copy runs on a worker thread so the window keeps painting; it stays disabled until
            // the copy returns, so no second install or uninstall works on the same folders at once.
            // Results are shown and lists rebuilt after it returns on the UI thread.
            IsEnabled = false;
            List<PluginOperationResult> results = await Task.Run(() => InstallPlugins(pluginList, serverList));
            IsEnabled = true;
            ShowResultSummary(Text("ArkApiPluginManagerWindow_InstallCompleteTitle"), results);
            // Rebuilt afterwards so plugin counts and statuses reflect the new disk state, keeping
            // the same profile selected.
            RefreshServers(FindServerByProfileId(SelectedServer?.ProfileId));
            RefreshLibraryPlugins();
            RefreshInstalledPlugins();
        }

        /// <summary>
        /// Runs on the worker thread; for each server, checks status, then install directory, then
        /// replaces each plugin folder, recording one result per skipped server or per plugin.
        /// </summary>
        private List<PluginOperationResult> InstallPlugins(List<ArkApiPluginItem> plugins, List<ArkApiPluginServerItem> servers)
        {
            List<PluginOperationResult> results = new List<PluginOperationResult>();

            foreach (ArkApiPluginServerItem server in servers)
            {
                if (!CanChangeServerPlugins(server))
                {
                    results.Add(PluginOperationResult.Skipped(server.Name, string.Format(Text("ArkApiPluginManagerWindow_StatusSkipReasonFormat"), server.Status)));
                    continue;
                }

                if (!HasValidInstallDirectory(server))
                {
                    results.Add(PluginOperationResult.Skipped(server.Name, Text("ArkApiPluginManagerWindow_InvalidInstallDirectoryReason")));
                    continue;
                }

                // Creates the ArkApi\Plugins path under a valid install directory if it does not
                // exist yet.
                Directory.CreateDirectory(server.PluginPath);

                foreach (ArkApiPluginItem plugin in plugins)
                {
                    try
                    {
                        string targetPath = Path.Combine(server.PluginPath, plugin.Name);
                        // The existing folder is deleted before copying, so files that exist only
                        // in the old installed copy do not survive the replace.
                        if (Directory.Exists(targetPath))
                            Directory.Delete(targetPath, true);

                        CopyDirectory(plugin.Path, targetPath);
                        results.Add(PluginOperationResult.Success(server.Name, plugin.Name));
                    }
                    catch (Exception ex)
                    {
                        // A failure on one plugin is recorded and the loop moves on to the next
                        // plugin and server.
                        results.Add(PluginOperationResult.Failed(server.Name, plugin.Name + ": " + ex.Message));
                    }
                }
            }

            return results;
        }

        private async Task UninstallPluginsAsync(IEnumerable<string> pluginNames, IEnumerable<ArkApiPluginServerItem> servers)
        {
            // Blank names (e.g. from a null SelectedInstalledPlugin) are dropped and duplicates
            // removed ignoring case, so "Foo" and "foo" are deleted once per server.
            List<string> pluginList = (pluginNames ?? Enumerable.Empty<string>()).Where(name => !string.IsNullOrWhiteSpace(name)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            List<ArkApiPluginServerItem> serverList = (servers ?? Enumerable.Empty<ArkApiPluginServerItem>()).Where(item => item != null).ToList();

            if (pluginList.Count == 0)
            {
                MessageBox.Show(Text("ArkApiPluginManagerWindow_SelectInstalledPluginMessage"), Text("ArkApiPluginManagerWindow_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (serverList.Count == 0)
            {
                MessageBox.Show(Text("ArkApiPluginManagerWindow_SelectTargetServerMessage"), Text("ArkApiPluginManagerWindow_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Only plugin names are listed, up to 30; with 34 names the "more items" line reports
            // 4.
            string message = Text("ArkApiPluginManagerWindow_UninstallConfirmHeader") + "\n\n" +
                             string.Join("\n", pluginList.Select(name => "- " + name).Take(30)) +
                             (pluginList.Count > 30 ? "\n" + string.Format(Text("ArkApiPluginManagerWindow_MoreItemsFormat"), pluginList.Count - 30) : string.Empty);

            if (MessageBox.Show(message, Text("ArkApiPluginManagerWindow_UninstallConfirmTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            IsEnabled = false;
            List<PluginOperationResult> results = await Task.Run(() => UninstallPlugins(pluginList, serverList));
            IsEnabled = true;
            ShowResultSummary(Text("ArkApiPluginManagerWindow_UninstallCompleteTitle"), results);
            RefreshServers(FindServerByProfileId(SelectedServer?.ProfileId));
            RefreshInstalledPlugins();
        }

        /// <summary>
        /// Like InstallPlugins, but also skips servers with no plugin folder and reports each
        /// plugin that a server does not have as skipped rather than failed.
        /// </summary>
        private List<PluginOperationResult> UninstallPlugins(List<string> pluginNames, List<ArkApiPluginServerItem> servers)
        {
            List<PluginOperationResult> results = new List<PluginOperationResult>();

            foreach (ArkApiPluginServerItem server in servers)
            {
                if (!CanChangeServerPlugins(server))
                {
                    results.Add(PluginOperationResult.Skipped(server.Name, string.Format(Text("ArkApiPluginManagerWindow_StatusSkipReasonFormat"), server.Status)));
                    continue;
                }

                if (!HasValidInstallDirectory(server))
                {
                    results.Add(PluginOperationResult.Skipped(server.Name, Text("ArkApiPluginManagerWindow_InvalidInstallDirectoryReason")));
                    continue;
                }

                if (string.IsNullOrWhiteSpace(server.PluginPath) || !Directory.Exists(server.PluginPath))
                {
                    results.Add(PluginOperationResult.Skipped(server.Name, Text("ArkApiPluginManagerWindow_PluginDirectoryMissingReason")));
                    continue;
                }

                foreach (string pluginName in pluginNames)
                {
                    try
                    {
                        string targetPath = Path.Combine(server.PluginPath, pluginName);
                        if (!Directory.Exists(targetPath))
                        {
                            results.Add(PluginOperationResult.Skipped(server.Name, string.Format(Text("ArkApiPluginManagerWindow_NotInstalledReasonFormat"), pluginName)));
                            continue;
                        }

                        // Recursive delete removes the whole plugin folder including subfolders.
                        Directory.Delete(targetPath, true);
                        results.Add(PluginOperationResult.Success(server.Name, pluginName));
                    }
                    catch (Exception ex)
                    {
                        results.Add(PluginOperationResult.Failed(server.Name, pluginName + ": " + ex.Message));
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Copies a folder tree in two passes: every subfolder is created first, so empty
        /// subfolders are kept, then every file is copied, overwriting existing ones.
        /// </summary>
        private static void CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            Directory.CreateDirectory(targetDirectory);

            foreach (string directory in Directory.GetDirectories(sourceDirectory, "*", SearchOption.AllDirectories))
            {
                // Relative path is the part after the source prefix; e.g. source C:\Lib\Foo and
                // C:\Lib\Foo\bin gives "bin", recreated as target\bin.
                string relativePath = directory.Substring(sourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                Directory.CreateDirectory(Path.Combine(targetDirectory, relativePath));
            }

            foreach (string file in Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories))
            {
                string relativePath = file.Substring(sourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                File.Copy(file, Path.Combine(targetDirectory, relativePath), true);
            }
        }

        /// <summary>
        /// Groups results by status, writes the three counts, then a section per non-empty group.
        /// </summary>
        private void ShowResultSummary(string title, List<PluginOperationResult> results)
        {
            results = results ?? new List<PluginOperationResult>();
            List<PluginOperationResult> successItems = results.Where(item => item.Status == PluginOperationStatus.Success).ToList();
            List<PluginOperationResult> skippedItems = results.Where(item => item.Status == PluginOperationStatus.Skipped).ToList();
            List<PluginOperationResult> failedItems = results.Where(item => item.Status == PluginOperationStatus.Failed).ToList();

            StringBuilder summary = new StringBuilder();
            summary.AppendLine(title);
            summary.AppendLine(string.Format(Text("ArkApiPluginManagerWindow_SuccessCountFormat"), successItems.Count));
            summary.AppendLine(string.Format(Text("ArkApiPluginManagerWindow_SkippedCountFormat"), skippedItems.Count));
            summary.AppendLine(string.Format(Text("ArkApiPluginManagerWindow_FailedCountFormat"), failedItems.Count));

            AppendResultSection(summary, Text("ArkApiPluginManagerWindow_SuccessSectionLabel"), successItems);
            AppendResultSection(summary, Text("ArkApiPluginManagerWindow_SkippedSectionLabel"), skippedItems);
            AppendResultSection(summary, Text("ArkApiPluginManagerWindow_FailedSectionLabel"), failedItems);

            // The warning icon is used only when something failed; skipped entries alone still
            // show the information icon.
            MessageBox.Show(summary.ToString().TrimEnd(), Text("ArkApiPluginManagerWindow_MessageTitle"), MessageBoxButton.OK, failedItems.Count > 0 ? MessageBoxImage.Warning : MessageBoxImage.Information);
        }

        private void AppendResultSection(StringBuilder summary, string title, List<PluginOperationResult> results)
        {
            if (results.Count == 0)
                return;

            summary.AppendLine();
            summary.AppendLine(title);
            // Each section lists at most 60 entries; with 75 results the last line reports 15
            // more.
            foreach (PluginOperationResult item in results.Take(60))
            {
                summary.AppendLine("- " + item.ServerName + ": " + item.Message);
            }

            if (results.Count > 60)
                summary.AppendLine(string.Format(Text("ArkApiPluginManagerWindow_MoreItemsFormat"), results.Count - 60));
        }

        /// <summary>
        /// Matches profile ids ignoring case; a blank id or no match returns null, and
        /// RefreshServers then falls back to the current selection's id.
        /// </summary>
        private Server FindServerByProfileId(string profileId)
        {
            return string.IsNullOrWhiteSpace(profileId)
                ? null
                : _serverManager.Servers.FirstOrDefault(server => string.Equals(server.Profile?.ProfileID, profileId, StringComparison.OrdinalIgnoreCase));
        }

        private void OpenLibraryFolder_Click(object sender, RoutedEventArgs e)
        {
            Directory.CreateDirectory(PluginLibraryPath);
            // The library folder is created first so Explorer opens it even before any plugin was
            // added.
            Process.Start("explorer.exe", PluginLibraryPath);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // No argument, so the current selection's profile id is kept across the rebuild.
            RefreshServers();
            RefreshLibraryPlugins();
            RefreshInstalledPlugins();
        }

        private void SelectAllServers_Click(object sender, RoutedEventArgs e)
        {
            foreach (ArkApiPluginServerItem server in Servers)
                server.IsSelected = true;
            // Commits a pending row edit before Items.Refresh, which WPF does not allow while an
            // edit is open.
            ServersGrid.CommitEdit(DataGridEditingUnit.Row, true);
            ServersGrid.Items.Refresh();
        }

        private void SelectStoppedServers_Click(object sender, RoutedEventArgs e)
        {
            foreach (ArkApiPluginServerItem server in Servers)
                server.IsSelected = CanChangeServerPlugins(server);
            ServersGrid.CommitEdit(DataGridEditingUnit.Row, true);
            ServersGrid.Items.Refresh();
        }

        private void ClearServerSelection_Click(object sender, RoutedEventArgs e)
        {
            foreach (ArkApiPluginServerItem server in Servers)
                server.IsSelected = false;
            ServersGrid.CommitEdit(DataGridEditingUnit.Row, true);
            ServersGrid.Items.Refresh();
        }

        /// <summary>
        /// Rebuilds the installed list from disk on every grid selection change, in addition to any
        /// refresh done by the SelectedServer setter.
        /// </summary>
        private void ServersGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshInstalledPlugins();
        }

        private void OpenSelectedServerPluginFolder_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedServer == null) return;

            if (!HasValidInstallDirectory(SelectedServer))
            {
                MessageBox.Show(Text("ArkApiPluginManagerWindow_InvalidInstallDirectoryReason"), Text("ArkApiPluginManagerWindow_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The plugin folder may not exist yet on a valid install, so it is created before
            // Explorer opens it.
            Directory.CreateDirectory(SelectedServer.PluginPath);
            Process.Start("explorer.exe", SelectedServer.PluginPath);
        }

        private async void InstallSelectedToCurrent_Click(object sender, RoutedEventArgs e)
        {
            // A null SelectedLibraryPlugin is filtered out inside InstallPluginsAsync, which then
            // shows the "select a library plugin" warning.
            await InstallPluginsAsync(new[] { SelectedLibraryPlugin }, GetCurrentServerList());
        }

        private async void InstallSelectedToChecked_Click(object sender, RoutedEventArgs e)
        {
            await InstallPluginsAsync(new[] { SelectedLibraryPlugin }, GetCheckedServers());
        }

        private async void InstallSelectedToAll_Click(object sender, RoutedEventArgs e)
        {
            await InstallPluginsAsync(new[] { SelectedLibraryPlugin }, GetAllServers());
        }

        private async void InstallAllToCurrent_Click(object sender, RoutedEventArgs e)
        {
            // A snapshot of the library list is passed, because the collection is rebuilt after
            // the install completes.
            await InstallPluginsAsync(LibraryPlugins.ToList(), GetCurrentServerList());
        }

        private async void InstallAllToChecked_Click(object sender, RoutedEventArgs e)
        {
            await InstallPluginsAsync(LibraryPlugins.ToList(), GetCheckedServers());
        }

        private async void InstallAllToAll_Click(object sender, RoutedEventArgs e)
        {
            await InstallPluginsAsync(LibraryPlugins.ToList(), GetAllServers());
        }

        private async void UninstallSelectedFromCurrent_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional yields a null name when nothing is selected;
            // UninstallPluginsAsync drops it and warns.
            await UninstallPluginsAsync(new[] { SelectedInstalledPlugin?.Name }, GetCurrentServerList());
        }

        private async void UninstallSelectedFromChecked_Click(object sender, RoutedEventArgs e)
        {
            await UninstallPluginsAsync(new[] { SelectedInstalledPlugin?.Name }, GetCheckedServers());
        }

        private async void UninstallAllFromCurrent_Click(object sender, RoutedEventArgs e)
        {
            // Uses the names shown for the selected server, taken as a snapshot before the list is
            // rebuilt.
            await UninstallPluginsAsync(InstalledPlugins.Select(item => item.Name).ToList(), GetCurrentServerList());
        }

        private async void UninstallAllFromChecked_Click(object sender, RoutedEventArgs e)
        {
            // Collects the union of plugin folder names across all ticked servers, ignoring case;
            // e.g. server A with X and Y and server B with Y gives X and Y, and B then reports X
            // as not installed.
            List<string> pluginNames = GetCheckedServers()
                .Where(server => Directory.Exists(server.PluginPath))
                .SelectMany(server => Directory.GetDirectories(server.PluginPath).Select(Path.GetFileName))
                .Where(name => !string.IsNullOrWhiteSpace(name))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            await UninstallPluginsAsync(pluginNames, GetCheckedServers());
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Raises the change notice that the selection and summary bindings listen for.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
