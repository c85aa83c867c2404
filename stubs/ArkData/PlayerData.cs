// Stands in for the ArkData library: player record of a profile file.
// It does not parse the binary contents of the file; only PlayerId is filled in.
namespace ArkData
{
    public class PlayerData
    {
        public string PlayerId { get; set; }
        public string PlayerName { get; set; }
        public string CharacterName { get; set; }
        public long CharacterId { get; set; }
        public short Level { get; set; }
        public int? TribeId { get; set; }
        public TribeData Tribe { get; set; }
    }
}
