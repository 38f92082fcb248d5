/*
 * Holds manual plate reads in a bounded first-in, first-out list until the vehicle position
 * catches up with them. QueueRead drops any read older than the tire image backlog in
 * BufferedTireImages, then appends it and evicts the head once ten reads are held.
 * ExtractReadsOlderThan removes reads from the head while their timestamps are at or before a
 * given time, so it relies on reads arriving in timestamp order. One lock guards the list; Dispose
 * clears it and later calls throw ObjectDisposedException.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using global::QualaZo.Common.Objects.PlateReader.Service.Interface;
    using System;
    using System.Collections.Generic;

    internal sealed class BufferedReads : IDisposable
    {
        /// <summary>
        /// Capacity of the queue; when it is full, QueueRead removes the head before appending, so
        /// an eleventh read evicts the first one queued.
        /// </summary>
        private const int MaxReads = 10;

        private readonly object m_pendingReadsSyncRoot = new object();
        private readonly TireImagingLogger m_logger;
        private readonly LinkedList<PlateReaderServiceManualLicensePlate> m_pendingReads;
        private bool m_disposed;

        public int Count
        {
            get
            {
                lock (m_pendingReadsSyncRoot)
                {
                    return m_pendingReads.Count;
                }
            }
        }

        public BufferedReads(TireImagingLogger logger)
        {
            m_logger = logger;
            m_pendingReads = new LinkedList<PlateReaderServiceManualLicensePlate>();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Extracts all pending reads older than the last known position's timestamp.
        /// </summary>
        public IEnumerable<PlateReaderServiceManualLicensePlate> ExtractReadsOlderThan(DateTime lastKnownPositionTimestamp)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("BufferedReads");
            }

            var reads = new List<PlateReaderServiceManualLicensePlate>();
            lock (m_pendingReadsSyncRoot)
            {
                var candidate = m_pendingReads.First;
                // Only the head is inspected, so a read queued behind a newer one stays in the
                // list until that newer read is also at or before the timestamp.
                while (candidate != null && candidate.Value.TimestampManual <= lastKnownPositionTimestamp)
                {
                    m_pendingReads.RemoveFirst();
                    reads.Add(candidate.Value);

                    candidate = m_pendingReads.First;
                }
            }

            return reads;
        }

        public void QueueRead(PlateReaderServiceManualLicensePlate read)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("BufferedReads");
            }

            m_logger.Log($"Read {read.PlateNumber} queued with timestamp {read.TimestampManual.ToString("HH:mm:ss.ffff")}. Delay: {DateTime.Now.Subtract(read.TimestampManual).TotalMilliseconds} ms");

            var delay = DateTime.Now.Subtract(read.TimestampManual);
            // A read older than the tire image backlog (10 seconds) has no buffered image to
            // match, so it is logged and dropped; for example, a read 12 seconds old never enters
            // the list.
            if (delay.TotalSeconds > BufferedTireImages.TireImageBacklogLength)
            {
                m_logger.Log($"Read's {read.PlateNumber} timestamp is too old ({delay}). No buffered tire image for that time exists.");
                return;
            }

            lock (m_pendingReadsSyncRoot)
            {
                if (m_pendingReads.Count >= MaxReads)
                {
                    m_pendingReads.RemoveFirst();
                }
                m_pendingReads.AddLast(read);
            }
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;

            if (!disposing)
            {
                return;
            }

            lock (m_pendingReadsSyncRoot)
            {
                m_pendingReads.Clear();
            }
        }
    }
}
