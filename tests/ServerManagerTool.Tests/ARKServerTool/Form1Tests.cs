/*
 * Drives the tool's main form end to end through its buttons. Each test starts in a fresh working
 * folder from WorkFolder and may first lay out files, such as a config or SteamCMD unpacked from
 * the bundled zip and run to install the server. It then calls Ui to show the form, fill fields
 * and click one button. Finally it checks the message-box captions Ui collected and the files and
 * processes the click left behind. WaitFor polls for files that separately running processes write
 * later.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ARK_Server_Tool.Properties;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace ServerManagerTool.Tests.ARKServerTool
{
    /// <summary>
    /// Each job of the tool through Form1's buttons. Needs a display (xvfb-run) and MONO_IOMAP=all
    /// for the tool's .\ paths.
    /// </summary>
    public class Form1Tests : WorkFolder
    {
        /// <summary>
        /// Relative to the per-test working folder. The form loads it on show, and the Stop test
        /// waits for it to appear after starting the server executable directly.
        /// </summary>
        const string Config = "ARK_Server/ShooterGame/Saved/Config/WindowsServer/GameUserSettings.ini";

        /// <summary>
        /// Puts SteamCMD and the installed server in place, as Install_Click leaves them.
        /// </summary>
        static void Install()
        {
            new FastZip().ExtractZip(Download, "SteamCMD", "");
            // Waits for SteamCMD to finish, so the server executable exists before the form is
            // shown.
            Process.Start(new ProcessStartInfo("mono", "SteamCMD/steamcmd.exe +force_install_dir ..\\ARK_Server +app_update 376030") { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void LoadShowsTheServersConfig()
        {
            // Only PVE, password and session name are written. The checks on Hardcore, port and
            // players therefore see the form's own defaults: unchecked, 27015 and 70.
            Directory.CreateDirectory(Path.GetDirectoryName(Config));
            File.WriteAllText(Config, "[ServerSettings]\r\nServerPVE=True\r\nServerPassword=secret\r\n[SessionSettings]\r\nSessionName=My Island\r\n");
            // No button is named, so only showing the form, which runs its load, is exercised.
            Ui(form =>
            {
                Assert.True(Find<CheckBox>(form, "PVE").Checked);
                Assert.False(Find<CheckBox>(form, "Hardcore").Checked);
                Assert.Equal("secret", Find<TextBox>(form, "ServerPassword").Text);
                Assert.Equal("My Island", Find<TextBox>(form, "ServerName").Text);
                Assert.Equal("27015", Find<TextBox>(form, "ServerPort").Text);
                Assert.Equal("70", Find<TextBox>(form, "PlayerNumber").Text);
            });
        }

        [Fact]
        public void SaveWritesTheFormToTheServersConfig()
        {
            // The fields are set before SaveConfig is clicked, and Ui returns the single
            // message-box caption that appeared.
            var boxes = Ui(form =>
            {
                Find<TextBox>(form, "ServerName").Text = "My Island";
                Find<CheckBox>(form, "PVE").Checked = true;
                Find<CheckBox>(form, "PlayerJoin").Checked = true;
                Find<TextBox>(form, "PlayerNumber").Text = "20";
            }, "SaveConfig");
            Assert.Equal(new[] { "设置" }, boxes);
            // Read back under lower-case ark_server, not the spelling in Config; with
            // MONO_IOMAP=all both names reach the same file.
            string saved = File.ReadAllText("ark_server/ShooterGame/Saved/Config/WindowsServer/GameUserSettings.ini");
            Assert.Contains("[SessionSettings]\r\nSessionName=My Island\r\n", saved);
            Assert.Contains("ServerPVE=True\r\n", saved);
            // A checked PlayerJoin box is written as DontAlwaysNotifyPlayerJoined=False, so the
            // box and the key have opposite sense.
            Assert.Contains("DontAlwaysNotifyPlayerJoined=False\r\n", saved);
            Assert.Contains("[/Script/Engine.GameSession]\r\nMaxPlayers=20\r\n", saved);
        }

        [Fact]
        public void InstallDownloadsSteamCmdWhichInstallsTheServer()
        {
            // DownloadServer is given the bundled zip, and its Url becomes the SteamCmdUrl
            // setting, so Install fetches from the test instead of the network.
            using (var server = new DownloadServer(Download))
            {
                Settings.Default["SteamCmdUrl"] = server.Url;
                Assert.Equal(new[] { "SteamCMD" }, Ui(null, "Install"));
            }
            // SteamCMD keeps installing after the click returns, so the executable is polled for,
            // up to 300 tries of 100 ms (30 seconds).
            WaitFor(ServerExe);
            Assert.True(File.Exists("SteamCMD/steamcmd.exe"));
        }

        [Fact]
        public void StartRunsTheServerWithPortAndPlayers()
        {
            // As a Save before Install leaves it: the install folder under another case.
            Directory.CreateDirectory("ark_server");
            Install();
            Ui(form =>
            {
                Find<TextBox>(form, "ServerPort").Text = "27016";
                Find<TextBox>(form, "PlayerNumber").Text = "10";
            }, "Start");
            // Start does not wait for the server, so its log is polled for; the log carries the
            // command line checked next.
            string log = WaitFor("ARK_Server/ShooterGame/Saved/Logs/ShooterGame.log");
            // The port 27016 and the player count 10 typed into the fields must both appear in the
            // launch arguments.
            Assert.Contains("TheIsland?QueryPort=27016?MaxPlayers=10?listen -nosteamclient -game -server -log", log);
            // Exactly one server process must be running; WorkFolder.Dispose kills it afterwards.
            Assert.Single(Servers());
        }

        [Fact]
        public void StartRefusesFieldsThatAreNotNumbers()
        {
            // Text that is not a number in PlayerNumber makes Start show exactly one box, with
            // this caption.
            Assert.Equal(new[] { "警告" }, Ui(form => Find<TextBox>(form, "PlayerNumber").Text = "seventy", "Start"));
        }

        [Fact]
        public void StopKillsTheServer()
        {
            Install();
            // Started outside the form; the form that Ui shows afterwards never launched this
            // process.
            Process server = Process.Start(new ProcessStartInfo(Path.GetFullPath(ServerExe)) { UseShellExecute = false });
            // The config appearing is taken as the sign that the server is up before Stop is
            // clicked.
            WaitFor(Config);
            Assert.Equal(new[] { "警告" }, Ui(null, "Stop"));
            // Stop must end the process within 10 seconds.
            Assert.True(server.WaitForExit(10000));
        }

        [Fact]
        public void UpdateRunsSteamCmdAgain()
        {
            // Only SteamCMD is unpacked and the server is not installed, so the executable can
            // appear only through Update's own SteamCMD run.
            new FastZip().ExtractZip(Download, "SteamCMD", "");
            Assert.Equal(new[] { "警告" }, Ui(null, "Update"));
            WaitFor(ServerExe);
        }
    }
}
