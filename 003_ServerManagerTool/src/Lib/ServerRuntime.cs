using System.ComponentModel;
using ServerManagerTool.Common.Enums;

namespace ServerManagerTool.Lib
{
    /// <summary>
    /// The live state of a server, changed on the UI thread.
    /// </summary>
    public class ServerRuntime : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ServerStatus Status { get; private set; } = ServerStatus.Unknown;

        public string StatusString { get; private set; } = string.Empty;

        public int Players { get; set; }

        public int MaxPlayers { get; set; }

        /// <summary>
        /// The profile as it was when the server was seen to start.
        /// </summary>
        internal ServerProfileSnapshot ProfileSnapshot { get; private set; }

        /// <summary>
        /// Sets the status; a status that is not known clears the display text.
        /// </summary>
        public void UpdateServerStatus(ServerStatus status, bool statusKnown)
        {
            Status = status;
            StatusString = statusKnown ? status.ToString() : string.Empty;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusString)));
        }

        /// <summary>
        /// Looks for the server's process and sets Started, Stopped or Uninstalled from what is
        /// found. A status that a lifecycle action is passing through is left alone.
        /// </summary>
        internal void RefreshStatus(ServerProfile profile)
        {
            if (Status == ServerStatus.Starting || Status == ServerStatus.Stopping || Status == ServerStatus.Updating) {
                return;
            }

            ServerProfileSnapshot snapshot = ServerProfileSnapshot.Create(profile);
            bool isInstalled;
            using (var process = ServerProcessLocator.Find(snapshot.ToLocatorCriteria(), out isInstalled)) {
                ServerStatus status = process != null ? ServerStatus.Started : isInstalled ? ServerStatus.Stopped : ServerStatus.Uninstalled;
                if (status == ServerStatus.Started && Status != ServerStatus.Started) {
                    ProfileSnapshot = snapshot;
                }
                if (status != Status) {
                    UpdateServerStatus(status, true);
                }
            }
        }
    }
}
