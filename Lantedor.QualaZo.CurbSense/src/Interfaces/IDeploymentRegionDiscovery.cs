/*
 * Declares one async, cancellable lookup that returns the deployment regions for a FeatureId as a
 * list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Entities;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    public interface IDeploymentRegionDiscovery
    {
        Task<List<DeploymentRegion>> GetRegionsAsync(FeatureId featureId, CancellationToken cancellationToken = default);
    }
}
