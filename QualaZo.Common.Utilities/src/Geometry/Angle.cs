/*
 * Holds a plain angle as one radian value, with degree and map-degree views computed on every read
 * and write. Unlike Heading, nothing is ever wrapped into a range: 370 degrees stays 370.
 * Equality, ordering, negation, scaling and GetAbsolute all work on the raw radians. Heading uses
 * this type for the signed turn between two headings and for offsets added to or subtracted from a
 * heading.
 */
using System;
using System.Xml.Serialization;

namespace QualaZo.Common.Utilities.Geometry
{
    /// <summary>
    /// Represents an angle in euclidean space.
    /// </summary>
    [Serializable()]
    public struct Angle
    {
        /// <summary>
        /// The only state; any finite double is allowed, and default(Angle) is zero radians.
        /// </summary>
        private double _angle;

        #region Properties

        /// <summary>
        /// Angle in radian.
        /// </summary>
        public double Radian
        {
            get
            {
                return _angle;
            }
            set
            {
                _angle = value;
            }
        }

        /// <summary>
        /// Angle in degree (euclidean space).
        /// </summary>
        public double Degree
        {
            get
            {
                // Example: a stored π/2 reads back as 90.
                return _angle * Constants.RadianToDegree;
            }
            set
            {
                // Setting 180 stores π; the setter replaces the stored value rather than adding to
                // it.
                _angle = value * Constants.DegreeToRadian;
            }
        }

        /// <summary>
        /// Angle in degree (map convert degree).
        /// </summary>
        public double MapDegree
        {
            get
            {
                // MapDegree is the degree value with its sign flipped, so a stored π/2 reads as
                // -90.
                return -_angle * Constants.RadianToDegree;
            }
            set
            {
                // A map reading of 90 stores -π/2, the exact inverse of the getter.
                _angle = -value * Constants.DegreeToRadian;
            }
        }

        /// <summary>
        /// Sine
        /// </summary>
        public double Sin
        {
            get
            {
                // The trigonometric views use the raw radians, which needs no wrapping because
                // sine, cosine and tangent repeat every 2π.
                return Math.Sin(_angle);
            }
        }

        /// <summary>
        /// Cosine
        /// </summary>
        public double Cos
        {
            get
            {
                return Math.Cos(_angle);
            }
        }

