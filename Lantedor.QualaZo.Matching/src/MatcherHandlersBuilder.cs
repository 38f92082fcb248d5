using System;
using System.Diagnostics.CodeAnalysis;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Matching.Matchers;
using Lantedor.QualaZo.Matching.Matchers.Overtime;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// A builder for the <see cref="MatchingHandlers"/>.
    /// </summary>
    public sealed class MatcherHandlersBuilder
    {
        /// <summary>
        /// Used when no other value is assigned; stays in SharedPermitViolation until a caller
        /// overwrites it.
        /// </summary>
        private static readonly TimeSpan DefaultSharedPermitViolation = TimeSpan.FromMinutes(120);

        private readonly IDatabaseProvider m_databaseProvider;

        /// <summary>
        /// Initializes a new matcher handlers builder
        /// with the <paramref name="databaseProvider"/> instance.
        /// </summary>
        ///
        /// <param name="databaseProvider">A database provider.</param>
        [ExcludeFromCodeCoverage]
        public MatcherHandlersBuilder(IDatabaseProvider databaseProvider)
        {
            m_databaseProvider = databaseProvider;

            SharedPermitViolation = DefaultSharedPermitViolation;
            DuplicateHitDelay = TimeSpan.FromMinutes(1);
        }

        /// <summary>
        /// The delay during which a duplicate hit is ignored.
        /// </summary>
        public TimeSpan DuplicateHitDelay { get; set; }

        /// <summary>
        /// The shared permit violation time span.
        /// </summary>
        public TimeSpan SharedPermitViolation { get; set; }

        /// <summary>
        /// SharedPermitViolation goes to the shared permit matching, DuplicateHitDelay and the given
        /// options to the handlers.
        /// </summary>
        internal MatchingHandlers Build(MatchingOptions matchingOptions, IOvertimeMatcher overtimeMatcher)
        {
            SharedPermitHitMatchingHandler.ViolationInterval = SharedPermitViolation;
            return new MatchingHandlers(m_databaseProvider, DuplicateHitDelay, overtimeMatcher, matchingOptions);
        }
    }
}
