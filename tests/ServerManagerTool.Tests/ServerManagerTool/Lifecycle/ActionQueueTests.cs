/*
 * Checks that ActionQueue runs posted actions one at a time in posting order; each PostAction
 * returns a task the test waits on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ServerManagerTool.Common.Lib;
using Xunit;

namespace ServerManagerTool.Tests
{
    public class ActionQueueTests
    {
        [Fact]
        public void PostedActionsRunOneAfterAnotherInTheOrderPosted()
        {
            var queue = new ActionQueue();
            var order = new List<int>();
            // earlier actions take longer, so any overlap would change the order
            Task[] tasks = Enumerable.Range(0, 5)
                                     .Select(i => queue.PostAction(() => {
                                         // Action 0 sleeps 50 ms down to action 4 at 10 ms; run in
                                         // parallel, action 4 would finish first.
                                         Thread.Sleep(50 - i * 10);
                                         // Locked so that any overlap shows up as a wrong order
                                         // rather than a damaged list.
                                         lock (order) {
                                             order.Add(i);
                                         }
                                     }))
                                     .ToArray();

            // Five seconds leaves wide margin over the 150 ms of sleeps; false means some action
            // never finished.
            Assert.True(Task.WaitAll(tasks, 5000));
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
        }
    }
}
