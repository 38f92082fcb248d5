/*
 * Thread-marshalling helpers for a WPF Dispatcher, plus small helpers for timers and vehicles. The
 * BeginInvokeAndWait pair queues work on the dispatcher thread and blocks the caller until that
 * work finishes. BeginInvokeIfNeeded runs the work inline when the caller is already on that
 * thread.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;
using Lantedor.QualaZo.Common.Entities;

namespace QualaZo.Mobile.ServerContext.Common
{
    /// <summary>
    /// Useful extension methods used throughout the code base of this namespace.
    /// </summary>
    public static class ExtensionMethods
    {
        public static void BeginInvokeAndWait(this Dispatcher dispatcher, Action action)
        {
            // Waiting on the dispatcher's own thread would deadlock, because the queued action
            // could run only after the wait ended.
            if (dispatcher.CheckAccess())
                throw new InvalidOperationException("Cannot do this while on the dispatcher thread.");

            var resetEvent = new ManualResetEventSlim();
            // The finally sets the event even when the action throws, so the caller is never left
            // waiting. The exception is rethrown on the calling thread.
            Exception error = null;
            dispatcher.BeginInvoke(new Action(() => { try { action.Invoke(); } catch (Exception ex) { error = ex; } finally { resetEvent.Set(); } }));
            resetEvent.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T BeginInvokeAndWait<T>(this Dispatcher dispatcher, Func<T> func)
        {
            if (dispatcher.CheckAccess())
                throw new InvalidOperationException("Cannot do this while on the dispatcher thread.");

            var resetEvent = new ManualResetEventSlim();
            T obj = default(T);
            // If func throws, the exception is rethrown on the calling thread.
            Exception error = null;
            dispatcher.BeginInvoke(new Action(() => { try { obj = func.Invoke(); } catch (Exception ex) { error = ex; } finally { resetEvent.Set(); } }));
            resetEvent.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return obj;
        }

        public static void BeginInvokeIfNeeded(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }

        public static void Cancel(this Timer timer)
        {
            // Stops the timer without disposing it; a later Change call can restart it.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public static string PlateKey(this Vehicle vehicle)
        {
            // Joins plate and state, e.g. ABC123 in QC gives "ABC123|QC".
            return string.Join("|", vehicle.PlateNumber, vehicle.State);
        }
    }
}
