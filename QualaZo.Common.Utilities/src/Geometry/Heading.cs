/*
 * Holds a direction as radians kept in (-π, π]: every constructor, setter and operator that
 * changes the value calls Normalize, so 270 degrees is stored as -π/2. Radian and Degree read that
 * value in the (-π, π] and (-180, 180] ranges. MapDegree reads it as 90 minus the degree value,
 * wrapped into [0, 360). Subtracting two headings gives an Angle for the shortest signed turn,
 * adding an Angle gives a new wrapped heading, and GetInterpolation combines the two. The three
 * GetNormalized helpers hold the range rules.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// Represents a directional angle (aka compass heading).
    /// </summary>
    [Serializable()]
    public struct Heading
    {
        /// <summary>
        /// The (-π, π] range holds after any change made through this type's members;
        /// default(Heading) is zero, which is already in range.
        /// </summary>
        private double _heading;

        #region Properties

        /// <summary>
        /// Angle in radian in range [-pi, pi], directed from North to West.
        /// </summary>
        public double Value
        {
            // Returns the stored radians directly, with no conversion.
            get { return _heading; }
        }

        /// <summary>
        /// North orientation angle in radian.
        /// </summary>
        public double Radian
        {
            get
            {
                // Normalizing again here leaves a value that is already in range unchanged.
                return GetNormalizedRadian(_heading);
            }
            set
            {
                // set the heading and normalize it
                _heading = value;
                Normalize();
            }
        }

        /// <summary>
        /// North orientation angle in degree.
        /// </summary>
        public double Degree
        {
            get
            {
                // The converted degree value is wrapped into (-180, 180] by GetNormalizedDegree.
                return GetNormalizedDegree(_heading * Constants.RadianToDegree);
            }
            set
            {
                // set the heading and normalize it
                _heading = value * Constants.DegreeToRadian;
                Normalize();
            }
        }

        /// <summary>
        /// North orientation angle in degree (map convert degree).
        /// </summary>
        public double MapDegree
        {
            get
            {
                // Example: a stored 0 reads as 90, a stored π/2 reads as 0, and a stored π gives
                // -90, which is wrapped to 270.
                return GetNormalizedMapDegree((Constants.PiOver2 - _heading) * Constants.RadianToDegree);
            }
            set
            {
                // set the heading and normalize it
                _heading = Constants.PiOver2 - (value * Constants.DegreeToRadian);
                // Setting a map degree of 0 stores π/2, the inverse of the getter.
                Normalize();
            }
        }

        /// <summary>
        /// Sine
        /// </summary>
        public double Sin
        {
            get
            {
                // Sin, Cos and Tan use the normalized stored radians.
                return Math.Sin(_heading);
            }
        }

        /// <summary>
        /// Cosine
        /// </summary>
        public double Cos
        {
            get
            {
                return Math.Cos(_heading);
            }
        }

        /// <summary>
        /// Tangent
        /// </summary>
        public double Tan
        {
            get
            {
                return Math.Tan(_heading);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new Heading structure using the specified degree value.
        /// </summary>
        /// <param name="pDegree">the heading degree value.</param>
        public Heading(double pDegree)
        {
            // The one-argument constructor takes degrees: Heading(270) stores 3π/2, which
            // Normalize turns into -π/2.
            _heading = pDegree * Constants.DegreeToRadian;
            Normalize();
        }

        /// <summary>
        /// Instantiates a new Heading structure using the specified astronomic angle and units.
        /// </summary>
        /// <param name="pAngle">the angle.</param>
        /// <param name="pUnits">the angle units.</param>
        public Heading(double pAngle, Constants.Units pUnits)
        {
            // The field is zeroed first because a struct constructor must assign it before calling
            // a property setter on this.
            _heading = 0;
            switch (pUnits)
            {
                case Constants.Units.Radian: this.Radian = pAngle; break;
                case Constants.Units.Degree: this.Degree = pAngle; break;
                case Constants.Units.MapDegree: this.MapDegree = pAngle; break;
                // Any other unit value throws.
                default: throw new ArgumentException("Invalid units argument in Heading constructor.");
            }
            // The setters above already normalize, so this call leaves the value unchanged.
            this.Normalize();
        }

        #endregion

        #region Compare members

        /// <summary>
        /// Retrieves a hash code for this Heading structure.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the same stored double that == compares.
            return _heading.GetHashCode();
        }

        /// <summary>
        /// Returns a value indicating whether this Heading structure is equal to the specified object.
        /// </summary>
        /// <param name="pObject">the object to compare.</param>
        /// <returns>true if this Heading structure is equal to the object, false otherwise.</returns>
        public override bool Equals(object pObject)
        {
            return (pObject is Heading && this == (Heading)pObject);
        }

        /// <summary>
        /// Returns a value indicating whether two headings are equal.
        /// </summary>
        /// <param name="a">the first heading to compare.</param>
        /// <param name="b">the second heading to compare.</param>
        /// <returns>true if both headings are equal, false otherwise.</returns>
        public static bool operator ==(Heading a, Heading b)
        {
            // Compares the normalized radians exactly: 350 and -10 degrees both land near -π/18,
            // but they are equal only if their conversions round to the same double.
            return a._heading == b._heading;
        }

        /// <summary>
        /// Returns a value indicating whether two headings are not equal.
        /// </summary>
        /// <param name="a">the first heading to compare.</param>
        /// <param name="b">the second heading to compare.</param>
        /// <returns>true if both headings are not equal, false otherwise.</returns>
        public static bool operator !=(Heading a, Heading b)
        {
            return a._heading != b._heading;
        }

        #endregion

        #region Arithmetic operators support

        /// <summary>
        /// Returns the addition of a heading with an angle.
        /// </summary>
        /// <param name="a">the heading to be incremented.</param>
        /// <param name="b">the angle to add to the heading.</param>
        /// <returns>the incremented heading.</returns>
        public static Heading operator +(Heading a, Angle b)
        {
            // prepare the resulting heading
            Heading ret;

            // only add angle values
            ret._heading = a._heading + b.Radian;

            // normalize the resulting angle
            ret.Normalize();

            // return the incremented heading
            return ret;
        }

        /// <summary>
        /// Returns the substraction of a heading with an angle.
        /// </summary>
        /// <param name="a">the heading to be decremented.</param>
        /// <param name="b">the angle to substract from the heading.</param>
        /// <returns>the decremented heading.</returns>
        public static Heading operator -(Heading a, Angle b)
        {
            // prepare the resulting heading
            Heading ret;

            // only substract angle values
            ret._heading = a._heading - b.Radian;

            // normalize the resulting angle
            ret.Normalize();

            // return the decremented heading
            return ret;
        }

        /// <summary>
        /// Returns the angular difference of two headings.
        /// </summary>
        /// <param name="a">the source heading.</param>
        /// <param name="b">the destination heading.</param>
        /// <returns>the angular difference of the 2 specified headings.</returns>
        public static Angle operator -(Heading a, Heading b)
        {
            // prepare the resulting angle
            // calculate the angular difference of two headings keeping track of angle's
            // modulo branching between [-pi..pi] angular interval
            return new Angle(GetNormalizedRadian(a._heading - b._heading), Constants.Units.Radian);
        }

        #endregion

        /// <summary>
        /// Get opposite heading
        /// </summary>
        /// <returns></returns>
        public Heading GetOpposite()
        {
            Heading ret;
            // Adds half a turn and wraps: 30 degrees becomes 210, which is stored as -150.
            ret._heading = this._heading + Math.PI;
            ret.Normalize();
            return ret;
        }

        /// <summary>
        /// Get heading between self and h at value t 
        /// </summary>
        /// <param name="h">second heading</param>
        /// <param name="t">the value of the interpolation (0 &lt; t &lt; 1)</param>
        /// <returns>heading</returns>
        public Heading GetInterpolation(Heading h, double t)
        {
            // h - this is the shortest signed turn, so the result moves the short way round.
            // Example: from 170 to -170 degrees the difference is 20, and t = 0.5 gives 180. t is
            // not clamped, so values outside 0 to 1 extrapolate past either end.
            return this + t * (h - this);
        }

        /// <summary>
        /// Convert heading to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Formats the (-180, 180] degree view using the current culture.
            return Degree.ToString();
        }


        /// <summary>
        /// Convert angle to range [-pi..pi].
        /// </summary>
        private void Normalize()
        {
            _heading = Heading.GetNormalizedRadian(_heading);
        }

        /// <summary>
        /// The C# % operator keeps the sign of a, which leaves a value in (-2π, 2π); the loops then
        /// move it at most once into (-π, π]. Example: 3π/2 becomes -π/2, and -π becomes π. NaN or
        /// an infinite input yields NaN, because every loop test is false for NaN.
        /// </summary>
        private static double GetNormalizedRadian(double a)
        {
            // substract 2*pi multiple
            double ajusted = a % Constants.PiTimes2;

            // get it on the correct side and to a correct branch
            for (; ajusted <= -Math.PI; ajusted += Constants.PiTimes2) ;
            for (; ajusted > Math.PI; ajusted -= Constants.PiTimes2) ;

            return ajusted;
        }

        /// <summary>
        /// Same rule in degrees, giving (-180, 180]: 540 becomes 180, and -180 also becomes 180.
        /// </summary>
        private static double GetNormalizedDegree(double a)
        {
            // substract 360 multiple
            double adjusted = a % 360;

            // get it on the correct side and to a correct branch
            for (; adjusted <= -180; adjusted += 360) ;
            for (; adjusted > 180; adjusted -= 360) ;

            return adjusted;
        }

        /// <summary>
        /// Map degrees use [0, 360) instead: -90 becomes 270, and 360 becomes 0.
        /// </summary>
        private static double GetNormalizedMapDegree(double a)
        {
            // substract 360 multiple
            double adjusted = a % 360;

            // get it on the correct side and to a correct branch
            for (; adjusted < 0; adjusted += 360) ;
            for (; adjusted >= 360; adjusted -= 360) ;

            return adjusted;
        }

        /// <summary>
        /// The text is read as degrees using the invariant culture, so "12.5" reads the same
        /// whatever the machine's locale. Text that fails to parse leaves 0 and yields a heading
        /// of 0 degrees, as 007's HeadingExtension.Parse does.
        /// </summary>
        public static Heading Parse(string pXmlString)
        {
            double pHeading;
            Double.TryParse(pXmlString, NumberStyles.Float, CultureInfo.InvariantCulture, out pHeading);

            return new Heading(pHeading);
        }
    }
}
