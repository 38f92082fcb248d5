/*
 * Marks one zone, flagged as an overtime zone or not, as selected or unselected. The constructor
 * is private, so instances come only from the two Build methods. Both pass the zone ID through
 * Guard.NotEmptyGuid and differ only in the IsSelected value they give the constructor. Equality
 * and hashing look at the zone ID and type alone, so the overtime flag and the selection state
 * never affect comparison.
 */
using System;
using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Selects a zone object.
    /// </summary>
    internal sealed class ZoneSelection : Selection
    {
        /// <summary>
        /// Gets the zone id.
        /// </summary>
        public Guid ZoneId { get; private set; }

        /// <summary>
        /// Gets whether the zone selected is an overtime zone.
        /// </summary>
        public bool IsOvertime { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneSelection" /> class.
        /// </summary>
        /// <param name="zoneId">The zone id.</param>
        /// <param name="isOvertime">Whether the selected zone is an overtime zone.</param>
        /// <param name="isSelected">Whether the selection should be selected.</param>
        ZoneSelection(Guid zoneId, bool isOvertime, bool isSelected)
            : base(isSelected)
        {
            ZoneId = zoneId;
            IsOvertime = isOvertime;
        }

        /// <summary>
        /// Builds a valid instance of <see cref="Selection"/>.
        /// </summary>
        /// <param name="zoneId">The zone id.</param>
        /// <param name="isOvertime">Whether the selected zone is an overtime zone.</param>
        public static Selection BuildSelectedZone(Guid zoneId, bool isOvertime)
        {
            // The result is typed as the base Selection. Callers comparing it with == therefore do
            // not reach the ZoneSelection operators unless they cast, and they get ZoneSelection
            // equality through the virtual Equals instead.
            Guard.NotEmptyGuid(zoneId, nameof(zoneId));
            return new ZoneSelection(zoneId, isOvertime, true);
        }

        /// <summary>
        /// Builds an unselected instance of <see cref="Selection"/>.
        /// </summary>
        /// <param name="zoneId">The zone id.</param>
        /// <param name="isOvertime">Whether the selected zone is an overtime zone.</param>
        public static Selection BuildUnselectedZone(Guid zoneId, bool isOvertime)
        {
            Guard.NotEmptyGuid(zoneId, nameof(zoneId));
            return new ZoneSelection(zoneId, isOvertime, false);
        }

        #region Equality

        /// <summary>
        /// Inequality.
        /// </summary>
        public static bool operator !=(ZoneSelection leftZoneSelection, ZoneSelection rightZoneSelection)
        {
            return !(leftZoneSelection == rightZoneSelection);
        }

        /// <summary>
        /// Equality.
        /// </summary>
        public static bool operator ==(ZoneSelection leftZoneSelection, ZoneSelection rightZoneSelection)
        {
            // The same reference, or both null, is equal. A null left side is otherwise unequal,
            // and a null right side reaches Equals, which returns false for it.
            if (ReferenceEquals(leftZoneSelection, rightZoneSelection))
            {
                return true;
            }

            if (ReferenceEquals(leftZoneSelection, null))
            {
                return false;
            }

            return leftZoneSelection.Equals(rightZoneSelection);
        }

        #endregion

        /// <inheritdoc />
        public override bool Equals(object otherObj)
        {
            var other = otherObj as ZoneSelection;
            if (other == null)
            {
                return false;
            }

            // For example, BuildSelectedZone(id, true) and BuildUnselectedZone(id, false) with the
            // same id are equal, since IsOvertime and IsSelected are not compared.
            return ZoneId == other.ZoneId
                   && GetType() == other.GetType();
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses the same ZoneId and type that Equals compares, so equal zones hash alike.
            return ZoneId.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $@"zone ID {ZoneId.ToLog()}";
        }
    }
}
