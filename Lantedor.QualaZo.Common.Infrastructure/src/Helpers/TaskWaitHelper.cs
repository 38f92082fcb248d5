using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.Threading.Tasks;

namespace Lantedor.QualaZo.Common.Infrastructure.Helpers
{
    /// <summary>
    /// Readonly struct that only bundles the logger, prefix and success level, so creating one per
    /// call costs no allocation.
    /// </summary>
    public readonly struct TaskWaitHelper
    {
        public const TraceEventType DefaultSuccessSeverityLevel = TraceEventType.Verbose;

        private TraceSource Logger { get; }
        private string TracePrefix { get; }

        private TraceEventType SuccessSeverityLevels { get; }

        public TaskWaitHelper(TraceSource logger, string tracePrefix, TraceEventType successSeverityLevels = DefaultSuccessSeverityLevel)
        {
            Logger = logger;
            TracePrefix = tracePrefix;
            SuccessSeverityLevels = successSeverityLevels;
        }

        /// <summary>
        /// Waits on a <paramref name="task"/> and remove it from a given <paramref name="task"/>.
        /// The waiting stops after the indicated delay in <paramref name="waitTimeoutDelay"/> has elapsed.
        /// </summary>
        /// <param name="logger">The trace source to use.</param>
        /// <param name="tracePrefix">The prefix to use to trace anything.</param>
        /// <param name="task">The task to wait on.</param>
        /// <param name="taskName">The name of the task to wait on. Used for tracing purposes.</param>
        /// <param name="waitTimeoutDelay">The maximum delay to wait for the task.</param>
        /// <param name="successSeverityLevels">The trace event type used when logging success.</param>
        public static void WaitAndLog(TraceSource logger, string tracePrefix, ref Task task, string taskName, TimeSpan waitTimeoutDelay, TraceEventType successSeverityLevels = DefaultSuccessSeverityLevel)
        {
            var helper = new TaskWaitHelper(logger, tracePrefix, successSeverityLevels);
            helper.WaitAndLog(ref task, taskName, waitTimeoutDelay);
        }

        /// <summary>
        /// Waits on a <paramref name="task"/> and remove it from a given <paramref name="task"/>.
        /// The waiting stops after the indicated delay in <paramref name="waitTimeoutDelay"/> has elapsed.
        /// </summary>
        /// <param name="task">The task to wait on.</param>
        /// <param name="taskName">The name of the task to wait on. Used for tracing purposes.</param>
        /// <param name="waitTimeoutDelay">The maximum delay to wait for the task.</param>
        public void WaitAndLog(ref Task task, string taskName, TimeSpan waitTimeoutDelay)
        {
            // The field is cleared atomically before waiting, so concurrent callers wait on the
            // task at most once and the field is empty even on timeout.
            var t = Interlocked.Exchange(ref task, null);

            if (t == null)
            {
                return;
            }

            this.WaitAndLog(t, taskName, waitTimeoutDelay);
        }

        public bool TryWaitAndLog(ref Task task, string taskName, TimeSpan waitTimeoutDelay)
        {
            // Unlike WaitAndLog, the task stays in the field on timeout or failure so the caller
            // can retry later.
            var result = TryWaitAndLog(task, taskName, waitTimeoutDelay);

            // remove only if waiting succeeded
            if (result)
            {
                task = null;
            }

            return result;
        }

        public bool TryWaitAndLog(Task task, string taskName, TimeSpan waitTimeoutDelay)
        {
            // A null task counts as already finished.
            if (task == null)
            {
                return true;
            }

            try
            {
                if (!task.IsCompleted)
                {
                    // On timeout the task is neither disposed nor logged here; false is returned
                    // and the caller decides.
                    if (task.Wait(waitTimeoutDelay))
                    {
                        LogTaskCompletedSuccessfully(taskName);
                        // Dispose is only reached after a successful wait, when the task is
                        // complete and can be disposed.
                        task.Dispose();
                        return true;
                    }
                }
                else
                {
                    // Already completed tasks are reported by their final state and are not
                    // disposed.
                    LogTaskCompletion(task, taskName);
                    return true;
                }
            }
            catch (AggregateException)
            when (task.IsCompleted)
            {
                // can happen when the task completes (successfully or not) just before the call to Wait, just ignore
                LogTaskCompletion(task, taskName);
                return true;
            }
            catch (Exception e)
            {
                // Any other failure, such as a faulted task that is not yet complete, is logged as
                // an error and reported as false.
                LogMessage(TraceEventType.Error, $"{TracePrefix} - Waiting completion of task '{taskName}' failed: {e.Message}\r\nException: {e}");
            }

            return false;
        }

        /// <summary>
        /// Waits asynchronously on a <paramref name="task"/>.
        /// This returns a new <see cref="Task"/> but also the removal of the original <paramref name="task"/> from the indicated location by <paramref name="task"/>.
        /// The waiting stops after the <paramref name="cancellationToken"/> has been signaled, in this case <see cref="OperationCanceledException"/> will be thrown.
        /// </summary>
        /// <param name="task">The task to wait asynchronously on.</param>
        /// <param name="taskName">The name of the task to wait. Used for tracing purposes.</param>
        /// <param name="cancellationToken">The token to observe for cancellation.</param>
        /// <exception cref="OperationCanceledException">The waiting is prematurely grabbed out be the <paramref name="cancellationToken"/> signaling.</exception>
        public async Task WaitAndLogAsync(Task task, string taskName, CancellationToken cancellationToken)
        {
            if (task == null)
            {
                return;
            }

            try
            {
                // Cancellation of the token only stops this wait; the awaited task keeps running.
                if (!task.IsCompleted)
                {
                    await task.WaitAsync(cancellationToken);
                    LogTaskCompletedSuccessfully(taskName);
                    task.Dispose();
                }
                else
                {
                    LogTaskCompletion(task, taskName);
                }
            }
            catch (OperationCanceledException)
            when (cancellationToken.IsCancellationRequested)
            {
                // Rethrown only when our own token caused it; a cancellation coming from the task
                // itself is logged instead.
                throw;
            }
            catch (Exception)
            when (task.IsCompleted) // can happen when the task completes (successfully or not) just before the call to Wait
            {
                LogTaskCompletion(task, taskName);
            }
            catch (Exception e)
            {
                LogMessage(TraceEventType.Error, $"{TracePrefix} - Waiting completion of task '{taskName}' failed: {e.Message}\r\nException: {e}");
            }
        }

        /// <summary>
        /// Waits asynchronously on a <paramref name="task"/>.
        /// This returns a new <see cref="Task"/> but also the removal of the original <paramref name="task"/> from the indicated location by <paramref name="task"/>.
        /// The waiting stops after the <paramref name="cancellationToken"/> has been signaled, in this case <see cref="OperationCanceledException"/> will be thrown.
        /// </summary>
        /// <param name="logger">The trace source to use.</param>
        /// <param name="tracePrefix">The prefix to use to trace anything.</param>
        /// <param name="task">The task to wait asynchronously on.</param>
        /// <param name="taskName">The name of the task to wait. Used for tracing purposes.</param>
        /// <param name="cancellationToken">The token to observe for cancellation.</param>
        /// <param name="successSeverityLevels">The trace event type used when logging success.</param>
        /// <exception cref="OperationCanceledException">The waiting is prematurely grabbed out be the <paramref name="cancellationToken"/> signaling.</exception>
        public static Task WaitAndLogAsync(TraceSource logger, string tracePrefix, Task task, string taskName, CancellationToken cancellationToken, TraceEventType successSeverityLevels = DefaultSuccessSeverityLevel)
        {
            var helper = new TaskWaitHelper(logger, tracePrefix, successSeverityLevels);
            return helper.WaitAndLogAsync(task, taskName, cancellationToken);
        }

        public void WaitAndLog(Task task, string taskName, TimeSpan waitTimeoutDelay)
        {
            if (task == null)
            {
                return;
            }

            if (!TryWaitAndLog(task, taskName, waitTimeoutDelay))
            {
                // A timeout and a wait failure are both reported by the same warning.
                LogMessage(TraceEventType.Warning, $"{TracePrefix} - {taskName} didn't complete within a delay of {waitTimeoutDelay}");
            }
        }

        public void LogTaskCompletion(Task task, string taskName)
        {
            if (task.IsCanceled)
            {
                LogMessage(TraceEventType.Verbose, TracePrefix + " - The task '" + taskName + "' completed due to being canceled.");
            }
            else if (task.IsFaulted)
            {
                // Only the first non-aggregate inner exception is logged, so other exceptions in
                // the aggregate are not shown.
                LogMessage(TraceEventType.Warning, $"{TracePrefix} - The task '{taskName}' completed in error: {task.Exception.NonAggregateMessage()}\r\nException: {task.Exception.FirstNonAggregateException()}");
            }
            else if (task.IsCompleted)
            {
                LogTaskCompletedSuccessfully(taskName);
            }
            else
            {
                // Reached only for a task that has not completed, logged at the success level.
                LogMessage(SuccessSeverityLevels, TracePrefix + " - The task '" + taskName + "' is running.");
            }
        }

        private void LogTaskCompletedSuccessfully(string taskName)
        {
            string message = TracePrefix + " - The task '" + taskName + "' completed successfully.";
            LogMessage(SuccessSeverityLevels, message);
        }

        private void LogMessage(TraceEventType level, string message)
        {
            // The event id is always 0.
            Logger.TraceEvent(level, 0, message);
        }
    }
}
