using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// The context used by the DataSharing feature.
    /// </summary>
    public sealed class DataSharingContext
    {
        /// <summary>
        /// Gets or sets the database provider.
        /// </summary>
        public IDatabaseProvider DatabaseProvider { get; set; }

        /// <summary>
        /// Gets or sets the hits hub.
        /// </summary>
        public EventHub<IHitProvider, IHitListener> HitsHub { get; set; }

        /// <summary>
        /// Gets or sets the hit manager.
        /// </summary>
        public IHitManager HitManager { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the detailed logging is activated.
        /// </summary>
        public bool IsDetailedLoggingActivated { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if PlateLink is supporting shared permits (in addition to overtime).
        /// </summary>
        public bool IsSharedPermitEnabled { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the Tire imaging option is activated.
        /// </summary>
        public bool IsTireImagingEnabled { get; set; }

        /// <summary>
        /// Gets or sets the patroller id.
        /// </summary>
        public Guid PatrollerId { get; set; }

        /// <summary>
        /// Gets or sets the tire imaging workflow.
        /// </summary>
        public ITireImagingWorkflow TireImagingWorkflow { get; set; }

        /// <summary>
        /// Gets or sets the zone manager.
        /// </summary>
        public IZoneManager ZoneManager { get; set; }

        /// <summary>
        /// Gets or sets the zone provider.
        /// </summary>
        public IZoneProvider ZoneProvider { get; set; }

        /// <summary>
        /// Gets or sets the zone updates hub.
        /// </summary>
        public EventHub<IZoneProvider, IZoneListener> ZonesHub { get; set; }

        /// <summary>
        /// Validates this context.
        /// </summary>
        public void Validate()
        {
            // Only these members are checked here; the ZoneManager property is never checked, so a
            // null ZoneManager passes validation.
            if (DatabaseProvider == null)
                throw new ArgumentException("The DatabaseProvider property is not set.");

            // An empty Guid counts as unset, so a patroller id of Guid.Empty is rejected just like
            // a missing reference.
            if (PatrollerId == Guid.Empty)
                throw new ArgumentException("The PatrollerId property is not set.");

            if (HitManager == null)
                throw new ArgumentException("The HitManager property is not set.");

            // Checks run in a fixed order and stop at the first failure, so the message names only
            // the first missing property.
            if (ZonesHub == null)
                throw new ArgumentException("The ZonesHub property is not set.");

            if (HitsHub == null)
                throw new ArgumentException("The HitsHub property is not set.");

            if (ZoneProvider == null)
                throw new ArgumentException("The ZoneProvider property is not set.");

            // TireImagingWorkflow is required only when IsTireImagingEnabled is true; with imaging
            // off, a null workflow is accepted.
            if (IsTireImagingEnabled && TireImagingWorkflow == null)
                throw new ArgumentException("The TireImagingWorkflow property is not set.");
        }
    }
}
