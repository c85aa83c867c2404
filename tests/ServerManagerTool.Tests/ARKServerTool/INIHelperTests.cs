/*
 * Checks INIHelper reading and writing one ini file in the per-test working folder. It covers
 * defaults for an absent section or key, matching of path, section and key regardless of case and
 * padding, and how ReadBool reads True, False and 1.
 */
using System.IO;
using ARK_Server_Tool;
using Xunit;

namespace ServerManagerTool.Tests.ARKServerTool
{
    public class INIHelperTests : WorkFolder
    {
        /// <summary>
        /// The backslash path with mixed case must reach the lower-case saved/game.INI written in
        /// KeyIsFoundWhateverItsCase.
        /// </summary>
        readonly INIHelper ini = new INIHelper(@".\Saved\Game.ini");

        [Fact]
        public void MissingKeyGivesTheDefault()
        {
            ini.Write("ServerSettings", "ServerPVE", "True");
            Assert.Equal("70", ini.Read("ServerSettings", "MaxPlayers", "70"));
            // The key exists, but in another section, so the default still comes back.
            Assert.Equal("70", ini.Read("SessionSettings", "ServerPVE", "70"));
        }

        [Fact]
        public void KeyIsFoundWhateverItsCase()
        {
            Directory.CreateDirectory("saved");
            // Section, key and value differ in case and the key line has spaces around it; the
            // read must still match and give true.
            File.WriteAllText("saved/game.INI", "[serverSETTINGS]\r\n serverpve = true \r\n");
            Assert.True(ini.ReadBool("ServerSettings", "ServerPVE", "false"));
        }

        [Fact]
        public void BoolsRoundTripAsTrueAndFalse()
        {
            ini.Write("ServerSettings", "ServerPVE", true.ToString());
            ini.Write("ServerSettings", "ServerHardcore", false.ToString());
            Assert.True(ini.ReadBool("ServerSettings", "ServerPVE", "false"));
            Assert.False(ini.ReadBool("ServerSettings", "ServerHardcore", "true"));
        }

        [Fact]
        public void OneIsTrue()
        {
            ini.Write("ServerSettings", "ServerPVE", "1");
            // A stored 1 reads as true as well as the text True.
            Assert.True(ini.ReadBool("ServerSettings", "ServerPVE", "false"));
        }
    }
}
