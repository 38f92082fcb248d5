/*
 * A three-axis X, Y, Z offset held as decimals and exchanged with the navigation box. Instances
 * come from the parameterless constructor (all zero), from a semicolon-separated string, or from
 * the versioned Parse, which falls back to the shared Default. Serialize rounds each axis to a
 * whole number before writing the v1 format, while ToString keeps full precision.
 */
using System;
using Lantedor.QualaZo.Common.Helpers;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public class OffsetData
    {
        private static readonly OffsetData Default = new OffsetData();

        public OffsetData()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }

        public bool IsDefault
        {
            // This is a reference check, unlike NavBoxSetupData. Only the fallback instance from
            // Parse counts as default, not a fresh all-zero instance.
            get { return ReferenceEquals(Default, this); }
        }

        public bool IsInitialized
        {
            // True when any axis is non-zero, so a payload that parses to (0,0,0) still reads as
            // not initialized.
            get { return (X != decimal.Zero || Y != decimal.Zero || Z != decimal.Zero); }
        }

        public decimal X { get; set; }

        public decimal Y { get; set; }

        public decimal Z { get; set; }

        public OffsetData(string data)
        {
            // "1.5;2;3" gives X 1.5, Y 2 and Z 3. Fewer than three parts, or any part that fails
            // to parse, leaves all three axes at zero, because they are assigned only after every
            // parse succeeds.
            var vector = data.Split(';');
            decimal x, y, z;
            if (vector.Length >= 3 &&
                decimal.TryParse(vector[0], out x) &&
                decimal.TryParse(vector[1], out y) &&
                decimal.TryParse(vector[2], out z))
            {
                X = x;
                Y = y;
                Z = z;
            }
        }

        public static OffsetData Parse(string data, string version)
        {
            OffsetData result = null;
            if (version == "v1")
            {
                result = ParseV1(data);
            }
            return result ?? Default;
        }

        public bool AreOffsetsEqual(OffsetData other)
        {
            // A null argument gives false.
            return other != null && X == other.X && Y == other.Y && Z == other.Z;
        }

        public OffsetData RoundedClone()
        {
            // decimal Math.Round rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return new OffsetData
            {
                X = Math.Round(X),
                Y = Math.Round(Y),
                Z = Math.Round(Z)
            };
        }

        public string Serialize(string version)
        {
            string result = string.Empty;
            if (version == "v1")
            {
                // Unknown versions serialize to an empty string.
                result = RoundedClone().SerializeV1();
            }
            return result;
        }

        public override string ToString()
        {
            // Uses the same semicolon layout that the string constructor reads back.
            return string.Format("{0};{1};{2}", X, Y, Z);
        }

        private static OffsetData ParseV1(string data)
        {
            var orderedData = NavBoxParseHelper.ToOrderedList(data);
            // At least three fields are needed; extras are ignored.
            if (orderedData.Count < 3)
            {
                return null;
            }

            var offsetData = new OffsetData();
            try
            {
                var index = 0;
                // Parsed as integers, so a v1 payload never produces fractional offsets.
                offsetData.X = NumericConverter.ToInt(orderedData[index++], 0);
                offsetData.Y = NumericConverter.ToInt(orderedData[index++], 0);
                offsetData.Z = NumericConverter.ToInt(orderedData[index++], 0);
            }
            catch (Exception)
            {
                return null;
            }
            return offsetData;
        }

        private string SerializeV1()
        {
            return string.Format("{0}{1}{2}{3}{4}", X, NavBoxParseHelper.FieldsDelimiter, Y, NavBoxParseHelper.FieldsDelimiter, Z);
        }
    }
}
