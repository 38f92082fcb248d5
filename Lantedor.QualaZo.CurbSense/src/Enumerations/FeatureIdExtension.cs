using System;

namespace Lantedor.QualaZo.CurbSense.Enumerations
{
    /// <summary>
    /// Extension methods for <see cref="FeatureId"/> enumeration type.
    /// </summary>
    public static class FeatureIdExtension
    {
        /// <summary>
        /// Defines the possible values for a feature id as they should be received from the server.
        /// Any change on the server on values will require a similar change here.
        /// </summary>
        private const string CentralParkingValidation = "cpv";

        /// <summary>
        /// Converts a feature into it's text representation.
        /// </summary>
        public static string ToText(this FeatureId feature)
        {
            // Only CentralizedParkingValidation has a text form; any other feature maps to an
            // empty string.
            switch (feature)
            {
                case FeatureId.CentralizedParkingValidation:
                    return CentralParkingValidation;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Converts a string into it's corresponding feature.
        /// </summary>
        /// <param name="str">A string.</param>
        /// <returns>The corresponding feature if found.</returns>
        public static FeatureId Parse(string str)
        {
            // The comparison is exact and case sensitive. Anything else, including null or empty,
            // throws.
            if (str == CentralParkingValidation)
            {
                return FeatureId.CentralizedParkingValidation;
            }

            throw new ArgumentException("Invalid string value for feature: '" + str + "'", nameof(str));
        }
    }
}
