namespace ServerManagerTool.Lib
{
    /// <summary>
    /// One managed server: its persisted profile and its live state.
    /// </summary>
    public class Server
    {
        public Server(ServerProfile profile)
        {
            Profile = profile;
            Runtime = new ServerRuntime();
        }

        public ServerProfile Profile { get; }

        public ServerRuntime Runtime { get; }
    }
}
