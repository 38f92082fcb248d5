// The car offset of a read: where the camera unit sits on the car, from the "CarOffset" custom field.
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Contains the positional offsets of the car.
    /// </summary>
    public class CarOffset : PlateReaderItemOffset
    {
        /// <summary>
        /// Parses the dictionary and updates the custom fields with the parse string.
        /// </summary>
        /// <param name="customFields">The custom fields to parse.</param>
        /// <returns>Plate offset instance or null if the values parsed are invalid.</returns>
        public static CarOffset ParseAndUpdateCustomFields(Dictionary<string, string> customFields)
        {
            // Returns null when the "CarOffset" entry is missing or invalid; the dictionary is
            // then left unchanged.
            var parsedOffset = PlateReaderItemOffset.ParseDictionary(customFields, "CarOffset");

            if (parsedOffset == null)
                return null;

            var carOffset = new CarOffset
            {
                X = parsedOffset.Item1,
                Y = parsedOffset.Item2,
                Z = parsedOffset.Item3
            };

            // Rewrites the entry in the canonical ToString form, so a parse followed by a write
            // gives normalized text.
            customFields["CarOffset"] = carOffset.ToString();
            return carOffset;
        }
    }
}
