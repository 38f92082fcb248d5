namespace Lantedor.QualaZo.Matching.Matchers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Matching.Entities;
    using Lantedor.QualaZo.Matching.Filters;
    using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

    /// <summary>
    /// Responsible for handling the matching process.
    /// </summary>
    internal abstract class MatchingHandler : IMatchingHandler, IDisposable
    {
        //------------------------------------------------------------
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchingHandler"/> class.
        /// </summary>
        /// <param name="filters">
        /// The filters to apply.
        /// </param>
        protected MatchingHandler(IEnumerable<IHitFilter> filters)
        {
            // Stored as given; null is allowed, and ApplyFilters and Dispose check for it.
            HitFilters = filters;
        }
        #endregion

        //-------------------------------------------
        #region Disposal members

        ///<summary>
        /// Disposes the object.
        ///</summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases the unmanaged and optionally the managed resources used by an object.
        /// </summary>
        /// <param name="disposing">
        /// True if we want to dispose of the managed resources.
        /// </param>
        /// <filterpriority>2</filterpriority>
        protected virtual void Dispose(bool disposing)
        {
            // Makes Dispose idempotent so the filters are disposed at most once.
            if (Disposed)
            {
                return;
            }

            if (HitFilters != null)
            {
                // ToList materialises the sequence first, so ForEach calls Dispose on each filter.
                HitFilters.ToList().ForEach(f => f.Dispose());
            }
            Disposed = true;
        }
        #endregion

        //------------------------------------------------------------
        #region Properties

        /// <summary>
        /// Gets the next handler in the chain.
        /// </summary>
        public IMatchingHandler NextHandler { get; private set; }

        /// <summary>
        /// Gets the disposed.
        /// </summary>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Gets or sets the hit filters.
        /// </summary>
        /// <value>
        /// The hit filters.
        /// </value>
        protected IEnumerable<IHitFilter> HitFilters { get; set; }
        #endregion

        //------------------------------------------------------------
        #region Public methods

        /// <summary>
        /// Attaches another element to the matching chain. It will be called once the processing of the current
        /// class is finished.
        /// </summary>
        /// <param name="matchingHandler">
        /// The matching handler.
        /// </param>
        /// <remarks>
        /// Sets the next handler to the current handler.
        /// </remarks>
        public void AttachNextHandler(IMatchingHandler matchingHandler)
        {
            // Replaces any handler attached earlier; only one next handler is kept.
            NextHandler = matchingHandler;
        }

        /// <summary>
        /// Processes the plateNumber found on the vehicle read.
        /// </summary>
        /// <param name="plateLists">
        /// The plate lists used for hit matching.
        /// </param>
        /// <param name="read">
        /// The read.
        /// </param>
        /// <returns>
        /// The collection of hits.
        /// </returns>
        public abstract IEnumerable<Hit> Process(HitMatchingPlateLists plateLists, Vehicle read);

        /// <summary>
        /// Applies the filters.
        /// </summary>
        /// <param name="hits">
        /// The hits.
        /// </param>
        protected virtual void ApplyFilters(IList<Hit> hits)
        {
            if (HitFilters == null)
            {
                return;
            }

            // Filters run in sequence order, each seeing the list as left by the one before.
            foreach (IHitFilter filter in this.HitFilters)
            {
                filter.ApplyFilter(hits);
            }
        }
        #endregion
    }
}
