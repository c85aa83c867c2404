using System.Configuration;

namespace ServerManagerTool
{
    /// <summary>
    /// The program's settings, kept per user by ApplicationSettingsBase (Default, Save()).
    /// The defaults fit the dedicated server this program manages.
    /// </summary>
    internal sealed partial class Config : ApplicationSettingsBase
    {
        private static readonly Config defaultInstance = (Config)Synchronized(new Config());

        public static Config Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("zh-CN")]
        public string CultureName
        {
            get { return (string)this[nameof(CultureName)]; }
            set { this[nameof(CultureName)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool InitialLanguageSelected
        {
            get { return (bool)this[nameof(InitialLanguageSelected)]; }
            set { this[nameof(InitialLanguageSelected)] = value; }
        }

        /// <summary>
        /// Root data folder (profiles, web panel data, plugin library, clusters); blank means the
        /// program's own folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DataDir
        {
            get { return (string)this[nameof(DataDir)]; }
            set { this[nameof(DataDir)] = value; }
        }

        /// <summary>
        /// Sub-folder of the data folder that holds one profile file per server.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Profiles")]
        public string ProfilesDir
        {
            get { return (string)this[nameof(ProfilesDir)]; }
            set { this[nameof(ProfilesDir)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("en-US.xaml")]
        public string DefaultGlobalizationFile
        {
            get { return (string)this[nameof(DefaultGlobalizationFile)]; }
            set { this[nameof(DefaultGlobalizationFile)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string MachinePublicIP
        {
            get { return (string)this[nameof(MachinePublicIP)]; }
            set { this[nameof(MachinePublicIP)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"ShooterGame\Binaries\Win64")]
        public string ServerBinaryRelativePath
        {
            get { return (string)this[nameof(ServerBinaryRelativePath)]; }
            set { this[nameof(ServerBinaryRelativePath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ArkAscendedServer.exe")]
        public string ServerExe
        {
            get { return (string)this[nameof(ServerExe)]; }
            set { this[nameof(ServerExe)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("AsaApiLoader.exe")]
        public string ServerExeAPI
        {
            get { return (string)this[nameof(ServerExeAPI)]; }
            set { this[nameof(ServerExeAPI)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ArkAscendedServer")]
        public string ServerProcessName
        {
            get { return (string)this[nameof(ServerProcessName)]; }
            set { this[nameof(ServerProcessName)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"ShooterGame\Saved")]
        public string SavedRelativePath
        {
            get { return (string)this[nameof(SavedRelativePath)]; }
            set { this[nameof(SavedRelativePath)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Logs")]
        public string LogsDir
        {
            get { return (string)this[nameof(LogsDir)]; }
            set { this[nameof(LogsDir)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(".arkprofile")]
        public string PlayerFileExtension
        {
            get { return (string)this[nameof(PlayerFileExtension)]; }
            set { this[nameof(PlayerFileExtension)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("saveworld")]
        public string ServerSaveCommand
        {
            get { return (string)this[nameof(ServerSaveCommand)]; }
            set { this[nameof(ServerSaveCommand)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ServerShutdown_EnableWorldSave
        {
            get { return (bool)this[nameof(ServerShutdown_EnableWorldSave)]; }
            set { this[nameof(ServerShutdown_EnableWorldSave)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("30")]
        public int ServerShutdown_WorldSaveDelay
        {
            get { return (int)this[nameof(ServerShutdown_WorldSaveDelay)]; }
            set { this[nameof(ServerShutdown_WorldSaveDelay)] = value; }
        }

        /// <summary>
        /// The RCON command that makes the server save and exit.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("DoExit")]
        public string ServerExitCommand
        {
            get { return (string)this[nameof(ServerExitCommand)]; }
            set { this[nameof(ServerExitCommand)] = value; }
        }

        /// <summary>
        /// Seconds the server has to exit after the exit command before its process is ended.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("120")]
        public int ServerShutdown_ExitTimeout
        {
            get { return (int)this[nameof(ServerShutdown_ExitTimeout)]; }
            set { this[nameof(ServerShutdown_ExitTimeout)] = value; }
        }

        /// <summary>
        /// {0} is the query port; the token must stand in the server's command line.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("?QueryPort={0}")]
        public string ServerCommandLineArgsMatchFormat
        {
            get { return (string)this[nameof(ServerCommandLineArgsMatchFormat)]; }
            set { this[nameof(ServerCommandLineArgsMatchFormat)] = value; }
        }

        /// <summary>
        /// {0} is the IP address the server binds to.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("?MultiHome={0}")]
        public string ServerCommandLineArgsIPMatchFormat
        {
            get { return (string)this[nameof(ServerCommandLineArgsIPMatchFormat)]; }
            set { this[nameof(ServerCommandLineArgsIPMatchFormat)] = value; }
        }

        /// <summary>
        /// SteamCMD, which installs and updates the server; a relative path is taken from the data folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(@"steamcmd\steamcmd.exe")]
        public string SteamCmdExe
        {
            get { return (string)this[nameof(SteamCmdExe)]; }
            set { this[nameof(SteamCmdExe)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2430930")]
        public string AppIdServer
        {
            get { return (string)this[nameof(AppIdServer)]; }
            set { this[nameof(AppIdServer)] = value; }
        }

        /// <summary>
        /// Where GeoIpResolver asks when no GeoLite2-City.mmdb is present; {0} is the IP address.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("https://api.country.is/{0}?fields=city,subdivision")]
        public string GeoIpLookupUrlFormat
        {
            get { return (string)this[nameof(GeoIpLookupUrlFormat)]; }
            set { this[nameof(GeoIpLookupUrlFormat)] = value; }
        }
    }
}
