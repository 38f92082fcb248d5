/*
 * Holds a writable copy of a unit's location and movement state. The constructor copies the fields
 * of a read-only UnitState and callers change the properties. ToReadOnly or ToReadOnlyWithGuid
 * then build a fresh UnitState from the current values. The direction of motion is read from the
 * sign of Speed.
 */
using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.Geolocation;
using UnitState = Lantedor.QualaZo.Common.Entities.UnitState;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// This class handles States of all units (remote or local) in the server context.
    /// This class is a demutable version of the original UnitState class. Its primary use
    /// is to help with cross thread memory barriers. It's a bit hackish because the UnitState is in readonly mode all the time.
    /// This class is changeable and should not be used from within the state cache.
    /// </summary>
    /// <remarks>
    /// The dates and units passed in parameters must be kept immutable.
    /// Comparison built on these objects assume read-set can not change.
    /// </remarks>
    [Serializable]
    public sealed class MutableUnitState
    {
        public Address Address { get; set; }

        public double ArcLengthDistance { get; set; }

        public NavDoP DoP { get; set; }

        public Guid Guid { get; private set; }

        /// <summary>
        /// Speed is signed, so any nonzero value counts as moving. For example, -2.5 makes IsMoving
        /// and IsMovingBackward true and IsMovingForward false.
        /// </summary>
        public bool IsMoving
        {
            get { return Speed != 0; }
        }

        public bool IsMovingBackward
        {
            get { return Speed < 0; }
        }

        public bool IsMovingForward
        {
            get { return Speed > 0; }
        }

        public Position Position { get; set; }

        public PreciseGnssAgentLocation PreciseGnssAgentLocation { get; set; }

        public double RadiusOfCurvature { get; set; }

        public double Speed { get; set; }

        /// <summary>
        /// Current UnitState timestamp.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public Unit Unit { get; set; }

        public IUser User { get; set; }

        /// <summary>
        /// Init a mutable unit state from another existing unit state.
        /// </summary>
        public MutableUnitState(UnitState unitState)
        {
            // These defaults remain when unitState is null: curvature NaN, the current local time,
            // no unit, user or position, zero speed, and Guid left as Guid.Empty.
            RadiusOfCurvature = Double.NaN;
            TimeStamp = DateTime.Now;
            User = null;
            Unit = null;
            Position = null;
            Speed = 0; // Required default value.
            
            if (unitState == null)
                return;

            Guid = unitState.UnitStateId;
            TimeStamp = unitState.TimeStamp;
            Unit = unitState.Unit;
            User = unitState.User;
            Position = unitState.Position;
            Speed = unitState.Speed;
            RadiusOfCurvature = unitState.RadiusOfCurvature;
            ArcLengthDistance = unitState.ArcLengthDistance;
            Address = unitState.Address;

            // The Timestamp of the position read from unitState is overwritten with the state's
            // TimeStamp, so after construction both carry the same time.
            if (Position != null)
            {
                Position.Timestamp = unitState.TimeStamp;
            }
            PreciseGnssAgentLocation = unitState.PreciseGnssAgentLocation;
            DoP = unitState.DoP;
        }
        
        public UnitState ToReadOnly()
        {
            // Uses the UnitState constructor overload that takes no Guid. ToReadOnlyWithGuid
            // passes the copied Guid so that its result keeps the source identity.
            return new UnitState(TimeStamp, Unit, User, Position, Speed, Address, RadiusOfCurvature, ArcLengthDistance, DoP);
        }

        public UnitState ToReadOnlyWithGuid()
        {
            return new UnitState(Guid, TimeStamp, Unit, User, Position,Speed, Address, RadiusOfCurvature, ArcLengthDistance, DoP);
        }
    }
}