        /// <summary>
        /// Tangent
        /// </summary>
        public double Tan
        {
            get
            {
                // Near odd multiples of π/2 the tangent becomes very large in magnitude.
                return Math.Tan(_angle);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiates a new Angle structure using the specified degree value.
        /// </summary>
        /// <param name="pDegree">the angle degree value.</param>
        public Angle(double pDegree)
        {
            // The single-argument form takes degrees, not radians: new Angle(180) stores π.
            _angle = pDegree * Constants.DegreeToRadian;
        }

        /// <summary>
        /// Instantiates a new Angle structure using the specified astronomic angle and units.
        /// </summary>
        /// <param name="pAngle">the angle.</param>
        /// <param name="pUnits">the angle units.</param>
        public Angle(double pAngle, Constants.Units pUnits)
        {
            // A struct constructor must assign every field before it can call a property setter on
            // this, so the field is zeroed first and then overwritten by the chosen setter.
            _angle = 0;
            // The unit value picks the setter that interprets pAngle; Degree and MapDegree differ
            // only in sign.
            switch (pUnits)
            {
                case Constants.Units.Radian: this.Radian = pAngle; break;
                case Constants.Units.Degree: this.Degree = pAngle; break;
                case Constants.Units.MapDegree: this.MapDegree = pAngle; break;
                // Any other unit value throws instead of leaving a zero angle.
                default: throw new ArgumentException("Invalid units argument in Angle constructor.");
            }
        }

        #endregion

        #region Compare members

        /// <summary>
        /// Retrieves a hash code for this Angle structure.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the same raw double that == compares, so angles that compare equal also hash
            // alike.
            return _angle.GetHashCode();
        }

        /// <summary>
        /// Returns a value indicating whether this Angle structure is equal to the specified object.
        /// </summary>
        /// <param name="pObject">the object to compare.</param>
        /// <returns>true if this Angle structure is equal to the object, false otherwise.</returns>
        public override bool Equals(object pObject)
        {
            // A boxed Angle compares by value; any other object, or null, gives false.
            return pObject is Angle && this == (Angle)pObject;
        }

        /// <summary>
        /// Returns a value indicating whether two angles are equal.
        /// </summary>
        /// <param name="a">the first angle to compare.</param>
        /// <param name="b">the second angle to compare.</param>
        /// <returns>true if both angles are equal, false otherwise.</returns>
        public static bool operator ==(Angle a, Angle b)
        {
            // Exact double comparison with no wrapping: Angle(360) and Angle(0) are not equal, and
            // values that differ only by rounding are not equal either.
            return a._angle == b._angle;
        }

        /// <summary>
        /// Returns a value indicating whether two angles are not equal.
        /// </summary>
        /// <param name="a">the first angle to compare.</param>
        /// <param name="b">the second angle to compare.</param>
        /// <returns>true if both angles are not equal, false otherwise.</returns>
        public static bool operator !=(Angle a, Angle b)
        {
            // Always the exact negation of ==, so the two operators never disagree.
            return a._angle != b._angle;
        }

        /// <summary>
        /// Returns a value indicating whether first angle is lesser than or equal to a second angle.
        /// </summary>
        /// <param name="a">the first angle to compare.</param>
        /// <param name="b">the second angle to compare.</param>
        /// <returns>true if the first angle is lesser than or equal to the second angle, false otherwise.</returns>
        public static bool operator <=(Angle a, Angle b)
        {
            // All four orderings use the raw radians, not positions on the circle.
            return a._angle <= b._angle;
        }

        /// <summary>
        /// Returns a value indicating whether first angle is greater than or equal to a second angle.
        /// </summary>
        /// <param name="a">the first angle to compare.</param>
        /// <param name="b">the second angle to compare.</param>
        /// <returns>true if the first angle is greater than or equal to the second angle, false otherwise.</returns>
        public static bool operator >=(Angle a, Angle b)
        {
            return a._angle >= b._angle;
        }

        /// <summary>
        /// Returns a value indicating whether first angle is lesser than a second angle.
        /// </summary>
        /// <param name="a">the first angle to compare.</param>
        /// <param name="b">the second angle to compare.</param>
        /// <returns>true if the first angle is lesser than the second angle, false otherwise.</returns>
        public static bool operator <(Angle a, Angle b)
        {
            return a._angle < b._angle;
        }

        /// <summary>
        /// Returns a value indicating whether first angle is greater than a second angle.
        /// </summary>
        /// <param name="a">the first angle to compare.</param>
        /// <param name="b">the second angle to compare.</param>
        /// <returns>true if the first angle is greater than the second angle, false otherwise.</returns>
        public static bool operator >(Angle a, Angle b)
        {
            // Example: Angle(350) > Angle(10) is true, even though the two are only 20 degrees
            // apart on the circle.
            return a._angle > b._angle;
        }

        #endregion

        #region Arithmetic operators support

        /// <summary>
        /// Returns the summation of two angles.
        /// </summary>
        /// <param name="a">the first angle.</param>
        /// <param name="b">the second angle.</param>
        /// <returns>the summation of two angles.</returns>
        public static Angle operator +(Angle a, Angle b)
        {
            // prepare the result angle
            Angle c;

            // only add angle values
            c._angle = a._angle + b._angle;

            // return result
            return c;
        }

        /// <summary>
        /// Returns the difference of two angles.
        /// </summary>
        /// <param name="a">the first angle.</param>
        /// <param name="b">the second angle.</param>
        /// <returns>the difference of two angles.</returns>
        public static Angle operator -(Angle a, Angle b)
        {
            // prepare the result angle
            Angle c;

            // only substract angle values
            c._angle = a._angle - b._angle;

            // return result
            return c;
        }

        /// <summary>
        /// Creates a new angle which is the multiplication of an angle and a scalar.
        /// </summary>
        /// <param name="a">the angle value to multiply with the scalar value.</param>
        /// <param name="k">the scalar value to run multiplication with.</param>
        /// <returns>the multiplaction of angle and the scalar.</returns>
        public static Angle operator *(Angle a, double k)
        {
            // prepare the result angle
            Angle c;

            // only multiply angle value with coefficient, sign of coefficient reverse direction if it is negative
            c._angle = k * a._angle;

            // return result
            return c;
        }

        /// <summary>
        /// Creates a new angle which is the multiplication of a scalar and an angle.
        /// </summary>
        /// <param name="k">the scalar value to run multiplication with.</param>
        /// <param name="a">the angle value to multiply with the scalar value.</param>
        /// <returns>the multiplaction of angle and the scalar.</returns>
        public static Angle operator *(double k, Angle a)
        {
            // prepare the result angle
            Angle c;

            // only multiply angle value with coefficient, sign of coefficient reverse direction if it is negative
            c._angle = k * a._angle;

            // return result
            return c;
        }

        /// <summary>
        /// Creates a new angle which is the negative of the specified angle.
        /// </summary>
        /// <param name="a">the angle.</param>
        /// <returns>the negative angle of the specified one.</returns>
        public static Angle operator -(Angle a)
        {
            // prepare the result angle
            Angle c;

            // only apply negate operation on angle value
            c._angle = -a._angle;

            // return result
            return c;
        }

        /// <summary>
        /// Returns the absolute angle for a give angle.
        /// </summary>
        /// <returns>the non-negative angle of the specified one.</returns>
        public Angle GetAbsolute()
        {
            Angle a;
            // Takes the absolute value of the raw radians: -270 degrees becomes 270, not 90.
            a._angle = Math.Abs(_angle);
            return a;
        }

        #endregion

        /// <summary>
        /// convert angle to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Formats the degree view using the current culture.
            return Degree.ToString();
        }
    }
}
