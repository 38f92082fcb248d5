namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using System;

    /// <summary>
    /// Odometry range (defined by an odometry start and stop).
    /// </summary>
    internal sealed class OdometryRange
    {
        private double m_start;
        private double m_stop;

        public double Start
        {
            get { return m_start; }
        }

        public double Stop
        {
            get { return m_stop; }
        }

        public bool IsDiscarded { get; private set; }

        public string SourceUrl { get; private set; }

        public OdometryRange(double start, double stop, string sourceUrl)
        {
            // Zero-length or reversed ranges are rejected, so every range has Start < Stop.
            if (start >= stop)
            {
                throw new ArgumentException("start can't be higher than or equal to stop.", "start");
            }

            m_start = start;
            m_stop = stop;
            SourceUrl = sourceUrl;
            IsDiscarded = false;
        }

        /// <summary>
        /// Merges two odometry ranges.
        /// </summary>
        public static void Merge(OdometryRange leftRange, OdometryRange rightRange)
        {
            var start   = Math.Min(leftRange.m_start, rightRange.m_start);
            var stop    = Math.Max(leftRange.m_stop, rightRange.m_stop);

            leftRange.m_start = start;
            leftRange.m_stop  = stop;
        }

        public void Discard()
        {
            IsDiscarded = true;
        }

        /// <summary>
        /// Checks whether or not the value falls within the range.
        /// </summary>
        public bool Intersect(double odometryValue)
        {
            return odometryValue >= m_start && odometryValue <= m_stop;
        }

        /// <summary>
        /// Checks whether or not the range overlaps the range.
        /// </summary>
        public bool Intersect(OdometryRange odometryRange)
        {
            // Closed intervals: ranges that only touch at an endpoint count as overlapping.
            return odometryRange.m_stop >= m_start && odometryRange.m_start <= m_stop;
        }

        /// <summary>
        /// Checks whether or not the odometry value is further than the range.
        /// </summary>
        public bool IsFurther(double odometryValue)
        {
            return odometryValue > m_stop;
        }

        public override string ToString()
        {
            return string.Format("{0} - Start = {1} Stop = {2}", SourceUrl, m_start, m_stop);
        }
    }
}
