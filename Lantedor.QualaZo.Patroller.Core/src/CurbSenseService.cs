/*
 * Wires up the cloud CurbSense client for the Patroller. Initializing creates the options, one
 * discovery proxy used for both region and URL discovery, and the authentication state.
 * Initialized builds the authentication client, authentication service, token-backed patroller
 * gateway and city selector. It does so only when region, STS URL and gateway URL are all set, and
 * otherwise leaves them null. When the selected city changes, a background task fetches that
 * city's configuration from the gateway, fills defaults for missing values, stores the result as
 * CpvOptions and raises CpvOptionsChanged. Dispose reverses the registrations made in Initialized.
 */
namespace Lantedor.QualaZo.Patroller.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Common.Infrastructure.Attributes;
    using Lantedor.QualaZo.Common.Infrastructure.Implementations;
    using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
    using Lantedor.QualaZo.CurbSense.Client;
    using Lantedor.QualaZo.CurbSense.Client.Generated;
    using Lantedor.QualaZo.CurbSense.Enumerations;
    using Lantedor.QualaZo.CurbSense.Interfaces;
    using Lantedor.QualaZo.CurbSense.Entities;

    using Microsoft.Rest;

    /// <summary>
    /// Provides the functions related to CurbSense (Cloud-backed parking enforcement service).
    /// </summary>
    [KnownService(typeof(ICurbSenseService))]
    [Initializing(InitializeOrder.Normal - 5)]
    public sealed class CurbSenseService : Service, ICurbSenseService
    {
        #region Private members

        /// <summary>
        /// Created only in Initialized when the options are complete; they stay null otherwise,
        /// which is why Dispose checks them.
        /// </summary>
        private IAuthenticationClient m_authenticationClient;
        private IAuthenticationSettings m_authenticationSettings;
        private CurbSense.Implementations.CitySelector m_citySelector;
        private CurbSenseServiceOptions m_options;
        #endregion

        #region Properties

        /// <inheritdoc/>
        public IAuthenticationService AuthenticationService { get; private set; }

        /// <inheritdoc/>
        public ICitySelector CitySelector => m_citySelector;

        /// <inheritdoc/>
        public CpvOptions CpvOptions { get; private set; }

        /// <inheritdoc/>
        public IDeploymentRegionDiscovery DeploymentRegionDiscovery { get; private set; }

        /// <inheritdoc/>
        public IdentityModel.OidcClient.Browser.IBrowser LogOnBrowser { get; set; }

        /// <inheritdoc/>
        public IPatrollerGateway PatrollerGateway { get; set; }

        /// <inheritdoc/>
        public IServiceUrlsDiscovery ServiceUrlsDiscovery { get; private set; }

        /// <inheritdoc/>
        public IAuthenticationState State { get; private set; }
        #endregion

        #region Events

        /// <inheritdoc/>
        [SuppressMessage("Naming", "CA1711", Justification = "Known service")]
        public event EventHandler<CpvOptions> CpvOptionsChanged;
        #endregion

        #region Service

        /// <inheritdoc/>
        public CurbSenseService()
        {
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs once; base.Dispose is still called on every invocation.
            if (Disposed == false)
            {
                if (AuthenticationService != null)
                {
                    // Removes the diagnostic provider that Initialized registered for the same
                    // state object.
                    if (AuthenticationService.State is IDiagnosticProvider diagnosticProvider)
                    {
                        DiagnosticManager.This.Remove(diagnosticProvider);
                    }

                    AuthenticationService.Dispose();
                }

                m_authenticationClient?.Dispose();

                PatrollerGateway?.Dispose();

                // Detaches the handler that Initialized attached, so State no longer references
                // the city selector.
                if (State != null && m_citySelector != null)
                {
                    State.StateChanged -= m_citySelector.OnServiceStateChanged;
                }

                if (m_citySelector != null)
                {
                    m_citySelector.PropertyChanged -= OnCitySelectorPropertyChanged;
                }
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc/>
        public override void Initializing()
        {
            // Enabled first, so messages from the objects built below honour the setting.
            Logger.EnableCurbSenseInformationLogs(QualaZo.Configuration.SettingsManager.SettingEnableCurbSenseInfoLogs);
            // These options are read again in Initialized to decide whether authentication can be
            // set up.
            m_options = new CurbSenseServiceOptions();

            // One proxy instance backs both discovery properties.
            var discoveryProxy = new CurbSense.Implementations.DiscoveryProxy(m_options);
            ServiceUrlsDiscovery = discoveryProxy;
            DeploymentRegionDiscovery = discoveryProxy;
            // Created unconditionally, so State exists even when Initialized skips the rest of the
            // setup.
            State = new Cloud.Infrastructure.Implementations.Communication.AuthenticationState(Logger.CurbSense, new Cloud.Infrastructure.Implementations.Communication.AuthenticationStateDiagnosticProvider(new CurbSense.Implementations.Communication.AuthenticationStateMessages()));
        }

        /// <inheritdoc/>
        public override void Initialized()
        {
            // All three values are required; any one empty skips authentication, the gateway and
            // city selection.
            if (!string.IsNullOrEmpty(m_options.RegionId) &&
                !string.IsNullOrEmpty(m_options.StsServiceUrl) &&
                !string.IsNullOrEmpty(m_options.PatrollerGatewayUrl))
            {
                new RestClientDebugTracer();

                // Uses default(FeatureId) together with the configured region and STS URL.
                m_authenticationSettings = new CurbSense.ValueObjects.Communication.AuthenticationSettings(default(FeatureId), m_options.RegionId, m_options.StsServiceUrl);
                // CreateBrowser is passed as a factory, so LogOnBrowser only needs to be set by
                // the time a log-on starts.
                m_authenticationClient = new CurbSense.Implementations.Communication.OpenIdAuthenticationClient(m_authenticationSettings, Logger.CurbSense, CreateBrowser);
                // Shares the State created in Initializing, so its StateChanged notifications
                // reflect this service's authentication.
                AuthenticationService = new Cloud.Infrastructure.Implementations.Communication.AuthenticationService(State, m_authenticationClient, Logger.CurbSense);

                // Access tokens come from the authentication service; TokenCredentials attaches
                // them to each gateway request.
                var tokenProvider = new Cloud.Infrastructure.Implementations.Communication.AccessTokenProvider(AuthenticationService);
                var credentials = new TokenCredentials(tokenProvider);
                var httpHandler = new Cloud.Infrastructure.Implementations.Http.CloudHttpHandler();

                PatrollerGateway = new PatrollerGateway(new Uri(m_options.PatrollerGatewayUrl), credentials, httpHandler);

                m_citySelector = new CurbSense.Implementations.CitySelector(PatrollerGateway, Logger.CurbSense);
                // The city selector reacts to authentication state changes from here on.
                State.StateChanged += m_citySelector.OnServiceStateChanged;

                m_citySelector.PropertyChanged += OnCitySelectorPropertyChanged;

                // Registered only when the state implements IDiagnosticProvider; Dispose removes
                // it under the same test.
                if (AuthenticationService.State is IDiagnosticProvider diagnosticProvider)
                {
                    DiagnosticManager.This.Add(diagnosticProvider);
                }
            }
            else
            {
                // Only a warning: the service stays usable for region and URL discovery, but
                // AuthenticationService, PatrollerGateway and CitySelector remain null.
                Logger.CurbSense.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "Cannot initialize Login dialog because no region was selected (normal if you never set a region in PatrollerConfigTool).");
            }
        }

        /// <inheritdoc/>
        public async Task<List<DeploymentRegion>> GetRegionsAsync(FeatureId featureId, CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context.
            return await DeploymentRegionDiscovery.GetRegionsAsync(featureId, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<ServiceUrls> GetUrlsAsync(string regionId, FeatureId featureId, CancellationToken cancellationToken = default)
        {
            // Thin pass-through to the discovery proxy created in Initializing.
            return await ServiceUrlsDiscovery.GetUrlsAsync(regionId, featureId, cancellationToken).ConfigureAwait(false);
        }

        #endregion

        #region Methods

        private IdentityModel.OidcClient.Browser.IBrowser CreateBrowser(System.Diagnostics.TraceSource logger, CurbSense.Enumerations.AuthenticationOperation operation)
        {
            // For any operation other than LogOn no browser is supplied.
            if (operation != CurbSense.Enumerations.AuthenticationOperation.LogOn)
            {
                // Only log on on is supported.
                return null;
            }

            // LogOnBrowser must be assigned by the caller before a log-on is attempted.
            if (LogOnBrowser == null)
            {
                throw new InvalidOperationException("The log on browser is not set");
            }

            return LogOnBrowser;
        }

        private void OnCitySelectorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores notifications from any sender that is not the city selector.
            if (!(sender is CurbSense.Implementations.CitySelector citySelector))
            {
                return;
            }

            // Fetches only for SelectedCity changes once the selector is loaded and the city has
            // an Id.
            if (e.PropertyName == nameof(CurbSense.Implementations.CitySelector.SelectedCity) && citySelector.Loaded && citySelector.SelectedCity?.Id != null)
            {
                // Runs on the thread pool without being awaited, so the handler returns
                // immediately. Every failure is caught inside the task.
                _ = Task.Run(() =>
                {
                    try
                    {
                        Logger.CurbSense.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, $"Fetching configuration for city '{citySelector.SelectedCity.Name}' (id={citySelector.SelectedCity.Id}) in tenant '{AuthenticationService.State.TenantId}'");
                        // Checked again because the selection may have changed before the task
                        // started.
                        if (citySelector.Loaded && citySelector.SelectedCity?.Id != null)
                        {
                            var configModel = PatrollerGateway.GetPatrollerConfiguration(AuthenticationService.State.TenantId, citySelector.SelectedCity.Id.Value);
                            // Missing values fall back to 30 s telemetry, a 2 h edge lifetime and
                            // quality 75. Example: a null TelemetryFrequency gives 30 s;
                            // TimeToLiveOnEdgeInMinutes 90 gives 1 h 30 min.
                            var telemetryFrequency = TimeSpan.FromSeconds(configModel.TelemetryFrequency.HasValue ? configModel.TelemetryFrequency.Value : 30);
                            var timeToLiveOnEdge = configModel.TimeToLiveOnEdgeInMinutes.HasValue ? TimeSpan.FromMinutes(configModel.TimeToLiveOnEdgeInMinutes.Value) : TimeSpan.FromHours(2);
                            var imageQuality = (uint)(configModel.ImageSettings.Quality.HasValue ? configModel.ImageSettings.Quality.Value : 75);
                            var imageResolution = configModel.ImageSettings.Resolution.FromModelString();
                            // The property is replaced before the event, so handlers reading
                            // CpvOptions see the same object. The event fires on the thread-pool
                            // thread.
                            CpvOptions = new CpvOptions(citySelector.SelectedCity, telemetryFrequency, timeToLiveOnEdge, imageQuality, imageResolution);

                            Logger.CurbSense.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, $"Applying the following city configuration:{Environment.NewLine}{CpvOptions}");

                            CpvOptionsChanged?.Invoke(this, CpvOptions);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged only; CpvOptions and the event are left untouched.
                        Logger.CurbSense.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, $"Error getting or applying city configuration for '{citySelector.SelectedCity?.Name}' in tenant '{AuthenticationService.State.TenantId}':{Environment.NewLine}{ex}");
                    }
                });
            }
        }
        #endregion
    }
}
