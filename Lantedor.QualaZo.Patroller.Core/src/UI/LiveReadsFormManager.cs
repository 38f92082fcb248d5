/*
 * Keeps the live-reads screen's camera side (Left, Right or Both) and read type in step with the
 * zone, permit, polygon, MLPI and vehicle state held by providers. Those providers are fetched
 * from the service locator on every access. The selection properties forward to the zone provider
 * under local locks, and ReadType forwards to the vehicle provider. Camera state lives in
 * m_cameraButtonTag and DesiredLeftRightMode. UpdateEnableCameraButton reconciles both against the
 * number of connected LPR cameras, and through DeltaActiveCameras it enables or disables left or
 * right orientation groups on the camera presenter. Construction registers the instance on the
 * provider event hubs, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Patroller.Core.UI.Presenters;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.UI
{
    /// <summary>
    /// LiveReadFormManager.
    /// </summary>
    public class LiveReadsFormManager : IDisposable, IVehicleProvider, IVehicleListener, IZoneListener
    {
        #region Constants

        //--------------------------------------------------
        public const string BothTag = "Both";
        /// <summary>
        /// Together with BothTag, these are the only tags that CycleToNextCamera and
        /// DeltaActiveCameras act on; DeltaActiveCameras treats a null previous tag as Both.
        /// </summary>
        public const string LeftTag = "Left";
        public const string RightTag = "Right";
        #endregion

        #region Fields

        /// <summary>
        /// Guards the polygon selection alone; the zone, permit and MLPI selections share
        /// m_selectedZoneLock, so within this class those three are never read or written at the
        /// same time.
        /// </summary>
        private readonly object m_selectedPolygonLock = new object();
        private readonly object m_selectedZoneLock = new object();
        /// <summary>
        /// Held for the whole of UpdateEnableCameraButton so that only one camera reconciliation
        /// runs at a time.
        /// </summary>
        private readonly object m_selectedCameraLock = new object();
        /// <summary>
        /// Fixed at construction from the installation type; decides which kind of selection
        /// IsZoneSelected checks.
        /// </summary>
        private readonly ZoneModeType m_zoneMode;
        /// <summary>
        /// Current camera selection: LeftTag, RightTag, BothTag or null. After
        /// UpdateCameraOrientations it can also be a comma-joined list of orientation names.
        /// </summary>
        private string m_cameraButtonTag;
        /// <summary>
        /// Set when two LPR cameras are expected but only one is connected; UpdateConnectionState
        /// uses it to return to Both once both cameras reconnect.
        /// </summary>
        private bool m_initializedWithOneCamera;
        /// <summary>
        /// Number of LPR cameras with a usable orientation, connected or not, as of the last
        /// InitializeCameraSelection; zero until that runs.
        /// </summary>
        private int m_nbTotalLpr;

        /// <summary>
        /// Created on first read of the SelectCameraPresenter property.
        /// </summary>
        private ISelectCameraPresenter m_selectCameraPresenter;

        //--------------------------------------------------

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public LiveReadsFormManager()
        {
            // ZoneModeShort reduces the configured installation type to the zone mode that this
            // instance keeps for its whole lifetime.
            m_zoneMode = PatrollerInstallationTypeExtensions.ZoneModeShort(QualazoServices.Get<IConfigurationService>().InstallationType);

            VehicleChanged?.Invoke(this, null);

            // Registers this instance as a listener on the provider event hubs; Dispose undoes the
            // registration.
            InitializeProviders();
        }

        #endregion

        #region IProvider<IVehicleListener> Members

        // -------------------------------------------------
        public event ProviderEventArgsDelegate<IVehicleProvider, VehicleChangedEventArgs> VehicleChanged;

        #endregion

        #region IVehicleProvider Members

        //----------------------------------------------------
        public string CameraButtonTag
        {
            get
            {
                // Reading the tag first runs the full camera reconciliation, so this getter takes
                // m_selectedCameraLock and can change orientations on the presenter.
                UpdateButtons();
                return m_cameraButtonTag;
            }
        }

        //----------------------------------------------------
        public string DesiredLeftRightMode { get; private set; }

        //----------------------------------------------------
        public bool ExistTimeStamps { get; private set; }

        //----------------------------------------------------
        public bool IsLeftRightMode { get; private set; }

        //----------------------------------------------------
        public bool IsPermitSelected => (SelectedPermit != null && !string.IsNullOrEmpty(SelectedPermit.Name));

        //----------------------------------------------------
        public bool IsReadTypeOvertime => (ReadType & ReadType.Overtime) != 0;

        //----------------------------------------------------
        public bool IsSamePositionParallelZone => (Provider.ZoneProvider != null && Provider.ZoneProvider.IsSamePositionParallelZone);

        //----------------------------------------------------
        public bool IsZoneSelected
        {
            get
            {
                // Without a zone provider no selection can exist, whatever the mode.
                if (Provider.ZoneProvider == null)
                    return false;

                // Each mode checks only its own kind of selection, and a selection with a null or
                // empty name counts as none.
                if (m_zoneMode == ZoneModeType.PolygonMode) { var polygon = SelectedPolygon; return polygon != null && !string.IsNullOrEmpty(polygon.Name); }
                if (m_zoneMode == ZoneModeType.MLPI) { var location = SelectedMLPILocation; return location != null && !string.IsNullOrEmpty(location.Name); }
                if (m_zoneMode == ZoneModeType.ShortTermMode || m_zoneMode == ZoneModeType.OvertimeLpiMode) { var zone = SelectedZone; return zone != null && !string.IsNullOrEmpty(zone.Name); }

                // Any other zone mode reports no selection.
                return false;
            }
        }

        //----------------------------------------------------
        public List<Mlpi> MLPIs => (Provider.ZoneProvider != null) ? Provider.ZoneProvider.MLPIs : null;

        //----------------------------------------------------
        public bool OvertimeEnabled => (Provider.HitProvider != null && GetZoneEnabled(Provider.HitProvider.UseOvertime));

        //----------------------------------------------------
        public bool PermitEnabled => (Provider.HitProvider != null && GetZoneEnabled(Provider.HitProvider.UsePermit));

        //----------------------------------------------------
        public List<Permit> Permits => (Provider.ZoneProvider != null) ? Provider.ZoneProvider.PermitState.Permits : null;

        //----------------------------------------------------
        public ICollection<NamedPolygon2D> Polygons => (Provider.ZoneProvider != null) ? Provider.ZoneProvider.ZoneState.GetSortedPolygons().ToList() : null;

        //----------------------------------------------------
        private static IProviderProvider Provider { get { return QualazoServices.Get<IProviderProvider>(); } }

        //----------------------------------------------------
        public ReadType ReadType
        {
            // Falls back to Standard when there is no vehicle provider; in that case the setter
            // silently drops the value.
            get { return Provider.VehicleProvider != null ? Provider.VehicleProvider.ReadType : ReadType.Standard; }
            set { if (Provider.VehicleProvider != null) Provider.VehicleProvider.ReadType = value; }
        }

        /// <summary>
        /// Get the SelectCameraPresenter
        /// </summary>
        public ISelectCameraPresenter SelectCameraPresenter
        {
            get
            {
                // InitializeCameraSelection runs before the presenter is created, so m_nbTotalLpr
                // and IsLeftRightMode are already set when it first exists.
                if (m_selectCameraPresenter == null)
                {
                    InitializeCameraSelection();
                    m_selectCameraPresenter = new SelectCameraPresenter();
                }
                return m_selectCameraPresenter;
            }
        }

        //----------------------------------------------------
        public MlpiLocation SelectedMLPILocation
        {
            // Reads and writes take m_selectedZoneLock, which SelectedPermit and SelectedZone
            // share.
            get { lock (m_selectedZoneLock) return (Provider.ZoneProvider == null) ? null : Provider.ZoneProvider.SelectedMLPILocation; }
            set { lock (m_selectedZoneLock) { if (Provider.ZoneProvider != null) Provider.ZoneProvider.SelectedMLPILocation = value; } }
        }

        //----------------------------------------------------
        public Permit SelectedPermit
        {
            get { lock (m_selectedZoneLock) return (Provider.ZoneProvider == null) ? null : Provider.ZoneProvider.PermitState.CurrentPermit; }
            // The write goes through ForceCurrentPermit on the permit state rather than a plain
            // assignment.
            set { lock (m_selectedZoneLock) { if (Provider.ZoneProvider != null) Provider.ZoneProvider.PermitState.ForceCurrentPermit(value); } }
        }

        //----------------------------------------------------
        public NamedPolygon2D SelectedPolygon
        {
            get { lock (m_selectedPolygonLock) return (Provider.ZoneProvider == null) ? null : Provider.ZoneProvider.ZoneState.CurrentPolygon; }
            set { lock (m_selectedPolygonLock) { if (Provider.ZoneProvider != null) Provider.ZoneProvider.ZoneState.ForceCurrentPolygon(value); } }
        }

        //----------------------------------------------------
        public Zone SelectedZone
        {
            // The selected zone is the overtime state's current overtime entry.
            get { lock (m_selectedZoneLock) return (Provider.ZoneProvider == null) ? null : Provider.ZoneProvider.OvertimeState.CurrentOvertime; }
            set { lock (m_selectedZoneLock) { if (Provider.ZoneProvider != null) Provider.ZoneProvider.OvertimeState.ForceCurrentOvertime(value); } }
        }

        //----------------------------------------------------
        public bool ZoneEnabled => (Provider.ZoneProvider != null && Provider.ZoneProvider.ZoneEnabled);

        //----------------------------------------------------
        public ZoneModeType ZoneMode => (Provider.ZoneProvider != null) ? m_zoneMode : ZoneModeType.ShortTermMode;

        //----------------------------------------------------
        public ICollection<Zone> Zones => (Provider.ZoneProvider != null) ? Provider.ZoneProvider.OvertimeState.Overtimes : null;
        #endregion

        /// <summary>
        /// Cycles to the next camera.
        /// </summary>
        public void CycleToNextCamera()
        {
            // The cycle runs Right to Left and Both to Right. Left goes to Both, or to Right when
            // wheel imaging, enabled overtime, an overtime read type and a zone selection all
            // hold. Null goes to Both. Any other tag, such as a comma-joined orientation list,
            // matches no branch and stays unchanged.
            string oldTag = m_cameraButtonTag;

            if (m_cameraButtonTag == null)
                SetCameraButtonImageBoth();
            else if (m_cameraButtonTag == RightTag)
                SetCameraButtonImageLeft();
            else if (m_cameraButtonTag == LeftTag)
            {
                if (IsOvertimeWithWheelImaging() && OvertimeEnabled && IsReadTypeOvertime && IsZoneSelected)
                    SetCameraButtonImageRight();
                else
                    SetCameraButtonImageBoth();
            }
            else if (m_cameraButtonTag == BothTag)
                SetCameraButtonImageRight();

            // When the tag is unchanged, for example an unrecognized tag, the method returns
            // without logging or toggling any camera.
            if (oldTag == m_cameraButtonTag)
                return;

            //Log user action.
            if (SettingsManager.SettingsLogUserActions)
                MessageManager.This.PostInfo("User Action", m_cameraButtonTag == BothTag ? $"{m_cameraButtonTag} cameras selected" : $"{m_cameraButtonTag} camera selected");

            // oldTag may be null here. DeltaActiveCameras treats null as Both, so a step from null
            // to Both toggles no orientation group.
            DeltaActiveCameras(oldTag, m_cameraButtonTag);
        }

        /// <summary>
        /// Go to next MLPI location.
        /// </summary>
        public void HandleNextRouteButtonClicked(object sender, EventArgs e)
        {
            // Moves forward through the parent MLPI's location list and wraps from the last
            // location to the first; with three locations, index 2 moves to index 0.
            var mlpiLocation = SelectedMLPILocation;
            if (mlpiLocation == null || mlpiLocation.MlpiParent == null)
                return;

            // Locations are matched by UniqueId, so a location missing from its parent's list
            // leaves the selection unchanged.
            int index = mlpiLocation.MlpiParent.Locations.FindIndex(c => c.UniqueId == mlpiLocation.UniqueId);
            if (index < 0)
                return;

            MlpiLocation nextMLPILocation;
            if (index + 1 == mlpiLocation.MlpiParent.Locations.Count)
                nextMLPILocation = mlpiLocation.MlpiParent.Locations[0];
            else
                nextMLPILocation = mlpiLocation.MlpiParent.Locations[index + 1];

            if (nextMLPILocation != null)
            {
                // Assigning through the property takes m_selectedZoneLock and forwards the new
                // location to the zone provider.
                SelectedMLPILocation = nextMLPILocation;

                //Log user action.
                if (SettingsManager.SettingsLogUserActions)
                    MessageManager.This.PostInfo("User Action", $"Next MLPI location selected: {nextMLPILocation.Name}");
            }
        }

        /// <summary>
        /// Go to previous MLPI location.
        /// </summary>
        public void HandlePreviousRouteButtonClicked(object sender, EventArgs e)
        {
            var mlpiLocation = SelectedMLPILocation;
            if (mlpiLocation == null || mlpiLocation.MlpiParent == null)
                return;

            int index = mlpiLocation.MlpiParent.Locations.FindIndex(c => c.UniqueId == mlpiLocation.UniqueId);
            if (index < 0)
                return;

            MlpiLocation previousMLPILocation;
            // Index 0 wraps to the last location: with three locations, index 0 moves to index 2,
            // and a one-location list selects the same location again.
            if (index == 0)
                previousMLPILocation = mlpiLocation.MlpiParent.Locations[mlpiLocation.MlpiParent.Locations.Count - 1];
            else
                previousMLPILocation = mlpiLocation.MlpiParent.Locations[index - 1];

            if (previousMLPILocation != null)
            {
                SelectedMLPILocation = previousMLPILocation;

                //Log user action.
                if (SettingsManager.SettingsLogUserActions)
                    MessageManager.This.PostInfo("User Action", $"Previous MLPI location selected: {previousMLPILocation.Name}");
            }
        }

        /// <summary>
        /// Gets the overtime only special zone with no meter.
        /// Use for unit test.
        /// </summary>
        public Zone GetLongTermOvertimeZone()
        {
            return null;
        }

        /// <summary>
        /// Queries the license plate information from manual capture.
        /// </summary>
        /// <param name="plateNumber"></param>
        /// <param name="plateState"></param>
        /// <param name="cameraOrientation"></param>
        public void GetVehicleFromManualCapture(string plateNumber, string plateState, CameraOrientationType cameraOrientation)
        {
            // Passed through unchanged; with no vehicle provider the call does nothing.
            if (Provider.VehicleProvider != null)
                Provider.VehicleProvider.GetVehicleFromManualCapture(plateNumber, plateState, cameraOrientation);
        }

        public void HandlePermitChanged(object source, PermitChangedEventArgs e) { }

        public void HandlePermitFileParsed(IZoneProvider source, bool isChanged) { }

        public void HandlePolygonChanged(object source, PolygonChangedEventArgs e) { }

        public void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e) { }

        public void HandleZoneChanged(object source, ZoneChangedEventArgs e) { }

        /// <summary>
        /// Handles the ZoneFileParsed event of the m_zoneProvider control.
        /// </summary>
        public void HandleZoneFileParsed(object source, EventArgs e)
        {

        }

        /// <summary>
        /// Removes this instance from the provider event hubs it joined in the constructor.
        /// </summary>
        public void Dispose() { DisposeProviders(); }

        /// <summary>
        /// Get Lpr Camera Count or Camera Connected LPR count
        /// </summary>
        /// <param name="connectedOnly">Whether to get count of connected cameras only</param>
        /// <returns> Number of LPR cameras</returns>
        public static int GetLprCamerasCount(bool connectedOnly)
        {
            int totalLprCameras = 0;

            // A null PlateReaderInfos list yields zero.
            if (Provider.CameraImageProvider.PlateReaderInfos == null) return 0;

            foreach (var plateReaderInfo in Provider.CameraImageProvider.PlateReaderInfos)
            {
                // if we're loading only connected lpr cameras, or don't care, then process this one
                if (plateReaderInfo != null && plateReaderInfo.Source == Lantedor.LicensePlateManagement.Common.Enumerations.SourceType.LPR)
                {
                    if (!connectedOnly || plateReaderInfo.IsConnected)
                    {
                        int actuallyLprCameras = 0;

                        if (plateReaderInfo.LprCameraNames != null)
                        {
                            foreach (var cameraName in plateReaderInfo.LprCameraNames)
                            {
                                // Names whose orientation resolves to None are left out; a reader
                                // with names A, B and C, where only C maps to None, adds 2.
                                var orientation = plateReaderInfo.GetOrientationByCameraName(cameraName);
                                // Don't take incapacity camera from the total
                                if (orientation != CameraOrientationType.None)
                                    actuallyLprCameras++;
                            }
                        }
                        totalLprCameras += actuallyLprCameras;
                    }
                }
            }

            return totalLprCameras;
        }

        /// <summary>
        /// Register vehicle change.
        /// </summary>
        public void Add(IVehicleListener listener)
        {
            // Subscribes the listener's HandleVehicleChanged; a null listener is ignored.
            if (listener != null)
                VehicleChanged += listener.HandleVehicleChanged;
        }

        /// <summary>
        /// Initialize camera selection
        /// </summary>
        public void InitializeCameraSelection()
        {
            // Counts every LPR camera that has an orientation, whether it is connected or not.
            m_nbTotalLpr = GetLprCamerasCount(false);
            //if there no camera or detector availale
            if (m_nbTotalLpr <= 0)
                return;

            //if we have one camera or more we initialize UI for potentially swapped or dual cameras
            if (m_nbTotalLpr == 1)
            {
                //When connection will come back, 2 camera connected, we enter in UpdateConnectionState. and we switch to Left/Right mode.
                return;
            }
            // Only reached with two or more cameras, so with zero or one camera IsLeftRightMode
            // keeps its earlier value.
            IsLeftRightMode = Provider.CameraImageProvider.IsLeftRightMode(m_nbTotalLpr);
        }

        /// <summary>
        /// Know if the Imm Adapter is Overtime with wheel imaging.
        /// </summary>
        public bool IsOvertimeWithWheelImaging()
        {
            // True only when an IMM adapter exists and exposes a tire imaging workflow.
            if (Provider.ImmAdapter == null)
                return false;

            return Provider.ImmAdapter.TireImagingWorkflow != null;
        }

        /// <summary>
        /// Unregistered VEHILCE change.
        /// </summary>
        public void Remove(IVehicleListener listener)
        {
            // Removing a handler that was never subscribed leaves the event unchanged.
            if (listener != null)
                VehicleChanged -= listener.HandleVehicleChanged;
        }

        /// <summary>
        /// Show camera button.
        /// </summary>
        public void Show()
        {
            //Recalculate number of cameras and update button icon and texts
            InitializeCameraSelection();

            // The order matters: camera counts are recomputed first, then the camera tag is
            // reconciled, then the read type is rebuilt from the current selections.
            UpdateButtons();
            UpdateReadType();
        }

        //----------------------------------------------------
        public void UpdateCameraOrientations()
        {
            // The getter creates the presenter when it is missing, running
            // InitializeCameraSelection first.
            if (SelectCameraPresenter != null)
            {
                // Builds the tag from the enabled orientation names. A single enabled Left or
                // Right orientation gives a string equal to LeftTag or RightTag; several give a
                // list such as "Left,Incident".
                m_cameraButtonTag = GetCamerasOrientationString(SelectCameraPresenter.GetCameraOrientations(enabledCamerasOnly: true));
            }
        }

        /// <summary>
        /// Updates when a camera label becomes available or unavailable.
        /// </summary>
        public void UpdateConnectionState()
        {
            // Change mode to "Both" when we recover our lost camera.
            if (m_initializedWithOneCamera && GetLprCamerasCount(connectedOnly: true) == 2)
            {
                // A missing camera image provider is treated as having no offline cameras.
                List<string> failedCameras = Provider.CameraImageProvider == null ? new List<string>() : Provider.CameraImageProvider.OfflineCameras;
                if (failedCameras.Count == 0)
                {
                    // Recording Both as the desired mode lets the next UpdateEnableCameraButton
                    // switch back to both cameras.
                    DesiredLeftRightMode = BothTag;
                    m_initializedWithOneCamera = false;
                }
            }

            // The camera-button reconciliation is handed to
            // SynchronizationContextHelper.ExecuteOffSynch rather than run inline.
            SynchronizationContextHelper.ExecuteOffSynch(UpdateEnableCameraButton);
        }



        /// <summary>
        /// Updates the state of the read type.
        /// </summary>
        public void UpdateReadType()
        {
            // Rebuilds the flags from scratch, starting at Standard. For example, a current value
            // of Manual without Standard, with a selected overtime zone and no permit, gives
            // Manual | Overtime.
            ReadType newReadType = ReadType.Standard;

            // Standard is kept only if the current read type already has it.
            if ((ReadType & ReadType.Standard) == 0)
                newReadType &= ~ReadType.Standard;

            if ((ReadType & ReadType.Manual) != 0)
                newReadType |= ReadType.Manual;

            // A selected overtime zone, or a selected polygon whose zone is overtime, adds
            // Overtime.
            if (SelectedZone != null || (SelectedPolygon != null && SelectedPolygon.Zone.IsZoneOvertime))
                newReadType |= ReadType.Overtime;

            // A named permit, or a selected polygon whose zone is not overtime, adds Permit; a
            // selected polygon therefore adds exactly one of Overtime or Permit.
            if ((SelectedPermit != null && !string.IsNullOrEmpty(SelectedPermit.Name)) || (SelectedPolygon != null && !SelectedPolygon.Zone.IsZoneOvertime))
                newReadType |= ReadType.Permit;

            // Assigning through the property writes to the vehicle provider, and the value is
            // dropped when there is none.
            this.ReadType = newReadType;
        }

        /// <summary>
        /// Updates the vehicle information.
        /// </summary>
        public void UpdateVehicle(Vehicle vehicle, string plateNumber, string plateState)
        {
            if (Provider.VehicleProvider != null)
                Provider.VehicleProvider.UpdateVehicle(vehicle, plateNumber, plateState);
        }

        /// <summary>
        /// Clears the timestamp information.
        /// </summary>
        internal void ClearAllTimeStamps()
        {
            ExistTimeStamps = false;
        }

        /// <summary>
        /// Joins orientation enum names with commas and no spaces; an empty sequence gives an empty
        /// string.
        /// </summary>
        private static string GetCamerasOrientationString(IEnumerable<CameraOrientationType> cameraOrientationTypes)
        {
            string all = string.Empty;
            foreach (CameraOrientationType orientation in cameraOrientationTypes)
            {
                if (all.Length > 0)
                    all += ",";

                all += Enum.GetName(typeof(CameraOrientationType), orientation);
            }

            return all;
        }

        /// <summary>
        /// True only when a zone provider exists, zones are enabled and the given flag is set.
        /// </summary>
        private static bool GetZoneEnabled(bool pEnabled) { return (Provider.ZoneProvider != null && Provider.ZoneProvider.ZoneEnabled) && pEnabled; }

        /// <summary>
        /// Does nothing outside left/right mode. Otherwise it sets the tag and toggles only the
        /// orientation groups that differ from the old tag.
        /// </summary>
        private void ChangeActiveCamerasTo(string sides)
        {
            if (!IsLeftRightMode)
                return;

            var oldTag = m_cameraButtonTag;
            SetCameraButtonImages(sides);
            DeltaActiveCameras(oldTag, m_cameraButtonTag);
        }

        /// <summary>
        /// Toggles only the orientation groups that differ between the two tags, and treats a null
        /// previous tag as Both.
        /// </summary>
        private void DeltaActiveCameras(string previousTag, string desiredTag)
        {
            if (!IsLeftRightMode)
                return;

            var oldTag = previousTag ?? BothTag;
            MessageManager.This.PostDebugInfo(nameof(LiveReadsFormManager), $"Changing active cameras from '{oldTag}' to '{desiredTag}'.");
            // From Both, only the opposite side is disabled; going from Both to Both changes
            // nothing.
            if (oldTag == BothTag)
            {
                if (desiredTag == LeftTag)
                    SelectCameraPresenter.SetCameraOrientations(cameras: RightCameraOrientations, enable: false);
                else if (desiredTag == RightTag)
                    SelectCameraPresenter.SetCameraOrientations(cameras: LeftCameraOrientations, enable: false);
            }
            else if (desiredTag == BothTag)
            {
                // Returning to Both enables the side that was off; any old tag other than Left is
                // taken to mean the left group was off.
                if (oldTag == LeftTag)
                    SelectCameraPresenter.SetCameraOrientations(cameras: RightCameraOrientations, enable: true);
                else
                    SelectCameraPresenter.SetCameraOrientations(cameras: LeftCameraOrientations, enable: true);
            }
            else if (desiredTag == LeftTag)
            {
                // For Left, the right group is disabled only when coming from Right, and the left
                // group is enabled in every case.
                if (oldTag == RightTag)
                    SelectCameraPresenter.SetCameraOrientations(cameras: RightCameraOrientations, enable: false);
                SelectCameraPresenter.SetCameraOrientations(cameras: LeftCameraOrientations, enable: true);
            }
            else
            {
                // Any desired tag other than Both or Left, including null, is handled as Right.
                if (oldTag == LeftTag)
                    SelectCameraPresenter.SetCameraOrientations(cameras: LeftCameraOrientations, enable: false);
                SelectCameraPresenter.SetCameraOrientations(cameras: RightCameraOrientations, enable: true);
            }
        }

        private void DisposeProviders() { Provider.RemoveFromEventHubs(this); }

        private void InitializeProviders() { Provider.AddToEventHubs(this); }

        private void SetCameraButtonImageBoth()
        {
            SetCameraButtonImages(BothTag);
        }

        /// <summary>
        /// Sets the tag directly and allows null, which CycleToNextCamera and
        /// UpdateEnableCameraButton treat as no choice made yet.
        /// </summary>
        private void SetCameraButtonImageCameras(string cameraTag)
        {
            m_cameraButtonTag = cameraTag;
        }

        private void SetCameraButtonImageLeft()
        {
            SetCameraButtonImages(LeftTag);
        }

        private void SetCameraButtonImageRight()
        {
            SetCameraButtonImages(RightTag);
        }

        private void SetCameraButtonImages(string buttonTag)
        {
            m_cameraButtonTag = buttonTag;
        }

        private void UpdateButtons() { UpdateEnableCameraButton(); }

        private void UpdateCameraSelection()
        {
            // Returns unless wheel imaging is available and either an overtime zone or a polygon
            // with an overtime zone is selected.
            if ((SelectedZone == null && (SelectedPolygon == null || !SelectedPolygon.Zone.IsZoneOvertime)) || !IsOvertimeWithWheelImaging())
                return;

            var cameraPresenter = SelectCameraPresenter;

            if (cameraPresenter == null)
                return;

            // With exactly two cameras in left/right mode and both sides active, all orientations
            // are reset and only the right group is enabled.
            if (m_nbTotalLpr == 2 && IsLeftRightMode && m_cameraButtonTag == BothTag)
            {
                SelectCameraPresenter.ResetCameraOrientations();
                SelectCameraPresenter.SetCameraOrientations(cameras: RightCameraOrientations, enable: true);
            }

            // Outside left/right mode, with at least two cameras and more than one enabled
            // orientation, the presenter's orientations are reset.
            bool switchCameraToLeft = !IsLeftRightMode && m_nbTotalLpr >= 2 && SelectCameraPresenter.GetCameraOrientations(true).Count > 1;
            if (switchCameraToLeft)
                SelectCameraPresenter.ResetCameraOrientations();
        }

        private void UpdateEnableCameraButton()
        {
            // Keeps concurrent callers, such as the CameraButtonTag getter and the call scheduled
            // from UpdateConnectionState, from interleaving changes to the tag and the presenter.
            lock (m_selectedCameraLock)
            {
                // If no LPR cameras were found at initialization but some are connected now,
                // camera selection is initialized again so the branches below see the new count.
                int connectedLprCam = GetLprCamerasCount(connectedOnly: true);
                //While initializing UI, if no cameras could be used, (Listener plugin not initialized yet)
                //reinitialize UI when cameras become available.
                if (m_nbTotalLpr == 0 && connectedLprCam > m_nbTotalLpr)
                    InitializeCameraSelection();

                // The two-camera left/right case branches on how many cameras are connected: two,
                // one, or neither.
                if (m_nbTotalLpr == 2 && IsLeftRightMode)
                {
                    if (connectedLprCam == 2)
                    {

                        // An explicit desired side wins. Otherwise, with overtime, wheel imaging
                        // and a selected zone, a Both or unset tag moves to Right. Without those
                        // conditions, an unset tag or a Both request goes to Both.
                        if (DesiredLeftRightMode == LeftTag)
                        {
                            ChangeActiveCamerasTo(LeftTag);
                        }
                        else if (DesiredLeftRightMode == RightTag)
                        {
                            ChangeActiveCamerasTo(RightTag);
                        }
                        else if ((DesiredLeftRightMode == BothTag || m_cameraButtonTag == null || m_cameraButtonTag == BothTag) &&
                            IsZoneSelected
                            && IsOvertimeWithWheelImaging()
                            && OvertimeEnabled && IsReadTypeOvertime)
                        {
                            //Swap to right camera (TUS) if we are in overtime and overtime is available
                            ChangeActiveCamerasTo(RightTag);
                        }
                        else if ((DesiredLeftRightMode == BothTag || m_cameraButtonTag == null))
                        {
                            ChangeActiveCamerasTo(BothTag);
                        }
                        else if (DesiredLeftRightMode == null && m_cameraButtonTag == RightTag
                            && IsZoneSelected
                            && IsOvertimeWithWheelImaging()
                            && OvertimeEnabled && IsReadTypeOvertime)
                        {
                            ChangeActiveCamerasTo(RightTag);
                        }


                        // Once both cameras are connected the desired mode is used up, whichever
                        // branch ran.
                        DesiredLeftRightMode = null;
                    }
                    else if (connectedLprCam == 1)
                    {
                        // Lets UpdateConnectionState restore Both when the second camera returns.
                        m_initializedWithOneCamera = true;
                        // The first connected reader decides which side stays active.
                        PlateReaderInfo plateReaderInfo = Provider.CameraImageProvider.PlateReaderInfos.First(i => i.IsConnected);
                        // All orientations are cleared before the one connected side is enabled
                        // again below.
                        SelectCameraPresenter.ResetCameraOrientations();

                        //Until mode will not be change from both to left or right, remember the camera button tag as a desired state
                        if (DesiredLeftRightMode == null && m_cameraButtonTag != null)
                            DesiredLeftRightMode = m_cameraButtonTag;

                        if (plateReaderInfo != null)
                        {
                            CameraOrientationType orientation = CameraOrientationType.None;
                            if (plateReaderInfo.LprCameraNames != null && plateReaderInfo.LprCameraNames.Count > 0)
                            {
                                // Only the first camera name's orientation is used. An empty or
                                // missing name list leaves None, which matches no case, so no side
                                // is enabled.
                                orientation = plateReaderInfo.GetOrientationByCameraName(plateReaderInfo.LprCameraNames[0]);
                            }

                            switch (orientation)
                            {
                                // Default is grouped with Right and Incident with Left, matching
                                // RightCameraOrientations and LeftCameraOrientations.
                                case CameraOrientationType.Default:
                                case CameraOrientationType.Right:
                                    SetCameraButtonImageRight();
                                    SelectCameraPresenter.SetCameraOrientations(cameras: RightCameraOrientations, enable: true);
                                    break;

                                case CameraOrientationType.Left:
                                case CameraOrientationType.Incident:
                                    SetCameraButtonImageLeft();
                                    SelectCameraPresenter.SetCameraOrientations(cameras: LeftCameraOrientations, enable: true);
                                    break;
                            }
                        }

                    }
                    else
                    {
                        // With no LPR camera connected, the current tag is saved as the desired
                        // mode unless one is already pending, and then the tag is cleared.
                        if (DesiredLeftRightMode == null)
                        {
                            DesiredLeftRightMode = m_cameraButtonTag;
                        }

                        SetCameraButtonImageCameras(null);
                        UpdateCameraSelection();
                    }
                }
                else
                {
                    // Outside the two-camera left/right case, an empty tag takes this branch; any
                    // other tag is rebuilt from the presenter's enabled orientations.
                    if (string.IsNullOrEmpty(m_cameraButtonTag))
                    {
                        SetCameraButtonImageCameras(m_cameraButtonTag);

                        string tag = m_cameraButtonTag;

                        if (!string.IsNullOrEmpty(tag))
                        {
                            // Tag entries are compared with the enum names of each connected
                            // reader's orientations, and each match is enabled on the presenter.
                            string[] cams = tag.Split(new char[] { char.Parse(",") });
                            SelectCameraPresenter.ResetCameraOrientations();
                            foreach (PlateReaderInfo plateReaderInfo in Provider.CameraImageProvider.PlateReaderInfos.Where(i => i.IsConnected))
                            {
                                foreach (CameraOrientationType orientation in plateReaderInfo.CameraOrientations)
                                {
                                    if (cams.Contains(Enum.GetName(typeof(CameraOrientationType), orientation)))
                                    {
                                        SelectCameraPresenter.SetCameraOrientation(orientation, true);
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        UpdateCameraOrientations();
                    }

                    // The overtime camera adjustments run only when two or more LPR cameras are
                    // connected.
                    if (connectedLprCam >= 2)
                    {
                        UpdateCameraSelection();
                    }
                }
            }
        }

        #region Delegates

        public delegate void AccessControlDelegate();

        public delegate void ConnectionStateDelegate();

        /// <summary>
        /// Known commands signatures.
        /// </summary>
        public delegate void EmptyDelegate();

        #endregion

        //--------------------------------------------------
        private static readonly List<CameraOrientationType> LeftCameraOrientations = new List<CameraOrientationType>(new[] { CameraOrientationType.Left, CameraOrientationType.Incident });
        /// <summary>
        /// The right group covers Default and Right, and the left group above covers Left and
        /// Incident; DeltaActiveCameras and the one-camera path enable or disable each group as a
        /// unit.
        /// </summary>
        private static readonly List<CameraOrientationType> RightCameraOrientations = new List<CameraOrientationType>(new[] { CameraOrientationType.Default, CameraOrientationType.Right });
    }
}
