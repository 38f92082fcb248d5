using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Patroller.Core.PayByPlateService;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Invokes or begins the invoke asynchronously but ensure that it's completed before this thread is completed.
        /// </summary>
        /// <remarks>
        /// Cannot call this method if we are on the thread associated with the dispatcher.
        /// </remarks>
        /// <param name="dispatcher">
        /// Dispatcher instance.
        /// </param>
        /// <param name="action">
        /// Action to be executed on a dispatcher thread.
        /// </param>
        public static void BeginInvokeAndWait(this Dispatcher dispatcher, Action action)
        {
            // Waiting here while on the dispatcher thread would block the very thread that must
            // run the queued delegate, so the call would never return.
            if (dispatcher.CheckAccess())
                throw new InvalidOperationException("Cannot do this while on the dispatcher thread.");

            var resetEvent = new ManualResetEventSlim();
            Exception error = null;
            // The work is queued rather than run inline, so it runs at normal priority in the
            // dispatcher's order; the caller is blocked until it finishes.
            dispatcher.BeginInvoke((Action)(
                () =>
                {
                    // The event is set in a finally block so the waiting thread is released even
                    // if the action throws; the exception is rethrown on the calling thread.
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        resetEvent.Set();
                    }
                }));
            // This wait has no timeout; if the dispatcher is shut down or never processes the
            // queue, the calling thread blocks forever.
            resetEvent.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Invokes or begins the invoke asynchronously but ensure that it's completed before this thread is completed.
        /// </summary>
        /// <typeparam name="T">
        /// Return type of the action.
        /// </typeparam>
        /// <param name="dispatcher">
        /// Dispatcher instance.
        /// </param>
        /// <param name="func">
        /// Action to be executed on a dispatcher thread.
        /// </param>
        /// <returns>
        /// Result returned by the action.
        /// </returns>
        /// <remarks>
        /// Cannot call this method if we are on the thread associated with the dispatcher.
        /// </remarks>
        public static T BeginInvokeAndWait<T>(this Dispatcher dispatcher, Func<T> func)
        {
            if (dispatcher.CheckAccess())
                throw new InvalidOperationException("Cannot do this while on the dispatcher thread.");

            var resetEvent = new ManualResetEventSlim();
            // If the function throws, the exception is rethrown on the calling thread.
            var result = default(T);
            Exception error = null;
            dispatcher.BeginInvoke((Action)(
                () =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        resetEvent.Set();
                    }
                }));
            resetEvent.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();

            return result;
        }

        /// <summary>
        /// Will begin the invoke asynchronously if we are not in the dispatcher thread, otherwise simply execute the action.
        /// </summary>
        /// <param name="dispatcher">
        /// Dispatcher instance.
        /// </param>
        /// <param name="action">
        /// Action to be executed either on a dispatcher thread or not.
        /// </param>
        public static void BeginInvokeIfNeeded(this Dispatcher dispatcher, Action action)
        {
            // On the dispatcher thread the action runs synchronously before returning; from any
            // other thread it is only queued, and the method returns without waiting.
            if (dispatcher.CheckAccess())
                action();
            else
                dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Will stop the timer if currently active.
        /// </summary>
        /// <param name="timer">
        /// Timer instance.
        /// </param>
        public static void Cancel(this Timer timer)
        {
            // Infinite due time and period disable the timer without disposing it, so it can be
            // restarted later with Change.
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Returns a description of the value defined by this enumeration.
        /// </summary>
        /// <param name="result">
        /// The enumeration to translate.
        /// </param>
        /// <returns>
        /// A description of this enumeration.
        /// </returns>
        public static string GetDetails(this PermitSyncResult result)
        {
            switch (result)
            {
                case PermitSyncResult.UpToDate:
                    return Language.STE_MESSAGE_SYNC_RESULT_UP_TO_DATE;
                case PermitSyncResult.UpdateSuccessful:
                    return Language.STE_MESSAGE_SYNC_RESULT_SUCCESS;
                case PermitSyncResult.CouldNotFindPermit:
                    return Language.STE_MESSAGE_SYNC_RESULT_CANT_FIND_PERMIT;
                case PermitSyncResult.PayProviderError:
                    return Language.STE_MESSAGE_SYNC_RESULT_PROVIDER_ERROR;
                case PermitSyncResult.PermitNotConfigured:
                    return Language.STE_MESSAGE_SYNC_RESULT_NOT_CONFIGURED;
                case PermitSyncResult.RequestTimeout:
                    return Language.STE_MESSAGE_SYNC_RESULT_TIMEOUT;
                case PermitSyncResult.UnexpectedError:
                    return Language.STE_MESSAGE_SYNC_RESULT_UNEXPECTED_ERROR;
                // Unlisted values produce an empty string rather than an exception.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Renders a vehicle's key as a string.
        /// </summary>
        /// <param name="vehicle">
        /// The vehicle to render.
        /// </param>
        /// <returns>
        /// The vehicle's key.
        /// </returns>
        public static string PlateKey(this Vehicle vehicle)
        {
            // Plate number and state are joined, so the same plate number from two states gives
            // two keys, e.g. "ABC123|QC" and "ABC123|ON".
            return string.Join("|", vehicle.PlateNumber, vehicle.State);
        }
    }
}
