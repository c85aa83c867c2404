/*
 * Plain data holders for a plugin deployment list, a save-wipe list, the plugins found for a
 * server, and the outcome of one plugin operation on one server. The two server item types carry a
 * selection flag, a profile id, a name, a directory path and a ServerStatus. PluginOperationResult
 * values can only be given content through its three factory methods, each of which fixes the
 * Status.
 */
using ServerManagerTool.Common.Enums;
using System;
using System.IO;

namespace ServerManagerTool
{
    public sealed class ArkApiPluginServerItem
    {
        public bool IsSelected { get; set; }
        public string ProfileId { get; set; }
        public string Name { get; set; }
        public string InstallDirectory { get; set; }
        public string PluginPath { get; set; }
        public ServerStatus Status { get; set; }
        public int PluginCount { get; set; }
    }

    public sealed class ArkApiPluginItem
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime LastWriteTime { get; set; }

        /// <summary>
        /// An unset LastWriteTime (DateTime.MinValue) shows as "-"; any other value shows as
        /// zero-padded year-month-day followed by 24-hour time with seconds.
        /// </summary>
        public string LastWriteText => LastWriteTime == DateTime.MinValue
            ? "-"
            : LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// The setters are private, so code outside this class can read a result but never change it.
    /// Success, Skipped and Failed differ only in the Status they set; the server name and message
    /// are stored as given.
    /// </summary>
    internal sealed class PluginOperationResult
    {
        public string ServerName { get; private set; }
        public string Message { get; private set; }
        public PluginOperationStatus Status { get; private set; }

        public static PluginOperationResult Success(string serverName, string message)
        {
            return new PluginOperationResult
            {
                ServerName = serverName,
                Message = message,
                Status = PluginOperationStatus.Success
            };
        }

        public static PluginOperationResult Skipped(string serverName, string message)
        {
            return new PluginOperationResult
            {
                ServerName = serverName,
                Message = message,
                Status = PluginOperationStatus.Skipped
            };
        }

        public static PluginOperationResult Failed(string serverName, string message)
        {
            return new PluginOperationResult
            {
                ServerName = serverName,
                Message = message,
                Status = PluginOperationStatus.Failed
            };
        }
    }

    public sealed class SaveWipeServerItem
    {
        public bool IsSelected { get; set; }
        public string ProfileId { get; set; }
        public string Name { get; set; }
        public string InstallDirectory { get; set; }
        public string SavePath { get; set; }
        public ServerStatus Status { get; set; }
    }
}
