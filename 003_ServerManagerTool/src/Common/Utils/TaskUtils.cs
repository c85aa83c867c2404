using System.Threading.Tasks;
using NLog;

namespace ServerManagerTool.Common.Utils
{
    public static class TaskUtils
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lets the task run on without awaiting it; a fault is observed and logged.
        /// </summary>
        public static void DoNotWait(Task task)
        {
            task?.ContinueWith(t => Logger.Error(t.Exception, "Background task failed."), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
