// Stands in for the QueryMaster library: only the members the callers use.
namespace QueryMaster
{
    public enum EngineType
    {
        Source,
        GoldSource
    }
}
