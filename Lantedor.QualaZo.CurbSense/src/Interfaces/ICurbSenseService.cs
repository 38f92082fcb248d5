using System;

using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using IdentityModel.OidcClient.Browser;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    /// <summary>
    /// Interface to have access to service rest gateway.
    /// </summary>
    public interface ICurbSenseService : IService, IDisposable
    {
        /// <summary>
        /// Gets the authentication service.
        /// </summary>
        IAuthenticationService AuthenticationService { get; }

        /// <summary>
        /// Gets the city selector.
        /// </summary>
        ICitySelector CitySelector { get; }

        /// <summary>
        /// Gets the cpv options.
        /// </summary>
        CpvOptions CpvOptions { get; }

        /// <summary>
        /// Gets the region discovery service.
        /// </summary>
        IDeploymentRegionDiscovery DeploymentRegionDiscovery { get; }

        /// <summary>
        /// Gets or sets the log on browser.
        /// </summary>
        IBrowser LogOnBrowser { get; set; }

        /// <summary>
        /// Gets the gateway for connecting with the service.
        /// </summary>
        IPatrollerGateway PatrollerGateway { get; }

        /// <summary>
        /// Gets the service urls discovery service.
        /// </summary>
        IServiceUrlsDiscovery ServiceUrlsDiscovery { get; }

        /// <summary>
        /// Gets the state of the curb sense service.
        /// </summary>
        IAuthenticationState State { get; }

        /// <summary>
        /// Raised when the CPV Options have changed.
        /// </summary>
        event EventHandler<CpvOptions> CpvOptionsChanged;
    }
}
