/*
 * The lifecycle action ServerApp performs: start, stop or update.
 */
namespace ServerManagerTool.Enums
{
    public enum ServerProcessType
    {
        Start,
        Stop,
        Update,
    }
}
