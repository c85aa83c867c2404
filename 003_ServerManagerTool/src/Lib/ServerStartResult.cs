/*
 * Carries the settings for one server start and its result. ServerStartOptions defaults to a
 * manual start with saving, validation, startup alerts and UpdateLastStarted on, and the public IP
 * refresh off. ServerStartResult holds the outcome, an optional message and an exception.
 */
using System;
using System.Threading.Tasks;

namespace ServerManagerTool.Lib
{
    public sealed class ServerStartOptions
    {
        public ServerStartTrigger Trigger { get; set; } = ServerStartTrigger.Manual;

        public bool SaveProfileBeforeStart { get; set; } = true;

        public bool ValidateProfileBeforeStart { get; set; } = true;

        public bool SendStartupAlerts { get; set; } = true;

        public bool UpdateLastStarted { get; set; } = true;

        /// <summary>
        /// 在发送启动成功广播前刷新公网 IP。
        /// </summary>
        public bool RefreshPublicIpBeforeAlert { get; set; } = false;

        public Func<Server, Task<bool>> BeforeStartAsync { get; set; }

        public Func<string, bool> ConfirmValidationWarning { get; set; }
    }

    public sealed class ServerStartResult
    {
        public ServerStartOutcome Outcome { get; set; }

        /// <summary>
        /// Derived from Outcome, so it is true only for ServerStartOutcome.Succeeded.
        /// </summary>
        public bool Succeeded => Outcome == ServerStartOutcome.Succeeded;

        public string Message { get; set; }

        public Exception Exception { get; set; }
    }
}
