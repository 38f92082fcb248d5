using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    /// <summary>
    /// Tire image persistence and manipulation
    /// </summary>
    internal sealed class TireImagePersistence : IDisposable
    {
        #region Fields
        /// <summary>
        /// Save tire images queue
        /// </summary>
        private readonly SafeFixedSizeQueue<CameraImage> m_cameraImagesToSaveQueue = new SafeFixedSizeQueue<CameraImage>(300, true);

        /// <summary>
        /// This is set whenever images are queued or a flush or stop is requested, and it wakes the
        /// saving thread.
        /// </summary>
        private readonly AutoResetEvent m_savingTireImagesQueue = new AutoResetEvent(false);

        /// <summary>
        /// The CameraSelector object.
        /// </summary>
        private readonly CameraSelector m_cameraSelector;
        
        /// <summary>
        /// The logger
        /// </summary>
        private readonly TireImagingLogger m_logger;

        /// <summary>
        /// The odometry ranges.
        /// </summary>
        private readonly OdometryRanges m_odometryRanges;

        /// <summary>
        /// The SyncRoot object.
        /// </summary>
        private readonly object m_syncRoot = new object();

        /// <summary>
        /// Dispose flag
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Save tire images flag (thread is running)
        /// </summary>
        private volatile bool m_savingTireImagesRunning;

        /// <summary>
        /// Save tire images thread
        /// </summary>
        private Thread m_savingTireImagesThread;

        /// <summary>
        /// A database adapter instance.
        /// </summary>
        private readonly IDatabaseAdapter m_databaseAdapter;
        #endregion

        #region Events

        /// <summary>
        /// Event: Database Full
        /// </summary>
        public event EventHandler<EventArgs> DatabaseFull;

        /// <summary>
        /// Event: Handling Images that should be saved.
        /// </summary>
        public event EventHandler<TireImagesProcessedEventArgs> TireImagesSaved;

        /// <summary>
        /// All tire images to save buffer
        /// </summary>
        public int Count
        {
            get
            {
                return m_cameraImagesToSaveQueue.Count;
            }
        }

        /// <summary>
        /// Gets the database adapter.
        /// </summary>
        /// <value>The database adapter.</value>
        public IDatabaseAdapter DatabaseAdapter
        {
            get
            {
                return m_databaseAdapter;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TireImagePersistence"/> class.
        /// </summary>
        /// <param name="cameraSelector">The Camera selector.</param>
        /// <param name="odometryRanges">The odometry ranges.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="databaseAdapter">The database adapter.</param>
        public TireImagePersistence(CameraSelector cameraSelector, OdometryRanges odometryRanges, TireImagingLogger logger, IDatabaseAdapter databaseAdapter)
        {
            m_cameraSelector = cameraSelector;
            m_odometryRanges = odometryRanges;
            m_logger = logger;
            m_databaseAdapter = databaseAdapter;

            StartSavingThread();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Dispose managed/unmanaged resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;
            
            m_disposed = true;

            if (disposing)
            {
                StopSavingThread();
                m_savingTireImagesQueue.Dispose();
            }
        }

        /// <summary>
        /// Save the input tire images.
        /// </summary>
        /// <param name="tireImage">tire images</param>
        public void SaveTireImages(IEnumerable<CameraImage> tireImage)
        {
            lock (m_syncRoot)
            {
                // The enqueue and the dequeue on the saving thread share m_syncRoot, so a batch is
                // never seen half-added.
                m_cameraImagesToSaveQueue.EnqueueRange(tireImage.ToArray());
                m_savingTireImagesQueue.Set();
            }
        }

        /// <summary>
        /// Wait for all pending tire image to be saved.
        /// </summary>
        public void WaitForAllTireImagesToBeSaved()
        {
            // This only waits until the queue is empty; images already taken off the queue but
            // still held in the thread's buffer may not be inserted yet when it returns.
            var savingThread = m_savingTireImagesThread;
            while (m_cameraImagesToSaveQueue.Count != 0 && savingThread != null && savingThread.IsAlive)
            {
                m_savingTireImagesQueue.Set();
                Thread.Sleep(5);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Insert the remaining tire images in database
        /// </summary>
        private void InsertTireImages(List<CameraImage> cameraImagesBuffer)
        {
            if (cameraImagesBuffer.Count <= 0)
                return;

            // If the insert fails, the buffered images are dropped rather than retried, and no
            // saved event is raised for them.
            if (DatabaseAdapter.InsertTireImages(cameraImagesBuffer) == false)
            {
                m_logger.Log("LOST: Odometries ");
                cameraImagesBuffer.Clear();
                return;
            }

            // Consumers get only the farthest arc length in the batch, as a progress mark of how
            // far images have been saved.
            RaiseTireImagesSaved(cameraImagesBuffer.Max(cameraImage => cameraImage.ArcLengthDistance));

            cameraImagesBuffer.Clear();
        }

        /// <summary>
        /// Raises the DatabaseFull event.
        /// </summary>
        private void RaiseDatabaseFull()
        {
            var handler = DatabaseFull;
            if (handler != null)
                handler(this, new EventArgs());
        }

        /// <summary>
        /// Raises the TireImagesSaved event.
        /// </summary>
        private void RaiseTireImagesSaved(double odometry)
        {
            var handler = TireImagesSaved;
            if (handler != null)
                handler(this, new TireImagesProcessedEventArgs(odometry));
        }

        /// <summary>
        /// Execute saving image thread
        /// </summary>
        private void SavingTireImages()
        {
            CameraImage pendingCameraImage = null;
            var lastArcLengthDistance = 0.0;

            var cameraImagesBuffer = new List<CameraImage>();

            try
            {
                while (m_savingTireImagesRunning)
                {
                    // Flushing before each wait means images buffered in the last pass reach the
                    // database even when no new signal comes.
                    InsertTireImages(cameraImagesBuffer);
                    m_savingTireImagesQueue.WaitOne();

                    while (m_savingTireImagesRunning)
                    {
                        CameraImage cameraImage;
                        lock (m_syncRoot)
                        {
                            cameraImage = m_cameraImagesToSaveQueue.Dequeue();
                        }

                        // Empty queue
                        if (cameraImage == null)
                        {
                            InsertTireImages(cameraImagesBuffer);
                            break;
                        }

                        // Ranges that the current image has passed are pruned first, so the range
                        // check below only tests ranges still ahead or current.
                        m_odometryRanges.RemoveOldRanges(cameraImage.ArcLengthDistance);

                        // Ignore images outside any range.
                        if (m_odometryRanges.IsInRange(cameraImage.ArcLengthDistance) == false)
                        {
                            // Logging ranges drop might be excessive for some systems with a lot of drone reads.
                            if (m_odometryRanges.Count > 0)
                            {
                                m_logger.Log($"DISCARD: {cameraImage.TimeStamp:HH:mm:ss.ffff} (Odometry {cameraImage.ArcLengthDistance:F3}) - Not in range");
                            }

                            continue;
                        }

                        var currentArcLength = cameraImage.ArcLengthDistance; // in meters
                        var distanceTravelledBeforeSaving = SettingsManager.SettingDistanceTravelledBeforeSaving; // in meters

                        // Wait to have gone a certain distance before we can save the image.
                        if (currentArcLength < lastArcLengthDistance + distanceTravelledBeforeSaving)
                        {
                            pendingCameraImage = cameraImage;
                            m_logger.Log($"PENDING: {pendingCameraImage.TimeStamp:HH:mm:ss.ffff} (Odometry {pendingCameraImage.ArcLengthDistance:F3}) - Last odometry: {lastArcLengthDistance:F3}");
                            continue;
                        }

                        // If we have a pending camera image and we have passed it then we save it.
                        // We save the pending camera image only when we are going forward.
                        if (pendingCameraImage != null)
                        {
                            var pendingArcLength = pendingCameraImage.ArcLengthDistance + distanceTravelledBeforeSaving;
                            // If the camera image we are about to save is ahead of our pending camera image and we are going forward then we save the pending image.
                            if (currentArcLength >= pendingArcLength &&
                                lastArcLengthDistance < pendingCameraImage.ArcLengthDistance)
                            {
                                // Assign camera id
                                pendingCameraImage.CameraId = m_cameraSelector.GetCameraId(pendingCameraImage.SourceName);

                                cameraImagesBuffer.Add(pendingCameraImage);
                                m_logger.Log($"SAVE (pending): {pendingCameraImage.TimeStamp:HH:mm:ss.ffff} (Odometry {pendingCameraImage.ArcLengthDistance:F3})");
                            }
                            else
                            {
                                m_logger.Log($"DROP (pending): {pendingCameraImage.TimeStamp:HH:mm:ss.ffff} (Odometry {pendingCameraImage.ArcLengthDistance:F3}) - {cameraImage.ArcLengthDistance - pendingCameraImage.ArcLengthDistance:F3}");
                            }

                            pendingCameraImage = null;
                        }

                        // The spacing base moves on only when an image is saved, not when one is
                        // pending or discarded.
                        lastArcLengthDistance = cameraImage.ArcLengthDistance;

                        // Assign camera id
                        cameraImage.CameraId = m_cameraSelector.GetCameraId(cameraImage.SourceName);

                        cameraImagesBuffer.Add(cameraImage);
                        m_logger.Log($"SAVE: {cameraImage.TimeStamp:HH:mm:ss.ffff} (Odometry {cameraImage.ArcLengthDistance:F3}), ({cameraImage.Width}x{cameraImage.Height} {cameraImage.ImagePixelFormat} {cameraImage.ImageFileFormat})");

                        // When the database is full, the thread ends for good. The finally block
                        // inserts what is buffered, and later queued images are never saved
                        // because nothing restarts the thread.
                        if (DatabaseAdapter.IsDatabaseFull)
                        {
                            MessageManager.This.PostWarning("TireImage", "DATABASE IS FULL");
                            RaiseDatabaseFull();
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Ensure that remaining tire images are inserted.
                InsertTireImages(cameraImagesBuffer);
            }
        }

        /// <summary>
        /// Start the saving thread
        /// </summary>
        private void StartSavingThread()
        {
            if (m_savingTireImagesThread != null)
                return;

            m_savingTireImagesThread = new Thread(SavingTireImages)
            {
                Name = "SavingTireImages",
                IsBackground = true
            };
            m_logger.Log("STARTING Tire images saving thread...");
            m_savingTireImagesRunning = true;
            m_savingTireImagesThread.Start();
        }

        /// <summary>
        /// Stop the saving thread.
        /// </summary>
        private void StopSavingThread()
        {
            if (m_savingTireImagesThread == null)
                return;

            m_logger.Log("STOPPING Tire images saving thread...");

            m_savingTireImagesRunning = false;
            // Setting the event wakes the thread so it sees the cleared flag and flushes its
            // buffer in the finally block before the abort deadline.
            m_savingTireImagesQueue.Set();

            Thread.Sleep(1000);

            try
            {
                if (m_savingTireImagesThread.IsAlive)
                {
                    m_savingTireImagesThread.Abort();
                    m_savingTireImagesThread.Join(500);
                }
            }
            catch
            {
            }
            finally
            {
                m_savingTireImagesThread = null;
            }
        }      
        #endregion
    }
}
