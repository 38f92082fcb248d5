using System.Runtime.Serialization;

namespace QualaZo.Common.Utilities
{
    /// <summary>
    /// Enumeration of QualaZo application types.
    /// </summary>
    [DataContract]
    public enum ApplicationType
    {
        /// <summary>
        /// Mobile server
        /// </summary>
        [EnumMember]
        Mobile,

        /// <summary>
        /// BackOffice server
        /// </summary>
        [EnumMember]
        BackOffice,

        /// <summary>
        /// Plate reader
        /// </summary>
        [EnumMember]
        PlateReader,

        /// <summary>
        /// Gateway
        /// </summary>
        [EnumMember]
        Gateway,

        /// <summary>
        /// IMM viewer
        /// </summary>
        [EnumMember]
        IMMViewer,

        /// <summary>
        /// Updater service.
        /// </summary>
        [EnumMember]
        UpdaterService,

        /// <summary>
        /// Patroller configuration tool
        /// </summary>
        [EnumMember]
        PatrollerConfigTool,

        /// <summary>
        /// Patroller LPR application
        /// </summary>
        [EnumMember]
        LPR,

        /// <summary>
        /// Patroller application
        /// </summary>
        [EnumMember]
        Patroller,
    }
}
