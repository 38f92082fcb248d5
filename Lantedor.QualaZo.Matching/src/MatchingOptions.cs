using System;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// A class that represents the matching options to use when dealing with hits.
    /// </summary>
    public sealed class MatchingOptions
    {
        /// <summary>
        /// Specify whether to allow consecutive hotlist hits for vehicles with the same plate.
        /// </summary>
        public bool AllowConsecutiveHotlistHits { get; set; }

        /// <summary>
        /// The amount of minutes to at least be a due for either overtime or enforcement by.
        /// </summary>
        public int MinutesToDueReads { get; set; }

        /// <summary>
        /// Specify whether past read matching is enabled.
        /// </summary>
        public bool PastReadMatchingEnabled { get; set; }

        /// <summary>
        /// The amount of time to look back in the past reads when searching for back sightings.
        /// </summary>
        public TimeSpan PastReadMatchingMaxLookBack { get; set; }

        /// <summary>
        /// For how long it should be persisted.
        /// </summary>
        public TimeSpan OvertimePersistence { get; set; }

        /// <summary>
        /// The maximum radius in meter used to consider a position as the same.
        /// </summary>
        public double SamePositionRadius { get; set; }

        /// <summary>
        /// Specify whether tire imaging is enabled.
        /// </summary>
        public bool TireImagingEnabled { get; set; }

        /// <summary>
        /// Specify whether to use the hotlist or not.
        /// </summary>
        public bool UseHotlist { get; set; }

        /// <summary>
        /// Specify whether to use the overtime/enforcement or not.
        /// </summary>
        public bool UseOvertime { get; set; }

        /// <summary>
        /// Specify whether to use the permit restrictions or not.
        /// </summary>
        public bool UsePermitRestrictions { get; set; }

        /// <summary>
        /// Specify whether to use the permits or not.
        /// </summary>
        public bool UsePermits { get; set; }

        /// <summary>
        /// Specify whether to use the shared permits or not.
        /// </summary>
        public bool UseSharedPermits { get; set; }

        /// <summary>
        /// Specify whether to use the is user can select hotlist or not.
        /// </summary>
        public bool IsUserSelectableHotlistEnabled { get; set; }

        /// <summary>
        /// Specify whether to use the is time limit permitted parking or not.
        /// </summary>
        public bool IsTimeLimitPermittedParkingEnabled { get; set; }
    }
}
