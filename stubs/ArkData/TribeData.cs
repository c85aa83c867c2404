// Stands in for the ArkData library: tribe record of a tribe file.
// It does not parse the binary contents of tribe files; nothing creates it yet.
namespace ArkData
{
    public class TribeData
    {
        public string Name { get; set; }
    }
}
