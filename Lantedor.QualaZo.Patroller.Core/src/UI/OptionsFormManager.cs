using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Win32;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.UI.Presenters;
using Lantedor.QualaZo.SecurityCenterProxy;

namespace Lantedor.QualaZo.Patroller.Core.UI
{
    /// <summary>
    /// OptionsFormManager.
    /// </summary>
    public class OptionsFormManager : IDisposable, IOffloadListener, IListener, IUserListener, IVehicleListener
    {
        #region Singleton

        /// <summary>
        /// Guards the zone counter, which is static-locked even though the counter itself is per
        /// instance, so every instance shares one lock.
        /// </summary>
        private static readonly object LockZoneCount = new object();
        /// <summary>
        /// Signalled by OnLiveConnectedChanged when the Security Center client connects; Offload
        /// waits on it for up to 5 seconds before a WCF transfer.
        /// </summary>
        private readonly AutoResetEvent m_connectionEvent;
        private readonly HitFormManager[] m_hitFormManagers;
        private readonly LiveReadsFormManager m_liveReads;
        /// <summary>
        /// Orientations that were enabled when offload began, restored by
        /// EnableCameraSelection(true). It stays null until the first offload, and restoring with
        /// null does nothing.
        /// </summary>
        private List<CameraOrientationType> m_cameraOrientationsBeforeOffload;
        private OffloadExitType m_offloadExit;
        /// <summary>
        /// Starts at OffloadStopped so the first non-stopped status is always treated as a change.
        /// </summary>
        private OffloadStatusType m_oldOffloadStatus = OffloadStatusType.None;
        private int m_zoneCount;

        /// <summary>
        /// Gets the This.
        /// </summary>
        public static OptionsFormManager This { get; private set; }

        private IProviderProvider Provider { get; }

        /// <summary>
        /// Used to know if the instance of the OptionsFormManager is already disposed.
        /// </summary>
        /// <value>Boolean value indication if this instance is disposed.</value>
        public bool IsDisposed { get; private set; }

        #endregion

        #region Private Members

