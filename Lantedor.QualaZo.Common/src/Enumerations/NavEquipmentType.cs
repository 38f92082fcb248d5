#region Using Directives


#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes different configurations of Navigation equipment.
    /// </summary>
    public enum NavEquipmentType
    {
        /// <summary>
        /// None
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE")]
        None,
        /// <summary>
        /// GPS
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_GPS_ONLY")]
        GpsOnly,
        /// <summary>
        /// External Navigation Box
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_EXTERNAL_NAVBOX")]
        ExternalNavBox,
        /// <summary>
        /// Internal Navigation Box
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_INTERNAL_NAVBOX")]
        InternalNavBox,
        /// <summary>
        /// Novatel receiver
        /// </summary>
        Novatel,
        /// <summary>
        /// GoTalk
        /// </summary>
        GoTalk
    }
}
