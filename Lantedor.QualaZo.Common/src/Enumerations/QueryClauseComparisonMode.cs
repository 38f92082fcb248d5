#region Using Directives

using Lantedor.Obfuscation;

#endregion

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumeration of the possible query comparison mode.
    /// </summary>
    [DontRenameEnumerationMembers]
    public enum QueryClauseComparisonMode
    {
        /// <summary>
        /// And classic logic filtering
        /// </summary>
        And,
        /// <summary>
        /// Or classic logic filtering.
        /// </summary>
        Or
    }
}
