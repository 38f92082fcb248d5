/*
 * Keeps a running count, minimum, maximum, mean and sample variance of doubles without storing the
 * samples, updating the mean and the squared-deviation sum (_m2) on each value in Welford's online
 * manner.
 */
using System;

namespace NavigationDiagnostics.Infrastructure
{
    public class StatsKeeperDouble
    {
        private uint _count;
        private double _min;
        private double _max;
        private double _mean;
        private double _m2;

        public StatsKeeperDouble()
        {
            Reset();
        }

        public void Update(double newValue)
        {
            _count++;
            var delta = newValue - _mean;
            // Example with 2 then 4: after 2 the count is 1, the mean 2 and _m2 0; for 4 delta is
            // 2, the mean becomes 3, delta2 is 1, and _m2 becomes 2.
            _mean += delta / _count;
            var delta2 = newValue - _mean;
            _m2 += delta * delta2;
            _min = Math.Min(_min, newValue);
            _max = Math.Max(_max, newValue);
        }

        public uint Count => _count;

        public double Min => _min;

        public double Max => _max;

        public double Average => _mean;

        /// <summary>
        /// With the example, 2/(2-1) gives 2; with one sample the result is 0/0, which is NaN.
        /// </summary>
        public double SampleVariance => _m2 / (_count - 1);

        public double StdDev => Math.Sqrt(SampleVariance);

        public void Reset()
        {
            _count = 0;
            // Min starts at positive infinity and Max at negative infinity, the values Update compares against.
            _min = double.PositiveInfinity;
            _max = double.NegativeInfinity;
            _mean = 0;
            _m2 = 0;
        }
    }
}
