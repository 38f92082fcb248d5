using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Provides plate list versions; disposable because a provider may hold resources.
    /// </summary>
    public interface IPlateListProvider : IDisposable
    {
        /// <summary>
        /// Returns a collection of all plate lists that are eligible for the specified matching options.
        /// </summary>
        /// <param name="includeOnlyModifiedLists">True if only the lists modified since the last provider update should be returned. </param>
        /// <param name="matchingOptions">The matching options used to filter the plate list returned.</param>
        /// <returns>The latest versions of the eligible plate lists.</returns>
        IList<PlateListVersion> GetLatestPlateListVersions(bool includeOnlyModifiedLists, MatchingOptions matchingOptions);
    }
}
