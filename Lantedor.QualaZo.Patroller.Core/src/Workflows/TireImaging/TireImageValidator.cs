/*
 * A one-shot timer drives a processing pass about once a second, and each pass runs only once the
 * odometry registry has a current sample. Buffered reads older than that sample get an
 * interpolated odometry. Each of those reads adds a grabbing range to the shared OdometryRanges
 * and queues an odometry update on ReadPersistence. Buffered tire images then get their odometry,
 * and the ones selected against the farthest range are handed to TireImagePersistence for saving.
 * HandleUnitStateChange moves the current range start while reversing. CurrentCarPosition chooses
 * between the plain and the 45-degree distance settings used to size every range.
 */
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Imaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    internal sealed class TireImageValidator : IDisposable
    {
        #region Static

        /// <summary>
        /// Delay between the end of one pass and the start of the next; because the timer is
        /// one-shot and rescheduled only after a pass, passes never overlap.
        /// </summary>
        private static readonly TimeSpan TimerInterval = TimeSpan.FromSeconds(1);

        #endregion

        #region Fields

        private readonly BufferedReads m_bufferedReads;
        private readonly BufferedTireImages m_bufferedTireImages;
        private readonly TireImagingContext m_context;
        private readonly Timer m_processingTimer;

        private bool m_disposed;
        /// <summary>
        /// Makes the "won't process" message log once per stretch without odometry, and the "ready"
        /// message log once when odometry returns.
        /// </summary>
        private bool m_hasNoOdometryMsgShown;

        /// <summary>
        /// Accumulates handed-over tire images across passes and is reset by any pass that
        /// processes at least one read.
        /// </summary>
        private long m_tireImagesSinceLastRead;

        #endregion

        #region Constructors

        public TireImageValidator(TireImagingContext context)
        {
            m_context = context;

            // Unknown makes the three distance getters return the plain settings until a caller
            // sets another position.
            CurrentCarPosition = CarPosition.Unknown;

            m_bufferedReads = new BufferedReads(m_context.Logger);
            m_bufferedTireImages = new BufferedTireImages(m_context.Logger);

            // One-shot timer, rescheduled after each processing pass.
            m_processingTimer = new Timer(OnProcessingTimerElapsed, null, TimerInterval, TimeSpan.FromMilliseconds(-1));
        }

        #endregion

        #region Public events

        public event EventHandler<TireImagesProcessedEventArgs> TireImagesProcessed;

        public event EventHandler<EventArgs> BufferedReadsEmpty;

        #endregion

        #region Public properties

        public CarPosition CurrentCarPosition { get; set; }

        public int BufferedReadsCount => m_bufferedReads.Count;
        #endregion

        #region Public methods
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
                m_bufferedTireImages.Dispose();
                m_bufferedReads.Dispose();

                // Cancels any pending firing; a pass already running fails on the disposed timer
                // and is silenced in OnProcessingTimerElapsed.
                m_processingTimer.Change(-1, -1);
                m_processingTimer.Dispose();
            }
        }

        /// <summary>
        /// ObjectDisposedException is expected when a pass overlaps disposal, for example when the
        /// finally block reschedules a timer that is already disposed, so it is ignored; other
        /// failures are only logged.
        /// </summary>
        private void OnProcessingTimerElapsed(object state)
        {
            try
            {
                ProcessReadsAndTireImages();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                m_context.Logger.Log($"ProcessReadsAndTireImages failed: {ex}");
            }
        }

        /// <summary>
        /// Only a negative speed has an effect: the current range start moves to the present arc
        /// length, under the same lock the other range users take; forward motion and calls after
        /// disposal do nothing.
        /// </summary>
        public void HandleUnitStateChange(Common.Sensors.Odometry odometry)
        {
            if (m_disposed)
                return;

            try
            {
                // When moving in reverse, move the start of the current range.
                if (odometry.Speed < 0)
                {
                    lock (m_context.OdometryRanges.SyncRoot)
                    {
                        m_context.OdometryRanges.UpdateRangeStart(odometry.ArcLengthDistance);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Gets the distance to travel before saving for the current car position.
        /// </summary>
        public double GetDistanceTravelledBeforeSaving()
        {
            return GetDistanceTravelledBeforeSaving(CurrentCarPosition);
        }

        public double GetMaximumVehicleLength()
        {
            return GetMaximumVehicleLength(CurrentCarPosition);
        }

        public double GetTireCamToPlateDistance()
        {
            return GetTireCamToPlateDistance(CurrentCarPosition);
        }

        /// <summary>
        /// Unknown selects the plain setting; every other position selects the 45-degree setting.
        /// The two getters below follow the same rule.
        /// </summary>
        public double GetDistanceTravelledBeforeSaving(CarPosition carPosition)
        {
            if (carPosition == CarPosition.Unknown)
            {
                return SettingsManager.SettingDistanceTravelledBeforeSaving;
            }

            return SettingsManager.SettingDistanceTravelledBeforeSavingAt45Angle;
        }

        public double GetMaximumVehicleLength(CarPosition carPosition)
        {
            if (carPosition == CarPosition.Unknown)
            {
                return SettingsManager.SettingMaximumVehicleLength;
            }

            return SettingsManager.SettingMaximumVehicleLengthAt45Angle;
        }

        public double GetTireCamToPlateDistance(CarPosition carPosition)
        {
            if (carPosition == CarPosition.Unknown)
            {
                return SettingsManager.SettingTireCamToPlateDistance;
            }

            return SettingsManager.SettingTireCamToPlateDistanceAt45Angle;
        }

        /// <summary>
        /// The read is kept until a pass finds current odometry newer than its timestamp.
        /// </summary>
        public void PostponeReadOdometryComputation(PlateReaderServiceManualLicensePlate read)
        {
            m_bufferedReads.QueueRead(read);
        }

        public void PostponeTireImageOdometryComputation(CameraImage tireImage)
        {
            m_bufferedTireImages.QueueTireImage(tireImage);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The lock keeps the add atomic with respect to HandleUnitStateChange and the
        /// FarthestOdometry read in ProcessReadsAndTireImages.
        /// </summary>
        private void CalculateOdometryRange(PlateReaderServiceManualLicensePlate read)
        {
            lock (m_context.OdometryRanges.SyncRoot)
            {
                // READ RANGE
                var odometryRange = ComputeOdometryRange(read);

                // Add the new range.
                m_context.OdometryRanges.AddRange(odometryRange);
                
                m_context.Logger.Log($"#### READ {read.PlateNumber} @ {read.TimestampManual:HH:mm:ss.ffff} - Odometry {read.Odometry:F3} - Grabbing range {odometryRange.Start:F3} to {odometryRange.Stop:F3}");
            }
        }

        /// <summary>
        /// The range uses CurrentCarPosition at computation time, not at read time. Example:
        /// odometry 100, cam-to-plate 2, before-saving 0.5, max length 6 gives start 101.5 and stop
        /// 107.5.
        /// </summary>
        private OdometryRange ComputeOdometryRange(PlateReaderServiceManualLicensePlate plate)
        {
            var start = plate.Odometry + GetTireCamToPlateDistance() - GetDistanceTravelledBeforeSaving();
            var stop = start + GetMaximumVehicleLength();
                        
            return new OdometryRange(start, stop, plate.SourceUrl);
        }

        /// <summary>
        /// A read older than the registry's data is logged and skipped; this method does not put it
        /// back in the buffer.
        /// </summary>
        private void DefineOdometryRanges(IEnumerable<PlateReaderServiceManualLicensePlate> pendingReads)
        {
            foreach (var pendingRead in pendingReads)
            {
                // We don't have the odometry associated to our read timestamp.
                var read = pendingRead;

                // Check read's timestamp is not older than existing odomtery registry data.
                if (m_context.OdometryRegistry.CanInterpolateOdometry(read.TimestampManual) == false)
                {
                    m_context.Logger.Log($"Cannot define odometry ranges for pending READ ({read.TimestampManual}) because its timestamp is older than our odometry data.");
                    continue;
                }

                // We'll calculate odometry at read ...
                // even if there NOT tagged tire images
                read.Odometry = m_context.OdometryRegistry.CalculateOdometry(read.TimestampManual);
                
                // read.Odometry must be assigned first, because ComputeOdometryRange derives the
                // range start from it.
                CalculateOdometryRange(read);

                // Required for tire image inserted.
                var updateReadOdometryParameters = new UpdateReadOdometryParameters(read.PlateNumber, read.OriginalTimeStamp, read.Odometry);
                // The update is keyed by OriginalTimeStamp, while the odometry was interpolated at
                // TimestampManual.
                m_context.ReadPersistence.UpdateOdometry(updateReadOdometryParameters);
            }
        }

        private void ProcessPendingTireImages(IEnumerable<CameraImage> tireImages)
        {
            m_context.TireImagePersistence.SaveTireImages(tireImages);
        }

        /// <summary>
        /// Process reads and tire images to see if some reads have tire images to go along
        /// </summary>
        private void ProcessReadsAndTireImages()
        {
            // A timer callback can still fire after Dispose has set the flag; it then returns
            // without rescheduling.
            if (m_disposed)
                return;

            try
            {
                // We must have an odometry to process our reads and tire images.
                //
                // This happens when ALPR Service is not connected to the Bumper Deflector.
                // Even when LP are received, the service is not calculating the odometry data
                // because he is not aware of the road wheel movements.
                // 
                if (!m_context.OdometryRegistry.HasCurrentOdometry)
                {
                    if(m_hasNoOdometryMsgShown == false)
                    {
                        m_context.Logger.Log("Won't process Reads and Tire images until Odometry is acquired.");
                        m_hasNoOdometryMsgShown = true;
                    }
                    return;
                }

                if (m_hasNoOdometryMsgShown)
                {
                    m_context.Logger.Log("Ready to process Reads and Tire images since Odometry is acquired.");
                    m_hasNoOdometryMsgShown = false;
                }

                // Process reads in our buffer at this odometry
                var odometryTimestamp = m_context.OdometryRegistry.CurrentOdometry.TimeStamp;

                // Only reads older than the current odometry sample's timestamp are taken, so
                // their timestamps lie within recorded odometry; newer reads wait for a later
                // pass.
                var readsOlderThan = m_bufferedReads.ExtractReadsOlderThan(odometryTimestamp).ToList();
                // Ranges are defined before images are selected, so ranges from this pass's reads
                // already count toward FarthestOdometry below.
                DefineOdometryRanges(readsOlderThan);

                // Process tire images in our buffer at this odometry
                m_bufferedTireImages.CalculateOdometry(odometryTimestamp, m_context.OdometryRegistry);

                double farthestOdometry;

                lock (m_context.OdometryRanges.SyncRoot)
                {
                    // Read under the ranges lock because CalculateOdometryRange and
                    // HandleUnitStateChange change ranges from other threads.
                    farthestOdometry = m_context.OdometryRanges.FarthestOdometry;
                }

                // Process the buffered tire images up to the current odometry.
                var processedTireImages = m_bufferedTireImages.GetTireImages(farthestOdometry).ToList();

                var processedImagesCount = processedTireImages.Count;

                m_tireImagesSinceLastRead += processedImagesCount;

                // With no read processed, BufferedReadsEmpty is raised on every such pass, and the
                // counter keeps growing.
                if (readsOlderThan.Count > 0)
                {
                    m_context.Logger.Log($"ProcessReadsAndTireImages: Processed {readsOlderThan.Count} pending READs up to Odometry {farthestOdometry}. Considering {processedImagesCount} tire images for saving. {m_tireImagesSinceLastRead} tagged tire images processed since last read.");
                    m_tireImagesSinceLastRead = 0;
                }
                else
                {
                    m_context.Logger.Log($"ProcessReadsAndTireImages: NO pending read to process (last READ Odometry is {farthestOdometry}). Processed {processedImagesCount} tagged tire images. {m_tireImagesSinceLastRead} tagged tire images processed since last read.");
                    BufferedReadsEmpty?.Invoke(this, new EventArgs());
                }

                // With no images to save, TireImagesProcessed still reports the current arc
                // length, so listeners see progress on every pass.
                if (processedTireImages.Any())
                {
                    ProcessPendingTireImages(processedTireImages);
                }
                else
                {
                    RaiseTireImageProcessed(m_context.OdometryRegistry.CurrentOdometry.ArcLengthDistance);
                }
            }
            finally
            {
                // Rescheduled in finally so processing continues after an early return or an
                // exception; when the timer is already disposed this throws, and the caller
                // absorbs it.
                m_processingTimer.Change(TimerInterval, TimeSpan.FromMilliseconds(-1));
            }
        }

        private void RaiseTireImageProcessed(double odometry)
        {
            var handler = TireImagesProcessed;

            handler?.Invoke(this, new TireImagesProcessedEventArgs(odometry));
        }
        #endregion
    }
}
