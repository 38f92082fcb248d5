using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.Filters
{
    /// <summary>
    /// Provides a contract that all hit filters must inherit.
    /// </summary>
    internal interface IHitFilter : IDisposable
    {
        /// <summary>
        /// Applies the filter to hits.
        /// </summary>
        /// <param name="hits">The collection of hits to filter.</param>
        void ApplyFilter(IList<Hit> hits);
    }
}
