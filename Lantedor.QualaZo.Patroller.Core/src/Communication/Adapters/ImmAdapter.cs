/*
 * ImmAdapter connects to the plate reader services, turns their best plate reads into Vehicle
 * records and publishes them. It also manages camera enabling, read suspension, tire camera
 * selection and the camera diagnostics. A plate event from the accumulator is handled under
 * m_enqueueLock: it is converted into a Vehicle, put in m_vehicleQueue, and m_bestPlateEvent is
 * signalled. The background plate thread then passes it to the read fuser. The fused read becomes
 * the current Vehicle either directly or after the additional context images workflow, and the
 * Vehicle setter validates it and raises VehicleChanged. Initialize must run after construction to
 * wire these events, start the reader connections, the plate thread and the five-second
 * online-camera timer; Dispose tears them down in reverse.
 */
using System;
using System.Text;
using System.Threading;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Constants;
using Lantedor.Mapping.Interface;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Net;
using Constants = Lantedor.QualaZo.Common.Constants.Constants;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;
using Size = System.Drawing.Size;
using global::QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.Geometry;
using Lantedor.Geolocation;
using Lantedor.Sharp.Hal.Gpio;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.LifeCycle;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Interfaces;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Net.Time;
using Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow;
using Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Matcher.Entities;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.LicensePlateManagement.Common.Enumerations;
// ReSharper disable all InconsistentlySynchronizedField

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
	/// <summary>
	/// ImmAdapter class for the PatrollerService application.
	/// This object also provides help for other controls and object to access PlateReader information.
	/// </summary>
	internal class ImmAdapter : IImmAdapter, IDiagnosticProvider
	{
		#region Constants

		/// <summary>
		/// Fallback plate distance in metres. It is the length of the default offset in
		/// GetDefaultVehicleOffset, and both components of the manual-capture fallback vector when
		/// no position could be computed.
		/// </summary>
		private const int DefaultPlateDistance = 5;
		private const string SourceName = "ImmAdapter";
		private const string InitializationSourceName = "Initialization";

		#endregion

		#region Fields

		/// <summary>
		/// Ordered (plate reader, tire camera) pairs that have been enabled. The last entry is the
		/// one currently given to TireImagingWorkflow. SetTireCamera moves a pair to the end, and
		/// RemoveTireCamera hands the workflow back to the previous pair. Guarded by a lock on the
		/// list itself.
		/// </summary>
		readonly List<KeyValuePair<string, string>> m_activeTireCamera = new List<KeyValuePair<string, string>>();
		/// <summary>
		/// Filled only by SetCameraActive. The list survives reconnections, so
		/// AdaptCamerasToConnectionChanged can restore a user's deactivation when a reader comes
		/// back.
		/// </summary>
		readonly List<string> m_inactiveCameras = new List<string>();  //contains plate reader name and lpr camera name separated by a -

		/// <summary>
		/// Maps a (plate reader, LPR camera) key to its tire camera name. RegisterTireCam writes it
		/// on each connection and GetTireCameraForLprCamera reads it. Both lock on the dictionary.
		/// </summary>
		readonly Dictionary<KeyValuePair<string, string>, string> m_tireCameraAssociations = new Dictionary<KeyValuePair<string, string>, string>();
		/// <summary>
		/// Holds the LPR cameras that were enabled when reads were suspended, so resuming can turn
		/// them back on. The reference is replaced on each suspend. While suspended,
		/// EnableOrDisableCamera edits it so the user's changes are applied at resume.
		/// </summary>
		List<SelectedCamera> m_enabledCamerasBeforeSuspend = new List<SelectedCamera>();
		/// <summary>
		/// Per-LPR-camera flags telling whether a tire camera is configured. GetCameraDiagnostics
		/// and GetDisconnectedCamerasCount report the false ones.
		/// </summary>
		readonly TireCamerasStates m_tireCameraConfigurationStates = new TireCamerasStates();

		/// <summary>
		/// Only SetIsReadsSuspendedAsync changes this. While it is true, HandleLicensePlateChanged
		/// drops every plate, and EnableOrDisableCamera records the requested state instead of
		/// contacting the reader.
		/// </summary>
		public bool IsReadsSuspended { get; private set; }

		/// <summary>
		/// A camera counts as active only when the user has not deactivated it and its orientation
		/// in PlateReaderInfos is not None. For example, camera "L1" on reader "A" with orientation
		/// None returns false even though "A-L1" was never put in the inactive list.
		/// </summary>
		public bool IsCameraActive(string plateReaderName, string lprCameraName)
		{
			string id = plateReaderName + "-" + lprCameraName;
			return !m_inactiveCameras.Contains(id) && GetOrientation(plateReaderName, lprCameraName) != CameraOrientationType.None;
		}

		public void SetCameraActive(string plateReaderName, string cameraName, bool enabled)
		{
			// The inactive list is updated before the camera is switched, so a later reconnection
			// applies the same choice. The work is done under m_lock, so it cannot interleave with
			// suspend or resume of all cameras.
			SynchronizationContextHelper.ExecuteOffSynch(() =>
			{
				lock (m_lock)
				{
					string id = plateReaderName + "-" + cameraName;
					// Adding only when absent and removing only when present keeps each id in the
					// list at most once.
					if (!enabled && !m_inactiveCameras.Contains(id))
					{
						m_inactiveCameras.Add(id);
					}
					else if (enabled && m_inactiveCameras.Contains(id))
					{
						m_inactiveCameras.Remove(id);
					}

					EnableOrDisableCamera(plateReaderName, cameraName, enabled, IsReadsSuspended);
				}
			});
		}

		/// <summary>
		/// Unlike SetCameraActive, this leaves m_inactiveCameras untouched, so the change is not
		/// restored after a reconnection. Failures are reported as warnings instead of reaching the
		/// caller.
		/// </summary>
		public void SetCameraEnabled(string plateReaderName, string cameraName, bool enabled)
		{
			//Execute in a separate thread allows to reduce the number of call to sleep in synchronisation mechanism
			SynchronizationContextHelper.ExecuteOffSynch(() =>
			{
				try
				{
					lock (m_lock)
					{
						EnableOrDisableCamera(plateReaderName, cameraName, enabled, IsReadsSuspended);
					}
				}
				catch (Exception ex)
				{
					MessageManager.This.PostWarning("ImmAdapter SetCameraEnabled", ex.Message);
				}
			});
		}

		/// <summary>
		/// The early return matters. A second suspend would snapshot cameras that are already
		/// disabled, producing an empty list, and the later resume would then re-enable nothing.
		/// </summary>
		public async Task SetIsReadsSuspendedAsync(bool isReadsSuspended)
		{
			if (IsReadsSuspended == isReadsSuspended)
			{
				//Nothing to do
				return;
			}

			// The flag and SuspendReadsChanged are set before the cameras are switched, so plates
			// arriving during a suspend are already dropped by HandleLicensePlateChanged.
			IsReadsSuspended = isReadsSuspended;
			SuspendReadsChanged?.Invoke(this, new EventArgs());

			//Execute in a separate thread to reduce the number of call to sleep in synchronisation mechanism.
			//Do not call "SynchronizationContextHelper.ExecuteOffSynch" for this special case, because it would
			//wait for the operation to complete, because suspend reads must be interactive even if everything else
			//is busy.
			await Task.Factory.StartNew(() => SuspendOrResumeAllLprCameras(isReadsSuspended));
		}

		/// <summary>
		/// HandleConnectionChanged calls this after refreshing the camera name lists. A
		/// disconnection does nothing here. On connection, it first registers LPR-to-tire
		/// associations, then re-applies the Patroller's enabled state to every LPR camera of that
		/// reader.
		/// </summary>
		private void AdaptCamerasToConnectionChanged(PlateReaderInfo plateReaderInfo, ConnectionChangedEventArgs e)
		{
			if (!e.Connected)
			{
				return;
			}

			PlateReaderServiceExtended plateReader = GetPlateReader(e.PlateReaderName);

			// Register associations between LPR and TIR cameras
			if (plateReaderInfo.LprCameraNames.Count >= 1)
			{
				foreach (string lprCameraName in plateReaderInfo.LprCameraNames)
				{
					// An LPR camera without an associated tire camera still gets its enable state
					// applied below; only the association step is skipped and a warning is logged.
					string tireCamera = plateReader.GetAssociatedCameraName(lprCameraName, LprAssociatedType.Tire);
					if (!string.IsNullOrEmpty(tireCamera))
					{
						//Set tire camera default state to false.
						m_tireCameraConfigurationStates.AddTireCamera(e.PlateReaderName, lprCameraName);

						// Register the LPR camera to TIR camera association
						RegisterTireCam(plateReaderInfo.Name, lprCameraName, tireCamera);
					}
					else
					{
						MessageManager.This.PostWarning("ImmAdaptor", string.Format("No tire camera could be determined for the lpr camera '{0} - {1}' (tire camera count={2}, lpr camera count={3}).",
							plateReaderInfo.Name, lprCameraName, plateReaderInfo.TireCameraNames.Count, plateReaderInfo.LprCameraNames.Count));
					}
				}
			}

			// Adapt cameras
			MessageManager.This.PostInfo(SourceName, string.Format("Adjusting newly connected PlateReader '{0}' cameras with the Patroller state.", plateReaderInfo.Name));

			// A camera with orientation None, or missing from the orientation map, is always
			// disabled. Any other camera gets the IsCameraActive result. The current
			// IsReadsSuspended value is passed through, so a suspended Patroller only records the
			// state.
			foreach (string cameraName in plateReaderInfo.LprCameraNames)
			{
				// Forces everything to disabled when the camera has no known orientation (None).
				bool cameraOrientationKnown = false;
				// This ugly loop is necessary since dictionaries are not sorted...
				foreach (KeyValuePair<string, CameraOrientationType> entry in plateReaderInfo.CameraOrientationAssociations)
				{
					// The first entry whose key matches decides, and the search stops there.
					if (entry.Key == cameraName)
					{
						cameraOrientationKnown = (entry.Value != CameraOrientationType.None);
						break;
					}
				}

				if (!cameraOrientationKnown)
				{
					EnableOrDisableCamera(plateReaderInfo.Name, cameraName, false, IsReadsSuspended);
				}
				else
				{
					bool isCameraActive = IsCameraActive(plateReaderInfo.Name, cameraName);
					EnableOrDisableCamera(plateReaderInfo.Name, cameraName, isCameraActive, IsReadsSuspended);
				}
			}
		}

		/// <summary>
		/// Debug helper that logs the suspended-camera snapshot. It is included only in builds
		/// defining DEBUG. The snapshot is read under its own lock.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void DumpSuspendedCameras(string context)
		{
			StringBuilder builder = new StringBuilder(Environment.NewLine);
			lock (m_enabledCamerasBeforeSuspend)
			{
				foreach (SelectedCamera camera in m_enabledCamerasBeforeSuspend)
				{
					builder.AppendFormat("{0} - {1} ({2})",
						camera.PlateReaderName, camera.CameraName, camera.CameraOrientation);
					builder.AppendLine();
				}
			}

			// The builder already starts with a newline, so a length above two characters means at
			// least one camera line was appended. Otherwise "<empty>" is shown.
			string suspendedCamerasAsString = builder.Length > 2 ? builder.ToString() : (Environment.NewLine + "<empty>");

			MessageManager.This.PostDebugInfo(SourceName,
				string.Format("The list of suspended cameras {0} is now: {1}", context, suspendedCamerasAsString));
		}

		/// <summary>
		/// Debug helper listing the active tire camera pairs in list order. The last listed pair is
		/// the one the workflow is using.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void DumpTireCameras(string prefix)
		{
			string description;
			if (m_activeTireCamera.Count == 0)
			{
				description = "<No tire camera defined>";
			}
			else
			{
				var builder = new StringBuilder();
				foreach (KeyValuePair<string, string> tireCamera in m_activeTireCamera
					.Select(entry => new KeyValuePair<string, string>(entry.Key, entry.Value)))
				{
					if (builder.Length > 0)
						builder.Append(", ");
					builder.Append("[" + tireCamera.Key + " - " + tireCamera.Value + "]");
				}
				description = builder.ToString();
			}

			MessageManager.This.PostDebugInfo(SourceName, prefix + description);
		}

		/// <summary>
		/// All camera switching goes through here. It returns early for an unknown reader or an
		/// empty camera name. While suspended, it records the requested state in the snapshot. It
		/// then updates OfflineCameras. If reads are suspended and the reader still reports the
		/// camera enabled, it turns the request into an immediate disable. Otherwise, when not
		/// suspended, it calls the reader and then updates the tire camera for LPR cameras.
		/// </summary>
		private void EnableOrDisableCamera(string plateReaderName, string cameraName, bool enabled, bool isReadsSuspended)
		{
			var plateReader = GetPlateReader(plateReaderName);
			if (plateReader == null || string.IsNullOrEmpty(cameraName))
			{
				return;
			}

			MessageManager.This.PostDebugInfo(SourceName,
				string.Format("{0} camera '{1} - {2}' (ReadsSuspended={3})",
				enabled ? "Enabling" : "Disabling",
				plateReaderName, cameraName, isReadsSuspended));

			// Unknown readers give Context, which keeps them out of the tire camera handling at
			// the end.
			PlateReaderCameraType purpose = GetPurpose(plateReaderName, cameraName);
			if (isReadsSuspended)
			{
				lock (m_enabledCamerasBeforeSuspend)
				{
					if (enabled)
					{
						// The existence check keeps at most one snapshot entry per reader/camera
						// pair, however often the camera is enabled while suspended.
						if (!m_enabledCamerasBeforeSuspend.Exists(p => p.CameraName == cameraName && p.PlateReaderName == plateReaderName))
						{
							// The orientation comes from the connection settings, and only for LPR
							// cameras. Other purposes are stored with None.
							m_enabledCamerasBeforeSuspend.Add(new SelectedCamera
							{
								PlateReaderName = plateReaderName,
								CameraName = cameraName,
								CameraOrientation = purpose == PlateReaderCameraType.Lpr ? GetConfiguredOrientation(plateReaderName, cameraName) : CameraOrientationType.None,
								Purpose = purpose
							});
						}
					}
					else
					{
						IEnumerable<SelectedCamera> powerCamerasToRemove = m_enabledCamerasBeforeSuspend.Where(p => p.CameraName == cameraName && p.PlateReaderName == plateReaderName);
						// ToList materialises the matches first. Removing items from the list
						// while enumerating the lazy Where over that same list would throw
						// InvalidOperationException.
						foreach (SelectedCamera selectedCamera in powerCamerasToRemove.ToList())
						{
							m_enabledCamerasBeforeSuspend.Remove(selectedCamera);
						}
					}
				}
			}

			// OfflineCameras uses the same "reader-camera" id format as m_inactiveCameras. It is
			// updated even while suspended, so it reflects the requested state rather than what
			// the reader has been told.
			string id = plateReaderName + "-" + cameraName;
			if (enabled && OfflineCameras.Contains(id))
			{
				OfflineCameras.Remove(id);
			}
			else if (!enabled && !OfflineCameras.Contains(id))
			{
				OfflineCameras.Add(id);
			}

			// If we want to un-suspend this camera but it was already disabled,
			// we want to do the same as if it were the ones to be disabled
			// (either for power reasons or user reasons)
			if (isReadsSuspended && plateReader.GetCameraEnabled(cameraName))
			{
				// Example: reads are suspended and the reader still reports camera L1 enabled.
				// Both flags become false, so the branch below disables L1 on the reader right
				// away. Any snapshot entry made above stays, so resume can still re-enable it.
				MessageManager.This.PostInfo(SourceName, string.Format("Camera '{0} - {1}' is enabled, but should not. Will disable it.", plateReaderName, cameraName));
				enabled = false;
				isReadsSuspended = false;
			}

			//Contact SHARP only when read are no longer suspended.
			if (!isReadsSuspended)
			{
				// A failed reader call is only logged. The tire camera step below still runs with
				// the requested value, so local tire tracking follows the request even when the
				// reader was not reached.
				MessageManager.This.PostInfo(SourceName, string.Format("Contacting PlateReader to {0} {1} camera '{2} - {3}'.", enabled ? "ENABLE" : "DISABLE", purpose, plateReaderName, cameraName));
				try
				{
					MessageManager.This.PostDebug(SourceName, string.Format("PlateReader {0} camera '{1} - {2}' is {3}.", purpose, plateReaderName, cameraName, enabled ? "ENABLE" : "DISABLE"));
					plateReader.SetCameraEnabled(cameraName, enabled);
				}
				catch (Exception e)
				{
					MessageManager.This.PostWarning(SourceName, string.Format("Could not contact PlateReader '{0}' to {1} camera '{2}':\n{3}.",
						plateReaderName, enabled ? "ENABLE" : "DISABLE", cameraName, e));
				}

				// Tire cameras are never switched directly. They follow their LPR camera through
				// the association map.
				if (purpose == PlateReaderCameraType.Lpr)
				{
					SetTireImagingCamera(plateReader, plateReaderName, cameraName, enabled);
				}
				else
				{
					MessageManager.This.PostDebug(SourceName,
						string.Format("Not contacting PlateReader '{0}' to {1} tire camera because '{2}' is not a LPR camera.", plateReaderName, (enabled ? "ENABLE" : "DISABLE"), cameraName));
				}
			}
		}

		/// <summary>
		/// Builds the suspend snapshot by asking each reader, camera by camera, whether its LPR
		/// cameras are enabled. Readers whose CameraNames is still null have never connected and
		/// are skipped. GetCameraEnabled returns false on errors, so an unreachable camera is left
		/// out and will not be re-enabled on resume.
		/// </summary>
		private List<SelectedCamera> GetLprEnabledCameras()
		{
			var selectedCameras = new List<SelectedCamera>();
			foreach (PlateReaderInfo info in PlateReaderInfos)
			{
				if (info.CameraNames == null) continue;

				foreach (string cameraName in info.LprCameraNames)
				{
					if (!GetCameraEnabled(info.Name, cameraName)) continue;

					var newSelectedCamera = new SelectedCamera
					{
						CameraName = cameraName,
						PlateReaderName = info.Name,
						CameraOrientation = info.GetOrientationByCameraName(cameraName),
						Purpose = info.GetPurpose(cameraName)
					};
					selectedCameras.Add(newSelectedCamera);
				}
			}

			return selectedCameras;
		}

		/// <summary>
		/// Uses the orientation held in PlateReaderInfos, not the connection settings that
		/// GetConfiguredOrientation reads. The first info with a matching name decides, and an
		/// unknown reader gives None.
		/// </summary>
		private CameraOrientationType GetOrientation(string plateReaderName, string lprCameraName)
		{
			foreach (PlateReaderInfo info in PlateReaderInfos)
			{
				if (info.Name == plateReaderName)
				{
					return info.GetOrientationByCameraName(lprCameraName);
				}
			}

			return CameraOrientationType.None;
		}

		/// <summary>
		/// Returns the purpose from the first matching info. For an unknown reader it falls back to
		/// Context.
		/// </summary>
		private PlateReaderCameraType GetPurpose(string plateReaderName, string cameraName)
		{
			foreach (PlateReaderInfo info in PlateReaderInfos)
			{
				if (info.Name == plateReaderName)
				{
					return info.GetPurpose(cameraName);
				}
			}

			return PlateReaderCameraType.Context;
		}

		/// <summary>
		/// An empty string means no association. SetTireImagingCamera treats that as "no tire
		/// camera" rather than as a camera name.
		/// </summary>
		private string GetTireCameraForLprCamera(string plateReaderName, string lprCameraName)
		{
			var key = new KeyValuePair<string, string>(plateReaderName, lprCameraName);

			lock (m_tireCameraAssociations)
			{
				return m_tireCameraAssociations.ContainsKey(key) ? m_tireCameraAssociations[key] : string.Empty;
			}
		}

		/// <summary>
		/// An existing key is overwritten, so a reconnection that reports a different tire camera
		/// replaces the old association. The configuration state is then marked valid, overriding
		/// the false default that AdaptCamerasToConnectionChanged set just before.
		/// </summary>
		private void RegisterTireCam(string plateReaderName, string lprCameraName, string tireCameraName)
		{
			// Register an association between plateReader lprCameraName and plateReader tireCameraName

			MessageManager.This.PostInfo(SourceName,
				string.Format("TireImagingWorkflow: Registering tire camera '{0}' to LPR camera '{1}' (on '{2}').", tireCameraName, lprCameraName, plateReaderName));

			var lprKey = new KeyValuePair<string, string>(plateReaderName, lprCameraName);

			lock (m_tireCameraAssociations)
			{
				// Add or overwrite existing
				if (!m_tireCameraAssociations.ContainsKey(lprKey))
				{
					m_tireCameraAssociations.Add(lprKey, tireCameraName);
				}
				else
				{
					m_tireCameraAssociations[lprKey] = tireCameraName;
				}
			}

			m_tireCameraConfigurationStates.SetState(plateReaderName, lprCameraName, true);
		}

		/// <summary>
		/// Example: the list is [(A,T1),(B,T2)]. Removing (B,T2), the last entry, first hands the
		/// workflow back to (A,T1), and the list becomes [(A,T1)]. Removing (A,T1) instead only
		/// drops it, and the workflow keeps T2. Removing the only entry gives the workflow a null
		/// reader and an empty name.
		/// </summary>
		private void RemoveTireCamera(PlateReaderServiceExtended plateReader, string plateReaderName, string tireCameraName)
		{
			lock (m_activeTireCamera)
			{
				// Both the empty-list case and the not-found case only warn. The workflow is left
				// as it was.
				if (m_activeTireCamera.Count == 0)
				{
					MessageManager.This.PostWarning(SourceName,
						string.Format("TireImagingWorkflow: Can't disable tire camera '{0} - {1}': No active tire camera.", plateReaderName, tireCameraName));
					return;
				}

				// Lookup
				var cameraToRemove = new KeyValuePair<string, string>(plateReaderName, tireCameraName);
				int indexToRemove = m_activeTireCamera.IndexOf(cameraToRemove);
				if (indexToRemove < 0)
				{
					MessageManager.This.PostWarning(SourceName,
						string.Format("TireImagingWorkflow: Can't disable tire camera '{0} - {1}': Camera not found.", plateReaderName, tireCameraName));
					return;
				}

				// If we're removing an item at the end of the list, we'll need
				// to enable a tire cam again, otherwise we'll still be enabled.
				bool removeFromEnd = (indexToRemove == m_activeTireCamera.Count - 1);

				MessageManager.This.PostInfo(SourceName,
					string.Format("Removing tire camera '{0} - {1}' from cache ({2}the active one).", plateReaderName, tireCameraName, removeFromEnd ? "" : "NOT "));

				if (removeFromEnd)
				{
					if (m_activeTireCamera.Count > 1)
					{
						// Re-activate last tire cam before removing this one
						plateReaderName = m_activeTireCamera[indexToRemove - 1].Key;
						tireCameraName = m_activeTireCamera[indexToRemove - 1].Value;
						// The reader is looked up again because the previous pair may belong to
						// another plate reader than the one passed in.
						plateReader = GetPlateReader(plateReaderName);

						MessageManager.This.PostInfo(SourceName,
							string.Format("TireImagingWorkflow: ENABLING tire camera '{0} - {1}' (replacement).", plateReaderName, tireCameraName));

						TireImagingWorkflow.SetTireCamera(plateReader, tireCameraName);
					}
					else
					{
						MessageManager.This.PostInfo(SourceName, "TireImagingWorkflow: DISABLING any tire camera (no more active one).");

						TireImagingWorkflow.SetTireCamera(null, string.Empty);
					}
				}

				m_activeTireCamera.RemoveAt(indexToRemove);
			}
		}

		/// <summary>
		/// Enabling moves the pair to the end, so the most recently enabled tire camera is the one
		/// the workflow uses. Example: with [(A,T1),(B,T2)], enabling (A,T1) gives [(B,T2),(A,T1)]
		/// and the workflow switches to T1. KeyValuePair compares both strings by value, so the
		/// same names always find the same entry.
		/// </summary>
		private void SetTireCamera(PlateReaderServiceExtended plateReader, string plateReaderName, string tireCameraName)
		{
			lock (m_activeTireCamera)
			{
				var cameraToAdd = new KeyValuePair<string, string>(plateReaderName, tireCameraName);

				// Delete it to move it at the end.
				int indexToDelete = m_activeTireCamera.IndexOf(cameraToAdd);
				// IndexOf returns -1 when the pair is absent, in which case nothing is removed
				// before the add.
				if (indexToDelete >= 0 && indexToDelete < m_activeTireCamera.Count)
				{
					m_activeTireCamera.RemoveAt(indexToDelete);
				}

				// Add it back to the end.
				m_activeTireCamera.Add(cameraToAdd);

				MessageManager.This.PostInfo(SourceName,
					string.Format("TireImagingWorkflow: ENABLING tire camera '{0} - {1}'.", plateReaderName, tireCameraName));

				TireImagingWorkflow.SetTireCamera(plateReader, tireCameraName);
			}
		}

		/// <summary>
		/// Only EnableOrDisableCamera calls this, and only when reads are not suspended, so the
		/// flag is simply the requested enabled state. Nothing happens without a tire workflow,
		/// which exists only when overtime with tire images is configured.
		/// </summary>
		private void SetTireImagingCamera(PlateReaderServiceExtended plateReader, string plateReaderName, string lprCameraName, bool cameraEnabledAndReadNotSuspended)
		{
			if (TireImagingWorkflow == null)
			{
				return;
			}

			if (plateReader == null)
			{
				return;
			}

			string tireCameraName = GetTireCameraForLprCamera(plateReaderName, lprCameraName);

			if (string.IsNullOrEmpty(tireCameraName))
			{
				// When an LPR camera with no associated tire camera is enabled and wheel imaging
				// enforcement is None, the camera's tire state is set to false and the diagnostics
				// are regenerated. In every case the lookup result, here empty, is logged.
				if (cameraEnabledAndReadNotSuspended && SettingsManager.SettingWheelImagingEnforced == WheelImagingEnforcedType.None)
				{
					m_tireCameraConfigurationStates.SetState(plateReaderName, lprCameraName, false);
					DiagnosticStateChanged?.Invoke(this, new EventArgs<Diagnostic>(GetCameraDiagnostics()));
				}
				MessageManager.This.PostInfo("ImmAdaptor", "Determined that Tire camera associated to LPR camera '" + plateReaderName + " - " + lprCameraName + "' is: '" + tireCameraName + "'");
				return;
			}

			if (cameraEnabledAndReadNotSuspended)
				SetTireCamera(plateReader, plateReaderName, tireCameraName);
			else
				RemoveTireCamera(plateReader, plateReaderName, tireCameraName);
		}

		/// <summary>
		/// Runs on a pool task started by SetIsReadsSuspendedAsync, under m_lock so it cannot
		/// interleave with SetCameraActive or SetCameraEnabled. Each call passes false as the
		/// suspended flag; otherwise EnableOrDisableCamera would only record the state, because
		/// IsReadsSuspended is already set. Resume keeps the snapshot in place, and the next
		/// suspend replaces it.
		/// </summary>
		private void SuspendOrResumeAllLprCameras(bool suspend)
		{
			try
			{
				lock (m_lock)
				{
					List<SelectedCamera> selectedCameras;

					if (suspend)
					{
						// Set list of enabled cameras (before suspend)
						lock (m_enabledCamerasBeforeSuspend)
						{
							m_enabledCamerasBeforeSuspend = GetLprEnabledCameras();
							// The loop works on a copy, so snapshot edits made by
							// EnableOrDisableCamera from other threads do not disturb the
							// iteration.
							selectedCameras = new List<SelectedCamera>(m_enabledCamerasBeforeSuspend);
						}

						MessageManager.This.PostDebug("ImmAdaptor", string.Format("Suspending all reads for {0} active cameras", selectedCameras.Count));

						foreach (SelectedCamera selectedCamera in selectedCameras)
						{
							EnableOrDisableCamera(selectedCamera.PlateReaderName, selectedCamera.CameraName, false, false);
						}

						MessageManager.This.PostDebug("ImmAdaptor", string.Format("All reads suspended for {0} active cameras", selectedCameras.Count));
					}
					else
					{
						lock (m_enabledCamerasBeforeSuspend)
						{
							selectedCameras = new List<SelectedCamera>(m_enabledCamerasBeforeSuspend);
						}

						MessageManager.This.PostDebug("ImmAdaptor", string.Format("Resuming all reads for {0} active cameras", selectedCameras.Count));

						foreach (SelectedCamera selectedCamera in selectedCameras)
						{
							EnableOrDisableCamera(selectedCamera.PlateReaderName, selectedCamera.CameraName, true, false);
						}

						MessageManager.This.PostDebug("ImmAdaptor", string.Format("All reads resumed for {0} active cameras", selectedCameras.Count));
					}
				}
			}
			catch (Exception ex)
			{
				// An exception stops the loop, and the cameras already switched stay switched. The
				// error is logged, not rethrown.
				MessageManager.This.PostError(SourceName, "SuspendReads set", ex);
			}
		}

		#endregion

		#region Private / Protected properties

		private readonly IMessageManager m_messageManager;
		private readonly IProvider<IOdometryListener> m_odometryProvider;
		private readonly IPlateEventAccumulator m_plateEventAccumulator;
		private readonly IProviderProvider m_providerProvider;
		private readonly IReadFuserManager<VehicleToReadFuserAdapter> m_readFuserManager;
		/// <summary>
		/// Auto-reset signal. HandleLicensePlateChanged sets it after each enqueue, and
		/// StopPlateThread sets it to wake the plate thread. It is disposed only after that thread
		/// has stopped.
		/// </summary>
		private readonly AutoResetEvent m_bestPlateEvent = new AutoResetEvent(false);
		/// <summary>
		/// Camera infos per plate reader, replaced on each connection. GetCameraInfo consults it
		/// before asking the reader. Callers lock on this dictionary while they use it.
		/// </summary>
		private readonly ThreadSafeDictionary<string, Dictionary<string, PlateReaderServiceCameraInfo>> m_cameraNameInfos = new ThreadSafeDictionary<string, Dictionary<string, PlateReaderServiceCameraInfo>>();
		/// <summary>
		/// Connection settings keyed by plate reader host. GetConfiguredOrientation reads it to get
		/// the configured camera orientations.
		/// </summary>
		private readonly Dictionary<string, ConnectionSettings> m_connectionSettings = new Dictionary<string, ConnectionSettings>();
		/// <summary>
		/// A single reusable buffer shared by every GetCameraImageFromYuyvRawImage call.
		/// </summary>
		private readonly PlateReaderServiceRawImage m_convertedImage = new PlateReaderServiceRawImage();
		private readonly object m_enqueueLock = new object();
		private readonly object m_lock = new object();
		private readonly object m_lockHandler = new object();
		/// <summary>
		/// Remembers which (reader, camera) pairs have already logged the default-offset warning,
		/// so the warning appears once per pair.
		/// </summary>
		private readonly Dictionary<Tuple<string, string>, bool> m_loggedCarOffsetOnce = new Dictionary<Tuple<string, string>, bool>();
		private readonly List<PlateReaderInfo> m_plateReaderInfos = new List<PlateReaderInfo>();
		private readonly object m_plateReaderInfosLock = new object();
		/// <summary>
		/// Readers indexed by name; SetSelectedPlateReader also indexes it with a reader object to
		/// obtain that reader's name.
		/// </summary>
		private readonly SafeDictionary<string, PlateReaderServiceExtended> m_plateReaders = new SafeDictionary<string, PlateReaderServiceExtended>();
		private readonly object m_readTypeLock = new object();
		private readonly object m_vehicleSetLock = new object();
		/// <summary>
		/// Holds at most 20 vehicles. HandleLicensePlateChanged produces into it and PlateThreadRun
		/// consumes from it.
		/// </summary>
		private readonly SafeFixedSizeQueue<Vehicle> m_vehicleQueue = new SafeFixedSizeQueue<Vehicle>(20, false);
		private double m_arcLengthIncrement;
		/// <summary>
		/// -1 marks that no unit state has arrived yet. The first HandleUnitStateChanged call seeds
		/// the arc-length tracking from it.
		/// </summary>
		private double m_currentArcLength = -1;
		private UnitState m_currentUnitState;
		private volatile bool m_disposed;
		private PlateReaderServiceRawImage m_rawImage = new PlateReaderServiceRawImage();
		private readonly object m_rawImageLock = new object();
		/// <summary>
		/// Starts from the configured read type. New vehicles copy this value when they are
		/// created.
		/// </summary>
		private ReadType m_readType = SettingsManager.ReadType;
		/// <summary>
		/// Last raw unit state received. The next event computes its arc-length increment from it.
		/// </summary>
		private UnitState m_incrementalUnitState;
		/// <summary>
		/// The unit state held before the latest update. GetDistanceGivenTime interpolates between
		/// it and m_currentUnitState.
		/// </summary>
		private UnitState m_previousUnitState;
		private PlateReaderServiceLicensePlate m_licensePlate;
		private PatrollerSntpServer m_patrollerSntpServer;
		private Thread m_plateThread;
		private PlateReaderServiceExtended m_selectedPlateReader;
		private string m_selectedPlateReaderName;
		private volatile Vehicle m_vehicle;
		/// <summary>
		/// MinValue means no GNSS delta is known. Once set, it is added to read times in UTC and
		/// removed from "now" in the camera freshness check.
		/// </summary>
		public TimeSpan GnssTimeDelta { get; set; } = TimeSpan.MinValue;

		private long? m_currentCurbSenseCityId;
		private ICitySelector m_curbSenseCitySelector;

		/// <summary>
		/// Set only in the constructor, when both override settings parse. When present it takes
		/// priority over every other vehicle offset.
		/// </summary>
		private Vector2D? m_overrideTranslation;
		private Timer m_monitorOnlineCameraTimer;

		/// <summary>
		/// Exposes the live dictionary itself, not a copy. Anyone enumerating it should lock on it
		/// as this class does.
		/// </summary>
		public ThreadSafeDictionary<string, Dictionary<string, PlateReaderServiceCameraInfo>> CameraNameInfos
		{
			get { return m_cameraNameInfos; }
		}

		/// <summary>
		/// True exactly when a city selector was passed to the constructor. In that mode, reads
		/// without a city id are rejected.
		/// </summary>
		public bool IsCurbSenseMode { get; }

		public long? CurrentCurbSenseCityId
		{
			get { return m_currentCurbSenseCityId; }
		}

		/// <summary>
		/// Gets or sets if the ALPR operation are paused or not
		/// </summary>
		public bool IsLprPaused
		{
			// With no selected reader, the getter reports LPR as paused. If the reader call
			// throws, it reports false and posts a warning.
			get
			{
				try
				{
					return SelectedPlateReader == null || SelectedPlateReader.GetLprPaused();
				}
				catch (Exception ex)
				{
					m_messageManager.PostWarning("ImmAdapter IsLprPaused get", ex.Message);
					return false;
				}
			}
			set
			{
				// The setter does nothing without a selected reader. Errors are only logged.
				try
				{
					if (SelectedPlateReader != null)
					{
						SelectedPlateReader.SetLprPaused(value);
					}
				}
				catch (Exception ex)
				{
					m_messageManager.PostWarning("ImmAdapter IsLprPaused set", ex.Message);
				}
			}
		}

		public PlateReaderServiceLicensePlate LicensePlate
		{
			get
			{
				return m_licensePlate;
			}
			// Every assignment raises the license plate event, even when the same plate is
			// assigned again.
			private set
			{
				m_licensePlate = value;
				OnLicensePlateChanged();
			}
		}

		/// <summary>
		/// Get the plate reader information.
		/// </summary>
		public IEnumerable<PlateReaderInfo> PlateReaderInfos
		{
			// Returns a new list made under the lock, so callers can enumerate while
			// AddPlateReaderInfo runs. The PlateReaderInfo objects are shared, and
			// HandleConnectionChanged changes them in place.
			get
			{
				lock (m_plateReaderInfosLock)
				{
					return m_plateReaderInfos.ToList();
				}
			}
		}

		/// <summary>
		/// Gets/sets the current read type (vehicle plate location)
		/// </summary>
		public ReadType ReadType
		{
			get
			{
				lock (m_readTypeLock)
				{
					return m_readType;
				}
			}

			// Only vehicles created after the change pick up the new read type.
			set
			{
				lock (m_readTypeLock)
				{
					m_readType = value;
				}
			}
		}

		/// <summary>
		/// Null unless the overtime mode uses tire images. Every tire camera method checks for null
		/// first.
		/// </summary>
		public Workflows.TireImagingWorkflow TireImagingWorkflow { get; private set; }

		public AdditionalContextImagesWorkflow AdditionalContextImagesWorkflow { get; private set; }

		/// <summary>
		/// Get the current vehicle.
		/// </summary>
		public Vehicle Vehicle
		{
			get
			{
				return m_vehicle;
			}

			// An invalid vehicle is dropped without an event, and the previous vehicle stays
			// current. The optional validator may return a different instance, and that instance
			// is the one stored and published. VehicleChanged is raised outside m_vehicleSetLock,
			// so listeners run without holding it.
			private set
			{
				if (!IsVehicleValid(value))
				{
					return;
				}

				Vehicle newVehicle;
				lock (m_vehicleSetLock)
				{
					newVehicle = value;

					if (m_providerProvider.VehicleValidator != null)
					{
						newVehicle = m_providerProvider.VehicleValidator.OnVehicle(newVehicle);
					}

					m_vehicle = newVehicle;
				}

				OnVehicleChanged(new VehicleChangedEventArgs(newVehicle));
			}
		}

		/// <summary>
		/// Readers known to the accumulator. Null when no accumulator was given.
		/// </summary>
		private List<PlateReaderServiceExtended> DefinedPlateReaders
		{
			get { return m_plateEventAccumulator?.PlateReaders; }
		}

		private MlpiLocation SelectedMLPILocation
		{
			get { return m_providerProvider.ZoneProvider?.SelectedMLPILocation; }
		}

		private Permit SelectedPermit
		{
			get
			{
				return m_providerProvider.ZoneProvider?.PermitState.CurrentPermit;
			}
		}

		/// <summary>
		/// Gets or sets the selected plate reader server model.
		/// The selected plate reader server model is the server to which the IIM is currently communicating.
		/// </summary>
		private PlateReaderServiceExtended SelectedPlateReader
		{
			// Guarded by m_lock, so reading and replacing the selected reader and its cached name
			// happen together.
			get
			{
				lock (m_lock)
				{
					return m_selectedPlateReader;
				}
			}
			set
			{
				lock (m_lock)
				{
					SetSelectedPlateReader(value);
				}
			}
		}

		private NamedPolygon2D SelectedPolygon
		{
			get
			{
				return m_providerProvider.ZoneProvider?.ZoneState.CurrentPolygon;
			}
		}

		private Zone SelectedZone
		{
			get
			{
				return m_providerProvider.ZoneProvider?.OvertimeState.CurrentOvertime;
			}
		}

		#endregion

		#region Public events

		public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

		/// <summary>
		/// This event is thrown when a new license plate is read
		/// </summary>
		public event ProviderEventArgsDelegate<ILicensePlateProvider, LicensePlateEventArgs> m_licensePlateChanged;

		/// <summary>
		/// This event is thrown when read suspension has changed.
		/// </summary>
		public event EventHandler SuspendReadsChanged;
		/// <summary>
		/// this event is thrown when a new vehicle is identified.
		/// </summary>
		public event ProviderEventArgsDelegate<IVehicleProvider, VehicleChangedEventArgs> VehicleChanged;

		/// <summary>
		/// Raised on every online-camera update with whether every LPR-sourced plate reader is
		/// connected.
		/// </summary>
		public event Action<bool> AllCamerasConnected;
		/// <summary>
		/// "reader-camera" ids of the cameras that EnableOrDisableCamera last disabled.
		/// </summary>
		public List<string> OfflineCameras { get; } = new List<string>();


		/// <summary>
		/// Raised for each plate handled by HandleLicensePlateChanged, with the orientation
		/// converted to the command manager's enum.
		/// </summary>
		public event Action<CommandManager.CameraOrientationType> ReadDoneByCameraOrientation;

		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Only the read fuser manager is required. The other dependencies may be null and are
		/// checked where they are used. The connection settings dictionary is built here, so
		/// GetConfiguredOrientation works before Initialize.
		/// </summary>
		public ImmAdapter(IProviderProvider providerProvider,
			IProvider<IOdometryListener> odometryProvider,
			IPlateEventAccumulator plateEventAccumulator,
			IReadFuserManager<VehicleToReadFuserAdapter> readFuserManager,
			IMessageManager messageManager,
			ICitySelector curbSenseCitySelector)
		{
			Guard.ArgumentNotNull(readFuserManager, nameof(readFuserManager));

			m_providerProvider = providerProvider;
			m_odometryProvider = odometryProvider;

			InitializeConnectionSettingsDictionary();

			m_plateEventAccumulator = plateEventAccumulator;
			m_readFuserManager = readFuserManager;
			m_messageManager = messageManager;
			m_curbSenseCitySelector = curbSenseCitySelector;
			IsCurbSenseMode = m_curbSenseCitySelector != null;

			// Both settings must parse, using the current culture. For example, a distance of
			// "3.5" and an orientation of "90" give a fixed 3.5 m translation at heading 90 for
			// every read.
			if (double.TryParse(SettingsManager.PlatePositionTranslationOverrideDistance, out var overrideDistance)
				&& double.TryParse(SettingsManager.PlatePositionTranslationOverrideOrientation, out var overrideOrientation))
			{
				m_overrideTranslation = new Vector2D(new Heading(overrideOrientation), overrideDistance);
				m_messageManager.PostWarning(SourceName, string.Format("Plate position will always use overridden translation {0:0.00}m at {1:0.0}degree",
					m_overrideTranslation.Value.Length, m_overrideTranslation.Value.Heading.Degree));
			}
		}

		/// <summary>
		/// m_disposed is set first, so the connection handler, the plate handler and the plate loop
		/// stop doing work. The plate thread is stopped before m_bestPlateEvent is disposed,
		/// because stopping it signals that event. An exception skips the remaining steps and is
		/// logged as a warning.
		/// </summary>
		public void Dispose()
		{
			if (m_disposed)
			{
				return;
			}

			try
			{
				m_disposed = true;

				DiagnosticManager.This.Remove(this);

				if (m_monitorOnlineCameraTimer != null)
				{
					// Setting an infinite period before disposing stops further callbacks from
					// being scheduled. A callback already running may still finish.
					m_monitorOnlineCameraTimer.Change(Timeout.Infinite, Timeout.Infinite);
					m_monitorOnlineCameraTimer.Dispose();
					m_monitorOnlineCameraTimer = null;
				}

				TireImagingWorkflow?.Dispose();

				if (AdditionalContextImagesWorkflow != null)
				{
					AdditionalContextImagesWorkflow.AdditionalContextImagesAdded -= OnAdditionalContextImagesAdded;
					AdditionalContextImagesWorkflow.Dispose();
				}

				StopPlateThread();

				m_plateEventAccumulator?.Dispose();
				m_readFuserManager?.Dispose();

				m_bestPlateEvent.Dispose();

				if (m_curbSenseCitySelector != null)
				{
					m_curbSenseCitySelector.PropertyChanged -= OnCurbSenseCitySelectorPropertyChanged;
					m_curbSenseCitySelector = null;
					m_currentCurbSenseCityId = null;
				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter Dispose", ex.Message);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Subscribes the listener to plate events and, when an accumulator exists, to its tire
		/// image events. Adding the same listener twice subscribes it twice. Remove undoes one
		/// subscription of each.
		/// </summary>
		public void Add(ILicensePlateListener listener)
		{
			if (listener == null)
			{
				return;
			}

			m_licensePlateChanged += listener.HandleLicensePlateChanged;

			if (m_plateEventAccumulator == null)
			{
				return;
			}

			m_plateEventAccumulator.NewTireImageReceived += listener.HandleNewTireImage;
			m_plateEventAccumulator.IsTireImageNeededDelegate += listener.IsTireImageNeeded;
		}

		public void Add(IVehicleListener listener)
		{
			if (listener != null)
			{
				VehicleChanged += listener.HandleVehicleChanged;
			}
		}

		/// <summary>
		/// No duplicate check is made. Lookups by name elsewhere stop at the first matching info.
		/// </summary>
		public void AddPlateReaderInfo(PlateReaderInfo plateReaderInfo)
		{
			lock (m_plateReaderInfosLock)
			{
				m_plateReaderInfos.Add(plateReaderInfo);
			}
		}

		/// <summary>
		/// A reader is created only once per host, so repeated calls for the same host do nothing.
		/// </summary>
		public void ConnectToPlateReader(string host)
		{
			if (!m_plateReaders.ContainsKey(host))
			{
				PlateReaderServiceExtended plateReader = m_plateEventAccumulator.AddPlateReader(host);
				m_plateReaders[host] = plateReader;
			}
		}

		/// <summary>
		/// Returns false for an unknown reader and when the reader call fails.
		/// </summary>
		public bool GetAutoExposure(string plateReaderName)
		{
			try
			{
				PlateReaderService plateReader = GetPlateReader(plateReaderName);
				return plateReader != null && plateReader.GetUseAutoExposure();
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter GetAutoExposure", ex.Message);
				return false;
			}
		}

		public bool GetCameraEnabled(string pPlateReaderName, string pCameraName)
		{
			try
			{
				PlateReaderService plateReader = GetPlateReader(pPlateReaderName);
				return plateReader != null && pCameraName != null && plateReader.GetCameraEnabled(pCameraName);
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter GetCameraEnabled", ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns 0 when the reader or camera name is missing and -1 when the call throws, so
		/// callers can tell the two cases apart.
		/// </summary>
		public int GetCameraExposure(string plateReaderName, string cameraName)
		{
			try
			{
				lock (m_lock)
				{
					PlateReaderService plateReader = GetPlateReader(plateReaderName);
					return plateReader == null || cameraName == null ? 0 : plateReader.GetExposure(cameraName);
				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter GetCameraExposure", ex.Message);
				return -1;
			}
		}

		/// <summary>
		/// Gets all the available exposure values for a given camera.
		/// </summary>
		/// <param name="plateReaderName">Name of the plate reader</param>
		/// <param name="cameraName">Name of the camera</param>
		/// <returns>The exposure values of the camera, or null when unavailable</returns>
		public double[] GetCameraExposures(string plateReaderName, string cameraName)
		{
			// Asks the reader directly instead of the cached infos. Unlike most members,
			// exceptions here are not caught.
			PlateReaderService plateReader = GetPlateReader(plateReaderName);
			if (plateReader == null)
			{
				return null;
			}

			PlateReaderServiceCameraInfo info = plateReader.GetCameraInfo(cameraName);
			if (info == null)
			{
				return null;
			}

			return info.Exposures;
		}

		/// <summary>
		/// Left/right mode as ApplicationCommonExtension.IsLeftRightMode rules it, for the LPR cameras online now.
		/// </summary>
		public bool IsLeftRightMode => ApplicationCommonExtension.IsLeftRightMode(this, GetConnectedLprCameras().Count());

		/// <summary>
		/// Wraps the reader's latest frame for the camera. YUYV frames are converted to RGB; other
		/// frames are labelled RGB24 or Gray8 depending on IsColour. Any failure returns null.
		/// UpdateOnlineLprCameras relies on this to test camera freshness.
		/// </summary>
		public CameraImage GetCameraImage(string plateReaderName, string cameraName)
		{
			try
			{
				PlateReaderService plateReader = GetPlateReader(plateReaderName);
				if (plateReader == null || string.IsNullOrEmpty(cameraName))
				{
					return null;
				}

				PlateReaderServiceRawImage rawImage = plateReader.GetLastImage(cameraName, true);
				if (rawImage == null)
				{
					return null;
				}

				if (rawImage.ColourFormat == PlateReaderServiceRawImage.ColourFormatType.YUYV)
				{
					return GetCameraImageFromYuyvRawImage(rawImage, plateReaderName, cameraName);
				}

				return new CameraImage(
					rawImage.Timestamp,
					plateReaderName,
					cameraName,
					rawImage.IsColour ? ImagePixelFormatType.RGB24bpp : ImagePixelFormatType.GrayScale8bpp,
					rawImage.Width,
					rawImage.Height,
					rawImage.Stride,
					rawImage.Data,
					ImageFileFormatType.Jpeg,
					rawImage.IsCompressed);
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter GetCameraImage", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// The camera's info decides whether RGB or grey scale is requested, and the reader resizes
		/// the image to fit maxSize. The result replaces m_rawImage under m_rawImageLock. A missing
		/// camera info or image gives null.
		/// </summary>
		public CameraImage GetCameraImage(string plateReaderName, string cameraName, Size maxSize)
		{
			try
			{
				PlateReaderServiceExtended plateReader = GetPlateReader(plateReaderName);
				if (plateReader == null || string.IsNullOrEmpty(cameraName))
				{
					return null;
				}

				if (m_rawImage == null)
				{
					m_rawImage = new PlateReaderServiceRawImage();
				}

				// Calls are serialized on a dedicated lock object guarding the shared raw image
				// buffer, whose reference is replaced inside the lock.
				lock (m_rawImageLock)
				{
					PlateReaderServiceCameraInfo cameraInfo = GetCameraInfo(plateReaderName, cameraName);
					if (cameraInfo == null)
					{
						return null;
					}

					var colorFormat = PlateReaderServiceRawImage.ColourFormatType.GreyScale;

					if (cameraInfo.IsColour)
					{
						colorFormat = PlateReaderServiceRawImage.ColourFormatType.RGB;
					}

					var imageResizeParams = new ImageResizeParameters
					{
						MaxSize = maxSize.Convert(),
						ColourFormat = colorFormat,
						Timestamp = DateTime.Now,
					};

					m_rawImage = plateReader.GetLastImageAndResize2(cameraName, imageResizeParams, false);

					if (m_rawImage == null)
					{
						return null;
					}

					if (m_rawImage.ColourFormat == PlateReaderServiceRawImage.ColourFormatType.YUYV)
					{
						return GetCameraImageFromYuyvRawImage(m_rawImage, plateReaderName, cameraName);
					}

					return new CameraImage(
						m_rawImage.Timestamp,
						plateReaderName,
						cameraName,
						m_rawImage.IsColour ? ImagePixelFormatType.RGB24bpp : ImagePixelFormatType.GrayScale8bpp,
						m_rawImage.Width,
						m_rawImage.Height,
						m_rawImage.Stride,
						m_rawImage.Data,
						ImageFileFormatType.Jpeg,
						m_rawImage.IsCompressed);
				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter GetCameraImage", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Unknown cameras and failures both give a 0 by 0 size.
		/// </summary>
		public Size GetCameraImageSize(string pPlateReaderName, string pCameraName)
		{
			try
			{
				PlateReaderServiceCameraInfo cameraInfo = GetCameraInfo(pPlateReaderName, pCameraName);
				return cameraInfo == null ? new Size(0, 0) : new Size(cameraInfo.Width, cameraInfo.Height);
			}
			catch
			{
				return new Size(0, 0);
			}
		}

		/// <summary>
		/// Builds a manual read. With an orientation, it selects the reader for that orientation,
		/// finds its LPR and context camera names, takes the context image and computes a location.
		/// Without a location, the override or a (5, 5) translation from the unit position is used.
		/// The vehicle then gets an estimated arc length and its attributes before becoming
		/// current, and the tire workflow receives a matching manual plate.
		/// </summary>
		public void GetVehicleFromManualCapture(string plateNumber, string plateState, CameraOrientationType cameraOrientation)
		{
			string lprCameraName = string.Empty;
			string contextCameraName = string.Empty;
			CameraImage cameraImage = null;
			UnitState unitState = m_providerProvider.UnitStateProvider?.UnitState;
			Unit unit = m_providerProvider.UnitProvider?.Unit;
			IUser user = m_providerProvider.UserProvider?.User;
			Point2D? vehicleLocation = null; 

			if (cameraOrientation != CameraOrientationType.None)
			{
				// This changes SelectedPlateReader as a side effect, which also affects
				// IsLprPaused.
				SelectedPlateReader = GetPlateReader(cameraOrientation);
				GetCameraNames(SelectedPlateReader, cameraOrientation, ref lprCameraName, ref contextCameraName);
				cameraImage = GetCameraImage(m_selectedPlateReaderName, contextCameraName);
				vehicleLocation = GetVehicleLocation(unitState, m_selectedPlateReaderName, lprCameraName);
			}

			if (vehicleLocation == null)
			{
				//If we have no position, use the override or the default
				Vector2D translation = m_overrideTranslation ?? new Vector2D(DefaultPlateDistance, DefaultPlateDistance);
				Position position = m_providerProvider.UnitStateProvider?.GetTranslatedPosition(unitState, translation);
				if (position != null)
				{
					vehicleLocation = position.Location;
				}
			}

			// The round trip through SqlDateTime rounds the time to the precision of a SQL Server
			// datetime value, so the in-memory timestamp matches the stored one.
			DateTime timestamp = new SqlDateTime(DateTime.Now).Value;
			double distanceGivenTime = GetDistanceGivenTime(timestamp);

			unitState = new MutableUnitState(unitState)
			{
				ArcLengthDistance = distanceGivenTime
			}.ToReadOnly();

			var vehicle = new Vehicle(timestamp, unit, user, ReadSourceType.Manual, plateNumber, unitState, GetReadLifeTimeManager(timestamp))
			{
				ReadType = ReadType,
				Location = vehicleLocation,
				ContextImage = cameraImage,
				State = plateState,
				CameraOrientation = cameraOrientation,
				CurbSenseCityId = (int?)m_currentCurbSenseCityId,
			};
			UpdateVehicleAddressInformations(vehicle, vehicleLocation, unitState);

			AddDopAnalyticsAttributes(vehicle);

			// Manual reads always pass IsVehicleValid when not null, so this normally replaces the
			// current vehicle and raises VehicleChanged.
			Vehicle = AddAttributes(vehicle);
			if (TireImagingWorkflow != null)
			{
				var plateReaderServiceLicensePlate = new PlateReaderServiceManualLicensePlate(Vehicle.TimeStamp, Vehicle.TimeStamp, plateNumber, lprCameraName, contextCameraName, distanceGivenTime)
				{
					SourceUrl = m_selectedPlateReaderName,
				};
				TireImagingWorkflow.HandleLicensePlateChanged(null, new LicensePlateEventArgs(plateReaderServiceLicensePlate, TimeSpan.Zero));
			}
		}

		/// <summary>
		/// Keeps an arc length of its own that grows when moving forward and shrinks when moving
		/// backward. Example: seeded at 100; a raw value of 103 while moving forward gives 103. A
		/// following raw value of 105 while moving backward gives an increment of 2 and a tracked
		/// value of 101. States that are neither forward nor backward leave it unchanged.
		/// </summary>
		public void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs unitStateEventArgs)
		{
			if (unitStateEventArgs == null || unitStateEventArgs.UnitState == null)
			{
				return;
			}

			if (m_currentArcLength == -1)
			{
				m_currentArcLength = unitStateEventArgs.UnitState.ArcLengthDistance;
				m_currentUnitState = unitStateEventArgs.UnitState;
				m_incrementalUnitState = unitStateEventArgs.UnitState;
			}

			m_arcLengthIncrement = unitStateEventArgs.UnitState.ArcLengthDistance - m_incrementalUnitState.ArcLengthDistance;
			if (unitStateEventArgs.UnitState.IsMovingForward)
			{
				m_currentArcLength += m_arcLengthIncrement;
			}
			else if (unitStateEventArgs.UnitState.IsMovingBackward)
			{
				m_currentArcLength -= m_arcLengthIncrement;
			}

			// The previous state is captured before the current one is replaced.
			// GetDistanceGivenTime needs both of them.
			m_previousUnitState = m_currentUnitState;
			m_incrementalUnitState = unitStateEventArgs.UnitState;

			m_currentUnitState = unitStateEventArgs.UnitState;

			// The stored current state is a copy carrying the tracked arc length instead of the
			// raw one.
			m_currentUnitState = new MutableUnitState(m_currentUnitState)
			{
				ArcLengthDistance = m_currentArcLength
			}.ToReadOnly();
		}

		/// <summary>
		/// The order matters. Readers are registered in m_plateReaders and PlateReaderInfos before
		/// ConnectionChanged is subscribed and the connections start, so connection events find
		/// their entries. Fuser output is wired before any plate can arrive. The diagnostics
		/// provider is registered even when no connection is configured.
		/// </summary>
		public void Initialize(IDatabaseAdapter databaseAdapter)
		{
			if (m_plateEventAccumulator == null)
			{
				return;
			}

			DiagnosticManager.This.Add(this);

			if (SettingsManager.SettingConnections.Length == 0)
			{
				m_messageManager.PostWarning(InitializationSourceName, "No cameras defined. Patroller won't do much... :(");
				return;
			}

			InitializeCurbSense();

			m_readFuserManager.FusedReadOutput += HandleReadFuserManagerFusedReadOutput;
			InitializePatrollerSntpService();
			m_plateEventAccumulator.Initialize(ApplicationType.Patroller);
			InitializePlateReaders(DefinedPlateReaders);
			m_plateEventAccumulator.ConnectionChanged += HandleConnectionChanged;
			m_plateEventAccumulator.LicensePlateChanged += HandleLicensePlateChanged;
			m_plateEventAccumulator.StartPlateReaderConnections();
			InitializeTireDistanceCalculator(databaseAdapter);
			InitializePlateThread();
			MonitorOnlineCameras();
			InitializeAdditionalContextImagesWorkflow();
		}

		/// <summary>
		/// Rebuilds the host-to-settings map from the current settings. A host listed twice makes
		/// Dictionary.Add throw.
		/// </summary>
		public void InitializeConnectionSettingsDictionary()
		{
			lock (m_connectionSettings)
			{
				m_connectionSettings.Clear();
				foreach (ConnectionSettings conenctionSetting in SettingsManager.SettingConnections)
				{
					m_connectionSettings.Add(conenctionSetting.PlateReaderHost, conenctionSetting);
				}
			}
		}

		/// <summary>
		/// Exposure counts as adjustable only when the camera reports more than one exposure value.
		/// </summary>
		public bool IsCameraExposureSupported(string plateReaderName, string cameraName)
		{
			try
			{
				lock (m_lock)
				{
					PlateReaderServiceCameraInfo cameraInfo = GetCameraInfo(plateReaderName, cameraName);
					return cameraInfo != null && (cameraInfo.Exposures != null && cameraInfo.Exposures.Length > 1);
				}
			}
			catch
			{
				return false;
			}
		}

		public void Remove(ILicensePlateListener listener)
		{
			if (listener == null)
			{
				return;
			}

			m_licensePlateChanged -= listener.HandleLicensePlateChanged;

			if (m_plateEventAccumulator == null)
			{
				return;
			}

			m_plateEventAccumulator.NewTireImageReceived -= listener.HandleNewTireImage;
			m_plateEventAccumulator.IsTireImageNeededDelegate -= listener.IsTireImageNeeded;
		}

		public void Remove(IVehicleListener listener)
		{
			if (listener != null)
			{
				VehicleChanged -= listener.HandleVehicleChanged;
			}
		}

		public void SetAutoExposure(string plateReaderName, bool enabled)
		{
			try
			{
				PlateReaderService plateReader = GetPlateReader(plateReaderName);
				if (plateReader != null)
				{
					plateReader.SetUseAutoExposure(enabled);
				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter SetAutoExposure", ex.Message);
			}
		}

		/// <summary>
		/// Called on each connection for every camera, through SetExposureForAllCameras. Runs under
		/// m_lock, and errors are only logged.
		/// </summary>
		public void SetCameraExposure(string plateReaderName, string cameraName, int exposure)
		{
			try
			{
				lock (m_lock)
				{
					PlateReaderService plateReader = GetPlateReader(plateReaderName);
					if (plateReader != null && !string.IsNullOrEmpty(cameraName))
					{
						plateReader.SetExposure(cameraName, exposure);
					}
				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter SetCameraExposure", ex.Message);
			}
		}

		/// <summary>
		/// Starts date and time synchronisation on every registered reader. Exceptions are not
		/// caught.
		/// </summary>
		public void SynchronizeSharpClock()
		{
			foreach (PlateReaderService plateReader in m_plateReaders.Values)
			{
				plateReader.StartDateTimeSynchronization();
			}
		}

		public void UpdateGnssDelta(TimeSpan newGnssDelta)
		{
			GnssTimeDelta = newGnssDelta;
		}

		/// <summary>
		/// Creates an edited copy marked as manual, linked to the old record through OldVehicleId
		/// and flagged as not uploaded. It decrements NumberOfViolation when present and drops any
		/// PermitID. When neither a plate number nor a state is given, nothing changes.
		/// </summary>
		public void UpdateVehicle(Vehicle vehicle, string plateNumber, string plateState)
		{
			Guard.ArgumentNotNull(vehicle, nameof(vehicle));
			if (string.IsNullOrWhiteSpace(plateNumber) && plateState == null)
			{
				return;
			}

			var updatedVehicle = new Vehicle(vehicle)
			{
				IsEdited = true,
				ReadSource = ReadSourceType.Manual,
				TimeStamp = new SqlDateTime(vehicle.TimeStamp).Value,
				IsUploadedToCloud = false,
				OldVehicleId = vehicle.VehicleId
			};

			if (vehicle.IsAttributeKeyPresent("NumberOfViolation"))
			{
				updatedVehicle.NumberOfViolation = vehicle.NumberOfViolation - 1;
			}

			// Remove association permit
			if (updatedVehicle.IsAttributeKeyPresent("PermitID"))
			{
				updatedVehicle.RemoveAttribute("PermitID");
			}

			if (!string.IsNullOrWhiteSpace(plateNumber))
			{
				updatedVehicle.PlateNumber = plateNumber;
			}

			if (plateState != null)
			{
				updatedVehicle.State = plateState;
			}

			// When a database is available, missing images are loaded from it. The images and the
			// unit state get new ids, so the edited record is saved with rows of its own.
			if (m_providerProvider.DatabaseProvider != null)
			{
				// Copy images to assure all previous view will always have the image set at the Vehicle on which they are bind (new ones will be save)
				if (updatedVehicle.LprImage == null)
				{
					updatedVehicle.LprImage = m_providerProvider.DatabaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.LPR);
				}

				if (updatedVehicle.LprImage != null)
				{
					updatedVehicle.LprImage.ImageId = Guid.NewGuid();
				}

				if (updatedVehicle.ContextImage == null)
				{
					updatedVehicle.ContextImage = m_providerProvider.DatabaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.Context);
				}

				if (updatedVehicle.ContextImage != null)
				{
					updatedVehicle.ContextImage.ImageId = Guid.NewGuid();
				}

				if (updatedVehicle.UnitState != null)
				{
					updatedVehicle.UnitState.UnitStateId = Guid.NewGuid();
				}
			}

			Vehicle = updatedVehicle;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Like the zone and polygon helpers below, this returns the vehicle unchanged when either
		/// argument is null.
		/// </summary>
		private static Vehicle AddPermitAttribute(Vehicle pVehicle, Permit pPermit)
		{
			if (pVehicle != null && pPermit != null)
			{
				return pVehicle.AddPermitAttributes(pPermit);
			}
			return pVehicle;
		}

		private static Vehicle AddPolygonAttribute(Vehicle pVehicle, NamedPolygon2D pPolygon)
		{
			if (pVehicle != null && pPolygon != null)
			{
				return pVehicle.AddPolygonAttributes(pPolygon);
			}
			return pVehicle;
		}

		private static Vehicle AddZoneAttribute(Vehicle pVehicle, Zone pZone)
		{
			if (pVehicle != null && pZone != null)
			{
				return pVehicle.AddZoneAttributes(pZone);
			}
			return pVehicle;
		}

		/// <summary>
		/// Every camera is checked, so the last one whose orientation matches wins. When none
		/// matches, the ref arguments keep the values they had on entry.
		/// </summary>
		private static void GetCameraNames(PlateReaderService plateReader, CameraOrientationType cameraOrientation, ref string lprCameraName, ref string contextCameraName)
		{
			if (plateReader == null)
			{
				return;
			}

			Dictionary<string, PlateReaderServiceCameraInfo> cameraInfos = plateReader.GetCameraInfos(true);
			if (cameraInfos == null || cameraInfos.Keys.Count <= 0)
			{
				return;
			}

			foreach (string cameraName in cameraInfos.Keys)
			{
				if (plateReader.GetCameraOrientation(cameraName) == ConvertMethods.ConvertEnum(cameraOrientation))
				{
					lprCameraName = cameraName;
					contextCameraName = plateReader.GetAssociatedCameraName(lprCameraName, LprAssociatedType.Context);
				}
			}
		}

		/// <summary>
		/// Draws a frame around the plate only when the context association is reliable and the box
		/// has a nonzero width and height. Example: left 100, top 50, right 200, bottom 80 gives
		/// (100, 50, 100, 30). Inflating it gives (90, 40, 120, 50) for the black frame, and the
		/// yellow frame is drawn one pixel up and left at (89, 39, 120, 50). The edited image
		/// replaces CompressedData.
		/// </summary>
		private static void HighlightPlateOnContextImage(CameraImage cameraImage, PlateReaderServiceLicensePlate bestPlate)
		{
			if (cameraImage == null || bestPlate == null || !bestPlate.ContextImageAssociationReliable)
				return;

			int pw = bestPlate.ContextRight - bestPlate.ContextLeft, ph = bestPlate.ContextBottom - bestPlate.ContextTop;
			if (pw != 0 && ph != 0)
			{
				using (Image image = cameraImage.CompressedData.ByteArrayToImage())
				{
					if (image != null)
					{
						using (Graphics graphics = Graphics.FromImage(image))
						{
							var frame = new Rectangle(bestPlate.ContextLeft, bestPlate.ContextTop, pw, ph);
							frame.Inflate(10, 10);
							graphics.DrawRectangle(ShadowPen, frame);
							frame.Offset(-1, -1);
							graphics.DrawRectangle(HighlightPen, frame);
						}
						cameraImage.CompressedData = image.ImageToByteArray();
					}
				}
			}
		}

		/// <summary>
		/// The checks run in order and the first failure rejects the read with a log message.
		/// Manual and cloud reads skip every check. The stopped filter applies only when the
		/// hardware provides location, and the backward filter only when it provides odometry. The
		/// confidence check applies only when a minimum above zero is set and the read has a score.
		/// </summary>
		private bool IsVehicleValid(Vehicle vehicle)
		{
			if (vehicle == null)
			{
				return false;
			}

			if (vehicle.ReadSource == ReadSourceType.Manual || vehicle.ReadSource == ReadSourceType.Cloud)
			{
				//Manual read always valid and if from cloud. It was validated by the cloud service.
				return true;
			}

			if (vehicle.UnitState != null && HardwareSettings.GetSettings().ProvideLocation && !SettingsManager.SettingReadPlatesWhenStopped && !vehicle.UnitState.IsMoving)
			{
				m_messageManager.PostInfo(SourceName, string.Format("Ignoring plate [{0}] because application is configured to ignore reads when VEHICLE IS STOPPED.", vehicle.PlateNumber));
				return false;
			}

			if (vehicle.UnitState != null && HardwareSettings.GetSettings().ProvideOdometry && !SettingsManager.SettingReadPlatesWhenMovingBackward && vehicle.UnitState.IsMovingBackward)
			{
				m_messageManager.PostInfo(SourceName, string.Format("Ignoring plate [{0}] because application is configured to ignore reads when VEHICLE IS GOING BACKWARD.", vehicle.PlateNumber));
				return false;
			}

			if (vehicle.PlateNumber != null && !MatcherRecord.IsLengthAcceptable(vehicle.PlateNumber))
			{
				m_messageManager.PostWarning(SourceName, string.Format("Ignoring plate [{0}] because of its invalid length.", vehicle.PlateNumber));
				return false;
			}

			if (SettingsManager.SettingMinConfidenceScoreToAcceptRead > 0)
			{
				float? confidenceScore = vehicle.ConfidenceScore();
				if (confidenceScore != null && confidenceScore < SettingsManager.SettingMinConfidenceScoreToAcceptRead)
				{
					MessageManager.This.PostInfo(SourceName, string.Format("Ignoring plate [{0}] (camera orientation = {1}) because minimum confidence score ({2}) is too low.",
						vehicle.PlateNumber, vehicle.CameraOrientation, confidenceScore));
					return false;
				}
			}

			if (IsCurbSenseMode)
			{
				if (vehicle.CurbSenseCityId == null)
				{
					MessageManager.This.PostInfo(SourceName, string.Format("Ignoring plate [{0}] (camera orientation = {1}) because the Curb Sense city identifier is not set.",
						vehicle.PlateNumber, vehicle.CameraOrientation));
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// In MLPI zone mode, only the MLPI location attributes are added. Otherwise the zone,
		/// polygon and permit attributes are added, each only when present.
		/// </summary>
		private Vehicle AddAttributes(Vehicle pVehicle)
		{
			if (m_providerProvider.ZoneProvider != null &&
				m_providerProvider.ZoneProvider.ZoneMode == ZoneModeType.MLPI)
			{
				pVehicle = AddMLPIAttribute(pVehicle, SelectedMLPILocation);
			}
			else
			{
				pVehicle = AddZoneAttribute(pVehicle, SelectedZone);
				pVehicle = AddPolygonAttribute(pVehicle, SelectedPolygon);
				pVehicle = AddPermitAttribute(pVehicle, SelectedPermit);
			}
			return pVehicle;
		}

		/// <summary>
		/// Writes the seven dilution-of-precision values with "N2" in the invariant culture. For
		/// example, 1.234 becomes "1.23" and 1234.5 becomes "1,234.50". Existing keys are
		/// overwritten. The attribute list is replaced as a whole rather than edited.
		/// </summary>
		private void AddDopAnalyticsAttributes(Vehicle vehicle)
		{
			if (vehicle.UnitState?.DoP == null)
			{
				return;
			}

			IDictionary<string, string> analyticsInfoAttributes = vehicle.AnalyticsInfoAttributes.ToDictionary();
			List<RecordAttribute> attributes = new List<RecordAttribute>
			{
				new RecordAttribute
				{
					Key = "GeometricDop",
					Value = vehicle.UnitState.DoP.GeometricDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				},
				new RecordAttribute
				{
					Key = "PositionDop",
					Value = vehicle.UnitState.DoP.PositionDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				},
				new RecordAttribute
				{
					Key = "TimeDop",
					Value = vehicle.UnitState.DoP.TimeDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				},
				new RecordAttribute
				{
					Key = "HorizontalDop",
					Value = vehicle.UnitState.DoP.HorizontalDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				},
				new RecordAttribute
				{
					Key = "VerticalDop",
					Value = vehicle.UnitState.DoP.VerticalDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				},
				new RecordAttribute
				{
					Key = "EastingDop",
					Value = vehicle.UnitState.DoP.EastingDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				},
				new RecordAttribute
				{
					Key = "NorthingDop",
					Value = vehicle.UnitState.DoP.NorthingDop.ToString("N2", CultureInfo.InvariantCulture),
					ValueType = typeof(double)
				}
			};

			foreach (RecordAttribute attribute in attributes)
			{
				if (analyticsInfoAttributes.ContainsKey(attribute.Key))
				{
					analyticsInfoAttributes.Remove(attribute.Key);
				}

				analyticsInfoAttributes.Add(attribute.Key, attribute.Value);
			}

			vehicle.AnalyticsInfoAttributes = new RecordAttributeList(analyticsInfoAttributes);
		}

		private Vehicle AddMLPIAttribute(Vehicle vehicle, MlpiLocation selectedMLPILocation)
		{
			if (vehicle != null && selectedMLPILocation != null)
			{
				return vehicle.AddMlpiAttributes(selectedMLPILocation);
			}
			return vehicle;
		}

		/// <summary>
		/// The unit state may first be replaced by the precise GNSS location carried in the plate's
		/// custom fields. The images, location, estimated arc length, filtered custom fields and
		/// speed attribute are then built. The orientation comes from the connection settings, not
		/// from PlateReaderInfos. The zone attributes are added last.
		/// </summary>
		private Vehicle CreateVehicleFromPlate(PlateReaderServiceLicensePlate bestPlate)
		{
			if (bestPlate == null)
			{
				return null;
			}

			UnitState unitState = m_providerProvider.UnitStateProvider?.UnitState;
			Unit unit = m_providerProvider.UnitProvider?.Unit;
			IUser user = m_providerProvider.UserProvider?.User;

			// The precise location is used only when the custom field exists and parses as true.
			if ((unitState != null) &&
				(bestPlate.CustomFields != null) &&
				bestPlate.CustomFields.TryGetValue("Is PreciseGnssAgentLocation Available", out string preciseGnssAgentLocationAvailableString) &&
				bool.TryParse(preciseGnssAgentLocationAvailableString, out var preciseGnssAgentLocationAvailable) &&
				preciseGnssAgentLocationAvailable)
			{
				m_messageManager.PostDebugInfo(SourceName, $"PreciseGnssAgentLocationAvailable is available. Setting current unit state to that location.");

				unitState = GetNewUnitStatePositionFromPreciseGnssAgentLocation(bestPlate, unitState);
			}

			var adjustedReadTime = new SqlDateTime(bestPlate.Timestamp).Value;
			CameraImage lprImage = bestPlate.LprSubImage == null ? null : new CameraImage(
				adjustedReadTime,
				bestPlate.SourceUrl,
				bestPlate.LprCameraName,
				bestPlate.LprSubImage.IsColour ? ImagePixelFormatType.RGB24bpp : ImagePixelFormatType.GrayScale8bpp,
				bestPlate.LprSubImage.Width,
				bestPlate.LprSubImage.Height,
				bestPlate.LprSubImage.Stride,
				bestPlate.LprSubImage.Data,
				ImageFileFormatType.Jpeg,
				bestPlate.LprSubImage.IsCompressed);

			CameraImage contextImage = null;
			if (bestPlate.ContextImage != null)
			{
				if (bestPlate.ContextImage.ColourFormat == PlateReaderServiceRawImage.ColourFormatType.YUYV)
				{
					contextImage = GetCameraImageFromYuyvRawImage(bestPlate.ContextImage, bestPlate.SourceUrl, bestPlate.ContextCameraName);
				}
				else
				{
					contextImage = new CameraImage(
						adjustedReadTime,
						bestPlate.SourceUrl,
						bestPlate.ContextCameraName,
						bestPlate.ContextImage.IsColour ? ImagePixelFormatType.RGB24bpp : ImagePixelFormatType.GrayScale8bpp,
						bestPlate.ContextImage.Width,
						bestPlate.ContextImage.Height,
						bestPlate.ContextImage.Stride,
						bestPlate.ContextImage.Data,
						ImageFileFormatType.Jpeg,
						bestPlate.ContextImage.IsCompressed);
				}

				if (SettingsManager.SettingHighlightPlateOnContextImage)
				{
					HighlightPlateOnContextImage(contextImage, bestPlate);
				}
			}

			// The plate is passed along so a CarOffset in its custom fields can position the
			// vehicle.
			Point2D? vehicleLocation = GetVehicleLocation(unitState, bestPlate.SourceUrl, bestPlate.LprCameraName, bestPlate);

			if (unitState != null)
			{
				double distanceGivenTime = GetDistanceGivenTime(adjustedReadTime);
				unitState = new MutableUnitState(unitState)
				{
					ArcLengthDistance = distanceGivenTime
				}.ToReadOnly();
			}

			var customFields = new List<RecordAttribute>();
			if (bestPlate.CustomFields != null)
			{
				foreach (var attribute in bestPlate.CustomFields)
				{
					// Empty values, "State Name" and the GNSS field names (compared
					// case-insensitively) are left out of the analytics attributes.
					if (!string.IsNullOrEmpty(attribute.Value) && attribute.Key != "State Name" &&
						!Constants.LicensePlateConstants.CustomFields.HnrGnssFieldNames.Any(x => string.Equals(attribute.Key, x, StringComparison.InvariantCultureIgnoreCase)))
					{

						customFields.Add(new RecordAttribute(attribute.Key, attribute.Value));
					}
				}
			}

			if (SettingsManager.SettingHighlightPlateOnContextImage && bestPlate.ContextRight - bestPlate.ContextLeft > 0 && bestPlate.ContextBottom - bestPlate.ContextTop > 0)
			{
				var plateCoordinates = new RecordAttribute("PlateInContext", string.Format("{0}, {1}, {2}, {3}", bestPlate.ContextLeft, bestPlate.ContextTop, bestPlate.ContextRight, bestPlate.ContextBottom));
				customFields.Add(plateCoordinates);
			}

			var speedUnit = SystemUnitManager.GetSpeedUnit(SettingsManager.SettingSystemUnit).ToLower();
			// Speed is forced to 0 when the unit is not moving. F0 rounds it, so 42.6 is written
			// as "43" followed by the lower-cased unit name.
			var speed = (unitState?.IsMoving == true) ? unitState.Speed : 0;
			var patrollerSpeedAttribute = new RecordAttribute("PatrollerSpeed", $"{speed:F0} {speedUnit}");
			customFields.Add(patrollerSpeedAttribute);

			var vehicle = new Vehicle(
				adjustedReadTime,
				unit,
				user,
				ReadSourceType.LPR,
				bestPlate.LprRead,
				unitState,
				GetReadLifeTimeManager(adjustedReadTime))
			{
				Location = vehicleLocation,
				ReadType = ReadType,
				LprImage = lprImage,
				ContextImage = contextImage,
				State = bestPlate.State,
				CameraOrientation = GetConfiguredOrientation(bestPlate.SourceUrl, bestPlate.LprCameraName),
				AnalyticsInfoAttributes = new RecordAttributeList(customFields),
				CurbSenseCityId = (int?)m_currentCurbSenseCityId
			};

			// The corrected UTC time is the read time in UTC plus GnssTimeDelta, and is set only
			// once a delta is known.
			if (GnssTimeDelta != TimeSpan.MinValue)
			{
				vehicle.GnssCorrectedTimeStampUtc = adjustedReadTime.ToUniversalTime() + GnssTimeDelta;
			}

			AddDopAnalyticsAttributes(vehicle);

			UpdateVehicleAddressInformations(vehicle, vehicleLocation, unitState);

			return AddAttributes(vehicle);
		}

		/// <summary>
		/// Speed and DoP always come from the precise location. Position, heading and timestamp are
		/// replaced only when every validity check passes; otherwise the reason is logged. Speed is
		/// converted from metres per second, so 10 m/s becomes 36 km/h.
		/// </summary>
		private UnitState GetNewUnitStatePositionFromPreciseGnssAgentLocation(PlateReaderServiceLicensePlate bestPlate, UnitState unitState)
		{
			PreciseGnssAgentLocation location = PreciseGnssAgentLocation.GetFromLicensePlateCustomFields(bestPlate.CustomFields);

			MutableUnitState newUnitState = new MutableUnitState(unitState);
			newUnitState.PreciseGnssAgentLocation = location;

			m_messageManager.PostDebugInfo(SourceName, $"PreciseGnssAgentLocation received from PlateReader read {bestPlate.LprRead}: " +
				$"Timestamp: {location.TimestampUTC}, " +
				$"Dop: {location.DoP}, " +
				$"Longitude: {location.Longitude}, " +
				$"Latitude: {location.Latitude}, " +
				$"EllipsoidHeight: {location.HeightEllipsoid}, " +
				$"SeaLevelHeight: {location.HeightSeaLevel}, " +
				$"GroundSpeed: {location.GroundSpeed}, " +
				$"MotionHeading: {location.MotionHeadingMapDegree}, " +
				$"VehicleHeading: {location.VehicleHeadingMapDegree}, " +
				$"OdometerDistance: {location.OdometerDistance}, " +
				$"VehicleStateDirection: {location.VehicleStateDirection}, " +
				$"VehicleStateMobility: {location.VehicleStateMobility}, " +
				$"VehicleStateIgnition: {location.VehicleStateIgnition}, " +
				$"GpsFixQuality: {location.GpsFixQuality}, " +
				$"NumberOfSatellites: {location.NumberSatellites}, " +
				$"NavState: {location.NavState}");

			newUnitState.Speed = location.GroundSpeed * 3600 / 1000; //Convert from m/s to km/h
			newUnitState.DoP = location.DoP;

			Coordinate coordinate = new Coordinate(location.Latitude, location.Longitude);
			// Point2D takes longitude as X and latitude as Y.
			var point = new Point2D(coordinate.Longitude, coordinate.Latitude);
			var invalidPositionReason = IsPositionValid(location);
			if (string.IsNullOrEmpty(invalidPositionReason))
			{
				newUnitState.Position = new Position
				(
					point,
					new Heading(location.VehicleHeadingMapDegree, AngleUnit.Degree)
				);

				// A default timestamp keeps the unit state's own time. Otherwise the UTC time is
				// converted to local time.
				if (location.TimestampUTC != default(DateTime))
				{
					newUnitState.TimeStamp = location.TimestampUTC.ToLocalTime();
				}
			}
			else
			{
				m_messageManager.PostWarning(SourceName, $"PreciseGnssAgentLocation was invalid and will be ignored for PlateReader read {bestPlate.LprRead} because {invalidPositionReason}.");
			}

			return newUnitState.ToReadOnly();
		}

		/// <summary>
		/// Each key is a check that must hold, and its value builds the reason text when the check
		/// fails. The first check requires both longitude and latitude to be nonzero. The range
		/// checks are inclusive at both ends.
		/// </summary>
		private readonly IReadOnlyDictionary<Func<PreciseGnssAgentLocation, bool>, Func<PreciseGnssAgentLocation, string>> m_invalidPositionCharacteristics = new Dictionary<Func<PreciseGnssAgentLocation, bool>, Func<PreciseGnssAgentLocation, String>>
			{
				{ p => p.Longitude != 0 && p.Latitude != 0, p => "Long and Lat equals (0,0)" },
				{ p => MinMaxEqual(-180, p.Longitude, 180) , p => $"Longitude in not within acceptable range [-180, 180] ({p.Longitude})" },
				{ p => MinMaxEqual(-90, p.Latitude , 90), p => $"Latitude in not within acceptable range [-90, 90] ({p.Latitude})" },
				{ p => p.GroundSpeed >= 0 , p => $"Ground speed is negative ({p.GroundSpeed})" },
				{ p => MinMaxEqual(-8000, p.HeightEllipsoid, 30000) , p => $"Height ellipsoid is not within acceptable range [-8000,30000] ({p.HeightEllipsoid})" },
				{ p => MinMaxEqual(-8000, p.HeightSeaLevel, 30000) , p => $"Height sea level is not within acceptable range [-8000,30000] ({p.HeightSeaLevel})" },
				{ p => p.NumberSatellites >= 0 , p => $"Number of satellites is negative ({p.NumberSatellites})" },
			};

		/// <summary>
		/// An empty string means every check passed. Otherwise the failing reasons are joined with
		/// " and ". For example, latitude 95 with ground speed -1 gives both the latitude and the
		/// speed reasons.
		/// </summary>
		private string IsPositionValid(PreciseGnssAgentLocation location)
		{
			return string.Join(" and ",
				m_invalidPositionCharacteristics
					.Where(kvp => !kvp.Key(location))
					.Select(kvp => kvp.Value(location)));
		}

		private bool IsPositionValid(double longitude, double latitude, double groundSpeed, double heightEllipsoid, double heightSeaLevel, int numberSatellites)
		{
			return longitude == 0 ^ latitude == 0 &&
				MinMaxEqual(-180, longitude, 180) &&
				MinMaxEqual(-90, latitude, 90) &&
				groundSpeed >= 0 &&
				MinMaxEqual(-8000, heightEllipsoid, 30000) &&
				MinMaxEqual(-8000, heightSeaLevel, 30000) &&
				numberSatellites >= 0;
		}

		/// <summary>
		/// Inclusive on both ends, so -180 and 180 both count as valid longitudes. Guard rejects a
		/// min that is greater than max.
		/// </summary>
		private static bool MinMaxEqual(double min, double value, double max)
		{
			Guard.IsNot(min > max, true, "min is greater than max");
			return min <= value && value <= max;
		}

		/// <summary>
		/// Copies the frame's fields into the shared m_convertedImage, replaces its data with the
		/// RGB conversion and marks it as RGB. The returned image is labelled RGB24 and carries no
		/// compressed flag.
		/// </summary>
		private CameraImage GetCameraImageFromYuyvRawImage(PlateReaderServiceRawImage source, string sourceUrl, string cameraName)
		{
			if (source == null)
				return null;

			//Not using the Clone function because it is compressing the data and we don't want that
			this.m_convertedImage.Copy(source);
			this.m_convertedImage.Data = source.YUVtoRGB();
			this.m_convertedImage.ColourFormat = PlateReaderServiceRawImage.ColourFormatType.RGB;

			return new CameraImage(
				this.m_convertedImage.Timestamp,
				sourceUrl,
				cameraName,
				ImagePixelFormatType.RGB24bpp,
				this.m_convertedImage.Width,
				this.m_convertedImage.Height,
				this.m_convertedImage.Stride,
				this.m_convertedImage.Data,
				ImageFileFormatType.Jpeg);
		}

		/// <summary>
		/// The connection-time cache is tried first, then the reader itself. Any exception gives
		/// null after a warning.
		/// </summary>
		private PlateReaderServiceCameraInfo GetCameraInfo(string plateReaderName, string cameraName)
		{
			try
			{
				lock (CameraNameInfos)
				{
					if (CameraNameInfos.ContainsKey(plateReaderName) && CameraNameInfos[plateReaderName].ContainsKey(cameraName))
					{
						return CameraNameInfos[plateReaderName][cameraName];
					}
				}

				PlateReaderService plateReader = GetPlateReader(plateReaderName);
				return plateReader == null || string.IsNullOrEmpty(cameraName) ? null : plateReader.GetCameraInfo(cameraName);
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning("ImmAdapter GetCameraInfo", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Looks up the orientation by host in the connection settings, so the plate's SourceUrl
		/// must equal the configured host. Each miss logs a warning and gives None.
		/// </summary>
		private CameraOrientationType GetConfiguredOrientation(string sharpSource, string lprCameraName)
		{
			if (string.IsNullOrEmpty(sharpSource) ||
				string.IsNullOrEmpty(lprCameraName) ||
				!m_connectionSettings.ContainsKey(sharpSource))
			{
				m_messageManager.PostWarning(SourceName, string.Format("Could not find camera orientation for source: {0} and LPR camera name: {1}", sharpSource, lprCameraName));
				return CameraOrientationType.None;
			}

			return m_connectionSettings[sharpSource].GetCameraOrientation(lprCameraName);
		}

		/// <summary>
		/// Maps each orientation to the value with the same name. Anything unlisted becomes None.
		/// </summary>
		private CommandManager.CameraOrientationType GetConvertedCameraOrientationType(CameraOrientationType cameraOrientation)
		{
			if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.Right)
				return CommandManager.CameraOrientationType.Right;
			else if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.Left)
				return CommandManager.CameraOrientationType.Left;
			else if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.None)
				return CommandManager.CameraOrientationType.None;
			else if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.RightFront)
				return CommandManager.CameraOrientationType.RightFront;
			else if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.LeftFront)
				return CommandManager.CameraOrientationType.LeftFront;
			else if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.LeftRear)
				return CommandManager.CameraOrientationType.LeftRear;
			else if (cameraOrientation == QualaZo.Common.Enumerations.CameraOrientationType.RightRear)
				return CommandManager.CameraOrientationType.RightRear;
			else
				return CommandManager.CameraOrientationType.None;
		}

		/// <summary>
		/// Estimates the arc length at a given time from the speed between the previous and current
		/// unit states. Example: 100 m at 10:00:00 and 110 m at 10:00:02 give 5 m/s. A read at
		/// 10:00:03 while moving forward gives 115, and 85 otherwise. A read at 09:59:59 gives 95.
		/// The result is 0 until two states exist, or when both states have the same time of day.
		/// </summary>
		private double GetDistanceGivenTime(DateTime time)
		{
			// Check args
			if (m_previousUnitState == null || m_currentUnitState == null)
			{
				return 0.000;
			}

			// Check that we don't have a DivideBy0 exception
			if (m_currentUnitState.TimeStamp.TimeOfDay.TotalSeconds == m_previousUnitState.TimeStamp.TimeOfDay.TotalSeconds)
			{
				return 0.000;
			}

			double meterPerSecond = (Math.Abs(m_currentUnitState.ArcLengthDistance - m_previousUnitState.ArcLengthDistance)) /
							  (m_currentUnitState.TimeStamp.TimeOfDay.TotalSeconds - m_previousUnitState.TimeStamp.TimeOfDay.TotalSeconds);

			double arcLengthGiveTime;
			double secondBetweenTimes = time.TimeOfDay.TotalSeconds - m_previousUnitState.TimeStamp.TimeOfDay.TotalSeconds;

			if (secondBetweenTimes >= 0)
				arcLengthGiveTime = m_currentUnitState.IsMovingForward ? (meterPerSecond * secondBetweenTimes) + m_previousUnitState.ArcLengthDistance
					: m_previousUnitState.ArcLengthDistance - (meterPerSecond * secondBetweenTimes);
			else
				arcLengthGiveTime = m_previousUnitState.ArcLengthDistance - (meterPerSecond * (secondBetweenTimes * -1));

			return arcLengthGiveTime;
		}

		/// <summary>
		/// Returns the first info that either is not LPR-sourced or lists the orientation. Null
		/// when none qualifies.
		/// </summary>
		private PlateReaderServiceExtended GetPlateReader(CameraOrientationType cameraOrientation)
		{
			foreach (PlateReaderInfo info in PlateReaderInfos)
			{
				if (info.Source != SourceType.LPR || info.CameraOrientations.Contains(cameraOrientation))
				{
					return GetPlateReader(info.Name);
				}
			}

			return null;
		}

		/// <summary>
		/// An empty or null name gives null without touching the dictionary.
		/// </summary>
		private PlateReaderServiceExtended GetPlateReader(string plateReaderName)
		{
			return string.IsNullOrEmpty(plateReaderName) || m_plateReaders == null ? null : m_plateReaders[plateReaderName];
		}

		/// <summary>
		/// Without real-time retention the default manager is returned. Otherwise expiry is the
		/// creation time in UTC plus the retention minutes; for example, a 30-minute setting and a
		/// read at 12:00 UTC expire at 12:30 UTC.
		/// </summary>
		private static LifeTimeManager GetReadLifeTimeManager(DateTime creation)
		{
			if (!SettingsManager.IsRealTimeReadRetentionEnabled)
			{
				return new LifeTimeManager();
			}
			else
			{
				return new LifeTimeManager(creation.ToUniversalTime() + TimeSpan.FromMinutes(SettingsManager.SettingsRealTimeReadRetentionTime));
			}
		}

		/// <summary>
		/// The translation is chosen in priority order: the configured override, then the plate's
		/// CarOffset, then the default for the camera's orientation. The result is null when the
		/// reader name, unit state provider, unit state or camera name is missing, or when the
		/// reader is not registered.
		/// </summary>
		private Point2D? GetVehicleLocation(UnitState unitState, string plateReaderName, string lprCameraName, PlateReaderServiceLicensePlate bestPlate = null)
		{
			if (string.IsNullOrEmpty(plateReaderName))
			{
				return null;
			}

			if (m_providerProvider.UnitStateProvider == null || unitState == null || lprCameraName == null)
			{
				return null;
			}

			if (!m_plateReaders.ContainsKey(plateReaderName))
			{
				m_messageManager.PostWarningOnceOverShortMesssage(SourceName, $"Plate reader {plateReaderName} not registered in ImmAdapter");
				return null;
			}

			//If we have an override for position translation, use it.
			//Otherwise, try to use the values from CustomFields.
			Vector2D translation = m_overrideTranslation ?? TryGetVehicleOffsetFromBestPlate(bestPlate, unitState) ?? GetDefaultVehicleOffset(plateReaderName, lprCameraName);
			Position translatedPosition = m_providerProvider.UnitStateProvider.GetTranslatedPosition(unitState, translation);
			return translatedPosition?.Location;
		}

		/// <summary>
		/// Gives a fixed heading for each configured orientation at DefaultPlateDistance; None and
		/// unlisted orientations use heading 0. The warning is logged only once per reader/camera
		/// pair.
		/// </summary>
		private Vector2D GetDefaultVehicleOffset(string plateReaderName, string lprCameraName)
		{
			CameraOrientationType orientation = GetConfiguredOrientation(plateReaderName, lprCameraName);

			Heading angle;

			switch (orientation)
			{
				case QualaZo.Common.Enumerations.CameraOrientationType.Left:
					angle = new Heading(-45);
					break;
				case QualaZo.Common.Enumerations.CameraOrientationType.LeftFront:
					angle = new Heading(0);
					break;
				case QualaZo.Common.Enumerations.CameraOrientationType.Right:
					angle = new Heading(45);
					break;
				case QualaZo.Common.Enumerations.CameraOrientationType.RightFront:
					angle = new Heading(180);
					break;
				case QualaZo.Common.Enumerations.CameraOrientationType.RightRear:
					angle = new Heading(-135);
					break;
				case QualaZo.Common.Enumerations.CameraOrientationType.LeftRear:
					angle = new Heading(135);
					break;
				default:
					angle = new Heading(0);
					break;
			}

			var readerCameraPair = new Tuple<string, string>(plateReaderName, lprCameraName);

			bool alreadyLoggedForThisCamera;

			if (!m_loggedCarOffsetOnce.TryGetValue(readerCameraPair, out alreadyLoggedForThisCamera) || !alreadyLoggedForThisCamera)
			{
				m_loggedCarOffsetOnce[readerCameraPair] = true;
				m_messageManager.PostWarning(SourceName, $"Could not retrieve CarOffset from CustomFields. Will use a default heading ({angle.Degree} degrees) at {DefaultPlateDistance}m for camera {plateReaderName}, {lprCameraName}. This will only be logged once.");
			}

			return new Vector2D(angle, DefaultPlateDistance);
		}

		/// <summary>
		/// Null when there is no plate or no unit position, or when the custom fields hold no
		/// CarOffset; the caller then uses the default offset. Both offsets are parsed from the
		/// custom fields, and debug fields with the unit position and, when present, the translated
		/// plate position are added to the same fields.
		/// </summary>
		private Vector2D? TryGetVehicleOffsetFromBestPlate(PlateReaderServiceLicensePlate bestPlate, UnitState unitState)
		{
			if (bestPlate == null || unitState?.Position == null)
				return null;

			var carOffset = CarOffset.ParseAndUpdateCustomFields(bestPlate.CustomFields);
			var plateOffset = PlateOffset.ParseAndUpdateCustomFields(bestPlate.CustomFields);


			//Debug
			bestPlate.CustomFields.Add("DebugPatrollerXYH", "(" + unitState.Position.Location.X.ToString(CultureInfo.InvariantCulture)
												   + ","
												   + unitState.Position.Location.Y.ToString(CultureInfo.InvariantCulture)
												   + ","
												   + unitState.Position.Heading.MapDegree.ToString("F1", CultureInfo.InvariantCulture) + ")");
			if (plateOffset != null)
			{
				var plateOffsetVector = new Vector2D(plateOffset.X, plateOffset.Y);
				Position transPlatePosition = m_providerProvider.UnitStateProvider.GetTranslatedPosition(unitState, plateOffsetVector);
				bestPlate.CustomFields.Add("DebugPlateXY", "(" + transPlatePosition.Location.X + ","
														   + transPlatePosition.Location.Y + ")");
			}
			//end Debug

			if (carOffset == null)
				return null;

			return new Vector2D(carOffset.X, carOffset.Y);
		}

		/// <summary>
		/// Connection events are serialised by m_lockHandler. For the matching info, it updates
		/// IsConnected. On connection it also refreshes the camera lists, logs firmware problems
		/// the first time, replaces the cached camera infos, applies the startup exposure and
		/// adapts the cameras. Afterwards it reconnects the unit to the gateway, regenerates
		/// diagnostics, raises the connection alert and starts an online-camera update.
		/// </summary>
		private void HandleConnectionChanged(object sender, ConnectionChangedEventArgs e)
		{
			try
			{
				if (m_disposed)
				{
					return;
				}

				if (string.IsNullOrEmpty(e.PlateReaderName))
				{
					m_messageManager.PostDebugInfo(SourceName, "HandleConnectionChanged(). No plate reader name available.");
					return;
				}

				lock (m_lockHandler)
				{
					bool plateReaderFound = false;

					// cant use any timeout because of the enumeration that is not thread safe
					// ReSharper disable once InconsistentlySynchronizedField
					foreach (PlateReaderInfo info in PlateReaderInfos)
					{
						if (info == null || info.Name != e.PlateReaderName) continue;

						plateReaderFound = true;

						m_messageManager.PostDebugInfo(SourceName,
							$"Changing connection state of Plate reader '{info.Name}' from {info.IsConnected} to {e.Connected}.");

						info.IsConnected = e.Connected;
						if (e.Connected)
						{
							PlateReaderService plateReader = m_plateReaders[e.PlateReaderName];
							if (plateReader == null)
							{
								m_messageManager.PostDebugInfo(SourceName,
									$"Plate reader '{e.PlateReaderName}' does not exist in ImmAdapter plate reader collection.");
								continue;
							}

							// Camera names are initialized here to be available for the source comboBox
							bool plateReaderFirstTime = (info.CameraNames == null || info.CameraNames.Count == 0)
								|| (info.LprCameraNames == null || info.LprCameraNames.Count == 0);

							if (plateReaderFirstTime)
								m_messageManager.PostDebugInfo(SourceName, $"Plate reader '{e.PlateReaderName}' first time connection (not initialized). Getting camera names...");
							else
								m_messageManager.PostDebugInfo(SourceName, $"Plate reader '{e.PlateReaderName}' reconnection. Getting camera names...");

							string[] cameraNames = plateReader.GetCameraNames();
							List<string> cameras = cameraNames == null ? null : new List<string>(cameraNames);
							Dictionary<string, PlateReaderServiceCameraInfo> cameraInfos = plateReader.GetCameraInfos(false);

							// If the names or infos are not available yet, the whole handler
							// returns here. IsConnected has already been set to true, and the
							// gateway, diagnostics and alert steps below are skipped for this
							// event.
							if (cameras == null || cameraInfos == null)
							{
								//Not yet ready
								return;
							}

							//We don't want to synch to avoid problems when using it on the UI thread

							info.CameraNames = cameras;
							info.LprCameraNames = plateReader.GetLprCameraNames().ToList();
							info.ContextCameraNames = plateReader.GetContextCameraNames().ToList();
							info.TireCameraNames = plateReader.GetTireCameraNames().ToList();

							if (plateReaderFirstTime)
							{
								info.FirmwareVersion = plateReader.GetFirmwareVersion();
								info.SerialNumber = plateReader.GetSerialNumber();
								info.MachineName = plateReader.GetMachineName();  // Update machine name (with host name in SHARP)
								info.SoftwareVersion = plateReader.GetSoftwareVersion();

								ComponentFirmwareVersion[] allComponentFirmwareVersions = plateReader.GetComponentFirmwareVersions();
								// A null component list gives empty lists. Known components below
								// their minimum version and unknown components are logged
								// separately.
								List<ComponentFirmwareVersion> badVersions = allComponentFirmwareVersions != null
									? allComponentFirmwareVersions.Where(v => v.IsKnownComponent && !v.IsVersionAcceptable).ToList()
									: new List<ComponentFirmwareVersion>();
								List<ComponentFirmwareVersion> unknownComponents = allComponentFirmwareVersions != null
									? allComponentFirmwareVersions.Where(v => !v.IsKnownComponent).ToList()
									: new List<ComponentFirmwareVersion>();

								// Log outdated firmwares
								if (badVersions.Any())
								{
									var badList = new StringBuilder();
									foreach (ComponentFirmwareVersion componentFirmwareVersion in badVersions)
									{
										if (badList.Length > 0)
										{
											badList.Append(", ");
										}
										badList.AppendFormat("{0}-{1} (ver: {2} vs {3})", componentFirmwareVersion.ComponentType, componentFirmwareVersion.ComponentId, componentFirmwareVersion.Version, componentFirmwareVersion.MinimumVersion);
									}

									m_messageManager.PostWarning(SourceName, $"Plate reader '{e.PlateReaderName}' has {badVersions.Count()} outdated firmware(s): {badList}");
								}

								// Log unknown components
								if (unknownComponents.Any())
								{
									var unknownList = new StringBuilder();
									foreach (ComponentFirmwareVersion componentFirmwareVersion in unknownComponents)
									{
										if (unknownList.Length > 0)
										{
											unknownList.Append(", ");
										}
										unknownList.AppendFormat("{0}-{1}", componentFirmwareVersion.ComponentType, componentFirmwareVersion.ComponentId);
									}

									m_messageManager.PostWarning(SourceName, $"Plate reader '{e.PlateReaderName}' has {unknownComponents.Count()} unknown component(s): {unknownList}");
								}
							}

							lock (CameraNameInfos)
							{
								var camerasStr = new StringBuilder();
								foreach (PlateReaderServiceCameraInfo cameraInfo in cameraInfos.Values)
									camerasStr.AppendFormat("'{0}', ", cameraInfo.Name);

								m_messageManager.PostInfo(SourceName, $"Plate reader '{e.PlateReaderName}' reports {cameraInfos.Count} cameras: {camerasStr}");

								// The cached infos are replaced rather than merged, so cameras
								// that are no longer reported disappear from the cache.
								if (CameraNameInfos.Keys.Contains(e.PlateReaderName))
								{
									CameraNameInfos.Remove(e.PlateReaderName);
								}

								CameraNameInfos.Add(e.PlateReaderName, cameraInfos);

							}

							// Set exposure to default
							SetExposureForAllCameras(e.PlateReaderName, cameraNames);
						}

						AdaptCamerasToConnectionChanged(info, e);

						break;
					}

					// The gateway is told about connected readers only while its client is
					// connected. Without a unit, Unit.UnknownUnit is sent.
					if (m_providerProvider.LiveAdapter != null &&
						m_providerProvider.LiveAdapter.SecurityCenterClient != null &&
						m_providerProvider.LiveAdapter.SecurityCenterClient.IsConnected)
					{

						List<PlateReaderInfo> plateReaders =
							PlateReaderInfos.Cast<PlateReaderInfo>()
											.Where(i => i.IsConnected)
											.ToList();
						m_providerProvider.LiveAdapter.ConnectUnitToGateway(Network.GetIpAddress(),
																			m_providerProvider.UnitProvider != null && m_providerProvider.UnitProvider.Unit != null ? m_providerProvider.UnitProvider.Unit : Unit.UnknownUnit,
																			plateReaders);
					}

					// Regenerate diagnostics.
					DiagnosticStateChanged?.Invoke(this, new EventArgs<Diagnostic>(GetCameraDiagnostics()));

					if (!plateReaderFound)
					{
						m_messageManager.PostDebugInfo(SourceName, "Could not update connected state of plate reader. PlateReaderInfos collection not initialized yet.");
					}

					// Runs whether or not a matching info was found. The online-camera update that
					// follows runs on a pool task and is skipped if another update is already
					// running.
					m_providerProvider.AlertConnectionChanged();

					// Update the list of cameras from the Security Center LPR app
					Task.Factory.StartNew(UpdateOnlineLprCameras);

				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostError(SourceName, "HandleConnectionChanged", ex);
			}
		}

		/// <summary>
		/// Plates are dropped after dispose, while reads are suspended, and when no user is logged
		/// in. LicensePlate is assigned first, which notifies the plate listeners before the
		/// vehicle is built. The vehicle is enqueued even if the Vehicle setter rejects it later,
		/// and the signal wakes the plate thread.
		/// </summary>
		private void HandleLicensePlateChanged(object sender, LicensePlateReaderServiceChangedEventArgs e)
		{
			// WARNING: ####################################################################
			// please do not change to lock readType, multi-camera may read simultaneous causing ACCI/pinged mobile units
			// to get multiple simultaneous plates, instead of one plate depending on what their read type

			lock (m_enqueueLock) //enforce sorted license plate generation
			{
				if (m_disposed)
				{
					return;
				}

				if (IsReadsSuspended)
				{
					return;
				}

				// When no user are associated to the patroller we don't want to read plates
				if (m_providerProvider.UserProvider.User == null)
				{
					return;
				}

				LicensePlate = e.BestPlate;

				Vehicle vehicle = CreateVehicleFromPlate(e.BestPlate);
				m_vehicleQueue.Enqueue(vehicle);

				ReadDoneByCameraOrientation?.Invoke(GetConvertedCameraOrientationType(vehicle.CameraOrientation));
				m_bestPlateEvent.Set();
			}
		}

		/// <summary>
		/// Fused reads without a vehicle throw. Otherwise the read becomes the current vehicle, or
		/// waits in the additional context images workflow.
		/// </summary>
		private void HandleReadFuserManagerFusedReadOutput(object sender, FusedReadOutputEventArgs<VehicleToReadFuserAdapter> fusedReadOutputEventArgs)
		{
			Guard.ArgumentNotNull(fusedReadOutputEventArgs, nameof(fusedReadOutputEventArgs));

			VehicleToReadFuserAdapter read = fusedReadOutputEventArgs.Read;
			if (read == null || read.Vehicle == null)
			{
				throw new Exception("read fuser output has invalid data.");
			}

			// Without an additional context images workflow the fused read becomes the current
			// vehicle directly. Otherwise the workflow publishes it later through
			// OnAdditionalContextImagesAdded.
			if (!SettingsManager.SettingUseAdditionalContextImages || AdditionalContextImagesWorkflow == null)
			{
				this.Vehicle = read.Vehicle;
				return;
			}

			AdditionalContextImagesWorkflow.AddReadToWaitingList(read.Vehicle);
		}

		/// <summary>
		/// Subscribes to the selector, then runs the handler once, so the current city is known
		/// before the first read.
		/// </summary>
		private void InitializeCurbSense()
		{
			if (!IsCurbSenseMode)
				return;

			m_curbSenseCitySelector.PropertyChanged += OnCurbSenseCitySelectorPropertyChanged;
			OnCurbSenseCitySelectorPropertyChanged(this, new PropertyChangedEventArgs(nameof(m_curbSenseCitySelector.Loaded)));
		}

		/// <summary>
		/// The city id stays null until the selector has loaded, and also while no city is
		/// selected. In curb sense mode, reads are rejected while it is null.
		/// </summary>
		private void OnCurbSenseCitySelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			long? cityId = null;
			if (m_curbSenseCitySelector.Loaded)
			{
				cityId = m_curbSenseCitySelector.SelectedCity?.Id;
			}

			m_currentCurbSenseCityId = cityId;
		}

		/// <summary>
		/// A port setting of 0 leaves the time server off.
		/// </summary>
		private void InitializePatrollerSntpService()
		{
			// No sharp clock synchronization on port 123 ?  If so exit.
			if (SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort == 0)
			{
				return;
			}

			// Initialize the sharp sntp server
			m_patrollerSntpServer = new PatrollerSntpServer(m_messageManager);
			m_patrollerSntpServer.Initialize(SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort);
		}

		/// <summary>
		/// Each non-null reader is registered under its machine name and becomes the selected
		/// reader, so the last one ends up selected. Its info starts disconnected, with the
		/// orientations configured for that host. A non-None orientation used more than once across
		/// readers logs an error; None may repeat. Any exception stops the loop and is logged as a
		/// warning.
		/// </summary>
		private void InitializePlateReaders(ICollection<PlateReaderServiceExtended> plateReaders)
		{
			if (plateReaders == null || plateReaders.Count <= 0)
			{
				m_messageManager.PostDebugInfo(SourceName, "InitializePlateReader: no plate readers in argument.");
				return;
			}

			try
			{
				var cameraOrientations = new ArrayList();

				foreach (PlateReaderServiceExtended plateReader in plateReaders)
				{
					if (plateReader == null)
					{
						m_messageManager.PostDebugInfo(SourceName, "InitializePlateReaders: null pointer in collection.");
						continue;
					}

					m_plateReaders.Add(plateReader.GetMachineName(), plateReader);

					SelectedPlateReader = plateReader;

					var cameraOrientationSettings = new Dictionary<string, CameraOrientationType>();
					if (SettingsManager.SettingConnections.Count(conn => conn.PlateReaderHost == plateReader.GetMachineName()) > 0)
					{
						ConnectionSettings connection = SettingsManager.SettingConnections.First(conn => conn.PlateReaderHost == plateReader.GetMachineName());
						foreach (OrientationPerCameraSettings setting in connection.SettingCamerasOrientation)
						{
							cameraOrientationSettings.Add(setting.LprCameraName, setting.CameraOrientation);
						}
					}
					AddPlateReaderInfo(new PlateReaderInfo(SettingsManager.SettingSourceType, plateReader.GetMachineName(), null, cameraOrientationSettings, false));

					foreach (CameraOrientationType cameraOrientation in cameraOrientationSettings.Values)
					{
						if (cameraOrientations.Contains(cameraOrientation))
						{
							m_messageManager.PostError("PlateEventAccumulator", "Two or more plate reader servers have the same camera orientation. Please change the camera orientation in order to be unique.");
						}
						else if (cameraOrientation != CameraOrientationType.None)
						{
							cameraOrientations.Add(cameraOrientation);
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_messageManager.PostWarning(InitializationSourceName, "IMM InitializePlateReaders", ex.Message);
			}
		}

		/// <summary>
		/// A background thread does not keep the process alive if Dispose is never called.
		/// </summary>
		private void InitializePlateThread()
		{
			m_plateThread = new Thread(PlateThreadRun)
			{
				Name = "ImmAdapter.PlateThreadRun",
				IsBackground = true,
			};
			m_plateThread.Start();
		}

		/// <summary>
		/// The tire workflow exists only when overtime with tire images is configured. Otherwise
		/// TireImagingWorkflow stays null.
		/// </summary>
		private void InitializeTireDistanceCalculator(IDatabaseAdapter databaseAdapter)
		{
			if (SettingsManager.SettingUseOvertime != OvertimeType.OvertimeWithTireImages)
			{
				return;
			}

			TireImagingWorkflow = new Workflows.TireImagingWorkflow(databaseAdapter);
			if (TireImagingWorkflow == null)
			{
				throw new Exception("Cannot create TireDistanceCalculator");
			}
		}

		/// <summary>
		/// Skipped when additional context images are off or the Patroller runs standalone. In that
		/// case, fused reads become the current vehicle directly.
		/// </summary>
		private void InitializeAdditionalContextImagesWorkflow()
		{
			if (!SettingsManager.SettingUseAdditionalContextImages || SettingsManager.IsStandalone)
			{
				return;
			}


			AdditionalContextImagesWorkflow = new AdditionalContextImagesWorkflow(new ExternalCamerasManager(),
				new ReadImageManager(new global::Lantedor.QualaZo.Common.Timers.StandardTimerFactory()),
				new ImageStitcher(MessageManager.This))
			{
				ReplaceContextImageWithOverviewImage = SettingsManager.SettingReplaceContextImageWithOverviewImage
			};

			if (AdditionalContextImagesWorkflow == null)
			{
				throw new Exception("Cannot create AdditionalContextImagesWorkflow.");
			}

			AdditionalContextImagesWorkflow.AdditionalContextImagesAdded += OnAdditionalContextImagesAdded;

			AdditionalContextImagesWorkflow.Initialize();
		}

		/// <summary>
		/// Feeds queued vehicles to the read fuser in order. When the queue yields no vehicle and
		/// is empty, the thread waits for the next signal. A Set that happens while the thread is
		/// busy keeps the event signalled, so that wake-up is not lost. Other exceptions are logged
		/// and the loop continues until m_disposed is set.
		/// </summary>
		private void PlateThreadRun()
		{
			while (!m_disposed)
			{
				try
				{
					Vehicle vehicle = m_vehicleQueue.Dequeue();
					if (vehicle != null)
					{
						m_readFuserManager.AddRead(new VehicleToReadFuserAdapter(vehicle), vehicle.CameraOrientation);
					}
					else if (m_vehicleQueue.Count == 0)
					{
						m_bestPlateEvent.WaitOne();
					}

				}
				catch (ThreadAbortException)
				{
					// exit
					break;
				}
				catch (Exception ex)
				{
					m_messageManager.PostError(SourceName, "Error in PlateThreadRun: " + ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Vehicles completed by the workflow go through the same validation in the Vehicle setter.
		/// </summary>
		private void OnAdditionalContextImagesAdded(object sender, VehicleChangedEventArgs e)
		{
			Vehicle = e.Vehicle;
		}

		private void OnLicensePlateChanged()
		{
			// The event arguments also carry the current GNSS time delta.
			m_licensePlateChanged?.Invoke(this, new LicensePlateEventArgs(m_licensePlate, GnssTimeDelta));
		}

		private void OnVehicleChanged(VehicleChangedEventArgs e)
		{
			VehicleChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Applies the configured startup exposure to every camera reported on connection,
		/// including on each reconnection.
		/// </summary>
		private void SetExposureForAllCameras(string plateReaderName, ICollection<string> cameraNames)
		{
			if (string.IsNullOrEmpty(plateReaderName) || cameraNames == null || cameraNames.Count <= 0)
			{
				return;
			}

			foreach (string cameraName in cameraNames)
			{
				SetCameraExposure(plateReaderName, cameraName, SettingsManager.SettingCameraExposureOnStartup);
			}
		}

		/// <summary>
		/// Callers hold m_lock through the SelectedPlateReader setter. The name is found by
		/// indexing m_plateReaders with the reader; a null reader gives an empty name.
		/// </summary>
		private void SetSelectedPlateReader(PlateReaderServiceExtended plateReader)
		{
			m_selectedPlateReader = plateReader;
			if (m_selectedPlateReader != null && m_plateReaders != null)
			{
				m_selectedPlateReaderName = m_plateReaders[m_selectedPlateReader];
			}
			else
			{
				m_selectedPlateReaderName = string.Empty;
			}
		}

		/// <summary>
		/// Wakes the thread, gives it 500 ms to leave its loop, then aborts it and waits up to 5 s
		/// more. Errors are ignored, and the field is always cleared.
		/// </summary>
		private void StopPlateThread()
		{
			if (m_plateThread == null)
			{
				return;
			}

			try
			{
				if (!m_plateThread.IsAlive)
				{
					return;
				}

				m_bestPlateEvent.Set();
				if (!m_plateThread.Join(500))
				{
					m_plateThread.Abort();
					m_plateThread.Join(5000);
				}
			}
			catch
			{
				// Ignore
			}
			finally
			{
				m_plateThread = null;
			}
		}

		/// <summary>
		/// Does nothing unless the unit has a position and a vehicle location was computed. The
		/// absolute speed is cast to ushort for the map matching call. Without a match, the address
		/// is left unchanged.
		/// </summary>
		private void UpdateVehicleAddressInformations(Vehicle vehicle, Point2D? newVehicleLocation, UnitState unitState)
		{
			if (unitState == null || unitState.Position == null || newVehicleLocation == null || vehicle == null)
			{
				return;
			}

			IMapGeodecoder geoCoder = m_providerProvider.MapGeodecoder;
			if (geoCoder != null)
			{
				MapMatchingPoint mapMatchingPoint = geoCoder.ComputeMapMatching(newVehicleLocation.Value, (ushort)Math.Abs(unitState.Speed), unitState.Position.Heading, true);
				if (mapMatchingPoint != null)
				{
					vehicle.Address = new Address((int)mapMatchingPoint.CivicNumber,
						mapMatchingPoint.StreetName, mapMatchingPoint.City, mapMatchingPoint.PostalCode,
						mapMatchingPoint.StreetBlock.BackwardIntersection, mapMatchingPoint.StreetBlock.ForwardIntersection);
				}
			}
		}

		#endregion

		#region IDiagnosticProvider

		/// <summary>
		/// The disconnected camera diagnostic states.
		/// </summary>
		internal List<Diagnostic> Diagnostics
		{
			// A single-item list. The item is null when building the diagnostic failed.
			get
			{
				return new List<Diagnostic>
				{
					GetCameraDiagnostics()
				};
			}
		}

		/// <summary>
		/// The disconnected camera diagnostic states.
		/// </summary>
		List<Diagnostic> IDiagnosticProvider.Diagnostics
		{
			get { return Diagnostics; }
		}

		/// <summary>
		/// Adds the configured orientations that are not online to the tire cameras lacking
		/// configuration. Hosts without orientations add nothing to CameraCount.
		/// </summary>
		public int GetDisconnectedCamerasCount()
		{
			ConnectedCameras connectedLprCameras = GetConnectedLprCameras();
			DisconnectedCameras disconnectedCameras = GetDisconnectedCameras(connectedLprCameras);
			return disconnectedCameras.CameraCount + m_tireCameraConfigurationStates.CountInvalid();
		}

		/// <summary>
		/// A host without configured orientations gets an empty entry, which counts as not
		/// configured. Each configured orientation that is not online is added under its localised
		/// name when a resource exists, and its enum name otherwise.
		/// </summary>
		private static DisconnectedCameras GetDisconnectedCameras(ConnectedCameras connectedCameras)
		{
			var disconnectedCameras = new DisconnectedCameras();

			//Fill the list of expected cameras
			foreach (ConnectionSettings settings in SettingsManager.SettingConnections)
			{
				string host = settings.PlateReaderHost;
				if ((settings.SettingCamerasOrientation == null) || (settings.SettingCamerasOrientation.Length == 0))
				{
					disconnectedCameras.AddHost(host);
					continue;
				}

				foreach (OrientationPerCameraSettings orientationPerCameraSetting in settings.SettingCamerasOrientation)
				{
					if (connectedCameras.IsConnected(orientationPerCameraSetting.CameraOrientation))
						continue;

					string orientationCamera = orientationPerCameraSetting.CameraOrientation.ToString();

					EnumerationAttribute attr = orientationPerCameraSetting.CameraOrientation.GetEnumerationAttribute();
					if (attr != null && attr.ResourceId != null)
					{
						orientationCamera = LanguageHelper.GetString(attr.ResourceId);
					}

					disconnectedCameras.AddOrientedCamera(host, orientationCamera);
				}
			}

			return disconnectedCameras;
		}

		/// <summary>
		/// Only the first matching case is reported: offline cameras, then exactly one host without
		/// orientation configuration, then no connections at all, then tire cameras without
		/// configuration. Example: 3 configured orientations with 1 offline gives the disconnected
		/// message with 2, 3 and the offline name. Any exception gives null after a debug log.
		/// </summary>
		private Diagnostic GetCameraDiagnostics()
		{
			try
			{
				ConnectedCameras connectedLprCameras = GetConnectedLprCameras();
				DisconnectedCameras disconnectedCameras = GetDisconnectedCameras(connectedLprCameras);
				var tireCameraStates = m_tireCameraConfigurationStates.ToArray();

				// Add all error messages
				string description;
				DiagnosticState state = DiagnosticState.Running;

				if (disconnectedCameras.HasOfflineCameras)
				{
					// Missing cameras trump missing wheel image configuration.
					string hosts = string.Join(", ", disconnectedCameras.ToList());
					// Counts only orientations other than None, across all connections.
					int cameraCount = GetConfiguredLprCameraCount();
					description = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_CAMERAS_DISCONNECTED, cameraCount - disconnectedCameras.CameraCount, cameraCount, hosts);
					state = DiagnosticState.Error;
				}
				// Cameras configured, but no orientation has been set in the PlateReader.
				else if (disconnectedCameras.NotConfiguredCameraCount == 1)
				{
					description = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_CAMERAS_NOT_CONFIGURED);
					state = DiagnosticState.Error;
				}
				// No camera has been added to Patroller
				else if (!SettingsManager.SettingConnections.Any())
				{
					description = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_CAMERAS_DISCONNECTED, 0, 0, "0");
					state = DiagnosticState.Error;
				}
				else if (tireCameraStates.Any(s => s.Item2 == false))
				{
					description = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_TIRE_CAMERAS_UNCONFIGURED,
						string.Join(", ", tireCameraStates.Where(s => s.Item2 == false)
															.Select(kvp => kvp.Item1)));
					state = DiagnosticState.Error;
				}
				else
				{
					description = Language.STE_PATROLLER_DIAGNOSTICS_CAMERAS_RUNNING;
				}

				return new Diagnostic
				(
					category: Language.STE_LABEL_EXPANDO_ENTITYNAME_UC_CAMERAS,
					state: state,
					message: description
				);

			}
			catch (Exception ex)
			{
				MessageManager.This.PostDebugInfo(SourceName, "Cameras diagnostics failed.", ex);
			}

			return null;
		}

		private int GetConfiguredLprCameraCount()
		{
			int count = 0;
			//Fill the list of expected cameras
			foreach (ConnectionSettings settings in SettingsManager.SettingConnections)
			{
				if (settings.SettingCamerasOrientation == null) continue;

				foreach (OrientationPerCameraSettings orientationPerCameraSetting in settings.SettingCamerasOrientation)
				{
					if (orientationPerCameraSetting.CameraOrientation != CameraOrientationType.None)
					{
						count++;
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Returns a copy made under the lock, so diagnostics never see a list in the middle of
		/// replacement.
		/// </summary>
		private ConnectedCameras GetConnectedLprCameras()
		{
			var connectedLprCameras = new ConnectedCameras();
			lock (m_onlineLprCameras)
			{
				connectedLprCameras.Replace(m_onlineLprCameras);
			}

			return connectedLprCameras;
		}

		/// <summary>
		/// The first update runs immediately, then every 5 seconds on a pool thread.
		/// </summary>
		private void MonitorOnlineCameras()
		{
			m_monitorOnlineCameraTimer = new Timer(state => UpdateOnlineLprCameras());

			//Track changes in a separate task every X seconds
			m_monitorOnlineCameraTimer.Change(dueTime: 0, period: 5 * 1000); //X=5
		}

		/// <summary>
		/// Both the timer and HandleConnectionChanged start this method. The flag makes an
		/// overlapping call return at once instead of waiting. A camera counts as online only when
		/// its reader is connected, its orientation is not None, and its latest image is non-empty
		/// and no more than 5 seconds away from now.
		/// </summary>
		private void UpdateOnlineLprCameras()
		{
			// SW-26986: Prevent concurrent execution of UpdateOnlineLprCameras method.
			lock (m_updatingOnlineCamerasSyncRoot)
			{
				if (m_updatingOnlineCameras)
				{
					return;
				}
				m_updatingOnlineCameras = true;
			}

			try
			{
				DateTime utcNow = DateTime.UtcNow;
				// 5 seconds is a generous time span to also cover slower camera (e.g. DC1100, when increasing resolution.
				// Ultimately, a plate thumbnail is sent with each 'cheap' plate read. Therefore this indicates whether the
				// Patroller can receive read results.
				TimeSpan resultLatencyLimit = TimeSpan.FromSeconds(5);

				var onlineLprCameras = new ConnectedCameras();

				bool allCamerasConnected = true;
				foreach (PlateReaderInfo info in PlateReaderInfos)
				{
					if (info == null || info.Source != SourceType.LPR)
						continue;

					if (!info.IsConnected)
					{
						allCamerasConnected = false;
					}
					else if (info.LprCameraNames != null)
					{
						foreach (var cameraName in info.LprCameraNames)
						{

							CameraOrientationType orientationType = info.GetOrientationByCameraName(cameraName);
							if (orientationType == CameraOrientationType.None)
							{
								// In case of Tire camera(s) info.LprCameraNames contains the tire camera name
								continue;
							}

							CameraImage image = GetCameraImage(info.Name, cameraName);
							if (image == null)
							{
								continue;
							}

							// With a GNSS delta, "now" is shifted back by the delta. Example: now
							// 12:00:10, image at 12:00:03 gives 7 s and the camera is offline.
							// With a delta of 2 s the age is exactly 5 s, which is not above the
							// limit, so the camera counts as online. Duration makes image times in
							// the future count the same way.
							TimeSpan realTime = GnssTimeDelta != TimeSpan.MinValue
								? utcNow - GnssTimeDelta - image.TimeStamp.ToUniversalTime()
								: utcNow - image.TimeStamp.ToUniversalTime();

							if (image.Size <= 0 || realTime.Duration() > resultLatencyLimit)
							{
								MessageManager.This.PostDebugInfo(SourceName, $"Image size : {image.Size} " +
									$"- PlateReaderInfos.Name : {info.Name} - CameraName : {cameraName} " +
									$"- Using Gnss : {GnssTimeDelta != TimeSpan.MinValue} " +
									$"- utcNow : {utcNow} " +
									$"- GnssTimeDelta : {GnssTimeDelta} " +
									$"- image.TimeStamp.ToUniversalTime() : {image.TimeStamp.ToUniversalTime()} " +
									$"- realTime.Duration() : {realTime.Duration()} " +
									$"- limit : {resultLatencyLimit}");
								continue;
							}

							onlineLprCameras.AddCamera(orientationType);
						}
					}
				}

				bool anyCameraStateChanged;
				lock (m_onlineLprCameras)
				{
					// Only a change in the number of online cameras regenerates diagnostics. The
					// online list is replaced in every case.
					anyCameraStateChanged = m_onlineLprCameras.Count() != onlineLprCameras.Count();
					m_onlineLprCameras.Replace(onlineLprCameras);
				}
				// Raised on every update, changed or not.
				AllCamerasConnected?.Invoke(allCamerasConnected);
				if (anyCameraStateChanged)
				{
					// Regenerate diagnostics.
					DiagnosticStateChanged?.Invoke(this, new EventArgs<Diagnostic>(GetCameraDiagnostics()));
				}
			}
			finally
			{
				// The flag is cleared in finally, so an exception does not block all later
				// updates.
				lock (m_updatingOnlineCamerasSyncRoot)
				{
					m_updatingOnlineCameras = false;
				}
			}
		}

		#endregion

		#region Highlight Pen

		/// <summary>
		/// The pens are static and shared by every highlight. The 5-pixel yellow frame is drawn
		/// over a black one of the same width.
		/// </summary>
		private static readonly Pen HighlightPen = new Pen(Color.Yellow, 5)
		{
			Alignment = System.Drawing.Drawing2D.PenAlignment.Center
		};

		private static readonly Pen ShadowPen = new Pen(Color.Black, 5)
		{
			Alignment = System.Drawing.Drawing2D.PenAlignment.Center
		};

		#endregion

		/// <summary>
		/// Orientations of the cameras that passed the last freshness check. Every access locks on
		/// this instance.
		/// </summary>
		private readonly ConnectedCameras m_onlineLprCameras = new ConnectedCameras();
		/// <summary>
		/// Guards only m_updatingOnlineCameras, not the update work itself.
		/// </summary>
		private readonly object m_updatingOnlineCamerasSyncRoot = new object();
		private bool m_updatingOnlineCameras;

		/// <summary>
		/// List of online orientations. Duplicates are kept, so two cameras with the same
		/// orientation count twice. The class has no locking of its own.
		/// </summary>
		private sealed class ConnectedCameras : IEnumerable<CameraOrientationType>
		{
			private readonly List<CameraOrientationType> m_cameras;

			public ConnectedCameras()
			{
				m_cameras = new List<CameraOrientationType>();
			}

			public void AddCamera(CameraOrientationType camera)
			{
				m_cameras.Add(camera);
			}

			public IEnumerator<CameraOrientationType> GetEnumerator()
			{
				return m_cameras.GetEnumerator();
			}

			public bool IsConnected(CameraOrientationType orientationType)
			{
				return m_cameras.Contains(orientationType);
			}

			/// <summary>
			/// Clears this instance, then copies the other instance's items.
			/// </summary>
			internal void Replace(ConnectedCameras connectedCameras)
			{
				m_cameras.Clear();
				foreach (CameraOrientationType camera in connectedCameras)
				{
					m_cameras.Add(camera);
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return m_cameras.GetEnumerator();
			}
		}

		/// <summary>
		/// Maps each host to the display names of its missing orientations. An empty list marks a
		/// host that has no orientation configuration.
		/// </summary>
		private sealed class DisconnectedCameras : IEnumerable<string>
		{
			private readonly Dictionary<string, List<string>> m_orientationNamesByHosts;

			/// <summary>
			/// Sums the missing names over all hosts. Hosts with empty lists add nothing.
			/// </summary>
			public int CameraCount
			{
				get
				{
					int count = 0;
					foreach (KeyValuePair<string, List<string>> kvp in m_orientationNamesByHosts)
					{
						count += kvp.Value.Count;
					}
					return count;
				}
			}
			public bool HasOfflineCameras
			{
				get
				{
					return m_orientationNamesByHosts.Any(h => h.Value.Count > 0);
				}
			}

			/// <summary>
			/// Counts the hosts whose list is empty. GetCameraDiagnostics uses the case where this
			/// is exactly one.
			/// </summary>
			public int NotConfiguredCameraCount
			{
				get
				{
					return m_orientationNamesByHosts.Count(h => h.Value.Count == 0);
				}
			}

			public DisconnectedCameras()
			{
				m_orientationNamesByHosts = new Dictionary<string, List<string>>();
			}

			/// <summary>
			/// Adding the same host twice throws.
			/// </summary>
			public void AddHost(string hostName)
			{
				if (m_orientationNamesByHosts.ContainsKey(hostName))
				{
					throw new Exception("The host has already been added");
				}
				m_orientationNamesByHosts.Add(hostName, new List<string>());
			}

			/// <summary>
			/// Creates the host entry on first use, so hosts need not be added beforehand.
			/// </summary>
			public void AddOrientedCamera(string hostName, string cameraName)
			{
				if (!m_orientationNamesByHosts.ContainsKey(hostName))
				{
					AddHost(hostName);
				}
				m_orientationNamesByHosts[hostName].Add(cameraName);
			}

			/// <summary>
			/// Flattens the missing names of every host into one sequence. The host names
			/// themselves are not included.
			/// </summary>
			public IEnumerator<string> GetEnumerator()
			{
				List<string> hostsDescriptions = new List<string>();
				foreach (KeyValuePair<string, List<string>> kvp in m_orientationNamesByHosts)
				{
					hostsDescriptions.AddRange(kvp.Value);
				}
				return hostsDescriptions.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}
