using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Comparer used to provide ascending order results based on distance from patroller
    /// </summary>
    public class DistanceFromPatrollerComparer : IComparer<IHaveDistanceFromPatroller>
    {
        /// <summary>
        /// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>Value Condition Less than zero<paramref name="x" /> is less than<paramref name="y" />.Zero<paramref name="x" /> equals<paramref name="y" />.Greater than zero<paramref name="x" /> is greater than<paramref name="y" />.</returns>
        public int Compare(IHaveDistanceFromPatroller x, IHaveDistanceFromPatroller y)
        {
            // Ascending distance; x or y null throws NullReferenceException.
            int comparison = x.DistanceFromPatroller.CompareTo(y.DistanceFromPatroller);
            if (comparison == 0)
            {
                // Equal distances fall back to a case-insensitive name order so the sort is
                // deterministic.
                return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }
            return comparison;
        }
    }
}
