using System;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Implementations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Patroller.Core.Devices;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// ShutdownController class monitors the app power status and is responsible for shuting down the app accordingly. 
    /// </summary>
    public sealed class ShutdownController : Service
    {
        /// <summary>
        /// Unique name of the service components
        /// </summary>
        public const string ControllerName = "ShutdownController";

        /// <summary>
        /// One-shot timer created disarmed; IgnitionChanged arms it, and each tick either exits or
        /// re-arms it for another 15 seconds.
        /// </summary>
        private readonly Timer m_timer;
        /// <summary>
        /// Volatile because the timer callback reads this flag on a thread-pool thread while other
        /// code sets it.
        /// </summary>
        private volatile bool m_offloadInProgress;

        /// <summary>
        /// ExitReady event
        /// </summary>
        public event EventHandler<ExitEventArgs> ExitReady;

        /// <summary>
        /// Determines if offload is in progress
        /// </summary>
        public bool OffloadInProgress
        {
            get { return m_offloadInProgress; }
            set { m_offloadInProgress = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ShutdownController()
        {
            // Both due time and period are Infinite, so the timer never fires until Change is
            // called.
            m_timer = new Timer(OnShutdownTimerTick, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                // The timer is disposed only on the first explicit dispose; the base call below
                // still runs every time.
                if (disposing) m_timer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Ignition changed
        /// </summary>
        public void IgnitionChanged(bool state)
        {
            // Ignition on, or a delay of 0 seconds, disables automatic shutdown entirely, so a
            // zero delay means "never" rather than "immediately".
            if (state || HardwareSettings.SettingsIcuShutdownDelay == 0)
            {
                // No shutdown step required.
                MessageManager.This.PostInfo(ControllerName,
                    $"Ignition state changed to {state}. No automatic shutdown will occur.");

                // Disarms any countdown started by an earlier ignition-off, so turning the
                // ignition back on cancels the pending exit.
                m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                // Shutting down app...
                MessageManager.This.PostInfo(ControllerName,
                    $"Ignition state changed to {state}. Leaving {HardwareSettings.SettingsIcuShutdownDelay} seconds before shutdown.");

                // A period of -1 ms makes this a single tick after the delay, for example a delay
                // of 30 seconds gives one tick at 30 s. Calling this again restarts the countdown.
                m_timer.Change(TimeSpan.FromSeconds(HardwareSettings.SettingsIcuShutdownDelay), Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>
        /// Cleans up resources and stops recognition components before exiting the app.
        /// </summary>
        /// <param name="shutdown">True to request the machine to shutdown on application exit.</param>
        public void PrepareExit(bool shutdown = false)
        {
            MessageManager.This.PostInfo(ControllerName, "Preparing to exit MobileClient application.");

            // Any failure here is logged once and swallowed, and ExitReady is then never raised.
            try
            {
                Task closeCloudSessionTask = null;

                // Close the Curb Sense sessions in parallel with the other exit operations.
                var curbSenseService = QualazoServices.TryGet<ICurbSenseService>();
                if (curbSenseService != null)
                {
                    MessageManager.This.PostInfo(ControllerName, "Closing Curb Sense sessions");
                    // The log-off is started here but not awaited until later, so it overlaps the
                    // reader and database steps. It stays null when the service has no
                    // AuthenticationService.
                    closeCloudSessionTask = curbSenseService.AuthenticationService?.LogOffAsync();
                }
                
                // Stop recognition.
                var cameraImageProvider = QualazoServices.Get<IProviderProvider>().CameraImageProvider;
                if (cameraImageProvider != null)
                {
                    MessageManager.This.PostInfo(ControllerName, "Suspending reads on plate readers.");
                    // The returned task is not awaited, so exit continues without waiting for the
                    // readers to confirm suspension.
                    cameraImageProvider.SetIsReadsSuspendedAsync(true);
                }

                var databaseProvider = QualazoServices.Get<IProviderProvider>().DatabaseProvider;
                if (databaseProvider != null)
                {
                    MessageManager.This.PostInfo(ControllerName, "Closing unit active period (DB).");
                    databaseProvider.WriteUnitActivePeriodAndLogOut();
                }

                // The cloud log-off is awaited only after the database step, so both run in
                // parallel.
                if (closeCloudSessionTask != null)
                {
                    // Wait wraps a failed log-off in AggregateException, which the catch below
                    // handles; in that case ExitReady is not raised.
                    closeCloudSessionTask.Wait();

                    // If there are still pending logouts, wait at most 1 min before continuing the exit.
                    if (curbSenseService.AuthenticationService.HasPendingLogOffTasks)
                    {
                        
                        var stopwatch = new System.Diagnostics.Stopwatch();
                        stopwatch.Start();
                        const long timeToWaitMs = 1000 * 60;

                        // Polls every 500 ms for at most 60000 ms, so exit can be delayed by about
                        // one minute plus one polling interval.
                        do
                        {
                            Task.Delay(500).Wait();
                        }
                        while (curbSenseService.AuthenticationService.HasPendingLogOffTasks &&
                               stopwatch.ElapsedMilliseconds < timeToWaitMs);

                        if (curbSenseService.AuthenticationService.HasPendingLogOffTasks)
                        {
                            MessageManager.This.PostWarning(ControllerName, "Unable to terminate Curb Sense sessions in a timely fashion.");
                        }
                    }
                }

                // Continue exit process.
                RaiseExitReady(shutdown);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostErrorOnce(ControllerName, $"Error on exiting Patroller", ex);
            }
        }

        private void OnShutdownTimerTick(object state)
        {
            // A tick can still arrive after disposal, because the timer may have queued a callback
            // before it was disposed.
            if (Disposed) return;
            // Shutdown waits for the offload to finish. The flag is re-checked every 15 seconds
            // with no upper limit.
            if (!OffloadInProgress)
            {
                // We have ignition off and offload done => close the app
                MessageManager.This.PostInfo(ControllerName, "No offload pending. Ready to shutdown.");
                // true asks the machine to shut down as well, unlike a plain PrepareExit call.
                PrepareExit(true);
            }
            else
            {
                // Wait until offload is done
                MessageManager.This.PostWarning(ControllerName, "Offload still pending. Waiting 15 seconds more before shutdown.");
                // Another one-shot tick. The same 15 s is used no matter what delay was
                // configured.
                m_timer.Change(TimeSpan.FromSeconds(15), Timeout.InfiniteTimeSpan);
            }
        }

        private void RaiseExitReady(bool shutdown)
        {
            // Runs on the caller's thread, which is the timer thread when the exit is triggered by
            // ignition.
            ExitReady?.Invoke(this, new ExitEventArgs(shutdown));
        }
    }
}
