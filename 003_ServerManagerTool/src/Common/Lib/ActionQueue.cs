using System;
using System.Threading.Tasks;

namespace ServerManagerTool.Common.Lib
{
    /// <summary>
    /// Runs posted actions one at a time, in the order they were posted.
    /// </summary>
    public sealed class ActionQueue
    {
        private readonly object _sync = new object();
        private Task _tail = Task.CompletedTask;

        public Task PostAction(Action action)
        {
            lock (_sync) {
                Task task = _tail.ContinueWith(_ => action(), TaskScheduler.Default);
                _tail = task;
                return task;
            }
        }
    }
}
