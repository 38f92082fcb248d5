using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Represents a shared permit hit.
    /// </summary>
    internal sealed class SharedPermitHit : Hit
    {
        /// <summary>
        /// Gets the shared read.
        /// </summary>
        public Vehicle SharedRead { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SharedPermitHit"/> class.
        /// </summary>
        /// <param name="read">The read that generated the hit.</param>
        /// <param name="matchedPlate">The matched plate from the hotlist.</param>
        /// <param name="sharedRead">The vehicle that shares the permit.</param>
        public SharedPermitHit(Vehicle read, MatchedPlate matchedPlate, Vehicle sharedRead)
            : base(read, matchedPlate)
        {
            // The vehicle sharing the permit is kept separate from the read that raised the hit,
            // so both reach the legacy hit.
            SharedRead = sharedRead;
        }

        /// <summary>
        /// Converts the hit to its legacy form.
        /// </summary>
        /// <returns>The hit in legacy format.</returns>
        public override global::Lantedor.QualaZo.Common.Entities.Hit ToLegacyHit()
        {
            // The legacy record is tagged SharedPermit and carries no user action; the shared read
            // is passed through as the last argument.
            return new global::Lantedor.QualaZo.Common.Entities.Hit(Timestamp, Read, ConvertHotlistRecordToHitRecord(MatchedPlate.LegacyHotlistRecord, HitType.SharedPermit), UserActionType.None, SharedRead);
        }
    }
}
