/*
 * Forced makes ServerApp update, whatever its ServerProcess is.
 */
namespace ServerManagerTool.Enums
{
    public enum ServerUpdateType
    {
        None,
        Forced,
    }
}
