/*
 * Returns a task that completes with true after the given delay.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace CodeStash.Addin.Helpers
{
    public class TaskHelper
    {
        public static Task<bool> CreateDelayTask(int milliSecondsTimeout)
        {
            var tcs = new TaskCompletionSource<bool>();
            // The single-argument Timer passes itself as state, and a period of -1 makes it fire
            // once, dispose itself and complete the task.
            new Timer(self => { ((IDisposable)self).Dispose(); tcs.TrySetResult(true); }).Change(milliSecondsTimeout, -1);
            return tcs.Task;
        }
    }
}
