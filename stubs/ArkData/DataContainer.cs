// Stands in for the ArkData library: lists the player profile files of a save folder.
// It does not parse the binary contents of those files; only PlayerId (from the file name) is filled in.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ArkData
{
    public class DataContainer
    {
        public List<PlayerData> Players { get; } = new List<PlayerData>();

        public static DataContainer Create(string playerDirectory, string tribeDirectory)
        {
            var container = new DataContainer();
            container.Players.AddRange(Directory.GetFiles(playerDirectory, "*.arkprofile")
                .Select(file => new PlayerData { PlayerId = Path.GetFileNameWithoutExtension(file) }));
            return container;
        }
    }
}
