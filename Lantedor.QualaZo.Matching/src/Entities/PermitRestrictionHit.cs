using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lantedor.QualaZo.Common.Enumerations;
namespace Lantedor.QualaZo.Matching.Entities
{
    using Common = Lantedor.QualaZo.Common.Entities;

    /// <summary>
    /// Multitude of match between plate read and registered vehicle (collection of plate list hits)
    /// </summary>
    internal sealed class PermitRestrictionHit : Hit
    {
        /// <summary>
        /// Collection of plate list hits
        /// </summary>
        public List<PermitListHit> PermitListHits { get; private set; }

        /// <summary>
        /// The zone where this hit was restricted
        /// </summary>
        public Common.Zone RestrictedZone { get; private set; }

        /// <summary>
        /// Builds a hit for a read that fell in a restricted zone. The base hit is given no matched
        /// plate, so the plate details come from the permit list hits. Both arguments are required.
        /// </summary>
        public PermitRestrictionHit(Common.Vehicle read, List<PermitListHit> permitListHits, Common.Zone restrictedZone)
            : base(read, null)
        {
            if (permitListHits == null)
            {
                throw new ArgumentNullException("permitListHits");
            }
            if (restrictedZone == null)
            {
                throw new ArgumentNullException("restrictedZone");
            }
            // The list is stored as given, not copied, so later changes by the caller show up in
            // ToLegacyHit.
            PermitListHits = permitListHits;
            RestrictedZone = restrictedZone;
        }

        /// <summary>
        /// Creates a Common.Hit object
        /// </summary>
        /// <returns>A common hit object, otherwise null</returns>
        public override Common.Hit ToLegacyHit()
        {
            // The hit is no longer a hit - the permit caches are out of sync with the permit rules.
            if (!PermitListHits.Any())
            {
                return null;
            }

            // Try to create a hit with a permit plate.
            Hit hit = PermitListHits.Find(plh => !string.IsNullOrWhiteSpace(plh.MatchedPlate.PlateNumber));
            // A permit list hit with a non-blank plate number is preferred. When none has one, the
            // first entry is converted instead, which is safe because the empty case has already
            // returned.
            Common.Hit legacyHit = hit != null ? hit.ToLegacyHit() : PermitListHits.First().ToLegacyHit();

            // Only when no permit plate matched and the first other matched plate has exactly the
            // read's text is the hit reported as a recorded plate hit from that list.
            if (hit == null
                && OtherMatchedPlates.Any()
                && OtherMatchedPlates[0].PlateNumber == Read.PlateNumber)
            {
                // The hit is not from a permit. It is from a belonging plate list that uses the same text as a permit.
                // Overwrite the common hit with an ordinary plate list (hotlist) hit.
                legacyHit = new Common.Hit(Timestamp, Read, ConvertHotlistRecordToHitRecord(
                    OtherMatchedPlates[0].LegacyHotlistRecord, Common.HitType.Hotlist), UserActionType.None);
                // The zone comes from the matched list's schema name. When that list is linked to
                // no zone, the attribute is left out.
                Common.Zone restrictedZone = ZoneManager.This.GetPermitRestriction(OtherMatchedPlates[0].PlateListSchema.Name);
                if (restrictedZone != null)
                {
                    // The receiving side should have the current zone.
                    legacyHit.HitRecord.AddAttribute("hide_transient_otherPermitOrZone", restrictedZone.Name);
                }
            }

            // backwards compatible, server syncs colors based on LPR Unit, not zone
            Common.RecordAttribute colorAttribute = new Common.RecordAttribute("hitcolor", RestrictedZone.ColorArgb.ToString("x", CultureInfo.InvariantCulture));
            // The colour is added to every legacy hit, including the replaced recorded plate hit.
            // It is written as lowercase hex with the invariant culture, so an ARGB of 0xFF00FF00
            // becomes "ff00ff00".
            legacyHit.HitRecord.AddAttribute(colorAttribute);
            return legacyHit;
        }
    }
}
