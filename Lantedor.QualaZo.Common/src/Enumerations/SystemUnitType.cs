#region Using Directives

using System.Reflection;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Patroller system has two supported measuring type.
    /// This enum is used to indicate which one is in effect.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum SystemUnitType
    {
        /// <summary>
        /// Metric
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLER_UNIT_METRIC")]
        Metric,
        /// <summary>
        /// Imperial
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_PATROLLER_UNIT_IMPERIAL")]
        Imperial
    }
}
