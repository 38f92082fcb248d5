/*
 * Pairs one camera name with the direction it faces and gives the pair value equality over both
 * fields. The operators and the object override all funnel into the typed Equals, and the hash
 * mixes the same two fields. This lets pairs serve as dictionary keys and as the elements
 * ConnectionSettings compares.
 */
using System.Reflection;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// Data container for a LPR camera configuration.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public struct OrientationPerCameraSettings
    {
        /// <summary>
        /// Shared result for lookups that find no camera; its empty name is what marks it, since
        /// Front is also a real direction.
        /// </summary>
        public static readonly OrientationPerCameraSettings Empty =
            new OrientationPerCameraSettings(string.Empty, CameraOrientationType.FrontCenter);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lprCameraName">The name of the camera</param>
        /// <param name="cameraOrientation">Camera's orientation</param>
        public OrientationPerCameraSettings(string lprCameraName, CameraOrientationType cameraOrientation)
        {
            LprCameraName = lprCameraName;
            CameraOrientation = cameraOrientation;
        }

        /// <summary>
        /// Name of the LPR camera.
        /// </summary>
        [Settings("LprCameraName", Comment = "The name of the LPR camera we want to associate with an orientation.")]
        public string LprCameraName;
        
        /// <summary>
        /// Orientation of the camera.
        /// </summary>
        [Settings("CameraOrientation")]
        public CameraOrientationType CameraOrientation;

        #region Object Comparer

        // These function are overrides for the default behavior (that compares reference only).

        public bool Equals(OrientationPerCameraSettings other)
        {
            // object.Equals accepts nulls, so two entries with null names are equal and a null
            // name never equals a set one. Names compare ordinally and case sensitively.
            return object.Equals(other.LprCameraName, LprCameraName) && object.Equals(other.CameraOrientation, CameraOrientation);
        }

        public override bool Equals(object obj)
        {
            // A struct value is never null, so a null argument is never equal.
            if (ReferenceEquals(null, obj))
                return false;

            // Only a boxed entry of this exact type can match; any other type returns false before
            // the cast.
            if (!(obj is OrientationPerCameraSettings))
                return false;
            var other = (OrientationPerCameraSettings)obj;

            return Equals(other);
        }

        /// <summary>
        /// To be able to use in a dictionary, set or any collection you have to override this method to base the hash
        /// on modifications that represent the notion of equality between two object.
        /// </summary>
        /// <returns>The hashcode of this instance.</returns>
        public override int GetHashCode()
        {
            // The name's hash is multiplied by 397, wrapping on overflow in the default unchecked
            // context, and XORed with the direction's hash. A null name counts as 0, so the result
            // is then just the direction's hash.
            return ((LprCameraName != null ? LprCameraName.GetHashCode() : 0) * 397) ^ CameraOrientation.GetHashCode();
        }

        /// <summary>
        /// Define the == operator
        /// </summary>
        /// <param name="left">Left object</param>
        /// <param name="right">Right object</param>
        /// <returns>True if equal false otherwise.</returns>
        public static bool operator ==(OrientationPerCameraSettings left, OrientationPerCameraSettings right)
        {
            // Both operators defer to the typed Equals, so == and != always agree with Equals.
            return (left.Equals(right));
        }

        /// <summary>
        /// Define the != operator.
        /// </summary>
        /// <param name="left">The left object</param>
        /// <param name="right">The right object</param>
        /// <returns>False if the left parameter is equal to the right parameter, true otherwise.</returns>
        public static bool operator !=(OrientationPerCameraSettings left, OrientationPerCameraSettings right)
        {
            // Negates the same typed comparison directly instead of calling ==, which gives the
            // same result.
            return !left.Equals(right);
        }

        #endregion
    }
}
