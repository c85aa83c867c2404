/*
 * Choice of deploying ArkApi to no server, the current one, or all.
 */
namespace ServerManagerTool
{
    public enum DeployArkApiChoice
    {
        None,
        CurrentServer,
        AllServers,
    }
}
