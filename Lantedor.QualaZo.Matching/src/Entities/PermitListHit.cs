/*
 * Overrides the base plate-list hit's conversion to a legacy enforcement hit, always with type
 * PlateList, action Search and false as the last argument. The fallback to another matched permit
 * is only taken when all three conditions are met, and only the first entry of OtherMatchedPlates
 * is ever considered.
 */
using System.Linq;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.Drawing;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Represents a hit on a permit list.
    /// </summary>
    sealed class PermitListHit : PlateListHit
    {
        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="PermitListHit"/> class.
        /// </summary>
        /// <param name="plateList">The plate list.</param>
        /// <param name="read">The read.</param>
        /// <param name="matchedPlate">The matched plate.</param>
        public PermitListHit( PlateList plateList, Vehicle read, MatchedPlate matchedPlate )
            : base( plateList, read, matchedPlate )
        {
        }

        #endregion


        #region Public Method(s)

        /// <summary>
        /// Converts the matched plate into a hit.
        /// </summary>
        public override Lantedor.QualaZo.Common.Entities.Hit ToLegacyHit()
        {
            // A whitespace-only plate counts as blank; Any() guards the [0] index, and the plate
            // comparison is exact and case-sensitive.
            if ( string.IsNullOrWhiteSpace( MatchedPlate.PlateNumber ) && OtherMatchedPlates.Any() && OtherMatchedPlates[0].PlateNumber == Read.PlateNumber )
            {
                // The hit record comes from the substitute permit's legacy record, not from the
                // blank one.
                var hit = new Lantedor.QualaZo.Common.Entities.Hit( Timestamp, Read, ConvertHotlistRecordToHitRecord( OtherMatchedPlates[0].LegacyHotlistRecord, HitType.Permit ), UserActionType.Search, false );
                // The colour is taken from this hit's own list schema.
                hit.HitRecord.AddAttribute( "hitcolor", PlateList.Schema.Color.ConvertARGBtoXString() );
                hit.HitRecord.AddAttribute( "hide_transient_otherPermitOrZone", OtherMatchedPlates[0].PlateListSchema.Name ); // Tag the hit with a keyword identifying the plate list
                return hit;
            }
            else
            {
                // Here the hit uses the matched record as is, with no extra attributes added.
                return new Lantedor.QualaZo.Common.Entities.Hit( Timestamp, Read, ConvertHotlistRecordToHitRecord( MatchedPlate.LegacyHotlistRecord, HitType.Permit ), UserActionType.Search, false );
            }
        }
        #endregion
    }
}
