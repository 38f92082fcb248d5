using System;
using System.Collections.Generic;
using System.ServiceModel;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    /// <summary>
    /// Provides callback functionality for the plate reader service.
    /// </summary>
    [CallbackBehavior(
    IncludeExceptionDetailInFaults = true,
    MaxItemsInObjectGraph = int.MaxValue,
    ConcurrencyMode = ConcurrencyMode.Multiple,
    UseSynchronizationContext = false)]
    public class PlateReaderCallback : PlateReaderServiceCallback, IDisposable
    {
        #region Public callbacks

        /// <summary>
        /// Occurs when the best plate changed.
        /// </summary>
        public event EventHandler<LicensePlateReaderServiceChangedEventArgs> BestPlateServiceChanged;

        /// <summary>
        /// Report the configured list of diagnostic information supported by the client.
        /// </summary>
        public List<Diagnostic> Diagnostics { get; } = new List<Diagnostic>();

        /// <summary>
        /// Asked to determine whether a tire image taken at a given time is needed.
        /// </summary>
        public event Func<DateTime, bool> IsTireImageNeededDelegate;

        /// <summary>
        /// Occurs to tell the client is the high precision navigation mode (GPS / Inertial) is currently available (or not).
        /// </summary>
        public event EventHandler<bool> NavigationConnectionStatusChanged;

        /// <summary>
        /// Occurs when a new tire image has been received from the plate reader.
        /// </summary>
        public event EventHandler<TireImageEventArgs> NewTireImageReceived;

        #endregion

        /// <summary>
        /// Set only when the constructor registered this instance, so Dispose unregisters exactly
        /// once and only what was registered.
        /// </summary>
        private bool m_registered = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="registerHighPrecisionDiagnostics"></param>
        public PlateReaderCallback(bool registerHighPrecisionDiagnostics = false)
        {
            // now that the initialization is complete, register to diagnostics
            if (registerHighPrecisionDiagnostics)
            {
                // Registration hands this instance to a shared singleton, which keeps it
                // referenced until Dispose is called.
                HighPrecisionDiagnosticsProvider.Instance.Register(this);
                m_registered = true;
            }
        }

        /// <summary>
        /// Dispose LicensePlateReaderServiceCallback.
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated Dispose calls harmless and keeps an unregistered instance
            // from being removed.
            if (m_registered)
            {
                HighPrecisionDiagnosticsProvider.Instance.Unregister(this);
                m_registered = false;
            }
        }

        #region Callbacks from Client

        /// <inheritdoc cref="PlateReaderServiceCallback.BeginOnNewTireImageReceived"/>
        public IAsyncResult BeginOnNewTireImageReceived(TireRawImage plate, AsyncCallback callback, object asyncState)
        {
            // Returning null gives the caller no async handle to wait on; tire images are
            // delivered only through the synchronous OnNewTireImageReceived.
            return null;
        }

        /// <inheritdoc cref="PlateReaderServiceCallback.EndOnNewTireImageReceived"/>
        public void EndOnNewTireImageReceived(IAsyncResult result)
        {
        }

        /// <inheritdoc cref="PlateReaderServiceCallback.IsTireImageNeeded"/>
        public bool IsTireImageNeeded(DateTime imageTime)
        {
            // Listeners are asked one at a time in subscription order, and a plain multicast
            // Invoke would return only the last listener's answer. Stopping at the first true
            // means later listeners are not called; with no subscribers the image is reported as
            // not needed.
            if (IsTireImageNeededDelegate != null)
            {
                // Evaluate with all invoked delegates
                foreach (Func<DateTime, bool> func in IsTireImageNeededDelegate.GetInvocationList())
                {
                    // An exception thrown by a listener propagates out of the callback and skips
                    // the remaining listeners.
                    if (func(imageTime))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <inheritdoc cref="PlateReaderServiceCallback.KeepAlive"/>
        public void KeepAlive()
        {
        }

        /// <inheritdoc cref="PlateReaderServiceCallback.OnBestPlateChanged"/>
        public void OnBestPlateChanged(PlateReaderServiceLicensePlate plate)
        {
            // ConcurrencyMode.Multiple with no synchronization context means handlers can run on
            // any thread, possibly at the same time as other callbacks.
            BestPlateServiceChanged?.Invoke(this, new LicensePlateReaderServiceChangedEventArgs(plate));
        }

        /// <inheritdoc cref="PlateReaderServiceCallback.OnNavigationStateChanged"/>
        public void OnNavigationStateChanged(bool state)
        {
            // The notice is posted before listeners are told, so the user sees the change even
            // when nobody has subscribed.
            if (state)
            {
                MessageManager.This.PostInfo("QualaZo Navigation", "High precision plate position feature active.");
            }
            else
            {
                MessageManager.This.PostWarning("QualaZo Navigation", "High precision position is temporarily suspended. No new position received in an expected delay.");
            }

            // The same state is passed on: true means high-precision positioning is available,
            // false means it is suspended.
            NavigationConnectionStatusChanged?.Invoke(this, state);
        }

        /// <inheritdoc cref="PlateReaderServiceCallback.OnNewTireImageReceived"/>
        public void OnNewTireImageReceived(A image)
        {
            NewTireImageReceived?.Invoke(this, new TireImageEventArgs(image));
        }

        #endregion
    }
}
