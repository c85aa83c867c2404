using System;
using System.Threading;
using ServerManagerTool.Common.Enums;
using ServerManagerTool.Enums;

namespace ServerManagerTool.Lib
{
    internal sealed class ServerApp
    {
        public ServerApp(bool flag)
        {
        }

        public bool OutputLogs { get; set; }
        public bool SendAlerts { get; set; }
        public bool SendEmails { get; set; }
        public bool PerformWorldSave { get; set; }
        public bool RestartIfShutdown { get; set; }
        public bool DeleteServerManifestBeforeUpdate { get; set; }
        public ServerProcessType ServerProcess { get; set; }
        public string ShutdownReason { get; set; }
        public string UpdateReason { get; set; }
        public Action<ServerStatus> ServerStatusChangeCallback { get; set; }

        public int PerformProfileShutdown(ServerProfileSnapshot profile, bool performRestart, ServerUpdateType updateType, bool flag, bool steamCmdRemoveQuit, CancellationToken token)
        {
            throw new NotImplementedException();
        }
    }
}
