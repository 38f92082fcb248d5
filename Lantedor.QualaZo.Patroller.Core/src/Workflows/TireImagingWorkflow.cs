using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Communication;
using OdometryEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs;
using Lantedor.QualaZo.Patroller.Core.Timers;
using Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging;

namespace Lantedor.QualaZo.Patroller.Core.Workflows
{
	/// <summary>
	/// Tire Imaging workflow
	/// </summary>
	public sealed class TireImagingWorkflow : ILicensePlateListener, IListener, IOdometryListener, ITireImagingWorkflow, IDisposable
	{
		public event EventHandler OdometryUpdated;
		public event EventHandler<TireImagesProcessedEventArgs> TireImagesProcessed
		{
			add
			{
				// One subscription receives both saved-image notifications from persistence and
				// processed notifications from the validator.
				m_context.TireImagePersistence.TireImagesSaved += value;
				m_tireImageValidator.TireImagesProcessed += value;
			}
			remove
			{
				m_context.TireImagePersistence.TireImagesSaved -= value;
				m_tireImageValidator.TireImagesProcessed -= value;
			}
		}

		private readonly TireImagingContext m_context;
		private readonly TireImageValidator m_tireImageValidator;

		private bool m_disposed;
		private bool m_moduleDisabled;
		private volatile bool m_offloading;
		private bool m_overtimeZoneSelected;
		private string m_overtimeZoneName = string.Empty;
		// Whether TC8 needs to compute same position read odometry.
		// Without parallel wheel name, we cannot identify which read is from which wheel and need to compute odometry for all wheel images.
		public bool IsSamePositionParallel { get; set; }

		// Hold the last selected LPR camera name to know if we should update the TC8 current camera selection.
		public string LprCameraName { get; set; }

