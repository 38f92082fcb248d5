// Stand-in for Lantedor.Threading.Tasks (the maker's task helpers): waiting on a task with a
// cancellation token, waiting without throwing, and fire-and-forget.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Threading.Tasks
{
    public static partial class TaskExtensions
    {
        /// <summary>
        /// Completes as <paramref name="task"/> completes, or throws <see cref="OperationCanceledException"/>
        /// when <paramref name="cancellationToken"/> fires first. The task itself keeps running.
        /// </summary>
        public static async Task WaitAsync(this Task task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled || task.IsCompleted)
            {
                await task.ConfigureAwait(false);
                return;
            }

            var cancelled = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (cancellationToken.Register(() => cancelled.TrySetResult(true)))
            {
                if (await Task.WhenAny(task, cancelled.Task).ConfigureAwait(false) != task)
                {
                    throw new OperationCanceledException(cancellationToken);
                }
            }

            await task.ConfigureAwait(false);
        }

        public static Task WithCancellation(this Task task, CancellationToken cancellationToken)
        {
            return task.WaitAsync(cancellationToken);
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            await ((Task)task).WaitAsync(cancellationToken).ConfigureAwait(false);
            return task.Result;
        }

        /// <summary>Waits for the task, swallowing its failure or cancellation.</summary>
        public static void WaitSilent(this Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
            catch (OperationCanceledException)
            {
            }
        }
    }

    public static partial class TaskEx
    {
        /// <summary>Lets the task run on; its exception is observed so that it never goes unobserved.</summary>
        public static void FireAndForget(Task task)
        {
            task?.ContinueWith(t => { var ignored = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
