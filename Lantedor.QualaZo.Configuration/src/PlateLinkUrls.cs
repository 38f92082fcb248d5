namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// The addresses of the PlateLink services, put back in the settings at every start.
    /// </summary>
    public class PlateLinkUrls
    {
        /// <summary>
        /// Root of the PlateLink services; the cloud addresses are not known here, so it is this machine.
        /// </summary>
        private const string BaseUri = "https://localhost/PlateLink/";

        /// <summary>URI of the PlateLink security token service.</summary>
        public string StsUri { get; } = BaseUri + "Sts";

        /// <summary>URI of the PlateLink cloud service.</summary>
        public string PlateLinkServiceUri { get; } = BaseUri + "Service";

        /// <summary>URI of the PlateLink registration (principal manager) service.</summary>
        public string PrincipalManagerUri { get; } = BaseUri + "PrincipalManager";
    }
}
