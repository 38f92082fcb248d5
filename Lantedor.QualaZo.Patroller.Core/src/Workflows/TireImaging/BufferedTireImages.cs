/*
 * Buffers camera tire images in two stages. Incoming images go into a pending list that is kept
 * sorted by timestamp. CalculateOdometry moves each pending image at or before a given time into a
 * tagged list and stamps it with an arc length that OdometryRegistry interpolates; it drops any
 * image it cannot interpolate. GetTireImages then pops tagged images whose arc length is at or
 * below a distance. Each list has its own lock and a fixed capacity that evicts from the head;
 * Dispose clears both lists.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using Lantedor.QualaZo.Common.Imaging;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class BufferedTireImages : IDisposable
    {
        private readonly object m_pendingTireImagesSyncRoot = new object();
        private readonly object m_taggedTireImagesSyncRoot = new object();
        public static readonly int TireImageBacklogLength = 10;
        public static readonly int TireImageFrameRate = 30;
        /// <summary>
        /// This gives 30 * (10 / 2) = 150 pending images, about five seconds at 30 fps; because the
        /// division is integer, an odd backlog such as 9 would yield 30 * 4.
        /// </summary>
        private static readonly int MaxPendingTireImages = TireImageFrameRate * (TireImageBacklogLength / 2);
        /// <summary>
        /// This gives 30 * 10 = 300 tagged images, the full ten-second backlog at the assumed frame
        /// rate.
        /// </summary>
        private static readonly int MaxTaggedTireImages = TireImageFrameRate * TireImageBacklogLength;
        private readonly TireImagingLogger m_logger;
        private readonly LinkedList<CameraImage> m_pendingTireImages;
        private readonly LinkedList<CameraImage> m_taggedTireImages;
        private bool m_disposed;

        public int Count
        {
            get
            {
                lock (m_pendingTireImagesSyncRoot)
                {
                    return m_pendingTireImages.Count;
                }
            }
        }

        public BufferedTireImages(TireImagingLogger logger)
        {
            m_logger = logger;
            m_pendingTireImages = new LinkedList<CameraImage>();
            m_taggedTireImages = new LinkedList<CameraImage>();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Calculates odometry for all pending tire images older than last known tagged image timestamp.
        /// </summary>
        public void CalculateOdometry(DateTime lastKnownPositionTimestamp, OdometryRegistry odometryRegistry)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("BufferedTireImages");
            }

            // ToList materialises the extracted images, so the pending lock is already released
            // before the tagged lock is taken and the two locks are not held together here.
            var pendingTireImages = ExtractPendingTireImagesOlderThan(lastKnownPositionTimestamp).ToList();

            lock (m_taggedTireImagesSyncRoot)
            {
                m_logger.Log($"Calculating odometry for {pendingTireImages.Count()} pending tire images older than last odometry: {lastKnownPositionTimestamp.ToString("HH:mm:ss.ffff")} ({m_pendingTireImages.Count} remaining in queue).");

                // Calculate odometry for all pending tagged images
                int calculated = 0;
                foreach (var pendingTireImage in pendingTireImages)
                {
                    // Can we add position to this image
                    if (!odometryRegistry.CanInterpolateOdometry(pendingTireImage.TimeStamp))
                    {
                        m_logger.Log($"Can't calculate tire image odometry. Discarding image {pendingTireImage.TimeStamp} '{pendingTireImage.CameraName}'.");
                        continue;
                    }

                    // The arc length is written onto the image object itself, which is then the
                    // same instance placed in the tagged list.
                    pendingTireImage.ArcLengthDistance = odometryRegistry.CalculateOdometry(pendingTireImage.TimeStamp);
                    // Images are appended in the order they were extracted, which is timestamp
                    // order; GetTireImages relies on the arc lengths following that same order.
                    QueueTaggedTireImage(pendingTireImage);
                    calculated++;
                }

                // Log calculated count
                if (calculated > 0)
                {
                    m_logger.Log($"Calculated odometry for {((calculated == pendingTireImages.Count) ? "all" : "ONLY " + calculated + " out")} of {pendingTireImages.Count} (tagged) tire images older than {lastKnownPositionTimestamp.ToString("HH:mm:ss.ffff")}. {m_pendingTireImages.Count} pending tire images still in queue.");
                }
            }
        }

        /// <summary>
        /// Returns all tagged tire images older than most recent odometry.
        /// </summary>
        public IEnumerable<CameraImage> GetTireImages(double moreRecentOdometry)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("BufferedTireImages");
            }

            var taggedTireImages = new List<CameraImage>();
            lock (m_taggedTireImagesSyncRoot)
            {
                var candidate = m_taggedTireImages.First;
                // Only the head is checked, so a tagged image with a lower arc length sitting
                // behind a higher one stays until the head itself qualifies.
                while (candidate != null && candidate.Value.ArcLengthDistance <= moreRecentOdometry)
                {
                    m_taggedTireImages.RemoveFirst();
                    taggedTireImages.Add(candidate.Value);

                    candidate = m_taggedTireImages.First;
                }
            }

            return taggedTireImages;
        }

        public void QueueTireImage(CameraImage tireImage)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("BufferedTireImages");
            }

            QueuePendingTireImage(tireImage);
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

            lock (m_pendingTireImagesSyncRoot)
            {
                m_pendingTireImages.Clear();
            }
            lock (m_taggedTireImagesSyncRoot)
            {
                m_taggedTireImages.Clear();
            }
        }

        /// <summary>
        /// Extracts all pending tire images older than last known odometry's timestamp, starting with oldest.
        /// </summary>
        private IEnumerable<CameraImage> ExtractPendingTireImagesOlderThan(DateTime lastKnownPositionTimestamp)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("BufferedTireImages");
            }

            var pendingTireImages = new List<CameraImage>();
            lock (m_pendingTireImagesSyncRoot)
            {
                var candidate = m_pendingTireImages.First;
                // Because the list is sorted by timestamp, popping from the head while TimeStamp
                // is at or before the limit yields the oldest images first and stops at the first
                // newer one.
                while (candidate != null && candidate.Value.TimeStamp <= lastKnownPositionTimestamp)
                {
                    m_pendingTireImages.RemoveFirst();
                    pendingTireImages.Add(candidate.Value);

                    candidate = m_pendingTireImages.First;
                }
            }

            return pendingTireImages;
        }

        /// <summary>
        /// Inserts tire image older than youngest images into queue (insert them to produce an ordered queue).
        /// </summary>
        private void InsertTireImageInQueue(CameraImage tireImage)
        {
            if (m_pendingTireImages.Last == null)
            {
                m_pendingTireImages.AddLast(tireImage);
                return;
            }

            // Insert odometry into ordered queue
            var candidate = m_pendingTireImages.Last;
            // Walks back from the newest image past every image strictly newer than the new one.
            // An equal timestamp stops the walk, so the new image goes after existing images with
            // the same time. For example, with 1, 3, 5 and a new 4, the walk stops at 3 and
            // inserts between 3 and 5; a new 0 walks off the front and is added first.
            while (tireImage.TimeStamp < candidate.Value.TimeStamp)
            {
                candidate = candidate.Previous;
                if (candidate == null)
                {
                    break;
                }
            }

            if (candidate == null)
            {
                m_pendingTireImages.AddFirst(tireImage);
                return;
            }

            m_pendingTireImages.AddAfter(candidate, tireImage);
        }

        private void QueuePendingTireImage(CameraImage tireImage)
        {
            lock (m_pendingTireImagesSyncRoot)
            {
                // Eviction happens before insertion, so the oldest stored image is dropped even
                // when the new image is older still and lands at the head.
                if (m_pendingTireImages.Count >= MaxPendingTireImages)
                {
                    m_pendingTireImages.RemoveFirst();
                }

                InsertTireImageInQueue(tireImage);
            }
        }

        private void QueueTaggedTireImage(CameraImage tireImage)
        {
            lock (m_taggedTireImagesSyncRoot)
            {
                // When 300 tagged images are held, the head, which is the earliest tagged image,
                // is evicted before appending.
                if (m_taggedTireImages.Count >= MaxTaggedTireImages)
                {
                    m_taggedTireImages.RemoveFirst();
                }
                m_taggedTireImages.AddLast(tireImage);
            }
        }
    }
}
