/*
 * Lists the configured server profiles so the user can tick some, then deletes the top-level files
 * in either each ticked server's save folder or the shared cluster folder under the data
 * directory. Each delete click builds a list of operation rows, and RunOperationsAsync works
 * through them one at a time. Each path is checked before anything is deleted, and every outcome
 * is written back to the row as localized status text. While a run is in progress the IsBusy flag
 * blocks refreshing, new runs and closing the window.
 */
using ServerManagerTool.Common.Enums;
using ServerManagerTool.Lib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WPFSharp.Globalizer;


namespace ServerManagerTool
{
    public partial class SaveWipeToolWindow : Window, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Falls back to the shared instance when the constructor receives null.
        /// </summary>
        private readonly ServerManager _serverManager;
        private bool _isBusy;

        #endregion

        #region Properties

        /// <summary>
        /// One row per server profile. It is rebuilt by RefreshServers, and the IsSelected flag on
        /// each row drives which servers a wipe targets.
        /// </summary>
        public ObservableCollection<SaveWipeServerItem> Servers { get; } = new ObservableCollection<SaveWipeServerItem>();

        /// <summary>
        /// Rows shown for the current or last run. Each delete click clears and refills it.
        /// </summary>
        public ObservableCollection<SaveWipeOperationItem> Operations { get; } = new ObservableCollection<SaveWipeOperationItem>();

        #endregion

        #region Constructors

        public SaveWipeToolWindow(ServerManager serverManager, Server selectedServer)
        {
            _serverManager = serverManager ?? ServerManager.Instance;
            InitializeComponent();
            Common.Utils.WindowUtils.RemoveDefaultResourceDictionary(this, Config.Default.DefaultGlobalizationFile);
            DataContext = this;
            // Passing the caller's server pre-ticks the row whose ProfileID matches it, ignoring
            // case.
            RefreshServers(selectedServer);
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        public bool IsBusy
        {
            get { return _isBusy; }
            // IsIdle is derived from this flag, so both notifications are raised, and only when
            // the value actually changes.
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
                OnPropertyChanged(nameof(IsIdle));
            }
        }

        public bool IsIdle => !IsBusy;

        /// <summary>
        /// Computed on each read, so every code path that changes selection must raise its change
        /// notification by hand.
        /// </summary>
        public string SelectedServerSummary => string.Format(Text("SaveWipeTool_SelectedServersFormat"), Servers.Count(item => item.IsSelected));

        #endregion

        #region Methods

        private void RefreshServers(Server selectedServer = null)
        {
            // Captured before Servers.Clear() so the selection can be restored on the rebuilt
            // rows. With a null argument it is null and no row starts ticked.
            var selectedProfileId = selectedServer?.Profile?.ProfileID;
            Servers.Clear();
            foreach (var server in _serverManager.Servers.Where(item => item?.Profile != null))
            {
                var profile = server.Profile;
                // Falls back in order from ServerName to ProfileName to ProfileID. For example, a
                // blank ServerName and a ProfileName of "Alpha" give "Alpha". If all three are
                // blank, the localized unnamed label is used.
                var displayName = !string.IsNullOrWhiteSpace(profile.ServerName)
                    ? profile.ServerName
                    : !string.IsNullOrWhiteSpace(profile.ProfileName)
                        ? profile.ProfileName
                        : profile.ProfileID;
                Servers.Add(new SaveWipeServerItem
                {
                    IsSelected = string.Equals(profile.ProfileID, selectedProfileId, StringComparison.OrdinalIgnoreCase),
                    ProfileId = profile.ProfileID,
                    Name = string.IsNullOrWhiteSpace(displayName) ? Text("SaveWipeTool_UnnamedServerName") : displayName,
                    InstallDirectory = profile.InstallDirectory ?? string.Empty,
                    SavePath = ServerProfile.ResolveProfileSavePath(profile),
                    Status = server.Runtime?.Status ?? ServerStatus.Unknown
                });
            }

            ServersGrid.Items.Refresh();
            OnPropertyChanged(nameof(SelectedServerSummary));
        }

        private List<SaveWipeServerItem> GetCheckedServers()
        {
            return Servers.Where(item => item.IsSelected).ToList();
        }

        private static bool CanWipeServer(SaveWipeServerItem server)
        {
            return server != null &&
                (server.Status == ServerStatus.Stopped || server.Status == ServerStatus.Error);
        }

