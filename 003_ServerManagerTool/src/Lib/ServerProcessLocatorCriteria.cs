/*
 * Mutable holder with no logic that groups an install directory, IP address, server and query
 * ports, map and save-folder names, a flag, and an optional known process id with start time.
 */
using System;
using System.Net;
using ServerManagerTool.Common.Utils;

namespace ServerManagerTool.Lib
{
    internal sealed class ServerProcessLocatorCriteria
    {
        public string InstallDirectory { get; set; }
        public IPAddress ServerIPAddress { get; set; }
        public int ServerPort { get; set; }
        public int QueryPort { get; set; }
        public string ServerMap { get; set; }
        public string AltSaveDirectoryName { get; set; }
        public bool EnableArkApi { get; set; }
        public int KnownProcessId { get; set; }
        public DateTime? KnownProcessStartTimeUtc { get; set; }
    }
}
