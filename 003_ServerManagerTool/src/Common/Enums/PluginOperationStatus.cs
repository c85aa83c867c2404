/*
 * Outcome of a plugin operation: succeeded, skipped or failed.
 */
namespace ServerManagerTool.Common.Enums
{
    internal enum PluginOperationStatus
    {
        Success,
        Skipped,
        Failed,
    }
}
