/*
 * Keeps an unordered list of arc-length ranges for lookups by odometry value, along with the
 * largest stop ever added. Ranges are appended as given, and lookups return the first intersecting
 * range in list order. UpdateRangeStart moves a trimmed range to the end of the list, and
 * RemoveOldRanges prunes ranges that lie wholly before a value. Most members lock the object
 * exposed as SyncRoot; because Monitor locks are reentrant, nested calls inside this class do not
 * deadlock.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class OdometryRanges
    {
        private readonly object m_syncRoot = new object();
        private readonly TireImagingLogger m_logger;
        private readonly LinkedList<OdometryRange> m_ranges;

        public object SyncRoot
        {
            get { return m_syncRoot; }
        }

        public int Count
        {
            get
            {
                return m_ranges.Count;
            }
        }

        /// <summary>
        /// Gets the farthest odometry (the max odometry added).
        /// </summary>
        public double FarthestOdometry { get; private set; }

        public OdometryRanges(TireImagingLogger logger)
        {
            m_ranges = new LinkedList<OdometryRange>();
            m_logger = logger;
            // FarthestOdometry starts at 0, so it stays 0 if every stop is negative; it is never
            // lowered, not even by Clear or RemoveOldRanges.
            FarthestOdometry = 0; // Meter
        }

        public void AddRange(IEnumerable<OdometryRange> odometryRanges)
        {
            foreach (var range in odometryRanges)
            {
                AddRange(range);
            }
        }

        public void AddRange(OdometryRange odometryRange)
        {
            EnqueueRange(odometryRange);
        }

        public void Clear()
        {
            lock (m_syncRoot)
            {
                m_ranges.Clear();
            }
        }

        /// <summary>
        /// Checks if the odometry falls within ranges.
        /// </summary>
        public bool IsInRange(double odometryValue)
        {
            return FindIntersectingRange(odometryValue) != null;
        }

        /// <summary>
        /// Removes ranges which are older than odometry.
        /// </summary>
        public void RemoveOldRanges(double odometry)
        {
            lock (m_syncRoot)
            {
                // Since every range has Start < Stop, this amounts to Stop < odometry; a range
                // ending exactly at the value is kept.
                var obsoleteRanges = m_ranges.Where(r => r.Start < odometry && r.Stop < odometry).ToList();
                foreach (var range in obsoleteRanges)
                {
                    m_ranges.Remove(range);
                    m_logger.Log($"DROPPED '{range.SourceUrl}' range [{range.Start:0.000} - {range.Stop:0.000}] (too old); {m_ranges.Count} ranges left");
                }
            }
        }

        /// <summary>
        /// Updates a range start odometry.
        /// </summary>
        public void UpdateRangeStart(double odometry)
        {
            // The search and the replacement run under one lock, so the range cannot change
            // between them.
            lock (m_syncRoot)
            {
                var rangeToUpdate = FindIntersectingRange(odometry);
                // The check that odometry is below Stop keeps the OdometryRange rule that start
                // must be less than stop, which would otherwise throw when the value equals Stop.
                // For example, range [10, 20] with 12 becomes [12, 20] at the end of the list.
                if (rangeToUpdate != null && odometry < rangeToUpdate.Stop)
                {
                    // Update range start
                    m_logger.Log($"UPDATED '{rangeToUpdate.SourceUrl}' range start from: {rangeToUpdate.Start:0.000} to: {odometry:0.000}");
                    var newRange = new OdometryRange(odometry, rangeToUpdate.Stop, rangeToUpdate.SourceUrl);
                    m_ranges.Remove(rangeToUpdate);
                    m_ranges.AddLast(newRange);
                }
            }
        }

        private void EnqueueRange(OdometryRange odometryRange)
        {
            lock (m_syncRoot)
            {
                m_ranges.AddLast(odometryRange);
                FarthestOdometry = Math.Max(FarthestOdometry, odometryRange.Stop);
            }
        }

        /// <summary>
        /// Finds first range that intersects the odometry value.
        /// </summary>
        private OdometryRange FindIntersectingRange(double odometryValue)
        {
            lock (m_syncRoot)
            {
                // Returns the first match in list order rather than the one with the lowest start,
                // so with overlapping ranges the result depends on the order of adds and updates.
                return m_ranges.Where(o => o.Intersect(odometryValue)).FirstOrDefault();
            }
        }
    }
}
