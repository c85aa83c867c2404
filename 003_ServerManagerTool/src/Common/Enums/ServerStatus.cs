namespace ServerManagerTool.Common.Enums
{
    public enum ServerStatus
    {
        Unknown,
        Uninstalled,
        Stopped,
        Error,
        Idle,
        Updating,
        Starting,
        Started,
        Stopping,
    }
}
