using System;
using System.Diagnostics.CodeAnalysis;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Defines math logic.
    /// </summary>
    public static class Math
    {
        /// <summary>
        /// Gets the min time between two <see cref="TimeSpan"/>
        /// </summary>
        public static TimeSpan Min(this TimeSpan l, TimeSpan r)
        {
            // Ties return the left operand; for equal spans the result is the same either way.
            return l.CompareTo(r) <= 0 ? l : r;
        }

        /// <summary>
        /// Gets the max time between two <see cref="TimeSpan"/>
        /// </summary>
        public static TimeSpan Max(this TimeSpan l, TimeSpan r)
        {
            // On a tie the right operand is returned, so Min and Max never hand back the same
            // argument for equal inputs.
            return l.CompareTo(r) <= 0 ? r : l;
        }
    }
}
