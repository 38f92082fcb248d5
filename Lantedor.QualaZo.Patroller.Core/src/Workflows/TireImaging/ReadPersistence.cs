using System;
using System.Threading;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Data;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    /// <summary>
    /// Read persistence object that contains the read info and the odometry at the moment the read was captured.
    /// </summary>
    internal sealed class ReadPersistence : IDisposable
    {
        #region Fields
        /// <summary>
        /// The database adapter object.
        /// </summary>
        private readonly IDatabaseAdapter m_databaseAdapter;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly TireImagingLogger m_logger;

        /// <summary>
        /// Dispose flag
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Updates vehicle odometry queue.
        /// </summary>
        private readonly SafeFixedSizeQueue<UpdateReadOdometryParameters> m_pendingReads;

        /// <summary>
        /// The thread dedicated to the odometry update queue
        /// </summary>
        private Thread m_updateOdometryThread;

        /// <summary>
        /// The running flag of the thread dedicated to the odometry update queue
        /// </summary>
        private bool m_updateVehicleOdometryRunning;
        #endregion

        #region Events
        /// <summary>
        /// An event that is signaled each time a read is queued for odometry update.
        /// </summary>
        private readonly AutoResetEvent m_newPendingReadEvent = new AutoResetEvent(false);

        /// <summary>
        /// Gets the number of pending reads.
        /// </summary>
        public int Count
        {
            get
            {
                return m_pendingReads.Count;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadPersistence"/> class.
        /// </summary>
        /// <param name="databaseAdapter">The database adapter.</param>
        /// <param name="logger">The logger.</param>
        public ReadPersistence(IDatabaseAdapter databaseAdapter, TireImagingLogger logger)
        {
            m_databaseAdapter = databaseAdapter;
            m_logger = logger;

            // Create a queue with a maximum size.
            const int MaximumSize = 100;
            const bool KeepNewest = true;

            // The queue holds at most 100 pending odometry updates; with KeepNewest set, a burst
            // of reads beyond that keeps the latest ones and gives up the oldest.
            m_pendingReads = new SafeFixedSizeQueue<UpdateReadOdometryParameters>(MaximumSize, KeepNewest);

            // The worker thread starts here, so updates queued right after construction are not
            // lost; its loop only waits on the event until the first read arrives.
            StartUpdatingThread();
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
                StopUpdatingThread();
                m_newPendingReadEvent.Dispose();
            }
        }

        /// <summary>
        /// Updates the vehicle odometry.
        /// </summary>
        /// <param name="parameters">The parameters for odometry update.</param>
        public void UpdateOdometry(UpdateReadOdometryParameters parameters)
        {
            // The update is queued before the event is set, so the worker always finds the item
            // once it wakes.
            m_pendingReads.Enqueue(parameters);
            m_newPendingReadEvent.Set();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Starts the updating thread.
        /// </summary>
        private void StartUpdatingThread()
        {
            if (m_updateOdometryThread != null)
                return;

            m_updateOdometryThread = new Thread(UpdateReadOdometryThread)
            {
                Name = "UpdateReadOdometry",
                IsBackground = true
            };
            m_updateVehicleOdometryRunning = true;
            m_updateOdometryThread.Start();
        }

        /// <summary>
        /// Stops the updating thread.
        /// </summary>
        private void StopUpdatingThread()
        {
            if (m_updateOdometryThread == null)
                return;

            // Clearing the flag alone does not wake a worker blocked in WaitOne, so the event is
            // set as well to let it leave its loop.
            m_updateVehicleOdometryRunning = false;
            m_newPendingReadEvent.Set();
            m_updateOdometryThread.Join(1000);

            try
            {
                if (m_updateOdometryThread.IsAlive)
                {
                    // Abort is used when the worker has not left its loop within the grace period,
                    // for example while still retrying a read.
                    m_updateOdometryThread.Abort();
                    m_updateOdometryThread.Join(500);
                }
            }
            catch
            {
            }
            finally
            {
                // The field is cleared even when the abort throws, so a later start call can
                // create a new thread.
                m_updateOdometryThread = null;
            }
        }

        /// <summary>
        /// Updates the read odometry.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns><value>True</value> when read odometry is updated, otherwise <value>false</value>.</returns>
        private bool UpdateReadOdometry(UpdateReadOdometryParameters parameters)
        {
            var plateNumber = parameters.PlateNumber;
            var timestamp = parameters.TimeStamp;
            var odometry = parameters.Odometry;

            // Get vehicle
            var vehicle = m_databaseAdapter.ReadVehicle(timestamp, plateNumber);
            
            // Maybe the read is not yet in the database as transfer is async, we'll retry later to get the read
            // and update its odometry.
            if (vehicle == null)
                return false;

            // Update the odometry data
            var nbRowsUpdated = m_databaseAdapter.UpdateVehicleOdometry(plateNumber, timestamp, odometry, vehicle.UnitState);
            // Zero updated rows is also treated as a failure and retried, the same as a missing
            // vehicle.
            return nbRowsUpdated > 0;
        }

        /// <summary>
        /// Updates the reads odometries in the queue.
        /// </summary>
        private void UpdateReadsOdometries()
        {
            var retryUpdateOdometryCount = 0;

            while (true)
            {
                // The item is only peeked, so a read that fails stays at the head and is retried
                // before any later reads; it is removed only after success or after the retry
                // limit.
                var read = m_pendingReads.PeekFromFirst();
                if (read == null)
                    break;

                const int SleepTime = 50;
                // This 50 ms pause before each attempt gives the asynchronous read transfer time
                // to land in the database. Ten failed retries on one read therefore take at least
                // half a second.
                Thread.Sleep(SleepTime);

                bool updated;
                try
                {
                    updated = UpdateReadOdometry(read);
                }
                catch (Exception exception)
                {
                    m_logger.Log("Exception occurred while updating read odometry: " + exception);
                    updated = false;
                }

                if (updated == false)
                {
                    // Don't try to update the odometry forever.
                    const int MaxRetries = 10;

                    retryUpdateOdometryCount += 1;

                    // After 10 failures the read is dropped and the counter is reset, so one
                    // missing read cannot block the queue forever. Images tied to that read keep
                    // the wrong odometry.
                    if (retryUpdateOdometryCount >= MaxRetries)
                    {
                        retryUpdateOdometryCount = 0;

                        m_pendingReads.Dequeue();
                        m_logger.Log($"Odometry of read '{read.PlateNumber}' @ {read.TimeStamp:HH:mm:ss.ffff} ({read.Odometry}) cannot be updated. Tire images will be incorrect.");
                    }
                    else
                    {
                        m_logger.Log($"Unable to update odometry of read '{read.PlateNumber}' @ {read.TimeStamp:HH:mm:ss.ffff} ({read.Odometry}). Retrying.");
                    }
                }
                else
                {
                    retryUpdateOdometryCount = 0;
                    m_pendingReads.Dequeue();
                }                
            }
        }

        /// <summary>
        /// The reads odometry update thread.
        /// </summary>
        private void UpdateReadOdometryThread()
        {
            try
            {
                m_logger.Log("START Read odometry update thread.");

                while (m_updateVehicleOdometryRunning)
                {
                    // The event is auto-reset. Several Enqueue calls before the worker wakes
                    // collapse into one signal, which is why the drain loop empties the whole
                    // queue each time.
                    m_newPendingReadEvent.WaitOne();

                    // The flag is checked again after waking, so a shutdown signal does not start
                    // a new pass over the queue.
                    if (m_updateVehicleOdometryRunning)
                        UpdateReadsOdometries();
                }

                m_logger.Log("STOP Read odometry update thread.");
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception)
            {
                m_logger.Log("Exception occurred in the Read odometry update thread: " + exception);
            }
        }
        #endregion
    }
}
