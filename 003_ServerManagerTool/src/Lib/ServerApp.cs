using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using NLog;
using QueryMaster;
using ServerManagerTool.Common.Enums;
using ServerManagerTool.Common.Utils;
using ServerManagerTool.Enums;

namespace ServerManagerTool.Lib
{
    /// <summary>
    /// Stops, updates and starts the server of one profile without a window; the web panel's
    /// lifecycle jobs run it on a worker thread.
    /// </summary>
    internal sealed class ServerApp
    {
        public const int ExitCodeNormalExit = 0;
        public const int ExitCodeFailed = 1;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly bool _endProcessIfStillRunning;

        /// <param name="endProcessIfStillRunning">
        /// End the server's process when it has not exited in time after the exit command, or when
        /// it can't be asked over RCON; otherwise the shutdown fails and the server keeps running.
        /// </param>
        public ServerApp(bool endProcessIfStillRunning)
        {
            _endProcessIfStillRunning = endProcessIfStillRunning;
        }

        public bool OutputLogs { get; set; }
        public bool SendAlerts { get; set; }
        // This program sends no mail; kept for its callers.
        public bool SendEmails { get; set; }
        public bool PerformWorldSave { get; set; }
        public bool RestartIfShutdown { get; set; }
        public bool DeleteServerManifestBeforeUpdate { get; set; }
        public ServerProcessType ServerProcess { get; set; }
        public string ShutdownReason { get; set; }
        public string UpdateReason { get; set; }
        public Action<ServerStatus> ServerStatusChangeCallback { get; set; }

        /// <summary>
        /// Stops the profile's server if it runs, updates it (ServerProcess Update or a forced
        /// update), then starts it when performRestart is set, or when RestartIfShutdown is set and
        /// it was not running. Returns 0 on success, else a failure code (SteamCMD's own exit code
        /// when the update fails).
        /// </summary>
        /// <param name="endProcessNow">End the running server's process at once, without RCON.</param>
        public int PerformProfileShutdown(ServerProfileSnapshot profile, bool performRestart, ServerUpdateType updateType, bool endProcessNow, bool steamCmdRemoveQuit, CancellationToken token)
        {
            bool update = ServerProcess == ServerProcessType.Update || updateType == ServerUpdateType.Forced;
            bool isInstalled;
            Process process = ServerProcessLocator.Find(profile.ToLocatorCriteria(), out isInstalled);
            bool wasRunning = process != null;
            Log($"{ServerProcess} => {profile.ProfileName}，服务器{(wasRunning ? "运行中" : "未运行")}");

            if (wasRunning) {
                SetStatus(ServerStatus.Stopping);
                using (process) {
                    if (!StopServer(profile, process, update ? UpdateReason : ShutdownReason, endProcessNow, token)) {
                        SetStatus(ServerStatus.Started);
                        return ExitCodeFailed;
                    }
                }

                profile.LastProcessId = 0;
                profile.LastProcessStartTimeUtc = null;
                SetStatus(ServerStatus.Stopped);
            }

            token.ThrowIfCancellationRequested();
            if (update) {
                SetStatus(ServerStatus.Updating);
                int exitCode = UpdateServer(profile, steamCmdRemoveQuit);
                if (exitCode != ExitCodeNormalExit) {
                    Log($"更新失败：{profile.ProfileName}，SteamCMD 退出码：{exitCode}");
                    SetStatus(ServerStatus.Error);
                    return exitCode;
                }
                isInstalled = true;
            }

            if (!performRestart && !(RestartIfShutdown && !wasRunning)) {
                if (!wasRunning || update) {
                    SetStatus(isInstalled ? ServerStatus.Stopped : ServerStatus.Uninstalled);
                }
                return ExitCodeNormalExit;
            }

            token.ThrowIfCancellationRequested();
            return StartServer(profile) ? ExitCodeNormalExit : ExitCodeFailed;
        }

        /// <summary>
        /// Over RCON: broadcasts the reason, saves the world and asks the server to exit; ends the
        /// process when it is still running after ServerShutdown_ExitTimeout.
        /// </summary>
        private bool StopServer(ServerProfileSnapshot profile, Process process, string reason, bool endProcessNow, CancellationToken token)
        {
            bool askedToExit = false;
            if (!endProcessNow && profile.RCONEnabled) {
                try {
                    var endpoint = new IPEndPoint(profile.ServerIPAddress, profile.RCONPort);
                    using (QueryMaster.Server server = ServerQuery.GetServerInstance(EngineType.Source, endpoint, false, 3000, 3000))
                    using (Rcon rcon = server?.GetControl(profile.RCONPassword)) {
                        if (rcon == null) {
                            Log($"RCON 连接或认证失败：{profile.ProfileName}");
                        } else {
                            if (SendAlerts && !string.IsNullOrWhiteSpace(reason)) {
                                SendCommand(rcon, profile, "broadcast " + reason);
                            }
                            if (PerformWorldSave) {
                                SendCommand(rcon, profile, Config.Default.ServerSaveCommand);
                                token.WaitHandle.WaitOne(TimeSpan.FromSeconds(Math.Max(0, Config.Default.ServerShutdown_WorldSaveDelay)));
                            }
                            askedToExit = true;
                            SendCommand(rcon, profile, Config.Default.ServerExitCommand);
                        }
                    }
                } catch (Exception ex) {
                    // The server may close the connection as it exits.
                    Log($"RCON 异常：{profile.ProfileName}，{ex.Message}");
                }
            }

            if (askedToExit && process.WaitForExit(Math.Max(0, Config.Default.ServerShutdown_ExitTimeout) * 1000)) {
                Log($"服务器已退出：{profile.ProfileName}");
                return true;
            }

            if (!endProcessNow && !_endProcessIfStillRunning) {
                Log($"服务器未退出：{profile.ProfileName}");
                return false;
            }

            try {
                process.Kill();
            } catch (InvalidOperationException) {
                // it has exited meanwhile
            }
            process.WaitForExit();
            Log($"已结束服务器进程：{profile.ProfileName}，PID {process.Id}");
            return true;
        }

