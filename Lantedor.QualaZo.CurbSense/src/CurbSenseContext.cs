/*
 * Bundles the CurbSense service, entity, hit, unit-state and camera providers with the logger, two
 * feature flags, a patroller id and a region id into one object whose properties only have
 * getters. The constructor checks everything except the two flags, so anything handed a built
 * context can use its services and ids without null checks of its own.
 */
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.CurbSense.Interfaces;
using System;
using System.Diagnostics;

namespace Lantedor.QualaZo.CurbSense
{
    public class CurbSenseContext
    {
        public ICameraImageProvider CameraImageProvider { get; }

        public ICurbSenseService CurbSenseService { get; }

        public ICurbSenseEntitiesDataProvider EntitiesDataProvider { get; }

        public IHitManager HitManager { get; }

        public bool IsDetailedLoggingActivated { get; }

        /// <summary>
        /// Check if we have permission to snap the tire images.
        /// </summary>
        public bool IsTireImagingEnabled { get; }

        /// <summary>
        /// Tracer used to log activity.
        /// </summary>
        public TraceSource Logger { get; }

        public Guid PatrollerId { get; }

        public string RegionId { get; }

        public IUnitStateProvider UnitStateProvider { get; }

        /// <summary>
        /// The two ids are checked first, then each service and the logger as it is assigned; any
        /// failure throws, so the constructor never returns a partly filled context.
        /// </summary>
        public CurbSenseContext(ICurbSenseService curbSenseService, TraceSource logger, bool isDetailedLoggingActivated, bool isTireImagingEnabled, Guid patrollerId, string regionId, ICurbSenseEntitiesDataProvider entitiesDataProvider, IHitManager hitManager, IUnitStateProvider unitStateProvider, ICameraImageProvider cameraImageProvider)
        {
            Guard.ArgumentNotNullOrEmptyString(regionId, nameof(regionId));
            // The patroller id must not be Guid.Empty.
            Guard.IsNot(patrollerId, Guid.Empty, nameof(patrollerId));

            // A null service, logger or provider throws ArgumentNullException naming that
            // parameter; the boolean flags accept any value.
            CurbSenseService = curbSenseService ?? throw new ArgumentNullException(nameof(curbSenseService));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            IsDetailedLoggingActivated = isDetailedLoggingActivated;
            IsTireImagingEnabled = isTireImagingEnabled;
            PatrollerId = patrollerId;
            RegionId = regionId;
            EntitiesDataProvider = entitiesDataProvider ?? throw new ArgumentNullException(nameof(entitiesDataProvider));
            HitManager = hitManager ?? throw new ArgumentNullException(nameof(hitManager));
            UnitStateProvider = unitStateProvider ?? throw new ArgumentNullException(nameof(unitStateProvider));
            CameraImageProvider = cameraImageProvider ?? throw new ArgumentNullException(nameof(cameraImageProvider));
        }
    }
}
