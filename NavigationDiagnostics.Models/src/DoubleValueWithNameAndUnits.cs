/*
 * One named reading with its units. RawValue is NaN while no reading is known; Value is what is
 * shown, and NeedFixedPoint tells a display to round a value that has a fractional part.
 */
using System;

namespace NavigationDiagnostics.Models
{
    public class DoubleValueWithNameAndUnits
    {
        public DoubleValueWithNameAndUnits(string name, string units)
        {
            Name = name;
            Units = units;
            RawValue = Double.NaN;
        }

        public string Name { get; }

        public string Units { get; }

        public double RawValue { get; set; }

        public double Value => RawValue;

        public bool NeedFixedPoint => !Double.IsNaN(Value) && Value != Math.Floor(Value);
    }
}
