/*
 * Checks the game data embedded in the program: the JSON must parse, and its Engrams array must
 * hold exactly 420 entries, each with the same Mod value and a class name beginning with
 * PrimalItem, with the first entry pinned.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using ServerManagerTool.Utils;
using Xunit;

namespace ServerManagerTool.Tests.Utils
{
    public class EmbeddedGameDataTests
    {
        [Fact]
        public void JsonParsesAndListsTheSPlusEngrams()
        {
            JArray engrams = (JArray)JObject.Parse(EmbeddedGameData.ZalritixGameDataJson)["Engrams"];
            Assert.Equal(420, engrams.Count);
            Assert.All(engrams, engram => Assert.Equal("S+模组", (string)engram["Mod"]));
            Assert.All(engrams, engram => Assert.StartsWith("PrimalItem", (string)engram["ClassName"]));
            Assert.Equal("PrimalItemStructure_SPlusCraftingStation_C", (string)engrams.First()["ClassName"]);
        }
    }
}
