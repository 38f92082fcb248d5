using System;
using System.Globalization;
using Lantedor.Geolocation;
using Lantedor.QualaZo.Common.Interfaces.Identity;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// State of the patrol unit at one moment: where it is and heads, how fast it goes, who drives
    /// it and the distance travelled so far. MutableUnitState builds new ones from edited values.
    /// </summary>
    [Serializable]
    public class UnitState : Threading.IAsyncObj
    {
        /// <summary>A unit state is queued for the gateway under its own kind and id.</summary>
        public Threading.AsyncType AsyncID => Threading.AsyncType.AsyncUnitState;

        public string Identifier => UnitStateId.ToString();

        public UnitState(Guid unitStateId)
        {
            UnitStateId = unitStateId;
            TimeStamp = DateTime.Now;
            RadiusOfCurvature = double.NaN;
        }

        /// <summary>
        /// A state sent as one line by the unit-state simulator: longitude, latitude, heading in
        /// degrees and speed, separated by ';' and written with the invariant culture.
        /// </summary>
        public UnitState(string simulatedUnitState)
            : this(Guid.NewGuid())
        {
            var values = simulatedUnitState.Split(';');
            Position = new Position(new global::Lantedor.Geometry.Point2D(double.Parse(values[0], CultureInfo.InvariantCulture), double.Parse(values[1], CultureInfo.InvariantCulture)),
                                    new Heading(double.Parse(values[2], CultureInfo.InvariantCulture))) { Timestamp = TimeStamp };
            Speed = double.Parse(values[3], CultureInfo.InvariantCulture);
        }

        public UnitState(DateTime timeStamp, Unit unit, IUser user, Position position, double speed, Address address, double radiusOfCurvature, double arcLengthDistance, NavDoP dop)
            : this(Guid.NewGuid(), timeStamp, unit, user, position, speed, address, radiusOfCurvature, arcLengthDistance, dop)
        {
        }

        public UnitState(Guid unitStateId, DateTime timeStamp, Unit unit, IUser user, Position position, double speed, Address address, double radiusOfCurvature, double arcLengthDistance, NavDoP dop)
        {
            UnitStateId = unitStateId;
            TimeStamp = timeStamp;
            Unit = unit;
            User = user;
            Position = position;
            Speed = speed;
            Address = address;
            RadiusOfCurvature = radiusOfCurvature;
            ArcLengthDistance = arcLengthDistance;
            DoP = dop;
        }

        public Guid UnitStateId { get; set; }

        public DateTime TimeStamp { get; set; }

        public Unit Unit { get; set; }

        public IUser User { get; set; }

        public Position Position { get; set; }

        /// <summary>
        /// Signed speed: negative when moving backward.
        /// </summary>
        public double Speed { get; set; }

        public Address Address { get; set; }

        public double RadiusOfCurvature { get; set; }

        public double ArcLengthDistance { get; set; }

        public NavDoP DoP { get; set; }

        public PreciseGnssAgentLocation PreciseGnssAgentLocation { get; set; }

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

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", TimeStamp, Position, Speed);
        }
    }
}
