/*
 * Converts a hotlist match into the legacy hit record, using the timestamp, read, matched plate
 * and mute state held by the base class.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Specialized hit for hotlist matches.
    /// </summary>
    internal sealed class HotlistHit : PlateListHit
    {
        public HotlistHit(PlateList plateList, Vehicle read, MatchedPlate matchedPlate) : base(plateList, read, matchedPlate)
        {
        }

        public override Lantedor.QualaZo.Common.Entities.Hit ToLegacyHit()
        {
            // The legacy hit always starts with no user action, and the list record is converted
            // as a hotlist hit.
            return new Lantedor.QualaZo.Common.Entities.Hit(Timestamp, Read, Hit.ConvertHotlistRecordToHitRecord(MatchedPlate.LegacyHotlistRecord, HitType.Hotlist), UserActionType.None, IsMuted);
        }
    }
}
