/*
 * Base class for a point offset whose X, Y and Z can be set only by derived classes. It also
 * provides static helpers that read a coordinate triple from text: ParseDictionary looks the text
 * up by key, ParseCoordinates turns it into three doubles, and ParseDictionary then rejects
 * incomplete results and reorders the axes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    public abstract class PlateReaderItemOffset
    {
        public double X { get; protected set; }
        public double Y { get; protected set; }
        public double Z { get; protected set; }
        /// <summary>
        /// Prints each coordinate with two decimals and a dot separator, e.g. (0.07, -0.64, 2.10).
        /// </summary>
        public override string ToString()
        {
            return $"({X.ToString("F2", CultureInfo.InvariantCulture)}, {Y.ToString("F2", CultureInfo.InvariantCulture)}, {Z.ToString("F2", CultureInfo.InvariantCulture)})";
        }
        /// <summary>
        /// Strips an optional leading "(" and trailing ")", splits on commas and parses up to three
        /// values. Any slot that is missing or fails to parse stays NaN, and null input gives three
        /// NaNs. For "(0.0679, -0.6372, 2.1000)", startIndex is 1 and endIndex becomes 2, leaving
        /// "0.0679, -0.6372, 2.1000"; values past the third are ignored.
        /// </summary>
        protected static Tuple<double, double, double> ParseCoordinates(string positionString)
        {
            double[] coords = new double[] { double.NaN, double.NaN, double.NaN };

            if (positionString != null)
            {
                //  Format: "(0.0679, -0.6372, 2.1000)"
                int startIndex = 0;
                int endIndex = 0;
                if (positionString.StartsWith("("))
                {
                    startIndex = 1;
                }
                if (positionString.EndsWith(")"))
                {
                    endIndex = 1;
                }
                endIndex = endIndex + startIndex;

                //extract coordinates
                var coordsStrings = positionString.Substring(startIndex, positionString.Length - endIndex)
                    .Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // Parse coordinates
                for (int i = 0; i < coordsStrings.Length && i < coords.Length; i++)
                {
                    if (double.TryParse(coordsStrings[i].Trim(), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out var pos))
                    {
                        coords[i] = pos;
                    }
                }
            }

            return new Tuple<double, double, double>(coords[0], coords[1], coords[2]);
        }

        /// <summary>
        /// Returns null when the dictionary or key is absent or any coordinate is NaN. Otherwise it
        /// returns (second, negated first, third), so "(0.0679, -0.6372, 2.1000)" yields (-0.6372,
        /// -0.0679, 2.1).
        /// </summary>
        protected static Tuple<double, double, double> ParseDictionary(Dictionary<string, string> customFields, string fieldName)
        {
            if (customFields == null || !customFields.TryGetValue(fieldName, out var positionString))
                return null;

            //  Format: "(0.0679, -0.6372, 2.1000)"
            var position = ParseCoordinates(positionString);
            if (double.IsNaN(position.Item1) || double.IsNaN(position.Item2) || double.IsNaN(position.Item3))
                return null;

            return new Tuple<double, double, double>(position.Item2, -position.Item1, position.Item3);
        }
    }
}
