/*
 * A named reading with the minimum and maximum it should stay within. State judges the reading:
 * Unavailable while it is NaN, Good inside [Min, Max], Error outside.
 */
using System;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class DoubleValueWithNameAndUnitsAndThresholds : DoubleValueWithNameAndUnits
    {
        public DoubleValueWithNameAndUnitsAndThresholds(string name, string units, double min, double max)
            : base(name, units)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }

        public double Max { get; }

        public IndicatorState State
        {
            get
            {
                if (Double.IsNaN(RawValue))
                    return IndicatorState.Unavailable;
                return (RawValue >= Min && RawValue <= Max) ? IndicatorState.Good : IndicatorState.Error;
            }
        }
    }
}
