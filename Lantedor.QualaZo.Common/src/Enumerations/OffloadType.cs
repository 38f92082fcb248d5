#region Using Directives


#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes different modes of offload method
    /// </summary>
    public enum OffloadType
    {
        /// <summary>
        /// None
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE")]
        None,

        /// <summary>
        /// Local File
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_OFFLOAD_TYPE_LOCAL_FILE")]
        LocalFile,

        /// <summary>
        /// Live Transfer through WCF Connection
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_OFFLOAD_TYPE_WCF")]
        LiveTransfer,

        /// <summary>
        /// Instantaneous (synchronous) offload
        /// </summary>
        Instantaneous,

        /// <summary>
        /// Automatic offload
        /// </summary>
        Automatic,

        /// <summary>
        /// Offload type not known, given to file writer contexts created without one
        /// </summary>
        OffloadTypeUnknown
    }
}
