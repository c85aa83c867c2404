/*
 * Copies the fields of a ServerProfile that the server lifecycle code needs into an object whose
 * configuration values can be set only inside Create, so they stay as they were when the copy was
 * taken. Only LastProcessId and LastProcessStartTimeUtc stay writable from outside. Update copies
 * just those two back onto a profile and leaves every other profile field untouched.
 * ToLocatorCriteria turns the copy into the criteria used to find the running server process: the
 * install folder, ports, map, save name and ArkApi flag, plus the remembered process id and start
 * time.
 */
using System;
using System.Net;

namespace ServerManagerTool.Lib
{
    /// <summary>
    /// A value copy of a profile, taken on the UI thread, that worker threads may read.
    /// Update writes back what the lifecycle code changed.
    /// </summary>
    internal sealed class ServerProfileSnapshot
    {
        public string ProfileId { get; private set; }
        public string ProfileName { get; private set; }
        public string ServerName { get; private set; }
        public string InstallDirectory { get; private set; }
        public string ServerMap { get; private set; }
        public IPAddress ServerIPAddress { get; private set; }
        public int ServerPort { get; private set; }
        public int QueryPort { get; private set; }
        public int MaxPlayers { get; private set; }
        public bool RCONEnabled { get; private set; }
        public int RCONPort { get; private set; }
        public string RCONPassword { get; private set; }
        public string AltSaveDirectoryName { get; private set; }
        public bool PGM_Enabled { get; private set; }
        public string PGM_Name { get; private set; }
        public bool EnableArkApi { get; private set; }
        /// <summary>
        /// True only when the profile's ServerIP parsed as an address, so ServerIPAddress holds
        /// that address rather than the loopback fallback.
        /// </summary>
        public bool ServerIPSpecified { get; private set; }

        /// <summary>
        /// These two are settable from outside, unlike the members above, so the last process seen
        /// can be recorded here and copied back to the profile with Update.
        /// </summary>
        public int LastProcessId { get; set; }
        public DateTime? LastProcessStartTimeUtc { get; set; }

        public static ServerProfileSnapshot Create(ServerProfile profile)
        {
            bool ipSpecified = IPAddress.TryParse(profile.ServerIP ?? string.Empty, out IPAddress address);
            return new ServerProfileSnapshot
            {
                ProfileId = profile.ProfileID,
                ProfileName = profile.ProfileName,
                ServerName = profile.ServerName,
                InstallDirectory = profile.InstallDirectory,
                ServerMap = ServerProfile.GetProfileMapName(profile),
                // RCON and queries go to the bound address, or to this machine when none is set.
                ServerIPAddress = ipSpecified ? address : IPAddress.Loopback,
                ServerIPSpecified = ipSpecified,
                ServerPort = profile.ServerPort,
                QueryPort = profile.QueryPort,
                MaxPlayers = profile.MaxPlayers,
                RCONEnabled = profile.RCONEnabled,
                RCONPort = profile.RCONPort,
                RCONPassword = profile.RCONPassword,
                AltSaveDirectoryName = profile.AltSaveDirectoryName,
                PGM_Enabled = profile.PGM_Enabled,
                PGM_Name = profile.PGM_Name,
                EnableArkApi = profile.EnableArkApi,
                LastProcessId = profile.LastProcessId,
                LastProcessStartTimeUtc = profile.LastProcessStartTimeUtc,
            };
        }

        public void Update(ServerProfile profile)
        {
            profile.LastProcessId = LastProcessId;
            profile.LastProcessStartTimeUtc = LastProcessStartTimeUtc;
        }

        public ServerProcessLocatorCriteria ToLocatorCriteria()
        {
            // A loopback address that was only filled in as a fallback is passed as null, so the
            // criteria carry an address only when the profile named one.
            return new ServerProcessLocatorCriteria
            {
                InstallDirectory = InstallDirectory,
                ServerIPAddress = ServerIPSpecified ? ServerIPAddress : null,
                ServerPort = ServerPort,
                QueryPort = QueryPort,
                ServerMap = ServerMap,
                AltSaveDirectoryName = AltSaveDirectoryName,
                EnableArkApi = EnableArkApi,
                KnownProcessId = LastProcessId,
                KnownProcessStartTimeUtc = LastProcessStartTimeUtc,
            };
        }
    }
}
