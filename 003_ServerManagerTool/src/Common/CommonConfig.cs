using System.Configuration;

namespace ServerManagerTool.Common
{
    /// <summary>
    /// Settings shared by the server lifecycle code, kept per user like Config.
    /// </summary>
    internal sealed class CommonConfig : ApplicationSettingsBase
    {
        private static readonly CommonConfig defaultInstance = (CommonConfig)Synchronized(new CommonConfig());

        public static CommonConfig Default => defaultInstance;

        /// <summary>
        /// Leaves "+quit" off the SteamCMD command line.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SteamCmdRemoveQuit
        {
            get { return (bool)this[nameof(SteamCmdRemoveQuit)]; }
            set { this[nameof(SteamCmdRemoveQuit)] = value; }
        }
    }
}