        private void SendCommand(Rcon rcon, ServerProfileSnapshot profile, string command)
        {
            Log($"RCON => {profile.ProfileName}: {command}");
            string response = rcon.SendCommand(command);
            Log($"RCON <= {profile.ProfileName}: {response}");
        }

        /// <summary>
        /// Runs SteamCMD to install or update the server files; returns its exit code.
        /// </summary>
        private int UpdateServer(ServerProfileSnapshot profile, bool steamCmdRemoveQuit)
        {
            string appId = Config.Default.AppIdServer;
            if (DeleteServerManifestBeforeUpdate) {
                string manifest = Path.Combine(profile.InstallDirectory, "steamapps", "appmanifest_" + appId + ".acf");
                if (File.Exists(manifest)) {
                    File.Delete(manifest);
                    Log("已删除更新清单：" + manifest);
                }
            }

            string dataDir = string.IsNullOrWhiteSpace(Config.Default.DataDir) ? AppDomain.CurrentDomain.BaseDirectory : Config.Default.DataDir;
            string steamCmd = Path.Combine(dataDir, Config.Default.SteamCmdExe);
            string arguments = $"+force_install_dir \"{profile.InstallDirectory}\" +login anonymous +app_update {appId} validate" + (steamCmdRemoveQuit ? string.Empty : " +quit");
            Log($"SteamCMD：{steamCmd} {arguments}");
            try {
                var startInfo = new ProcessStartInfo(steamCmd, arguments)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(steamCmd),
                };
                using (Process process = Process.Start(startInfo)) {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            } catch (Exception ex) {
                Log("SteamCMD 启动失败：" + ex.Message);
                return ExitCodeFailed;
            }
        }

        /// <summary>
        /// Starts the server (or the ArkApi loader) and keeps its process id on the profile, so
        /// that ServerProcessLocator finds it again.
        /// </summary>
        private bool StartServer(ServerProfileSnapshot profile)
        {
            string exe = Path.Combine(profile.InstallDirectory, Config.Default.ServerBinaryRelativePath,
                                      profile.EnableArkApi ? Config.Default.ServerExeAPI : Config.Default.ServerExe);
            if (!File.Exists(exe)) {
                Log("未找到服务器程序：" + exe);
                SetStatus(ServerStatus.Uninstalled);
                return false;
            }

            SetStatus(ServerStatus.Starting);
            string arguments = BuildCommandLine(profile);
            Log($"启动服务器：{exe} {arguments}");
            try {
                var startInfo = new ProcessStartInfo(exe, arguments)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(exe),
                };
                using (Process process = Process.Start(startInfo)) {
                    DateTime startTimeUtc;
                    profile.LastProcessId = process.Id;
                    profile.LastProcessStartTimeUtc = ProcessUtils.TryGetProcessStartTimeUtc(process, out startTimeUtc) ? startTimeUtc : (DateTime?)null;
                }
            } catch (Exception ex) {
                Log("服务器启动失败：" + ex.Message);
                SetStatus(ServerStatus.Error);
                return false;
            }

            SetStatus(ServerStatus.Started);
            return true;
        }

        /// <summary>
        /// &lt;map&gt;?listen with the ports, the bound IP, the alternative save folder and RCON, in
        /// the forms ServerProcessLocator looks for.
        /// </summary>
        private static string BuildCommandLine(ServerProfileSnapshot profile)
        {
            var line = new StringBuilder(profile.ServerMap + "?listen");
            line.Append("?Port=").Append(profile.ServerPort);
            line.Append(string.Format(Config.Default.ServerCommandLineArgsMatchFormat, profile.QueryPort));
            if (profile.ServerIPSpecified) {
                line.Append(string.Format(Config.Default.ServerCommandLineArgsIPMatchFormat, profile.ServerIPAddress));
            }
            if (!string.IsNullOrWhiteSpace(profile.AltSaveDirectoryName)) {
                line.Append("?AltSaveDirectoryName=").Append(profile.AltSaveDirectoryName);
            }
            if (profile.RCONEnabled) {
                line.Append("?RCONEnabled=True?RCONPort=").Append(profile.RCONPort);
            }
            return line.ToString();
        }

        private void SetStatus(ServerStatus status)
        {
            ServerStatusChangeCallback?.Invoke(status);
        }

        private void Log(string message)
        {
            if (OutputLogs) {
                Logger.Info(message);
            }
        }
    }
}
