/*
 * Tests ServerProfile saving and loading, save-path resolution and server process lookup against
 * the shared Config.Default and ServerManager.Instance. The constructor points DataDir at a fresh
 * temporary folder and sets the relative paths. Dispose puts the old values back, clears the
 * loaded servers and deletes the folder. The Config collection keeps these tests apart from other
 * classes that change the same settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ServerManagerTool.Lib;
using Xunit;

namespace ServerManagerTool.Tests
{
    /// <summary>
    /// Data folder in a temporary folder; the Windows-style relative paths written with "/".
    /// </summary>
    [Collection("Config")]
    public class ServerProfileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own data folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "smt-lib-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so these capture the values from
        /// before the test changes them.
        /// </summary>
        private readonly string _oldDataDir = Config.Default.DataDir;
        private readonly string _oldBinaryPath = Config.Default.ServerBinaryRelativePath;
        private readonly string _oldSavedPath = Config.Default.SavedRelativePath;

        public ServerProfileTests()
        {
            Config.Default.DataDir = _folder;
            Config.Default.ServerBinaryRelativePath = "ShooterGame/Binaries/Win64";
            Config.Default.SavedRelativePath = "ShooterGame/Saved";
        }

        public void Dispose()
        {
            Config.Default.DataDir = _oldDataDir;
            Config.Default.ServerBinaryRelativePath = _oldBinaryPath;
            Config.Default.SavedRelativePath = _oldSavedPath;
            // The singleton keeps loaded servers, so they are cleared to stop this test's profiles
            // carrying into another.
            ServerManager.Instance.Servers.Clear();
            // A test that saves nothing leaves no folder, and Delete on a missing folder would
            // throw.
            if (Directory.Exists(_folder)) {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void SavedProfilesLoadBackInSequenceOrderAndABrokenFileIsSkipped()
        {
            // Saved first but with Sequence 2, so loading must order by Sequence rather than by
            // save order.
            var second = new ServerProfile { ProfileName = "second", Sequence = 2, QueryPort = 27016, RCONPassword = "pw" };
            second.ServerFilesAdmins.Add("EOS_admin");
            second.SaveProfile();
            new ServerProfile { ProfileName = "first", Sequence = 1 }.SaveProfile();
            // An unparsable file beside the good ones must be skipped, not fail the load or add a
            // profile.
            File.WriteAllText(Path.Combine(_folder, "Profiles", "broken.json"), "{ not json");

            ServerManager.Instance.LoadProfiles();

            var loaded = ServerManager.Instance.Servers.Select(server => server.Profile).ToList();
            Assert.Equal(new[] { "first", "second" }, loaded.Select(profile => profile.ProfileName));
            Assert.Equal((27016, "pw"), (loaded[1].QueryPort, loaded[1].RCONPassword));
            Assert.Equal(new[] { "EOS_admin" }, loaded[1].ServerFilesAdmins);
            // Each loaded profile remembers its file, named after its ProfileID under
            // DataDir/Profiles.
            Assert.Equal(Path.Combine(_folder, "Profiles", second.ProfileID + ".json"), loaded[1].ProfileFile);
        }

        /// <summary>
        /// With no alternative folder, the path is SavedArks plus the map. An alternative name is
        /// trimmed and replaces SavedArks. With PGM on, a trimmed PGM name replaces the map folder,
        /// but a blank one falls back to the map.
        /// </summary>
        [Theory]
        [InlineData("", false, "", "/srv/ark/ShooterGame/Saved/SavedArks/TheIsland_WP")]
        [InlineData(" Alt1 ", false, "", "/srv/ark/ShooterGame/Saved/Alt1/TheIsland_WP")]
        [InlineData("", true, " MyGame ", "/srv/ark/ShooterGame/Saved/SavedArks/MyGame")]
        [InlineData("", true, " ", "/srv/ark/ShooterGame/Saved/SavedArks/TheIsland_WP")]
        public void SavePathUsesTheAlternativeFolderAndPgmName(string altSave, bool pgmEnabled, string pgmName, string expected)
        {
            // ServerMap is not set, so TheIsland_WP in the expected paths comes from the profile's
            // default map.
            var profile = new ServerProfile { InstallDirectory = "/srv/ark", AltSaveDirectoryName = altSave, PGM_Enabled = pgmEnabled, PGM_Name = pgmName };

            Assert.Equal(expected, ServerProfile.ResolveProfileSavePath(profile));
            // A profile with no InstallDirectory gives an empty path.
            Assert.Equal(string.Empty, ServerProfile.ResolveProfileSavePath(new ServerProfile()));
        }

        [Fact]
        public void FindTellsNotInstalledFromInstalledButNotRunning()
        {
            // No executable exists in the folder yet, so the first Find reports not installed.
            var criteria = new ServerProcessLocatorCriteria { InstallDirectory = _folder, QueryPort = 27015, EnableArkApi = true };

            Assert.Null(ServerProcessLocator.Find(criteria, out bool installed));
            Assert.False(installed);

            string binaries = Path.Combine(_folder, "ShooterGame", "Binaries", "Win64");
            Directory.CreateDirectory(binaries);
            // With EnableArkApi the locator checks for the ServerExeAPI file, so creating it empty
            // is enough to count as installed.
            File.WriteAllText(Path.Combine(binaries, Config.Default.ServerExeAPI), string.Empty);
            // A remembered process id now held by another program is not the server.
            criteria.KnownProcessId = Process.GetCurrentProcess().Id;

            // The remembered id belongs to the test runner, which is not accepted as the server.
            // Find still returns null, while installed is now true.
            Assert.Null(ServerProcessLocator.Find(criteria, out installed));
            Assert.True(installed);
        }
    }
}
