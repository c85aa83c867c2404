/*
 * States a managed server passes through, reported through ServerApp's status callback.
 */
namespace ServerManagerTool.Common.Enums
{
    public enum ServerStatus
    {
        Unknown,
        Stopped,
        Error,
        Idle,
        Starting,
        Started,
        Uninstalled,
        Updating,
        Stopping,
    }
}
