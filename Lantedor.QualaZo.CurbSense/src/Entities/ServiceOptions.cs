using Lantedor.QualaZo.CurbSense.Constants;
using Lantedor.QualaZo.CurbSense.Enumerations;

namespace Lantedor.QualaZo.CurbSense.Entities
{
    /// <summary>
    /// Deployment region.
    /// </summary>
    public class DeploymentRegion
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">The region unique identifier.</param>
        /// <param name="name">The region public name.</param>
        public DeploymentRegion(string id, string name)
        {
            // Both values are stored as given, without checks.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// The region unique identifier.
        /// </summary>
        public string Id
        {
            get;
        }

        /// <summary>
        /// The region public name.
        /// </summary>
        public string Name
        {
            get;
        }
    }

    /// <summary>
    /// CAS server properties to use to connect. 
    /// </summary>
    public class ServiceOptions
    {
        /// <summary>
        /// On-going deployment environment.
        /// </summary>
        public DeploymentEnvironment Environment
        {
            get; protected set;
        }

        /// <summary>
        /// Gets the Service discovery url.
        /// </summary>
        public string DiscoveryServiceUrl
        {
            get
            {
                // Production adds no query. Other environments add the enum name, so for example
                // Qa gives "?env=Qa".
                string env = Environment != DeploymentEnvironment.Production ? Environment.ToString() : string.Empty;
                var envQuery = string.IsNullOrEmpty(env) ? string.Empty : "?env=" + env;
                return CurbSenseApiConstants.Endpoint + "/api/v1/regions" + envQuery;
            }
        }

        /// <summary>
        /// Gets the url to query a region for it's endpoints urls.
        /// </summary>
        public string GetDiscoveryServiceQueryRegionUrl(string regionId, FeatureId featureId)
        {
            // A feature without a text form produces "?featureId=" with an empty value.
            var featureIdQuery = "?featureId=" + featureId.ToText();
            // regionId is inserted into the path without escaping.
            return CurbSenseApiConstants.Endpoint + "/api/v1/regions/" + regionId + "/endpoints" + featureIdQuery;
        }

        /// <summary>
        /// Represents the region id of the CAS region has this PARM the City.
        /// </summary>
        public string RegionId
        {
            get; protected set;
        }

        /// <summary>
        /// Option location URL.
        /// </summary>
        public string StsServiceUrl
        {
            get; protected set;
        }

        /// <summary>
        /// Option end point URL.
        /// </summary>
        public string PatrollerGatewayUrl
        {
            get; protected set;
        }

        /// <summary> Country culture. </summary>
        public string Culture
        {
            // Holds "en-US" until a derived class sets it.
            get; protected set;
        } = "en-US";
    }

    /// <summary>
    /// Service URLs.
    /// </summary>
    public class ServiceUrls
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stsUrl">The STS service URL.</param>
        /// <param name="patgUrl">The PAT-Gateway URL.</param>
        public ServiceUrls(string stsUrl, string patgUrl)
        {
            // Either URL may be null or empty; nothing is checked here.
            StsServiceUrl = stsUrl;
            PatrollerGatewayUrl = patgUrl;
        }

        /// <summary>
        /// The STS service URL.
        /// </summary>
        public string StsServiceUrl
        {
            get;
        }

        /// <summary>
        /// The PAT-Gateway URL.
        /// </summary>
        public string PatrollerGatewayUrl
        {
            get;
        }
    }
}
