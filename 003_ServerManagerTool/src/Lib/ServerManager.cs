/*
 * Keeps one shared list of managed servers. LoadProfiles rebuilds it from the JSON files in the
 * profiles folder, and RefreshStatuses has each server's runtime re-read its status from its
 * profile. The profiles folder is the configured data folder joined with the profiles sub-folder;
 * the program's base directory stands in for a blank data folder.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NLog;

namespace ServerManagerTool.Lib
{
    /// <summary>
    /// All configured servers. Servers belongs to the UI thread.
    /// </summary>
    public class ServerManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static ServerManager Instance { get; } = new ServerManager();

        public ObservableCollection<Server> Servers { get; } = new ObservableCollection<Server>();

        public static string GetProfilesDirectory()
        {
            string dataDir = string.IsNullOrWhiteSpace(Config.Default.DataDir) ? AppDomain.CurrentDomain.BaseDirectory : Config.Default.DataDir;
            return Path.Combine(dataDir, Config.Default.ProfilesDir);
        }

        /// <summary>
        /// Loads every profile file of the profiles folder, in Sequence order.
        /// </summary>
        public void LoadProfiles()
        {
            // Clearing first means that a missing folder leaves no servers and that reloading
            // never duplicates entries.
            Servers.Clear();
            string directory = GetProfilesDirectory();
            if (!Directory.Exists(directory)) {
                return;
            }

            var profiles = Directory.GetFiles(directory, "*.json")
                .Select(file => {
                    try {
                        return ServerProfile.LoadFrom(file);
                    } catch (Exception ex) {
                        Logger.Error(ex, "Failed to load profile " + file);
                        return null;
                    }
                })
                .Where(profile => profile != null)
                .OrderBy(profile => profile.Sequence);
            foreach (var profile in profiles) {
                Servers.Add(new Server(profile));
            }
        }

        public void RefreshStatuses()
        {
            foreach (var server in Servers) {
                server.Runtime.RefreshStatus(server.Profile);
            }
        }
    }
}
