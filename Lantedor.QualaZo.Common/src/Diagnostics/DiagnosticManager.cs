using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    /// <summary>
    /// Manages diagnostic providers on behalf of components.
    /// </summary>
    /// <remarks>
    /// Uses a singleton pattern. Access the singleton instance via <see cref="DiagnosticManager.This"/>.
    /// </remarks>
    public sealed class DiagnosticManager : Infrastructure.Interfaces.IDiagnosticProvider
    {
        /// <summary>
        /// Guards lazy creation of the singleton.
        /// </summary>
        private static readonly object ThisSyncRoot = new object();

        /// <summary>
        /// Providers that currently have at least one diagnostic in error; the manager is in error
        /// while this set is not empty.
        /// </summary>
        private readonly HashSet<Infrastructure.Interfaces.IDiagnosticProvider> m_diagnosticProvidersInError = new HashSet<Infrastructure.Interfaces.IDiagnosticProvider>();

        private readonly List<Infrastructure.Interfaces.IDiagnosticProvider> m_providers = new List<Infrastructure.Interfaces.IDiagnosticProvider>();
        /// <summary>
        /// Guards m_providers and the membership changes made by Add and Remove.
        /// </summary>
        private readonly object m_providersSyncRoot = new object();

        private static DiagnosticManager s_this;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private DiagnosticManager()
        {
        }

        #region IDiagnosticsProvider Members

        /// <summary>
        /// Gets the actual state of the provider.
        /// </summary>
        /// <value>The state of the diagnostic.</value>
        public Infrastructure.Enumerations.DiagnosticState DiagnosticActualState { get; private set; }

        /// <summary>
        /// Gets the collection of diagnostics of all registered providers.
        /// </summary>
        /// <value>The diagnostics.</value>
        public List<Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication.Diagnostic> Diagnostics
        {
            // Builds a new list on each call, so callers may change it without affecting the
            // providers.
            get
            {
                lock (m_providersSyncRoot)
                {
                    var allDiagnostics = new List<Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication.Diagnostic>(m_providers.Count);
                    foreach (var provider in m_providers)
                    {
                        AddDiagnosticsFromProvider(provider, allDiagnostics);
                    }
                    return allDiagnostics;
                }
            }
        }

        /// <summary>
        /// Occurs when the state of the faulting diagnostics has changed.
        /// </summary>
        public event System.EventHandler<EventArgs<Infrastructure.Enumerations.DiagnosticState>> ErrorStateChanged;

        /// <summary>
        /// Occurs when the state of diagnostics has changed.
        /// </summary>
        public event System.EventHandler<System.EventArgs> StateChanged;

        /// <summary>
        /// Not raised by the manager.
        /// </summary>
        event System.EventHandler<EventArgs<Infrastructure.ValueObjects.Communication.Diagnostic>> Infrastructure.Interfaces.IDiagnosticProvider.DiagnosticStateChanged
        {
            // The manager combines diagnostics and does not forward them one at a time, so
            // subscriptions are ignored.
            add { }
            remove { }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton.</value>
        public static DiagnosticManager This
        {
            get
            {
                // Double-checked locking: the second test stops two threads that both saw null
                // from each creating an instance.
                if (s_this == null)
                {
                    lock (ThisSyncRoot)
                    {
                        if (s_this == null)
                        {
                            s_this = new DiagnosticManager();
                        }
                    }
                }

                return s_this;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when the state of a diagnostic has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication.Diagnostic"/> instance containing the event data.</param>
        private void OnProviderDiagnosticStateChanged(object sender, EventArgs<Infrastructure.ValueObjects.Communication.Diagnostic> e)
        {
            // Events from senders that are not providers are ignored.
            var provider = (sender as Infrastructure.Interfaces.IDiagnosticProvider);
            if (provider == null)
            {
                return;
            }

            // A null diagnostic still raises StateChanged but leaves the error set unchanged.
            if (e.Data != null)
            {
                lock (m_providersSyncRoot)
                {
                    UpdateErroneousDiagnostics(provider, e.Data);
                }
            }
            RaiseStateChanged();
        }

        #region IDiagnosticsProvider Members

        /// <summary>
        /// Adds the specified diagnostic provider.
        /// </summary>
        /// <param name="provider">The diagnostics provider.</param>
        public void Add(Infrastructure.Interfaces.IDiagnosticProvider provider)
        {
            if (provider == null)
            {
                return;
            }

            lock (m_providersSyncRoot)
            {
                // Adding the same provider twice is ignored, so its handler is never subscribed
                // twice.
                if (m_providers.Contains(provider))
                {
                    return;
                }

                MessageManager.This.PostInfo("Diagnostics", string.Format("Adding diagnostic provider '{0}'.", provider.GetType().Name));

                m_providers.Add(provider);

                // Existing errors are recorded before subscribing, so a provider that starts in
                // error puts the manager in error at once.
                provider.Diagnostics?.ForEach(diagnostic => UpdateErroneousDiagnostics(provider, diagnostic));

                provider.DiagnosticStateChanged += OnProviderDiagnosticStateChanged;
            }
        }

        /// <summary>
        /// Removes the specified diagnostic provider.
        /// </summary>
        /// <param name="provider">The diagnostics provider.</param>
        public void Remove(Infrastructure.Interfaces.IDiagnosticProvider provider)
        {
            if (provider == null)
            {
                return;
            }

            lock (m_providersSyncRoot)
            {
                // Removing an unknown provider does nothing.
                if (!m_providers.Remove(provider))
                {
                    return;
                }

                provider.DiagnosticStateChanged -= OnProviderDiagnosticStateChanged;

                // Removing the last provider in error returns the manager to Nominal.
                ReleaseErroneousDiagnosticProvider(provider);
            }
        }
        #endregion

        private static void AddDiagnosticsFromProvider(Infrastructure.Interfaces.IDiagnosticProvider provider, ICollection<Infrastructure.ValueObjects.Communication.Diagnostic> allDiagnostics)
        {
            if (provider == null || allDiagnostics == null)
            {
                return;
            }

            provider.Diagnostics?.ForEach(allDiagnostics.Add);
        }

        private void ChangeDiagnosticState(Infrastructure.Enumerations.DiagnosticState diagnosticState)
        {
            // The state is set before the event fires, so handlers reading DiagnosticActualState
            // see the new value.
            DiagnosticActualState = diagnosticState;
            ErrorStateChanged?.Invoke(this, new EventArgs<Infrastructure.Enumerations.DiagnosticState>(diagnosticState));
        }

        /// <summary>
        /// Raises a state changed event.
        /// </summary>
        private void RaiseStateChanged()
        {
            StateChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void ReleaseErroneousDiagnosticProvider(Infrastructure.Interfaces.IDiagnosticProvider diagnosticProvider)
        {
            if (!m_diagnosticProvidersInError.Remove(diagnosticProvider))
            {
                return;
            }

            if (m_diagnosticProvidersInError.Count == 0)
            {
                ChangeDiagnosticState(Infrastructure.Enumerations.DiagnosticState.Nominal);
            }
        }

        /// <summary>
        /// Adds/removes a diagnostic to/from the list of erroneous diagnostics.
        /// </summary>
        /// <param name="diagnosticProvider">The provider that generated the diagnostic.</param>
        /// <param name="diagnostic">The diagnostic to add/remove.</param>
        private void UpdateErroneousDiagnostics(Infrastructure.Interfaces.IDiagnosticProvider diagnosticProvider,
                                                    Infrastructure.ValueObjects.Communication.Diagnostic diagnostic)
        {
            if (diagnostic.State == Infrastructure.Enumerations.DiagnosticState.Error)
            {
                // A provider already in the set gives no new event, so the state changes once even
                // if several diagnostics fail.
                if (!m_diagnosticProvidersInError.Add(diagnosticProvider))
                {
                    return;
                }

                // Only the change from no failing providers to one failing provider raises the
                // Error state.
                if (m_diagnosticProvidersInError.Count == 1) // this is the first pair; change the singleton's state
                {
                    ChangeDiagnosticState(Infrastructure.Enumerations.DiagnosticState.Error);
                }
            }
            else
            {
                // If a previously erroneous diagnostic is no longer an erroneous, remove it from the current list of erroneous diagnostics.
                if (m_diagnosticProvidersInError.Contains(diagnosticProvider))
                {
                    // A provider stays in the set while any of its other diagnostics is still in
                    // error; a null list counts as none in error.
                    bool noDiagnosticStillInError = diagnosticProvider.Diagnostics?.TrueForAll(d => d.State != Infrastructure.Enumerations.DiagnosticState.Error) ?? true;
                    if (noDiagnosticStillInError)
                    {
                        m_diagnosticProvidersInError.Remove(diagnosticProvider);
                    }

                    if (m_diagnosticProvidersInError.Count == 0) // there are no more erroneous diagnostics; change the singleton's state
                    {
                        ChangeDiagnosticState(Infrastructure.Enumerations.DiagnosticState.Nominal);
                    }
                }
                // If the singleton is in error but no provider is, reset it's state to nominal since this diagnostic was not in error in the first place.
                else if (DiagnosticActualState != Infrastructure.Enumerations.DiagnosticState.Nominal && m_diagnosticProvidersInError.Count == 0)
                {
                    // A non-error diagnostic from a provider not in the set also forces Nominal
                    // when no provider is in error and the manager is not already Nominal.
                    ChangeDiagnosticState(Infrastructure.Enumerations.DiagnosticState.Nominal);
                }
            }
        }

        #endregion
    }
}
