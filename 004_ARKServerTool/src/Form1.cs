/*
 * Drives a game server setup from one window. Install downloads and unpacks SteamCMD, then has it
 * install the server, and Update reruns that install. Start launches the server process and Stop
 * kills it. The checkboxes and text boxes mirror keys in the server's GameUserSettings.ini: on
 * load the config folder is created and every control is filled from the file, and SaveConfig
 * writes them back. Start reads the port and player count straight from the form, so edits apply
 * to a launch without saving.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace ARK_Server_Tool
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// LoadConfig reads these keys and SaveConfig writes the same ones, so a key added to one
        /// method must be added to the other.
        /// </summary>
        INIHelper CONFIG_File = new INIHelper(@".\ark_server\ShooterGame\Saved\Config\WindowsServer\GameUserSettings.ini");
        INIHelper CONFIG_Settings = new INIHelper(@".\ServerToolSettings.ini");
        /// <summary>
        /// Relative path to the folder holding CONFIG_File's INI; ConfigDir creates it when the
        /// form loads.
        /// </summary>
        string path = @"ark_server\ShooterGame\Saved\Config\WindowsServer\";

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ConfigDir runs before LoadConfig so the INI's folder exists first; a missing file just
        /// yields each default given in LoadConfig.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            ConfigDir();
            LoadConfig();
        }

        /// <summary>
        /// A key absent from the INI takes the default shown, so a fresh install shows 70 players,
        /// port 27015 and difficulty 0.200000.
        /// </summary>
        void LoadConfig()
        {
            ShowPlayerMarker.Checked = CONFIG_File.ReadBool("ServerSettings", "ShowMapPlayerLocation", "false");
            Hardcore.Checked = CONFIG_File.ReadBool("ServerSettings", "ServerHardcore", "false");
            VoiceChat.Checked = CONFIG_File.ReadBool("ServerSettings", "GlobalVoiceChat", "false");
            NearVoice.Checked = CONFIG_File.ReadBool("ServerSettings", "ProximityChat", "false");
            Download.Checked = CONFIG_File.ReadBool("ServerSettings", "NoTributeDownloads", "false");
            PlayerLeft.Checked = CONFIG_File.ReadBool("ServerSettings", "AlwaysNotifyPlayerLeft", "false");
            // The file stores the negative flag, so the box shows its inverse:
            // DontAlwaysNotifyPlayerJoined=False leaves PlayerJoin checked, and SaveConfig inverts
            // it back.
            PlayerJoin.Checked = !CONFIG_File.ReadBool("ServerSettings", "DontAlwaysNotifyPlayerJoined", "false");
            PVE.Checked = CONFIG_File.ReadBool("ServerSettings", "ServerPVE", "false");
            crosshair.Checked = CONFIG_File.ReadBool("ServerSettings", "ServerCrosshair", "false");
            NoHUD.Checked = CONFIG_File.ReadBool("ServerSettings", "ServerForceNoHUD", "false");
            ThirdPerson.Checked = CONFIG_File.ReadBool("ServerSettings", "AllowThirdPersonPlayer", "false");
            PlayerNumber.Text = CONFIG_File.Read("/Script/Engine.GameSession", "MaxPlayers", "70");
            ServerPassword.Text = CONFIG_File.Read("ServerSettings", "ServerPassword", "");
            AdminPassword.Text = CONFIG_File.Read("ServerSettings", "ServerAdminPassword", "");
            ServerName.Text = CONFIG_File.Read("SessionSettings", "SessionName", "");
            ServerPort.Text = CONFIG_File.Read("SessionSettings", "QueryPort", "27015");
            Difficulty.Text = CONFIG_File.Read("ServerSettings", "DifficultyOffset", "0.200000");
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists, so the check only
        /// logs; any exception is printed to the console and loading carries on.
        /// </summary>
        void ConfigDir()
        {
            try
            {
                // Determine whether the directory exists.
                if (Directory.Exists(path))
                {
                    Console.WriteLine("That path exists already.");

                }
                // Try to create the directory.
                Directory.CreateDirectory(path);
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(path));
            }
            catch (Exception e)
            {
                Console.WriteLine("The Progess Failed:{0}", e.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread, so the window stays unresponsive while the download and
        /// extraction run.
        /// </summary>
        private void Install_Click(object sender, EventArgs e)
        {
            string zippath = @"steamCMD.zip";
            string extractPath = @"SteamCMD";
            using (WebClient wc1 = new WebClient())
            {
                // Repeats download and extraction until steamcmd.exe exists, so an existing
                // SteamCMD folder skips straight to the install command.
                while (!File.Exists(@".\SteamCMD\steamcmd.exe"))
                {
                    // Adds TLS 1.2 to the allowed protocols, keeping the others, before the HTTPS
                    // download.
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                    wc1.DownloadFile(Properties.Settings.Default.SteamCmdUrl, "steamCMD.zip");
                    if (File.Exists(@".\steamCMD.zip"))
                    {
                        FastZip fz = new FastZip();
                        fz.ExtractZip(zippath, extractPath, "");
                    }
                }
            }
            
            string arg = "+login anonymous +force_install_dir ..\\ARK_Server +app_update 376030 validate +quit";
            // Process.Start returns at once, so SteamCMD keeps working in its own window after the
            // message box appears.
            Process.Start(@".\SteamCMD\steamcmd.exe", arg);
            MessageBox.Show("SteamCMD正在下载服务器端中.因地区原因.速度可能不同.请等待下载完自动关闭", "SteamCMD");
        }

        private void Start_Click(object sender, EventArgs e)
        {
            int port;
            int players;
            // Both values must parse as integers: "27015" and "70" give
            // TheIsland?QueryPort=27015?MaxPlayers=70?listen plus the switches, while text like
            // "70a" shows the warning and nothing starts.
            if (!int.TryParse(ServerPort.Text, out port) || !int.TryParse(PlayerNumber.Text, out players))
            {
                MessageBox.Show("端口和玩家人数必须是数字", "警告");
                return;
            }
            string arg = "TheIsland?QueryPort=" + port + "?MaxPlayers=" + players + "?listen -nosteamclient -game -server -log";
            Process.Start(@".\ARK_Server\ShooterGame\Binaries\Win64\ShooterGameServer.exe", arg);
            MessageBox.Show(arg);
        }

        private void Stop_Click(object sender, EventArgs e)
        {
            // The warning is modal, so the kill happens only after it is dismissed; killing ends
            // the server at once without its own shutdown.
            MessageBox.Show("请确定你已经在游戏控制台里输入过了saveworld指令", "警告");
            Process[] mProcess = Process.GetProcessesByName("ShooterGameServer");
            // Only the first process with that name is killed; any others keep running.
            if (mProcess.Length > 0)//判断指定进程是否运行，意在强制关闭运行中的进程
                Process.GetProcessesByName("ShooterGameServer")[0].Kill();//关闭指定进程
        }

        /// <summary>
        /// Sends the same SteamCMD command as Install, so steamcmd.exe must already be in place
        /// from Install.
        /// </summary>
        private void Update_Click(object sender, EventArgs e)
        {
            MessageBox.Show("请确定你已经准备好升级服务器了", "警告");
            string arg = "+login anonymous +force_install_dir ..\\ARK_Server +app_update 376030 validate +quit";
            Process.Start(@".\SteamCMD\steamcmd.exe", arg);
        }

        /// <summary>
        /// Booleans are written as "True"/"False", which ReadBool parses ignoring case; text boxes
        /// are saved exactly as typed, so a non-numeric port saves and reloads, and only Start
        /// rejects it.
        /// </summary>
        private void SaveConfig_Click(object sender, EventArgs e)
        {
            CONFIG_File.Write("ServerSettings", "ShowMapPlayerLocation", ShowPlayerMarker.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "ServerHardcore", Hardcore.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "GlobalVoiceChat", VoiceChat.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "ProximityChat", NearVoice.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "NoTributeDownloads", Download.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "AllowThirdPersonPlayer", ThirdPerson.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "AlwaysNotifyPlayerLeft", PlayerLeft.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "DontAlwaysNotifyPlayerJoined", (!PlayerJoin.Checked).ToString());
            CONFIG_File.Write("ServerSettings", "ServerPVE", PVE.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "ServerCrosshair", crosshair.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "ServerForceNoHUD", NoHUD.Checked.ToString());
            CONFIG_File.Write("ServerSettings", "ServerPassword", ServerPassword.Text);
            CONFIG_File.Write("ServerSettings", "ServerAdminPassword", AdminPassword.Text);
            CONFIG_File.Write("SessionSettings", "SessionName", ServerName.Text);
            CONFIG_File.Write("SessionSettings", "QueryPort", ServerPort.Text);
            CONFIG_File.Write("ServerSettings", "DifficultyOffset", Difficulty.Text);
            CONFIG_File.Write("/Script/Engine.GameSession", "MaxPlayers", PlayerNumber.Text);
            MessageBox.Show("设置保存完毕","设置");
        }
    }
}
