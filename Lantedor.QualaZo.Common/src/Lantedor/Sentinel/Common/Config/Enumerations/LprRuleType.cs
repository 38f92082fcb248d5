namespace Lantedor.Sentinel.Common.Config.Enumerations
{
    /// <summary>
    /// Defines types of LPR rule configurable by a user.
    /// This enum maps to the type attribute of the Rule element in XML file.
    /// </summary>
    public enum LprRuleType : byte
    {
        /// <summary>
        /// None, used by default in rule definition.
        /// </summary>
        None,

        /// <summary>
        /// When a hotlist is used.
        /// </summary>
        Hotlist,

        /// <summary>
        /// Rule for overtime parking.
        /// </summary>
        Overtime,

        /// <summary>
        /// Rule for permit parking.
        /// </summary>
        Permit,
    }
}
