/*
 * Runs a callback once after a delay unless it is stopped first. Start converts an absolute UTC
 * deadline into a delay. A background task then waits on Task.Delay with a fresh
 * CancellationTokenSource and, if the wait is not cancelled, queues the callback on the thread
 * pool; its finally block disposes the source and clears IsStarted. Stop cancels the pending wait,
 * and Dispose does so once.
 */
using Lantedor.Threading.Tasks;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Common.Timers
{
    public class ExpirationTimer : IExpirationTimer
    {
        private bool m_disposed;
        private CancellationTokenSource m_cancellationTokenSource;

        /// <summary>
        /// Gets a value indicating whether the expiration worker is started.
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpirationTimer"/> class.
        /// </summary>
		public ExpirationTimer()
		{
		}

        /// <inheritdoc/>
        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;

            Stop();
        }

        /// <inheritdoc/>
        public void Start(DateTime expirationUtc, Action expirationCallback)
        {
            // DateTime.Now has Kind Local and fails here, as does an Unspecified value;
            // DateTime.UtcNow.AddMinutes(5) passes and becomes a delay of about five minutes.
            if (expirationUtc.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("DateTime.Kind must be DateTimeKind.Utc", nameof(expirationUtc));
            }

            Start(expirationUtc - DateTime.UtcNow, expirationCallback);
        }

        /// <inheritdoc/>
        public void Start(TimeSpan expirationDelay, Action expirationCallback)
        {
            // Ensure single start.
            if (IsStarted)
            {
                // Restarting cancels the running countdown and blocks the caller in 1 ms steps
                // until that task's finally block clears IsStarted.
                Stop();
                while (IsStarted)
                {
                    Task.Delay(1).Wait();
                }
            }

            // Check the arg && don't schedule a past expiration
            if (expirationDelay <= TimeSpan.Zero)
            {
                // Someone wants a timer lower or equal to zero. Act like a timer that has already expired.
                TaskEx.FireAndForget(Task.Run(expirationCallback));
                // IsStarted is not set on this path, so Stop has nothing to cancel and the
                // callback still runs.
                return;
            }

            // Create cancellation token and run task.
            m_cancellationTokenSource = new CancellationTokenSource();
            IsStarted = true;

            Task.Run(async () =>
            {
                try
                {
                    // Cancellation ends this wait with TaskCanceledException and skips the
                    // callback; the finally below still runs, so IsStarted returns to false either
                    // way.
                    await Task.Delay(expirationDelay, m_cancellationTokenSource.Token);
                    if (!m_cancellationTokenSource.IsCancellationRequested)
                    {
                        TaskEx.FireAndForget(Task.Run(expirationCallback));
                    }
                }
                finally
                {
                    m_cancellationTokenSource.Dispose();
                    IsStarted = false;
                }
            });
        }

        /// <inheritdoc/>
        public void Stop()
        {
            if (IsStarted)
            {
                try
                {
                    m_cancellationTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // The worker already finished and released its source; nothing is pending.
                }
            }
        }
    }
}
