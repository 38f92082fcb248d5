using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Filters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

namespace Lantedor.QualaZo.Matching.Services
{
    /// <summary>
    /// Consecutive hotlist hit filter
    /// </summary>
    internal sealed class ConsecutiveHotlistHitFilter : IHitFilter, IHitListener
    {
        /// <summary>
        /// This holds the last hotlist hit that was let through. A hit with the same plate number,
        /// plate state and list name that comes right after it is dropped.
        /// </summary>
        private PlateListHit m_lastPlateListHit;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsecutiveHotlistHitFilter" /> class.
        /// </summary>
        public ConsecutiveHotlistHitFilter()
        {
            Logger.Matching.TraceEvent(TraceEventType.Information, 0, "Consecutive hit filter has been created.");

            m_lastPlateListHit = null;
        }

        /// <summary>  
        /// Applies the filter
        /// </summary>
        /// <param name="hits">Hits</param>
        public void ApplyFilter(IList<Hit> hits)
        {
            // Validate parameter
            if (hits == null || hits.Count == 0)
            {
                return;
            }

            // List of hits to remove
            var hitsToRemove = new List<Hit>();

            // Get list of hits to remove
            foreach (var hit in hits)
            {
                // We only want to validate on Hotlist hits
                // Also not counting read-only and generic alert hit to reset consecutive hits check
                var plateListHit = hit as PlateListHit;
                // Hits that are not plate list hits, hits with a null matched plate and hits
                // marked MultipleHit are passed over without being compared or stored. They do not
                // reset the consecutive check.
                if (plateListHit == null ||
                    plateListHit.MatchedPlate is NullMatchedPlate ||
                    plateListHit.MatchedPlate.HasAttribute("MultipleHit"))
                {
                    continue;
                }

                // Validate same as last one
                if (IsIdenticalHit(plateListHit))
                {
                    // Log for debugging
                    Logger.Matching.TraceEvent(TraceEventType.Information, 0, "Consecutive hit has been rejected. Current [{0} - {1} - {2}]. Previous [{3} - {4} - {5}]", plateListHit.MatchedPlate.PlateNumber, plateListHit.MatchedPlate.PlateState, plateListHit.MatchedPlate.PlateListSchema.Name, m_lastPlateListHit.MatchedPlate.PlateNumber, m_lastPlateListHit.MatchedPlate.PlateState, m_lastPlateListHit.MatchedPlate.PlateListSchema.Name);

                    // Remove the consecutive hit
                    hitsToRemove.Add(plateListHit);
                }
            }

            // Remove all needed hits
            foreach (var hit in hitsToRemove)
            {
                // Removal is deferred to this second loop because removing items while enumerating
                // the list would invalidate the enumerator.
                hits.Remove(hit);
            }
        }

        /// <summary>
        /// Determines whether [is identical hit] [the specified plate list hit].
        /// </summary>
        /// <param name="plateListHit">The plate list hit.</param>
        /// <param name="updateLastPlate">if set to <c>true</c> [update last plate].</param>
        /// <returns></returns>
        private bool IsIdenticalHit(PlateListHit plateListHit, bool updateLastPlate = true)
        {
            var result = IsIdenticalHit(plateListHit.MatchedPlate.PlateNumber, plateListHit.MatchedPlate.PlateState, plateListHit.PlateList.Schema.Name);

            // Set current as last one
            if (!result)
            {
                // Only a hit that is not a duplicate becomes the new reference. A run of identical
                // hits is therefore compared against its first hit.
                m_lastPlateListHit = plateListHit;
            }

            // Return the result
            return result;
        }

        /// <summary>
        /// Determines whether [is identical hit] [the specified plate number].
        /// </summary>
        /// <param name="plateNumber">The plate number.</param>
        /// <param name="plateState">State of the plate.</param>
        /// <param name="plateListName">Name of the plate list.</param>
        /// <returns></returns>
        private bool IsIdenticalHit(string plateNumber, string plateState, string plateListName)
        {
            // Matching ignores case under the current culture, so the result can depend on the
            // machine's locale settings.
            return m_lastPlateListHit != null
                   && string.Equals(plateNumber, m_lastPlateListHit.MatchedPlate.PlateNumber, StringComparison.CurrentCultureIgnoreCase)
                   && string.Equals(plateState, m_lastPlateListHit.MatchedPlate.PlateState, StringComparison.CurrentCultureIgnoreCase)
                   && string.Equals(plateListName, m_lastPlateListHit.PlateList.Schema.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #region IDisposable Members

        /// <summary>  
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // No-op
        }

        #endregion

        #region IHitListener Members

        /// <summary>
        ///  Validate the hit is same by number and type of list as last one
        /// </summary>
        /// <param name="source">The hit provider that triggered the event.</param>
        /// <param name="e">The hit undergoing the change and the type of change.</param>
        public void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            // We only want to validate on Legacy Hotlist hits
            if (e.Hit.HitType != HitType.Hotlist || e.Hit.UserAction != UserActionType.Reject)
            {
                // Only hotlist hits that are rejected can reset the filter.
                return;
            }

            // Validate the hit is same by number and type of list as last one
            // And reset the current state if it's ignored
            if (IsIdenticalHit(e.Hit.HitRecord.MatchPlateNumber, e.Hit.HitRecord.PlateState, e.Hit.HitRecord.HotlistName))
            {
                // Clearing the last hit lets the next identical plate raise an alert again after
                // this one is rejected.
                m_lastPlateListHit = null;
            }
        }

        #endregion
    }
}
