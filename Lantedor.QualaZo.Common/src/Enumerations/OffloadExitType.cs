#region Using Directives


#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumeration of exit type after successful offload
    /// </summary>
    public enum OffloadExitType
    {
        /// <summary>
        /// None
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE")]
        None,

        /// <summary>
        /// Exit
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_EXIT")]
        Exit,

        /// <summary>
        /// Shutdown
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_SHUTDOWN")]
        Shutdown
    }
}
