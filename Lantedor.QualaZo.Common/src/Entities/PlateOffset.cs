using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Contains the positional offsets of the plate.
    /// </summary>
    public class PlateOffset : PlateReaderItemOffset
    {
        /// <summary>
        /// Parses the dictionary and updates the custom fields with the parse string.
        /// </summary>
        /// <param name="customFields">The custom fields to parse.</param>
        /// <returns>Plate offset instance or null if the values parsed are invalid.</returns>
        public static PlateOffset ParseAndUpdateCustomFields(Dictionary<string, string> customFields)
        {
            // Returns null when the "PlateOffset" entry is missing or invalid; the dictionary is
            // then left unchanged.
            var parsedOffset = PlateReaderItemOffset.ParseDictionary(customFields, "PlateOffset");

            if (parsedOffset == null)
                return null;

            var plateOffset = new PlateOffset
            {
                X = parsedOffset.Item1,
                Y = parsedOffset.Item2,
                Z = parsedOffset.Item3
            };

            // Rewrites the entry in the canonical ToString form, so a parse followed by a write
            // gives normalized text.
            customFields["PlateOffset"] = plateOffset.ToString();
            return plateOffset;
        }
    }
}
