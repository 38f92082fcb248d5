using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Patroller.Core.Extension
{
    public static class AsyncExtensions
    {
        /// <summary>
        /// Cancellation only stops the wait; the task keeps running and its later result or fault
        /// is not observed here.
        /// </summary>
        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            // Register to complete the source when the token has cancellation has been requested.
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                // Create a task that completes when either the async operation is completed or cancellation has been requested 
                if (task != await Task.WhenAny(task, tcs.Task))
                    // Operation cancelled
                    throw new OperationCanceledException(cancellationToken);
            }
            // Propagate the result
            return task.Result;
        }
    }
}
