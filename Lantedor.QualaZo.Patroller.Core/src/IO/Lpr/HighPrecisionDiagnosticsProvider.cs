/*
 * Keeps one shared provider that follows the positioning-link status of each registered plate
 * reader callback and turns those states into at most one diagnostic. Register and Unregister add
 * or remove a callback and subscribe or unsubscribe its status event. Each status change records
 * Valid or Error for that callback. Every change then rebuilds the Diagnostics list and raises
 * DiagnosticStateChanged. A single lock guards the state dictionary and the list, and the event is
 * raised after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Constants;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Language = Lantedor.QualaZo.Resource.Strings.Language;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    /// <summary>
    /// Represents the diagnostic provider that handles the validity of the high precision plate location.
    /// </summary>
    public class HighPrecisionDiagnosticsProvider : IDiagnosticProvider
    {
        /// <summary>
        /// The Instance property gives access to the singleton instance
        /// </summary>
        public static HighPrecisionDiagnosticsProvider Instance
        {
            get
            {
                // The instance is created on first access, and its constructor adds it to the
                // diagnostic manager, so reading Instance is what registers the provider.
                lock (s_instanceLock)
                {
                    if (s_instance == null)
                    {
                        s_instance = new HighPrecisionDiagnosticsProvider();
                    }
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Raised when the diagnostic state changes.
        /// </summary>
        public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

        /// <summary>
        /// Gets the list of diagnostics that this provider supplies.
        /// </summary>
        public List<Diagnostic> Diagnostics { get; } = new List<Diagnostic>();

        private HighPrecisionDiagnosticsProvider()
        {
            // Passing this from the constructor lets the diagnostic manager hold the provider
            // before any callback is registered.
            DiagnosticManager.This.Add(this);
        }

        private void OnNavigationStatusChanged(object sender, bool isOk)
        {
            var callback = sender as PlateReaderCallback;
            // Events from senders that are not plate reader callbacks are ignored.
            if (callback == null) return;

            lock (m_lock)
            {
                // A callback that has already been unregistered is ignored, so a late event cannot
                // bring it back into the combined state.
                if (!m_callbackStates.ContainsKey(callback)) return;
                m_callbackStates[callback] = isOk ? DiagnosticState.Valid : DiagnosticState.Error;
            }

            OnDiagnosticStateChanged();
        }

        /// <summary>
        /// Registers a plate reader to the diagnostics provider.
        /// </summary>
        /// <param name="callback"></param>
        public void Register(PlateReaderCallback callback)
        {
            if (callback == null) return;

            lock (m_lock)
            {
                // A duplicate registration returns early, so the handler is attached only once per
                // callback.
                if (m_callbackStates.ContainsKey(callback)) return;
                // A new callback starts as Unknown, so it does not count toward the combined state
                // until its first status event.
                m_callbackStates.Add(callback, DiagnosticState.Unknown);
            }

            // Subscription happens outside the lock, and the initial rebuild below reports the new
            // set of callbacks.
            callback.NavigationConnectionStatusChanged += OnNavigationStatusChanged;
            OnDiagnosticStateChanged();
        }

        /// <summary>
        /// Unregisters a plate reader from the provider.
        /// </summary>
        /// <param name="callback"></param>
        public void Unregister(PlateReaderCallback callback)
        {
            if (callback == null) return;

            lock (m_lock)
            {
                if (!m_callbackStates.ContainsKey(callback)) return;
                m_callbackStates.Remove(callback);
            }

            callback.NavigationConnectionStatusChanged -= OnNavigationStatusChanged;
            OnDiagnosticStateChanged();
        }

        private void OnDiagnosticStateChanged()
        {
            // The event carries a null diagnostic unless a Valid or Error result is found below.
            EventArgs<Diagnostic> diagnosticEvent = new EventArgs<Diagnostic>(null);

            lock (m_lock)
            {
                // The list is rebuilt from scratch on every call, so it holds at most one
                // diagnostic, and none when no callbacks are registered.
                Diagnostics.Clear();

                if (m_callbackStates.Any())
                {
                    // Unknown states are dropped. For example, Valid, Error and Unknown leave
                    // Valid and Error, which gives the failure diagnostic, while Valid and Unknown
                    // give the normal one.
                    var states = m_callbackStates.Select((kvp) => kvp.Value)
                                                 .Where((d) => d != DiagnosticState.Unknown)
                                                 .ToList();
                 
                    if (states.Count > 0)
                    {
                        // All valid equals valid state, otherwise error
                        var state = states.All((d) => d == DiagnosticState.Valid) ? m_precisePlateLocationValid
                                                                                  : m_precisePlateLocationInvalid;
                        Diagnostics.Add(state);
                        diagnosticEvent = new EventArgs<Diagnostic>(state);
                    }
                    else if (HardwareSettings.SettingNavEquipmentType == NavEquipmentType.Novatel)
                    {
                        // When every callback is still Unknown and the navigation equipment is
                        // Novatel, the list shows the no-information diagnostic, but the event
                        // still carries null.
                        Diagnostics.Add(m_precisePlateLocationUnknown);
                    }
                }
            }

            // The event fires after every change, even if the combined state is the same as
            // before.
            DiagnosticStateChanged?.Invoke(this, diagnosticEvent);
        }

        #region Private Members
        private readonly IDictionary<PlateReaderCallback, DiagnosticState> m_callbackStates =
            new Dictionary<PlateReaderCallback, DiagnosticState>();

        private readonly object m_lock = new object();

        private static readonly string Category = DiagnosticsCategory.PreciseReadPosition;
        /// <summary>
        /// These three diagnostic objects are created once and reused, so listeners receive the
        /// same instances each time.
        /// </summary>
        private readonly Diagnostic m_precisePlateLocationInvalid = new Diagnostic(Category, DiagnosticState.Error, Language.STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_FAILURE);
        private readonly Diagnostic m_precisePlateLocationValid = new Diagnostic(Category, DiagnosticState.Valid, Language.STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_NORMAL);
        private readonly Diagnostic m_precisePlateLocationUnknown = new Diagnostic(Category, DiagnosticState.Unknown, Language.STE_PATROLLER_DIAGNOSTICS_NOINFO);

        private static HighPrecisionDiagnosticsProvider s_instance = null;
        private static readonly object s_instanceLock = new object();
        #endregion
    }
}