		// The selected zone name to set the TC8 car position accordingly.
		public string SelectedZoneName
		{
			get => m_overtimeZoneName;
			set
			{
				// Setting the same name again does nothing, so the car position is recomputed only
				// when the zone changes.
				if (m_overtimeZoneName == value) return;
				m_overtimeZoneName = value;
				var selectedZone = ZoneManager.This.Zones.Get(m_overtimeZoneName);
				// A long-term overtime zone carries its own car position; otherwise the first
				// ordered overtime is used. An unknown zone or one with no overtimes leaves the
				// previous car position in place.
				if (selectedZone != null && selectedZone.IsLongTermOvertime)
				{
					m_tireImageValidator.CurrentCarPosition = selectedZone.CarPosition;
				}
				else if (selectedZone?.OrderedOvertimes.Count > 0)
				{
					m_tireImageValidator.CurrentCarPosition = selectedZone.OrderedOvertimes[0].CarPosition;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public TireImagingWorkflow(IDatabaseAdapter databaseAdapter)
		{
			m_context = new TireImagingContext(databaseAdapter);
			// Subscribed before the validator is built so a full database stops grabbing from the
			// start.
			m_context.DatabaseFull += OnTireImagePersistenceDatabaseFull;
			m_tireImageValidator = new TireImageValidator(m_context);
		}

		#region IDisposable

		/// <summary>
		/// Disposes the object.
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

			if (!disposing)
				return;

			m_tireImageValidator.Dispose();
			// Unsubscribed before disposing the context so no database-full callback reaches a
			// disposed workflow.
			m_context.DatabaseFull -= OnTireImagePersistenceDatabaseFull;
			m_context.Dispose();
		}

		private void OnTireImagePersistenceDatabaseFull(object sender, EventArgs e)
		{
			// Once disabled, the module stays disabled for the life of this object; reads, tire
			// images and odometry are all ignored from then on.
			if (m_moduleDisabled)
				return;

			m_context.Logger.Log("Database is full, disabling time image grabbing.");
			m_moduleDisabled = true;
			m_context.Grabber.StopGrabbing();
		}


		#endregion

		/// <summary>
		/// Calculates odometry for given timestamp.
		/// Calling this method will also resynchronize odometry as much as possible.
		/// </summary>
		public double CalculateOdometry(DateTime timestamp)
		{
			return m_context.OdometryRegistry.CalculateOdometry(timestamp);
		}

		/// <summary>
		/// Computes the start and end odometry of a zone given its name and the current odometry.
		/// </summary>
		public Tuple<double, double> ComputeOdometry(string zoneName, double currentOdometry)
		{
			Guard.ArgumentNotNullOrEmptyString(zoneName, nameof(zoneName));
			var tireCamToPlateDistance = GetTireCamToPlateDistance(zoneName);
			var maximumVehicleLength = GetMaximumVehicleLength(zoneName);
			var distanceTravelledBeforeSaving = GetDistanceTravelledBeforeSaving(zoneName);
			// Example: current odometry 100 m, tire-camera-to-plate distance 3, distance travelled
			// before saving 1 and maximum vehicle length 6 give a range of 102 to 108. An unknown
			// zone makes all three terms 0, so both ends equal the current odometry.
			var startOdometry = currentOdometry + tireCamToPlateDistance - distanceTravelledBeforeSaving;
			var endOdometry = startOdometry + maximumVehicleLength;
			return new Tuple<double, double>(startOdometry, endOdometry);
		}

		/// <summary>
		/// Stops offloading.
		/// </summary>
		public void FinishOffloading()
		{
			m_offloading = false;
		}

		/// <summary>
		/// Gets the camera ID (as known by the plate reader and hashed in the database) given its name.
		/// </summary>
		public Guid GetCameraId(string cameraName)
		{
			Guard.ArgumentNotNullOrEmptyString(cameraName, nameof(cameraName));
			return m_context.CameraSelector.GetCameraId(cameraName);
		}

		public void HandleLicensePlateChanged(ILicensePlateProvider source, LicensePlateEventArgs e)
		{
			if (m_moduleDisabled)
				return;

			if (e?.LicensePlate == null)
				return;

			var manualLicensePlate = e.LicensePlate as global::QualaZo.Common.Objects.PlateReader.Service.Interface.PlateReaderServiceManualLicensePlate;

			// TimeSpan.MinValue marks a read with no GNSS correction; otherwise the delta shifts
			// the camera time onto the GNSS clock.
			var readTimestamp = e.AssociatedGnssTimeDelta != TimeSpan.MinValue
				? e.LicensePlate.Timestamp + e.AssociatedGnssTimeDelta
				: e.LicensePlate.Timestamp;

			m_context.Logger.Log($"Processing read {e.LicensePlate.LprRead} with original timestamp of '{e.LicensePlate.Timestamp:yyyy-MM-dd HH:mm:ss.ffff}'." +
								 $" GNSS delta is '{e.AssociatedGnssTimeDelta}' and adjusted timestamp is '{readTimestamp:yyyy-MM-dd HH:mm:ss.ffff}'.");

			// If we don't have any overtime zone selected, we don't have car position defined and do not need to handle license plate.
            if (string.IsNullOrEmpty(SelectedZoneName))
			{
				if (manualLicensePlate != null)
				{
					m_context.Logger.Log($"No overtime zone selected. No processing for MANUAL CAPTURE '{manualLicensePlate.PlateNumber}' from '{e.LicensePlate.SourceUrl}'.");
				}
				else
				{
					m_context.Logger.Log($"No overtime zone selected. No processing for READ '{e.LicensePlate.LprRead}' from '{e.LicensePlate.SourceUrl}'.");
				}
				return;
			}

			if (ShouldRejectRead())
			{
				return;
			}

			// We need to calculate the odometry of this vehicle sometime later but grab the image now so neighbour tire images won't be marked as invalid.
			var manualReadCopy = manualLicensePlate;
			// Automatic reads are wrapped as manual captures with NaN odometry so both kinds
			// follow the same postponed odometry path; the adjusted time goes first and the
			// camera's own time second.
			if (manualReadCopy == null)
			{
				manualReadCopy = new global::QualaZo.Common.Objects.PlateReader.Service.Interface.PlateReaderServiceManualLicensePlate(
					readTimestamp, //Original timestamp represent the TC8 received read timestamp.
					e.LicensePlate.Timestamp, // ExactPlateOrCaptureTimestamp is the exact time the plate or manual capture was done by the camera.
					e.LicensePlate.LprRead,
					e.LicensePlate.LprCameraName,
					e.LicensePlate.ContextCameraName,
					double.NaN);
				manualReadCopy.SourceUrl = e.LicensePlate.SourceUrl;
			}

			m_tireImageValidator.PostponeReadOdometryComputation(manualReadCopy);

			// Runs after the read is queued, so the camera switch applies to later tire images,
			// not to this read.
			UpdateCurrentSelectedCamera(manualReadCopy);
		}

		/// <summary>
		/// Updates the TC8 selected camera name based on the plate information.
		/// </summary>
		private void UpdateCurrentSelectedCamera(global::QualaZo.Common.Objects.PlateReader.Service.Interface.PlateReaderServiceManualLicensePlate newPlate)
		{
			if (string.IsNullOrEmpty(newPlate.LprCameraName))
				return;

			// Only update the camera ID if the camera name is different between reads. (case change or sourceUrl change)
			if (newPlate.LprCameraName != LprCameraName || newPlate.SourceUrl != m_context.CameraSelector.CameraSourceUrl)
			{
				LprCameraName = newPlate.LprCameraName;
				m_context.CameraSelector.UpdateCameraId(newPlate.SourceUrl);
			}

			// Retries selection when an earlier update did not yield a selected camera, even if
			// name and URL are unchanged.
			if (m_context.CameraSelector.IsCameraSelected == false)
			{
				m_context.CameraSelector.UpdateCameraId(newPlate.SourceUrl);
			}
		}

		public void HandleNewTireImage(object sender, global::QualaZo.Common.Objects.PlateReader.Service.Interface.TireImageEventArgs e)
		{
			if (m_moduleDisabled)
				return;

			// Drop tire images that will definitely not be used if the vehicle is moving backwards. (Since we don't know if it will go forward and a line can still match with distance requirement)
			if (m_context.OdometryRegistry.CurrentOdometry != null && m_context.OdometryRegistry.CurrentOdometry.Speed < 0)
			{
				m_context.Logger.Log($"DROPPED New tire image has been dropped because vehicle is moving backwards at {Math.Abs(m_context.OdometryRegistry.CurrentOdometry.Speed)} km/h.");
				return;
			}

			// The delta between the real-time and the grab is the sum of both latency.
			var cameraImageDelta = DateTime.Now - e.TireImage.B;
			m_context.Logger.Log(string.Format("Received (and queuing) {9} tire image from PlateReader '{0} - {8}' @ {2} : {5}x{6} {3} Jpeg ({1} bytes) compressed={4} stride={7}",
				e.SourceUrl,
				e.TireImage.AMember.Length,
				e.TireImage.B.ToString("HH:mm:ss.ffff"),
				e.TireImage.C ? ImagePixelFormatType.GrayScale8bpp : ImagePixelFormatType.RGB24bpp,
				e.TireImage.D,
				e.TireImage.E,
				e.TireImage.F,
				e.TireImage.G,
				string.IsNullOrEmpty(e.TireImage.H) ? "<unknown>" : e.TireImage.H,
				(cameraImageDelta < TimeSpan.FromSeconds(-1.0)) ? "***FUTURE*** " : (cameraImageDelta > TimeSpan.FromSeconds(5) ? "***LATE***" : "real-time")));

			// The measured delay is handed to the grabber before the image is queued.
			m_context.Grabber.HandleDelay(cameraImageDelta);

			var image = GetCameraImageFromTireRawImage(e.TireImage, e.SourceUrl);
			m_tireImageValidator.PostponeTireImageOdometryComputation(image);
		}

		/// <summary>
		/// Creates a camera image from the tire raw image.
		/// </summary>
		private static CameraImage GetCameraImageFromTireRawImage(Common.Services.GeneratedProxy.PlateReaderWCF.A pSource, string sourceUrl)
		{
			if (pSource == null)
				return null;

			var image = new CameraImage(
				pSource.B,
				sourceUrl,
				pSource.H, /* gnss coordinate string */
				pSource.C ? ImagePixelFormatType.GrayScale8bpp : ImagePixelFormatType.RGB24bpp, /* pixel format */
				pSource.E,  /* width */
				pSource.F,  /* height */
				pSource.G,  /* stride */
				pSource.AMember, /* image data */
				ImageFileFormatType.Jpeg, /* we only support compressed images */
				pSource.D);

			return image;
		}

		public void HandleOdometryChanged(IOdometryProvider sender, OdometryEventArgs e)
		{
			if (m_moduleDisabled)
				return;

			if (e?.Odometry == null)
				return;

			var absSpeed = Math.Abs(e.Odometry.Speed);
			string speedMessage = e.Odometry.Speed < 0 ? $"moving BACKWARD at {absSpeed} km/h"
				: (e.Odometry.Speed > 0.0 ? $"moving forward at {absSpeed} km/h"
				: "STOPPED");

			// Odometry is already in ODU:
			m_context.Logger.Log($"ODOMETRY [{e.Odometry.TimeStamp.ToString("HH:mm:ss.ffff")}] Vehicle is {speedMessage}. Location = {e.Odometry.Location.GetDistance(new Lantedor.Geometry.Point2D(0d, 0d)):0.000} m. Distance = {e.Odometry.ArcLengthDistance:0.000} m.");

			// A null result means the registry did not accept this sample, so no state change is
			// evaluated and no update event is raised.
			var updatedOdometry = m_context.OdometryRegistry.UpdateCurrentOdometry(e.Odometry);
			if (updatedOdometry == null)
				return;

			// If the bus has just stopped or started moving, then all tire images taken as well as all reads read while bus was active should have moved.
			// (if bus stopped) or should be moving now (if bus started moving).
			// If the distance travelled since last positioning is greater than max vehicle length, we better remove any tire images taken up to now.
			// This will prevent false matches, where the new vehicle crosses the target too soon after starting moving.
			m_tireImageValidator.HandleUnitStateChange(updatedOdometry);
			RaiseOdometryUpdated();
		}

		/// <summary>
		/// Indicates whether the tire image is needed.
		/// </summary>
		public bool IsTireImageNeeded(DateTime imageTimeStamp, string sourceUrl)
		{
			// Every tire image is requested regardless of timestamp or source.
			return true;
		}

		public void SetIsOvertimeSelected(bool overtimeZoneSelected)
		{
			m_overtimeZoneSelected = overtimeZoneSelected;
			m_context.Logger.Log(overtimeZoneSelected ? "Zone is selected." : "No zone selected. Tire image grabbing will be disabled.");
			EvaluateGrabbingAfterChange();
		}

		/// <summary>
		/// Sets or update the tire camera in use.
		/// </summary>
		public void SetTireCamera(PlateReaderServiceExtended plateReaderService, string tireCameraName)
		{
			// With no plate reader or tire camera, grabbing is stopped here; the selector is still
			// updated and re-evaluation then finds grabbing cannot start.
			if (plateReaderService == null || string.IsNullOrEmpty(tireCameraName))
			{
				if (m_context.Grabber.IsGrabbing == true)
				{
					m_context.Logger.Log($"\t-- Stopping grabbing for tire camera '{m_context.CameraSelector.TireCameraName}'.");
					m_context.Grabber.StopGrabbing();
				}
			}

			m_context.CameraSelector.SetTireCamera(plateReaderService, tireCameraName);
			EvaluateGrabbingAfterChange();
		}

		/// <summary>
		/// Sets or updates the unit ID in use.
		/// </summary>
		public void SetUnitId(Guid unitId)
		{
			m_context.CameraSelector.UnitId = unitId;
		}

		public void StartSavingBeforeOffload()
		{
			m_context.Logger.Log("STOPPING Grabbing because of an offload.");
			m_context.Grabber.StopGrabbing();
			m_offloading = true;
			// Blocks until every pending tire image is persisted, so the offload sees a complete
			// set. Offloading stays flagged until FinishOffloading, and reads are rejected
			// meanwhile.
			m_context.TireImagePersistence.WaitForAllTireImagesToBeSaved();
			m_context.Logger.Log("Grabbing STOPPED (and all tire images saved) because of an offload.");
		}

		private bool CanStartGrabbing()
		{
			// Grabbing needs a plate reader, a tire camera name and a selected zone, all three.
			if (m_context.CameraSelector.IsPlateReaderSelected == false)
			{
				m_context.Logger.Log("\t-- CanStartGrabbing: returned 'false' because there is no plate reader selected.");
				return false;
			}

			if (string.IsNullOrEmpty(m_context.CameraSelector.TireCameraName))
			{
				m_context.Logger.Log("\t-- CanStartGrabbing: returned 'false' because there is no tire camera defined.");
				return false;
			}

			if (m_overtimeZoneSelected == false)
			{
				m_context.Logger.Log("\t-- CanStartGrabbing: returned 'false' because there is no zone selected.");
				return false;
			}

			return true;
		}

		private void EvaluateGrabbingAfterChange()
		{
			if (CanStartGrabbing() == true)
			{
				// A running grab is stopped and restarted so a camera change takes effect with a
				// new start time.
				if (m_context.Grabber.IsGrabbing == true)
				{
					m_context.Logger.Log("\t-- EvaluateGrabbing: Grabbing already started (maybe for another camera?). Stopping it first.");
					m_context.Grabber.StopGrabbing();
				}
				else
				{
					m_context.Logger.Log($"\t-- EvaluateGrabbing: Requesting to start grabbing for camera '{m_context.CameraSelector.PlateReader?.GetMachineName()} - {m_context.CameraSelector.TireCameraName}'.");
				}
				m_context.Grabber.StartGrabbing(DateTime.Now);
			}
			else if (m_context.Grabber.IsGrabbing == true)
			{
				// If we have processed all reads up to now, we can stop grabbing.
				// Otherwise, stop later.
				if (m_tireImageValidator.BufferedReadsCount > 0)
				{
					// Stopping is deferred until buffered reads are drained, since those reads
					// still need neighbouring tire images. Each deferral adds another
					// subscription; the handler removes one per call.
					m_tireImageValidator.BufferedReadsEmpty += OnBufferedReadsEmpty;
				}
				else
				{
					if (m_context.CameraSelector.PlateReader != null)
					{
						m_context.Logger.Log($"\t-- EvaluateGrabbing: Requesting to stop grabbing with camera '{m_context.CameraSelector.PlateReader?.GetMachineName()} - {m_context.CameraSelector.TireCameraName}'.");
					}
					else
					{
						m_context.Logger.Log("\t-- EvaluateGrabbing: Requesting to stop grabbing.");
					}
					m_context.Grabber.StopGrabbing();
				}
			}
			else
			{
				m_context.Logger.Log("\t-- No grabbing should occur.");
			}
		}

		private void OnBufferedReadsEmpty(object sender, EventArgs e)
		{
			if (CanStartGrabbing() == true)
			{
				m_tireImageValidator.BufferedReadsEmpty -= OnBufferedReadsEmpty;
				return;
			}
			if (m_context.CameraSelector.PlateReader != null)
			{
				m_context.Logger.Log($"\t-- EvaluateGrabbing: Buffered read are now empty. Requesting to stop grabbing with camera '{m_context.CameraSelector.PlateReader?.GetMachineName()} - {m_context.CameraSelector.TireCameraName}'.");
			}
			else
			{
				m_context.Logger.Log("\t-- EvaluateGrabbing: Buffered read are now empty. Requesting to stop grabbing.");
			}
			m_context.Grabber.StopGrabbing();
			// Unsubscribes itself so the stop happens once per deferral.
			m_tireImageValidator.BufferedReadsEmpty -= OnBufferedReadsEmpty;
		}

		/// <summary>
		/// Gets the pixel distance between the tire camera and the closest lane
		/// </summary>
		/// <returns>The distance in pixel according to the tire cam calibration setting</returns>
		private double GetDistanceTravelledBeforeSaving(string zoneName)
		{
			// The three distance helpers below share one zone rule: long-term overtime zones use
			// their own car position, others the first ordered overtime, and an unknown or empty
			// zone yields 0.
			var zone = ZoneManager.This.Zones.Get(zoneName);
			if (zone != null)
			{
				if (zone.IsLongTermOvertime)
				{
					return m_tireImageValidator.GetDistanceTravelledBeforeSaving(zone.CarPosition);
				}
				else if (zone.OrderedOvertimes.Count > 0)
				{
					//Only consider the top overtime of overlapping ones
					return m_tireImageValidator.GetDistanceTravelledBeforeSaving(zone.OrderedOvertimes[0].CarPosition);
				}
			}
			return 0;
		}

		/// <summary>
		/// Gets the pixel maximum vehicle length according to the tire cam calibration settings
		/// </summary>
		/// <returns>The distance in pixel according to the tire cam calibration setting</returns>
		private double GetMaximumVehicleLength(string zoneName)
		{
			var zone = ZoneManager.This.Zones.Get(zoneName);
			if (zone != null)
			{
				if (zone.IsLongTermOvertime)
				{
					return m_tireImageValidator.GetMaximumVehicleLength(zone.CarPosition);
				}
				else if (zone.OrderedOvertimes.Count > 0)
				{
					//Only consider the top overtime of overlapping ones
					return m_tireImageValidator.GetMaximumVehicleLength(zone.OrderedOvertimes[0].CarPosition);
				}
			}
			return 0;
		}

		/// <summary>
		/// Gets the pixel distance between the tire camera and the number plate's position
		/// </summary>
		/// <returns>The distance in pixel according to the tire cam calibration setting</returns>
		private double GetTireCamToPlateDistance(string zoneName)
		{
			var zone = ZoneManager.This.Zones.Get(zoneName);
			if (zone != null)
			{
				if (zone.IsLongTermOvertime)
				{
					return m_tireImageValidator.GetTireCamToPlateDistance(zone.CarPosition);
				}
				else if (zone.OrderedOvertimes.Count > 0)
				{
					//Only consider the top overtime of overlapping ones
					return m_tireImageValidator.GetTireCamToPlateDistance(zone.OrderedOvertimes[0].CarPosition);
				}
			}
			return 0;
		}

		private void RaiseOdometryUpdated()
		{
			OdometryUpdated?.Invoke(this, new EventArgs());
		}

		private bool ShouldRejectRead()
		{
			string reason = string.Empty;
			// Checks run in order and only the first matching reason is logged.
			if (!m_context.Grabber.IsGrabbing)
				reason = "Image grabber is not enabled.";
			else if (m_offloading)
				reason = "Currently offloading.";
			else if (m_context.OdometryRegistry.IsUnitMovingBackward)
				reason = "Unit is moving backwards.";

			if (!string.IsNullOrEmpty(reason))
			{
				m_context.Logger.Log($"== READ REJECTED reason: {reason}");
				return true;
			}
			return false;
		}
	}
}
