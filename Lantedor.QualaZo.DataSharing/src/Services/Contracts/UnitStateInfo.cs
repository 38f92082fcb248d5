/*
 * Packs a unit's state at the time of a read into a DTO built from the other contract classes, and
 * unpacks it again. The state covers the unit, user, position, address, speed, curvature, distance
 * and time. Each nested member is built by its own class's builder, which also decides what a null
 * nested value becomes, so nulls round-trip differently for each member.
 */
using System;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Unit state information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class UnitStateInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public AddressInfo Address { get; set; }

        [DataMember(IsRequired = true)]
        public double ArcLengthDistance { get; set; }

        [DataMember(IsRequired = true)]
        public PositionInfo Position { get; set; }

        [DataMember(IsRequired = true)]
        public double RadiusOfCurvature { get; set; }

        [DataMember(IsRequired = true)]
        public double Speed { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime TimestampUtc { get; set; }

        [DataMember(IsRequired = true)]
        public UnitInfo Unit { get; set; }

        /// <summary>
        /// Gets or sets the unit state identifier.
        /// </summary>
        [DataMember(IsRequired = true)]
        public System.Guid UnitStateId { get; set; }

        [DataMember(IsRequired = true)]
        public UserInfo User { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts a UnitState object to this class.
        /// </summary>
        /// <param name="unitState">The UnitState object.</param>
        /// <returns></returns>
        public static UnitStateInfo BuildFromUnitState(UnitState unitState)
        {
            if (unitState == null)
            {
                // A null state becomes a record of nested placeholders rather than null, with
                // Guid.Empty as its id and DateTime.MinValue as its time. ToUnitState then turns
                // this record into a UnitState, not null.
                return new UnitStateInfo
                {
                    Address = AddressInfo.BuildFromAddress(null),
                    ArcLengthDistance = 0,
                    Position = PositionInfo.BuildFromPosition(null),
                    RadiusOfCurvature = 0,
                    Speed = 0,
                    TimestampUtc = DateTime.MinValue,
                    Unit = UnitInfo.BuildFromUnit(null),
                    UnitStateId = Guid.Empty,
                    User = UserInfo.BuildFromUser(null)
                };
            }

            return new UnitStateInfo
            {
                Address = AddressInfo.BuildFromAddress(unitState.Address),
                ArcLengthDistance = unitState.ArcLengthDistance,
                Position = PositionInfo.BuildFromPosition(unitState.Position),
                RadiusOfCurvature = unitState.RadiusOfCurvature,
                Speed = unitState.Speed,
                TimestampUtc = unitState.TimeStamp.ToUniversalTime(),
                Unit = UnitInfo.BuildFromUnit(unitState.Unit),
                UnitStateId = unitState.UnitStateId,
                User = UserInfo.BuildFromUser(unitState.User)
            };
        }

        /// <summary>
        /// Converts this class to a UnitState object.
        /// </summary>
        /// <returns></returns>
        public UnitState ToUnitState()
        {
            // Unit and Address always come back as objects. User comes back null when its id is
            // Guid.Empty, and Position comes back null when it carries no location, as happens for
            // the null placeholder.
            var unit = Unit.ToUnit();
            var user = User.ToUser();
            var position = Position.ToPosition();
            var address = Address.ToAddress();
            var timestampLocal = TimestampUtc.ToLocalSQLCompatible();

            // The timestamp was stored in UTC and is turned back to local time before the
            // UnitState is built.
            return new UnitState(UnitStateId, timestampLocal, unit, user, position, Speed, address, RadiusOfCurvature, ArcLengthDistance, null);
        }

        #endregion
    }
}
