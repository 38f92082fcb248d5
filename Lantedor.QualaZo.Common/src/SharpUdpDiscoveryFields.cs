namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Contains the fields to be be used in the SharpUdp discovery, otherwise known as legacy discovery.
    /// </summary>
    public static class SharpUdpDiscoveryFields
    {
        /// <summary>
        /// Default QualaZo Software Version used when this field is missing from discovery message.
        /// </summary>
        public const string DefaultSoftwareVersion = "4.3";

        /// <summary>
        /// Prefix to use for Discovery Machine Name Field.
        /// </summary>
        public const string MachineNameFieldPrefix = "N:";

        /// <summary>
        /// Prefix to use for Discovery soft Port field. 
        /// This pertains to QualaZo's WCF Port, used for all client/server communications.
        /// Whereas for Plate Readers this pertains to SentinelSoft.
        /// </summary>
        public const string WcfPortFieldPrefix = "P:";

        /// <summary>
        /// Prefix to use for the Discovery Extension Field.
        /// </summary>
        public const string ExtensionFieldPrefix = "X:";

        /// <summary>
        /// Prefix to use for the Context Cameras Field in the extension
        /// </summary>
        public const string ContextCamerasFieldPrefix = "CON:";

        /// <summary>
        /// Prefix to use for the LPR Cameras Field in the extension
        /// </summary>
        public const string LprCamerasFieldPrefix = "LPR:";

        /// <summary>
        /// Prefix to use for the Tire Cameras Field in the extension
        /// </summary>
        public const string TireCamerasFieldPrefix = "TIR:";

        /// <summary>
        /// Prefix to use for the Navbox's IpAddress field in the discovery message
        /// </summary>
        public const string NavBoxIpAddressFieldPrefix = "NVIP:";

        /// <summary>
        /// Prefix to use for the Discovery Firmware Version Field.
        /// </summary>
        public const string FirmwareVersionFieldPrefix = "FW:";

        /// <summary>
        /// Prefix to use for the Discovery SoftwareVersion Field.
        /// </summary>
        public const string SoftwareVersionFieldPrefix = "SW:";

        /// <summary>
        /// Prefix to use for the Discovery Serial Field.
        /// </summary>
        public const string SerialFieldPrefix = "S:";

        /// <summary>
        /// Prefix to use for the Discovery InstanceId Field, which is a unique identifier for each end point.
        /// What this means is that it should be unique between QualaZo, AV Gateway and AV MobileServer etc.
        /// We are effectively giving each of these "apps" a serial which separates them out, though we are
        /// still limited by separating serials for a single app, since a machine can only have one install.
        /// </summary>
        public const string InstanceIdFieldPrefix = "ID:";

        /// <summary>
        /// Prefix to use for the Discovery Outputs Field
        /// </summary>
        public const string OutputsFieldPrefix = "OR:";

        /// <summary>
        /// The field separator in the udp discovery.
        /// </summary>
        public const string FieldSeparator = "|";

        /// <summary>
        /// Default Discovery Message Request.
        /// </summary>
        public const string DiscoveryMessageRequest = "AVUnitReq";

        /// <summary>
        /// Default Discovery Message Response.
        /// </summary>
        public const string DiscoveryMessageResponse = "AVUnitResp";
    }
}
