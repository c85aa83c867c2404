/*
 * Holds one server's settings as a JSON-serialized object, with the defaults a new profile starts
 * with, and works out where the map's save files live. LoadFrom reads a file and remembers its
 * path. SaveProfile writes back to that path, or to <ProfileID>.json in the profiles folder for a
 * profile that was never loaded. The save-path helpers join the install folder, the configured
 * saved folder, the save folder and the map or PGM name.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace ServerManagerTool.Lib
{
    /// <summary>
    /// The persisted configuration of one server, kept as one JSON file in the profiles folder.
    /// </summary>
    public class ServerProfile
    {
        /// <summary>
        /// Each new instance gets a fresh GUID; loading replaces it with the stored id when the
        /// file has one.
        /// </summary>
        public string ProfileID { get; set; } = Guid.NewGuid().ToString();
        public string ProfileName { get; set; } = string.Empty;
        public int Sequence { get; set; } = 1;
        public string InstallDirectory { get; set; } = string.Empty;
        public string ServerName { get; set; } = string.Empty;
        public string ServerMap { get; set; } = "TheIsland_WP";
        public string ServerIP { get; set; } = string.Empty;
        public int ServerPort { get; set; } = 7777;
        public int QueryPort { get; set; } = 27015;
        public int MaxPlayers { get; set; } = 70;
        public bool RCONEnabled { get; set; }
        public int RCONPort { get; set; } = 27020;
        public string RCONPassword { get; set; } = string.Empty;
        public string AltSaveDirectoryName { get; set; } = string.Empty;
        public bool PGM_Enabled { get; set; }
        public string PGM_Name { get; set; } = string.Empty;
        public bool EnableArkApi { get; set; }
        public StringIniValueList ServerFilesAdmins { get; set; } = new StringIniValueList();

        /// <summary>
        /// The process this program last started for the profile, so that it is found again.
        /// </summary>
        public int LastProcessId { get; set; }
        /// <summary>
        /// Null when the start time of the started process could not be read.
        /// </summary>
        public DateTime? LastProcessStartTimeUtc { get; set; }

        /// <summary>
        /// Not written to the JSON; it is set by LoadFrom or SaveProfile, so a loaded profile saves
        /// back to its own file.
        /// </summary>
        [JsonIgnore]
        public string ProfileFile { get; set; }

        public static ServerProfile LoadFrom(string file)
        {
            // A file holding only JSON null gives null here, and ServerManager's filter then drops
            // it.
            var profile = JsonConvert.DeserializeObject<ServerProfile>(File.ReadAllText(file, Encoding.UTF8));
            if (profile != null) {
                profile.ProfileFile = file;
            }
            return profile;
        }

        public void SaveProfile()
        {
            if (string.IsNullOrWhiteSpace(ProfileFile)) {
                ProfileFile = Path.Combine(ServerManager.GetProfilesDirectory(), ProfileID + ".json");
            }

            // Creates the profiles folder on the first save; nothing happens if it exists.
            Directory.CreateDirectory(Path.GetDirectoryName(ProfileFile));
            File.WriteAllText(ProfileFile, JsonConvert.SerializeObject(this, Formatting.Indented), Encoding.UTF8);
        }

        public static string GetProfileMapName(ServerProfile profile)
        {
            return profile?.ServerMap ?? string.Empty;
        }

        public static string ResolveProfileSavePath(ServerProfile profile)
        {
            if (profile == null) {
                return string.Empty;
            }

            return ResolveProfileSavePath(profile.InstallDirectory, profile.AltSaveDirectoryName, profile.PGM_Enabled, profile.PGM_Name, profile.ServerMap);
        }

        /// <summary>
        /// The map's save folder: &lt;install&gt;/&lt;Saved&gt;/SavedArks (or the alternative save folder)/&lt;map, or PGM name&gt;.
        /// </summary>
        public static string ResolveProfileSavePath(string installDirectory, string altSaveDirectoryName, bool pgmEnabled, string pgmName, string serverMap)
        {
            if (string.IsNullOrWhiteSpace(installDirectory)) {
                return string.Empty;
            }

            // For example, install D:\Ark, a blank alternative name, PGM off and map TheIsland_WP
            // give D:\Ark\ShooterGame\Saved\SavedArks\TheIsland_WP with the default
            // SavedRelativePath.
            string saveFolder = string.IsNullOrWhiteSpace(altSaveDirectoryName) ? "SavedArks" : altSaveDirectoryName.Trim();
            // The PGM name is used only when PGM is enabled and the name is not blank; otherwise
            // the map name is used, and a null map counts as empty.
            string mapFolder = pgmEnabled && !string.IsNullOrWhiteSpace(pgmName) ? pgmName.Trim() : serverMap ?? string.Empty;
            return Path.Combine(installDirectory, Config.Default.SavedRelativePath, saveFolder, mapFolder);
        }
    }
}
