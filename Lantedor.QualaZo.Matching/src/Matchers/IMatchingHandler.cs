using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

namespace Lantedor.QualaZo.Matching.Matchers
{
    /// <summary>
    /// Provides a contract that matchers must implement.
    /// </summary>
    internal interface IMatchingHandler : IDisposable
    {
        /// <summary>
        /// Gets the composed matcher.
        /// </summary>
        IMatchingHandler NextHandler { get; }

        /// <summary>
        /// Attach a matching strategy to the chain.
        /// </summary>
        /// <param name="matchingHandler">The matching strategy to attach.</param>
        void AttachNextHandler(IMatchingHandler matchingHandler);

        /// <summary>
        /// Finds matches in the hit matcher using the chain of responsibility pattern.
        /// </summary>
        /// <param name="plateLists">The lists to search through.</param>
        /// <param name="read">The read to find hits for.</param>
        IEnumerable<Hit> Process(HitMatchingPlateLists plateLists, Vehicle read);
    }
}