        private static bool HasValidInstallDirectory(SaveWipeServerItem server)
        {
            return server != null &&
                !string.IsNullOrWhiteSpace(server.InstallDirectory) &&
                Directory.Exists(server.InstallDirectory);
        }

        /// <summary>
        /// Returns true only when targetPath lies strictly below rootPath after both are made
        /// absolute. Both paths get a single trailing separator, so "C:\Srv\Saved" against "C:\Srv"
        /// compares "C:\Srv\Saved\" with "C:\Srv\" and is accepted. "C:\SrvOther" fails the prefix
        /// test. The root itself fails the length test, because the two strings are equal in
        /// length.
        /// </summary>
        private static bool IsSafeChildDirectory(string targetPath, string rootPath)
        {
            if (string.IsNullOrWhiteSpace(targetPath) || string.IsNullOrWhiteSpace(rootPath))
                return false;

            try
            {
                var normalizedTarget = Path.GetFullPath(targetPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var normalizedRoot = Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return normalizedTarget.Length > normalizedRoot.Length &&
                    normalizedTarget.StartsWith(normalizedRoot, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // GetFullPath throws on malformed paths, and any such path is treated as not a
                // child.
                return false;
            }
        }

        /// <summary>
        /// Subdirectories and their contents are left untouched. The first failure stops the loop
        /// and leaves earlier deletions in place, and the exception reaches the caller's catch.
        /// </summary>
        private static void DeleteTopLevelFiles(string directory)
        {
            foreach (var file in Directory.EnumerateFiles(directory, "*", SearchOption.TopDirectoryOnly))
            {
                // Resetting attributes clears read-only, which would otherwise make File.Delete
                // throw for that file.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
        }

        private string Text(string key)
        {
            return GlobalizedApplication.Instance.GetResourceString(key);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            if (IsBusy) return;
            RefreshServers();
        }

        /// <summary>
        /// Cancels closing while a run is active, so the window can't go away while deletions and
        /// status updates are still pending.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!IsBusy) return;
            e.Cancel = true;
            MessageBox.Show(this, Text("SaveWipeTool_BusyCloseMessage"), Text("SaveWipeTool_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void SelectAllServers_Click(object sender, RoutedEventArgs e)
        {
            foreach (var server in Servers)
                server.IsSelected = true;
            // The grid rows are re-read so they show the flags just changed in code, and the
            // summary is re-raised because it is computed.
            ServersGrid.Items.Refresh();
            OnPropertyChanged(nameof(SelectedServerSummary));
        }

        private void ClearServerSelection_Click(object sender, RoutedEventArgs e)
        {
            foreach (var server in Servers)
                server.IsSelected = false;
            ServersGrid.Items.Refresh();
            OnPropertyChanged(nameof(SelectedServerSummary));
        }

        private void ServerSelectionChanged(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged(nameof(SelectedServerSummary));
        }

        private async void DeleteSelectedSaves_Click(object sender, RoutedEventArgs e)
        {
            if (IsBusy) return;
            var servers = GetCheckedServers();
            if (servers.Count == 0)
            {
                MessageBox.Show(this, Text("SaveWipeTool_SelectServerMessage"), Text("SaveWipeTool_MessageTitle"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The confirmation text includes the number of ticked servers.
            string confirmation = string.Format(Text("SaveWipeTool_DeleteSelectedConfirmFormat"), servers.Count);
            if (MessageBox.Show(this, confirmation, Text("SaveWipeTool_DeleteConfirmTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            Operations.Clear();
            foreach (var server in servers)
            {
                Operations.Add(new SaveWipeOperationItem
                {
                    Name = server.Name,
                    StatusText = Text("SaveWipeTool_StatusPending"),
                    Server = server
                });
            }

            // Passes a copy of the rows, so the loop doesn't enumerate the bound collection
            // itself.
            await RunOperationsAsync(Operations.ToList());
        }

        private async void DeleteClusterSaves_Click(object sender, RoutedEventArgs e)
        {
            if (IsBusy) return;

            var dataDir = Config.Default.DataDir;
            // An empty DataDir leaves clusterPath empty. The user is still asked to confirm, and
            // WipeClusterFilesAsync then reports the missing data directory.
            var clusterPath = string.IsNullOrWhiteSpace(dataDir) ? string.Empty : Path.Combine(dataDir, "clusters");
            string confirmation = string.Format(Text("SaveWipeTool_DeleteClusterConfirmFormat"), clusterPath);
            if (MessageBox.Show(this, confirmation, Text("SaveWipeTool_DeleteConfirmTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            Operations.Clear();
            var operation = new SaveWipeOperationItem
            {
                Name = Text("SaveWipeTool_ClusterTargetName"),
                StatusText = Text("SaveWipeTool_StatusPending"),
                ClusterPath = clusterPath,
                ClusterRoot = dataDir
            };
            Operations.Add(operation);

            await RunOperationsAsync(new[] { operation });
        }

        /// <summary>
        /// Runs the rows in sequence, marking each as deleting before its work starts. The finally
        /// block restores the cursor and clears IsBusy even if a step throws. Each await resumes on
        /// the UI thread, so the StatusText assignments happen there.
        /// </summary>
        private async Task RunOperationsAsync(IEnumerable<SaveWipeOperationItem> operations)
        {
            var previousCursor = Cursor;
            IsBusy = true;
            try
            {
                Cursor = Cursors.Wait;
                foreach (var operation in operations)
                {
                    operation.StatusText = Text("SaveWipeTool_StatusDeleting");
                    // Per-server rows carry a Server, and the cluster row leaves it null.
                    if (operation.Server != null)
                    {
                        operation.StatusText = await WipeServerSaveFilesAsync(operation.Server);
                    }
                    else
                    {
                        operation.StatusText = await WipeClusterFilesAsync(operation.ClusterRoot, operation.ClusterPath);
                    }
                }
            }
            finally
            {
                Cursor = previousCursor;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: the status must be Stopped or Error, the install directory
        /// must exist, the save path must exist, and the save path must lie below the install
        /// directory. The first check that fails returns its status text, and nothing is deleted.
        /// </summary>
        private async Task<string> WipeServerSaveFilesAsync(SaveWipeServerItem server)
        {
            if (!CanWipeServer(server))
                return string.Format(Text("SaveWipeTool_StatusSkippedFormat"), server.Status);
            if (!HasValidInstallDirectory(server))
                return Text("SaveWipeTool_StatusInvalidInstallDirectory");
            if (string.IsNullOrWhiteSpace(server.SavePath) || !Directory.Exists(server.SavePath))
                return Text("SaveWipeTool_StatusDirectoryMissing");
            if (!IsSafeChildDirectory(server.SavePath, server.InstallDirectory))
                return Text("SaveWipeTool_StatusUnsafePath");

            try
            {
                // The file deletion runs on a pool thread so the window stays responsive.
                await Task.Run(() => DeleteTopLevelFiles(server.SavePath));
                return Text("SaveWipeTool_StatusComplete");
            }
            catch (Exception ex)
            {
                // Any I/O or permission error becomes a failed status that includes the exception
                // message, and the loop moves on to the next row.
                return string.Format(Text("SaveWipeTool_StatusFailedFormat"), ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as the per-server wipe, but checks the cluster path against the
        /// data directory and has no server-status check.
        /// </summary>
        private async Task<string> WipeClusterFilesAsync(string dataDir, string clusterPath)
        {
            if (string.IsNullOrWhiteSpace(dataDir))
                return Text("SaveWipeTool_StatusDataDirMissing");
            if (string.IsNullOrWhiteSpace(clusterPath) || !Directory.Exists(clusterPath))
                return Text("SaveWipeTool_StatusDirectoryMissing");
            if (!IsSafeChildDirectory(clusterPath, dataDir))
                return Text("SaveWipeTool_StatusUnsafePath");

            try
            {
                await Task.Run(() => DeleteTopLevelFiles(clusterPath));
                return Text("SaveWipeTool_StatusComplete");
            }
            catch (Exception ex)
            {
                return string.Format(Text("SaveWipeTool_StatusFailedFormat"), ex.Message);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// One row in the operations list. Its Server property picks between a per-server wipe and the
    /// cluster wipe, and StatusText is the only property that notifies the UI of changes.
    /// </summary>
    public sealed class SaveWipeOperationItem : INotifyPropertyChanged
    {
        private string _statusText;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public SaveWipeServerItem Server { get; set; }
        public string ClusterRoot { get; set; }
        public string ClusterPath { get; set; }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                if (_statusText == value) return;
                _statusText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusText)));
            }
        }
    }
}