        private ISelectCameraPresenter SelectCameraPresenter
        {
            get { return m_liveReads.SelectCameraPresenter; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsFormManager"/> class.
        /// </summary>
        /// <param name="liveReads">Manager for live reads form.</param>
        /// <param name="hitFormManagers">Managers for hit forms.</param>
        public OptionsFormManager(LiveReadsFormManager liveReads, params HitFormManager[] hitFormManagers)
        {
            m_liveReads = liveReads;
            m_hitFormManagers = hitFormManagers;

            // Fails construction outright when the provider service is absent, because every
            // handler below dereferences Provider.
            Provider = QualazoServices.Get<IProviderProvider>() ?? throw new InvalidOperationException($"Object OptionsFormManager require the QualaZo service of type {nameof(IProviderProvider)}.");

            // The first live instance becomes This; a later instance replaces it only after the
            // current one reports IsDisposed.
            if (This == null || This.IsDisposed)
            {
                This = this;
            }

            m_connectionEvent = new AutoResetEvent(false);

            // Registers this object on the provider event hubs; Dispose must call DisposeProviders
            // to unregister it, or the hubs keep a reference to it.
            InitializeProviders();

            if (Provider.LiveAdapter?.SecurityCenterClient != null)
            {
                Provider.LiveAdapter.SecurityCenterClient.IsConnectedChanged += OnLiveConnectedChanged;
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Releases the resource when the class is closing.
        /// </summary>
        public void Dispose()
        {
            // Unregistering happens first so no offload, user or vehicle event reaches this object
            // while the wait handle is being closed.
            DisposeProviders();

            if (Provider.LiveAdapter?.SecurityCenterClient != null)
            {
                Provider.LiveAdapter.SecurityCenterClient.IsConnectedChanged -= OnLiveConnectedChanged;
            }

            m_connectionEvent?.Close();

            IsDisposed = true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Only the transition to connected matters; disconnects are ignored, so a waiting offload
        /// times out instead of waking early.
        /// </summary>
        private void OnLiveConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            if (e.NewValue)
            {
                m_connectionEvent.Set();
            }
        }

        /// <summary>
        /// Runs on every login. Without plate reader infos there are no cameras to configure, and
        /// read suspension is left untouched too.
        /// </summary>
        private void OnLogin()
        {
            if (Provider.CameraImageProvider.PlateReaderInfos == null)
            {
                return;
            }

            //Do not wait for camera orientation setting to avoid ui freezing
            var selectCameraPresenter = SelectCameraPresenter;
            if (selectCameraPresenter != null)
            {
                // In overtime mode only one orientation is active: all are switched off, then the
                // first orientation of the first installed reader that has any is switched back
                // on.
                if (m_liveReads.IsReadTypeOvertime)
                {
                    //Reset orientation for each login because cameras could have been turned off otherwise.
                    selectCameraPresenter.ResetCameraOrientations();
                    // FirstOrDefault yields null when no installed reader has an orientation, so
                    // the null fallback in the next line applies in that case.
                    var firstInstalledPlateReaderInfo = Provider.CameraImageProvider.PlateReaderInfos.FirstOrDefault(pri =>
                            pri.Source == LicensePlateManagement.Common.Enumerations.SourceType.Installed &&
                            pri.CameraOrientations.Any());

                    // Asynchronous on the thread pool, so it can run after the suspend call below.
                    selectCameraPresenter.SetCameraOrientationAsync(firstInstalledPlateReaderInfo?.CameraOrientations[0] ?? default(CameraOrientationType), true);
                }
                else
                {
                    selectCameraPresenter.SetCameraOrientationsAsync();
                }
            }

            // Applied after the orientation requests are queued; the suspended state comes from
            // the StartSuspendedMode setting.
            Provider.CameraImageProvider.SetIsReadsSuspendedAsync(SettingsManager.SettingStartSuspendedMode);
        }

        #endregion

        #region IOffloadListener Implementation

        /// <summary>
        /// Handles the offload changed event.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="OffloadChangedEventArgs"/> instance containing the event data.</param>
        public void HandleOffloadChanged(IOffloadProvider source, OffloadChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // The exit action is stored before any filtering, so even a repeated or stopped status
            // updates it.
            m_offloadExit = e.OffloadExit;

            // A stop always re-enables cameras, even if it repeats, and it leaves
            // m_oldOffloadStatus unchanged.
            if (e.OffloadStatus == OffloadStatusType.None)
            {
                EnableCameraSelection(true);
                return;
            }

            // Duplicate notifications of the same status are ignored, so each outcome is handled
            // once until the status changes.
            if (m_oldOffloadStatus == e.OffloadStatus)
            {
                return;
            }

            m_oldOffloadStatus = e.OffloadStatus;

            switch (e.OffloadStatus)
            {
                // On failure no exit action runs; cameras stay disabled until a stop or a later
                // success.
                case OffloadStatusType.Failed:
                    return;

                case OffloadStatusType.Succeeded:
                    if (SettingsManager.SettingDeleteRecordsOnSuccessfulOffload)
                    {
                        // When a long-term overtime zone is configured and the offload held LTO
                        // reads, records are kept despite the delete setting, so the data for that
                        // zone is not lost.
                        if (Provider.ZoneProvider?.GetPreferredLongTermOvertimeZone() != null && source.IsContainingLtoReads)
                        {
                            MessageManager.This.PostWarning("HandleOffloadChanged", "Preserving (instead of deleting) all DB records after successful offload goes against configuration settings because there are reads for an LTO zone.");
                        }
                        else
                        {
                            MessageManager.This.PostInfo("HandleOffloadChanged", "Deleting all DB records after successful offload as prescribed by configuration settings.");
                            // After the database is cleared, each hit form manager and the reads
                            // manager are reset so no cached state points at deleted records.
                            Provider.DatabaseProvider.DeleteAllRecords(true, true);
                            foreach (var manager in m_hitFormManagers)
                            {
                                manager.Reset();
                                manager.Reset();
                            }
                            Provider.ReadsManager.Reset();
                        }
                    }
                    break;
            }

            // Runs for success and for any status other than failed or stopped.
            ExitOffload(m_offloadExit);
        }

        #endregion

        #region IUserListener Implementation

        /// <summary>
        /// Handles the UserChanged event.
        /// </summary>
        /// <param name="source">The ILicensePlateListProvider that is sending the notification.</param>
        /// <param name="e">A UserChangedEventArgs object containing the event data.</param>
        public void HandleUserChanged(IUserProvider source, UserChangedEventArgs e)
        {
            if (e?.User != null)
            {
                OnLogin();
            }
        }

        #endregion

        #region VehicleChanged interface implementation

        /// <summary>
        /// Callback when the SelectedVehicle property changes.
        /// </summary>
        /// <param name="source">The SelectedVehicle provider sending the notification.</param>
        /// <param name="e">A VehicleChangedEventArgs object containing the event data.</param>
        public void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e)
        {
            if (e?.Vehicle == null)
            {
                return;
            }

            // Vehicle changes only adjust the zone counter; a null vehicle is ignored.
            UpdateZoneCount();
        }

        private int ZoneCount
        {
            get
            {
                lock (LockZoneCount)
                {
                    return m_zoneCount;
                }
            }
            set
            {
                lock (LockZoneCount)
                {
                    m_zoneCount = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Manages the offload.
        /// </summary>
        /// <param name="offloadType">Type of the offload.</param>
        /// <param name="actionAfterOffload">The action after offload.</param>
        /// <param name="continueAfterError">if set to <c>true</c> on error then continue offload.</param>
        /// <exception cref="Exception">
        /// Could not connect to server for wcf transfer of offload data because live adapter is not initialized.
        /// or
        /// Could not connect to server for wcf transfer of offload data because server is not reachable.
        /// </exception>
        public void Offload(OffloadType offloadType, OffloadExitType actionAfterOffload, bool continueAfterError)
        {
            // Cameras are disabled only when reads are not suspended. If reads were suspended,
            // m_cameraOrientationsBeforeOffload keeps its earlier value.
            if (Provider.ImmAdapter != null && !Provider.ImmAdapter.IsReadsSuspended)
            {
                EnableCameraSelection(false);
            }

            if (offloadType == OffloadType.LiveTransfer)
            {
                // A WCF offload needs a connected client. One reconnect attempt is made, with a
                // wait of at most 5 s, then the connection is checked again.
                if (Provider.LiveAdapter?.SecurityCenterClient != null)
                {
                    if (!Provider.LiveAdapter.SecurityCenterClient.IsConnected)
                    {
                        Provider.ConnectUnitToGateway();
                        // The timeout result is ignored; the IsConnected check below decides
                        // whether to go on.
                        m_connectionEvent.WaitOne(5000);
                    }

                    if (!Provider.LiveAdapter.SecurityCenterClient.IsConnected)
                    {
                        throw new Exception("Could not connect to server for wcf transfer of offload data because server is not reachable.");
                    }
                }
                else
                {
                    throw new Exception("Could not connect to server for wcf transfer of offload data because live adapter is not initialized.");
                }
            }

            // Throwing above skips this call, but cameras may already have been disabled by then.
            Provider.OffloadProvider?.Offload(offloadType, actionAfterOffload, continueAfterError);
        }

        private void DisposeProviders()
        {
            Provider.RemoveFromEventHubs(this);
        }

        private void EnableCameraSelection(bool pEnabled)
        {
            var selectCameraPresenter = SelectCameraPresenter;
            if (selectCameraPresenter == null)
            {
                return;
            }

            if (!pEnabled)
            {
                // The enabled set must be captured before the reset, which disables every
                // orientation.
                m_cameraOrientationsBeforeOffload = selectCameraPresenter.GetCameraOrientations(true);
                selectCameraPresenter.ResetCameraOrientations();
            }
            else
            {
                selectCameraPresenter.SetCameraOrientations(m_cameraOrientationsBeforeOffload, true);
            }
        }

        private void ExitOffload(OffloadExitType pOffloadExit)
        {
            switch (pOffloadExit)
            {
                case OffloadExitType.None:
                    EnableCameraSelection(true);
                    break;

                // Powers off Windows with force, then ends the process with code 0 right away.
                case OffloadExitType.Shutdown:
                    WindowsController.ExitWindows(RestartOptions.PowerOff, true);
                    Environment.Exit(0);
                    break;

                // Cameras are left disabled because the application is expected to exit.
                case OffloadExitType.Exit:
                    break;

                default:
                    EnableCameraSelection(true);
                    break;
            }
        }

        private void InitializeProviders()
        {
            Provider.AddToEventHubs(this);
        }

        private void UpdateZoneCount()
        {
            // Example: if any of the permit, zone, polygon or MLPI location is selected, the count
            // goes 0→1→2 across vehicle changes; if none is selected, it resets to 0. The read and
            // the write take the lock separately, so the increment is not atomic.
            ZoneCount = m_liveReads.SelectedPermit == null &&
                        m_liveReads.SelectedZone == null &&
                        m_liveReads.SelectedPolygon == null &&
                        m_liveReads.SelectedMLPILocation == null
                ? 0
                : ZoneCount + 1;
        }
    }
}
