/*
 * Drives ServerApp.PerformProfileShutdown through start, stop and update against real processes.
 * StartServer compiles a C program that only pauses into the configured bin folder, starts it
 * through ServerApp and keeps its process id for Dispose to kill. PlayRcon answers RCON on a
 * loopback port and records each command. The update test swaps SteamCMD for a shell script that
 * saves its arguments and exits with a chosen code. SetConfig stores each setting's first value,
 * and Dispose restores them all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ServerManagerTool.Common.Enums;
using ServerManagerTool.Enums;
using ServerManagerTool.Lib;
using Xunit;

namespace ServerManagerTool.Tests
{
    /// <summary>
    /// ServerApp with a native game-server stand-in (built here with gcc: it only waits), a
    /// SteamCMD script that records its arguments, and a TCP listener that plays the server's RCON.
    /// </summary>
    public class ServerAppTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "serverapp-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds the first value seen per setting, so restoring gives the state from before the
        /// test even when a setting is set twice.
        /// </summary>
        private readonly Dictionary<string, object> _savedConfig = new Dictionary<string, object>();
        /// <summary>
        /// Statuses reported through the callback set in NewApp, in the order they came.
        /// </summary>
        private readonly List<ServerStatus> _statuses = new List<ServerStatus>();
        /// <summary>
        /// Stays 0 when no server was started; the failing kill in Dispose is then ignored.
        /// </summary>
        private int _serverPid;

        public ServerAppTests()
        {
            // ServerApp looks for the executable under InstallDirectory/bin, which is created
            // below.
            SetConfig(nameof(Config.ServerBinaryRelativePath), "bin");
            SetConfig(nameof(Config.ServerExe), "FakeServer");
            SetConfig(nameof(Config.ServerExeAPI), "FakeServerApi");
            // Matches the compiled program's file name, so lookup by process name can find it.
            SetConfig(nameof(Config.ServerProcessName), "FakeServer");
            // No world-save delay and a 5-second exit timeout keep each stop short.
            SetConfig(nameof(Config.ServerShutdown_WorldSaveDelay), 0);
            SetConfig(nameof(Config.ServerShutdown_ExitTimeout), 5);
            Directory.CreateDirectory(Path.Combine(_dir, "bin"));
        }

        public void Dispose()
        {
            foreach (var pair in _savedConfig) {
                Config.Default[pair.Key] = pair.Value;
            }
            try {
                // Kills the started server if it is still running; a missing or already-ended
                // process only raises an exception that is ignored.
                Process.GetProcessById(_serverPid).Kill();
            } catch (Exception) {
            }
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void StartLaunchesTheServerWithACommandLineTheLocatorAccepts()
        {
            // Port 0 turns RCON off in the profile, so starting needs no listener.
            ServerProfileSnapshot snapshot = StartServer(0);

            Assert.Equal("Starting,Started", string.Join(",", _statuses));
            ServerProcessLocatorCriteria byName = snapshot.ToLocatorCriteria();
            // Clearing the remembered id makes the second lookup find the process from its name
            // and command line alone.
            byName.KnownProcessId = 0;
            // Both lookups must land on the same started process, one through the remembered id
            // and one without it.
            using (Process known = ServerProcessLocator.Find(snapshot.ToLocatorCriteria(), out _))
            using (Process named = ServerProcessLocator.Find(byName, out _)) {
                Assert.Equal(_serverPid, known?.Id);
                Assert.Equal(_serverPid, named?.Id);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StopSendsBroadcastSaveAndExitOverRconAndEndsAServerThatStaysUp(bool serverExits)
        {
            // Port 0 lets the system pick a free port; it is read back from LocalEndpoint and
            // becomes the profile's RCON port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServerProfileSnapshot snapshot = StartServer(((IPEndPoint)listener.LocalEndpoint).Port);
            var commands = new List<string>();
            // When the server should exit, the RCON player kills it on DoExit; otherwise it stays
            // up past the exit timeout.
            PlayRcon(listener, commands, serverExits ? _serverPid : 0);
            // One second makes ServerApp stop waiting quickly for the process that stays up and
            // end it itself; 30 seconds leaves room for the one that exits.
            SetConfig(nameof(Config.ServerShutdown_ExitTimeout), serverExits ? 30 : 1);
            ServerApp app = NewApp();
            app.PerformWorldSave = true;
            app.ServerProcess = ServerProcessType.Stop;
            // Drops the Starting and Started statuses from StartServer, so only the stop's
            // statuses are compared.
            _statuses.Clear();

            Assert.Equal(0, app.PerformProfileShutdown(snapshot, false, ServerUpdateType.None, false, false, CancellationToken.None));
            // The broadcast carries the ShutdownReason from NewApp, then saveworld because
            // PerformWorldSave is on, then the exit command.
            Assert.Equal(new[] { "broadcast 维护", "saveworld", "DoExit" }, commands);
            Assert.Equal("Stopping,Stopped", string.Join(",", _statuses));
            // Checked through /proc, so this assertion holds only on Linux.
            Assert.False(Directory.Exists("/proc/" + _serverPid));
            // Once the server is stopped, the snapshot no longer holds its process id.
            Assert.Equal(0, snapshot.LastProcessId);
        }

        /// <summary>
        /// A zero SteamCMD exit ends in Stopped; a non-zero exit such as 7 is returned as the
        /// result and ends in Error.
        /// </summary>
        [Theory]
        [InlineData(0, ServerStatus.Stopped)]
        [InlineData(7, ServerStatus.Error)]
        public void UpdateRunsSteamCmdAndReturnsItsFailure(int steamCmdExitCode, ServerStatus lastStatus)
        {
            string argsFile = Path.Combine(_dir, "args.txt");
            string steamCmd = Path.Combine(_dir, "steamcmd.sh");
            // The script writes all its arguments on one line to args.txt, then exits with the
            // row's code.
            File.WriteAllText(steamCmd, $"#!/bin/sh\necho \"$@\" > '{argsFile}'\nexit {steamCmdExitCode}\n");
            // Made executable so ServerApp can start the script directly.
            Run("chmod", $"+x \"{steamCmd}\"");
            SetConfig(nameof(Config.SteamCmdExe), steamCmd);
            SetConfig(nameof(Config.AppIdServer), "2430930");
            // Named after the configured app id; DeleteServerManifestBeforeUpdate must remove it.
            string manifest = Path.Combine(_dir, "steamapps", "appmanifest_2430930.acf");
            Directory.CreateDirectory(Path.GetDirectoryName(manifest));
            File.WriteAllText(manifest, string.Empty);
            ServerApp app = NewApp();
            app.DeleteServerManifestBeforeUpdate = true;
            app.ServerProcess = ServerProcessType.Update;

            int exitCode = app.PerformProfileShutdown(Snapshot(0), false, ServerUpdateType.Forced, false, false, CancellationToken.None);

            Assert.Equal(steamCmdExitCode, exitCode);
            // Expected order: install folder, anonymous login, app id with validate, then quit.
            Assert.Equal($"+force_install_dir {_dir} +login anonymous +app_update 2430930 validate +quit", File.ReadAllText(argsFile).Trim());
            Assert.False(File.Exists(manifest));
            // Only the last status is checked, since it alone tells success from failure.
            Assert.Equal(lastStatus, _statuses[_statuses.Count - 1]);
        }

        private ServerApp NewApp()
        {
            // Each status is appended to _statuses; ShutdownReason becomes the text of the RCON
            // broadcast.
            return new ServerApp(true) { SendAlerts = true, ShutdownReason = "维护", ServerStatusChangeCallback = _statuses.Add };
        }

        private ServerProfileSnapshot Snapshot(int rconPort)
        {
            // Fixed ports and an Alt1 save folder; RCON is enabled only when a port is given.
            return ServerProfileSnapshot.Create(new ServerProfile
            {
                ProfileName = "test",
                InstallDirectory = _dir,
                ServerMap = "TheIsland_WP",
                ServerIP = "127.0.0.1",
                ServerPort = 7791,
                QueryPort = 27091,
                AltSaveDirectoryName = "Alt1",
                RCONEnabled = rconPort > 0,
                RCONPort = rconPort,
                RCONPassword = "secret",
            });
        }

        private ServerProfileSnapshot StartServer(int rconPort)
        {
            string source = Path.Combine(_dir, "server.c");
            // pause() in an endless loop keeps the process alive, idle, until it is killed.
            File.WriteAllText(source, "#include <unistd.h>\nint main(void) { for (;;) pause(); }\n");
            // Built with gcc, so these tests need a C compiler on the machine.
            Assert.Equal(0, Run("gcc", $"-o \"{Path.Combine(_dir, "bin", "FakeServer")}\" \"{source}\""));

            ServerProfileSnapshot snapshot = Snapshot(rconPort);
            // Called with true here, the call starts the server and leaves its process id in the
            // snapshot.
            Assert.Equal(0, NewApp().PerformProfileShutdown(snapshot, true, ServerUpdateType.None, false, false, CancellationToken.None));
            // Kept so Dispose can kill the server even when a test fails.
            _serverPid = snapshot.LastProcessId;
            return snapshot;
        }

        /// <summary>
        /// Answers the RCON login and records each command; kills the server on the exit command
        /// when a process id is given, as the real server exits.
        /// </summary>
        private static void PlayRcon(TcpListener listener, List<string> commands, int exitingPid)
        {
            new Thread(() => {
                try {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (var reader = new BinaryReader(client.GetStream())) {
                        while (true) {
                            // Each packet is size, id and type, then a body ending in two zero
                            // bytes; size counts id and type (8 bytes) plus the body.
                            int size = reader.ReadInt32();
                            int id = reader.ReadInt32();
                            int type = reader.ReadInt32();
                            byte[] body = reader.ReadBytes(size - 8);
                            // Drops the two zero terminators: "saveworld" arrives with size 19 and
                            // a body of 11 bytes, 9 of them text.
                            string command = Encoding.UTF8.GetString(body, 0, body.Length - 2);
                            // Type 3 is the login, which is answered but not recorded, so only
                            // commands appear in the list.
                            if (type != 3) {
                                lock (commands) {
                                    commands.Add(command);
                                }
                                if (command == "DoExit" && exitingPid > 0) {
                                    Process.GetProcessById(exitingPid).Kill();
                                }
                            }
                            // A login gets a type 2 auth reply with the same id; each command gets
                            // a type 0 reply reading ok.
                            WritePacket(client.GetStream(), id, type == 3 ? 2 : 0, type == 3 ? string.Empty : "ok");
                        }
                    }
                } catch (IOException) {
                } finally {
                    // Reading past the closed connection throws EndOfStreamException, an
                    // IOException, which ends the loop; the listener is stopped in every case.
                    listener.Stop();
                }
            }) { IsBackground = true }.Start();
        }

        private static void WritePacket(Stream stream, int id, int type, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            var writer = new BinaryWriter(stream);
            // Size counts id and type (8), the body and the two trailing zero bytes: "ok" gives
            // 12.
            writer.Write(10 + bytes.Length);
            writer.Write(id);
            writer.Write(type);
            writer.Write(bytes);
            // Two zero bytes end the packet: the body's terminator and the empty trailing string.
            writer.Write((short)0);
            writer.Flush();
        }

        private static int Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false })) {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private void SetConfig(string name, object value)
        {
            // Only the first value is stored, so the stop test's second SetConfig of
            // ServerShutdown_ExitTimeout still restores the original.
            if (!_savedConfig.ContainsKey(name)) {
                _savedConfig[name] = Config.Default[name];
            }
            Config.Default[name] = value;
        }
    }
}
