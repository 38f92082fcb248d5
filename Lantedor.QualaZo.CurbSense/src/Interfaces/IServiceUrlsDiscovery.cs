using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Enumerations;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    /// <summary>
    /// Discovers the service endpoint URLs for a given region.
    /// </summary>
    public interface IServiceUrlsDiscovery
    {
        /// <summary>
        /// Discovers all service URLs for CurbSense.
        /// </summary>
        /// <param name="regionId">The region identifier.</param>
        /// <param name="featureId">The CurbSense feature flags to query for.</param>
        /// <param name="cancellationToken">A token to cancel the asynchronous operation.</param>
        /// <returns>The discovered service URLs.</returns>
        Task<ServiceUrls> GetUrlsAsync(string regionId, FeatureId featureId, CancellationToken cancellationToken = default);
    }
}
