/*
 * Handles events from the message, offload, unit-state and vehicle providers, updates this
 * object's state and re-raises them as facade events such as MessageChanged, AddressChanged,
 * PositionChanged and ReadReceived. It also carries out user commands: log-on and log-off,
 * enforcing or rejecting hits, printing hits and reads through RdlcReportVehicle, camera and
 * live-feed control, MLPI route selection and offload. State is shared across these members:
 * IsLoggedOn is set by Login and Logoff and by the password-change loop, CurrentMLPILocation is
 * set by route selection and read by HandleVehicleChanged, and m_curbSense is enabled and disabled
 * by CurbSense state changes until PrepareExit detaches it. When the password has expired, Login
 * returns at once and a thread-pool loop completes the log-on later.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Microsoft.Rest;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Configuration.Data;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Diagnostics.Audit;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Windows;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.DataSharing;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Enumerations;
using Lantedor.QualaZo.Patroller.Core.Reports;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.LicensePlateManagement.Sharp.ApplicationState;

namespace Lantedor.QualaZo.Patroller.Core
{
    public partial class PatrollerBusinessLogic : Common.Facades.IPatroller, IDisposable, ISupportAddress, ISupportLocation, IUnitStateListener, IListener, IHitListener, IOffloadListener, IHitProvider, IProvider<IHitListener>, IMessageListener, IVehicleListener, INewWantedEntryProvider, IProviderProvider, IService, IPlatelistManager, IUploadProgressIndicator
    {

        #region message management

        /// <summary>
        /// A missing event or message is ignored. Error and fatal-error messages set the status
        /// service's ErrorMessageDetected flag before the event is raised, so subscribers already
        /// see the flag. Nothing here clears it. Every non-null message, of any type, is forwarded
        /// after ToExternal converts it.
        /// </summary>
        public void HandleMessageChanged(IMessageProvider source, Common.Diagnostics.MessageChangedEventArgs e)
        {
            if (e?.Message is null)
            {
                return;
            }

            bool messageIsError =
                e.Message.MessageType == MessageType.Error ||
                e.Message.MessageType == MessageType.FatalError;
            if (messageIsError)
            {
                QualazoServices.Get<IStatusService>().ErrorMessageDetected = true;
            }

            MessageChanged?.Invoke(this, new Common.Facades.MessageChangedEventArgs(e.Message.ToExternal()));
        }
        #endregion

        #region GPS management

        public void HandleOffloadChanged(IOffloadProvider offloadProvider, Communication.OffloadChangedEventArgs e)
        {
            // After a successful offload, the MLPI read counters are reinitialized from
            // DatabaseInterop before OffloadStatusChanged fires, so listeners see the fresh
            // counters. Every other status is only forwarded.
            if (e.OffloadStatus.Equals(OffloadStatusType.Succeeded))
            {
                InitializeMlpiReadCounters(DatabaseInterop);
            }

            OffloadStatusChanged?.Invoke(this, e);
        }

        public void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e)
        {
            // Position and address must both be present. If either is missing, Address, Location
            // and CurrentPosition all keep their old values and no event is raised.
            if (e?.UnitState?.Position is null || e.UnitState.Address is null)
            {
                return;
            }

            Address = e.UnitState.Address.ToString(true, true, false);
            // Coordinate takes Y before X, while Point2D below keeps X and Y as named. For
            // example, X = -73.5 and Y = 45.5 gives Coordinate(45.5, -73.5). ReadVehicleLocations
            // uses the same order.
            Location = new Geometry.Coordinate(e.UnitState.Position.Location.Y, e.UnitState.Position.Location.X);
            // AddressChanged is raised before CurrentPosition is rebuilt, so its handlers still
            // see the previous CurrentPosition.
            AddressChanged?.Invoke(this, new Common.Facades.AddressEventargs(Address, Location));

            // The heading is copied field by field into a new Geolocation.Heading, so the stored
            // position carries its own heading object.
            CurrentPosition = new Geolocation.Position(new Geometry.Point2D() { X = e.UnitState.Position.Location.X, Y = e.UnitState.Position.Location.Y },
                                                       new Geolocation.Heading()
                                                       {
                                                           Degree = e.UnitState.Position.Heading.Degree,
                                                           MapDegree = e.UnitState.Position.Heading.MapDegree,
                                                           Radian = e.UnitState.Position.Heading.Radian
                                                       });
            PositionChanged?.Invoke(this, new UnitGpsPositionEventArgs(CurrentPosition));
        }

        #endregion

        #region Read/Hit management


        /// <summary>
        /// Raises a read for the passed vehicle unless it is expired.
        /// </summary>
        public void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e)
        {
            // An expired vehicle is neither counted nor raised as a read.
            if (e.Vehicle.IsExpired)
            {
                return;
            }

            // The read counter advances only while an MLPI location is selected. The read itself
            // is raised whether or not one is selected.
            if (CurrentMLPILocation != null)
            {
                m_readCounter.StepCountUp();
            }

            // The read wraps the vehicle together with the message manager and is fired through
            // EventLauncher rather than by invoking ReadReceived directly.
            var read = new PatrollerBusinessLogicRead(e.Vehicle, m_messageManager);
            EventLauncher.Fire<ReadEventArgs>(ReadReceived, this, new ReadEventArgs(read));
        }

        public void HideDueReads()
        {
            // ShowDueReads raises the same event with true. This method only signals listeners and
            // keeps no state of its own.
            ShowDueReadsChanged?.Invoke(this, new ShowDueReadsEventArgs(false));
        }

        public void Log(string auditTrailActionType, Dictionary<string, string> dictionary)
        {
            Enum.TryParse(auditTrailActionType, out AuditTrailActionType action);
        }

        public PatrollerLoginResult Login(string username, string password)
        {
            // Only the username is guarded here. The password is passed to UserProvider.Login as
            // given.
            Guard.ArgumentNotNull(username, nameof(username));

            var result = UserProvider.Login(username, password);

            // If the password expired and the server is not connected, tell the user that we need to connect to the server to change the password.
            if (result == LoginResult.PasswordExpired && !IsConnectedToServer)
            {
                result = LoginResult.NeedToBeOnlineToChangePassword;
            }

            // PasswordExpired counts as successful only in the sense that the user may continue by
            // changing the password. IsLoggedOn is not set in that case.
            var isLoginSuccessful = result == LoginResult.Successful || result == LoginResult.PasswordExpired;
            if (isLoginSuccessful)
            {
                if (result == LoginResult.PasswordExpired)
                {
                    // Without a subscriber to the change-password request, nobody can supply a new
                    // password, so the attempt is refused.
                    if (m_requestUserChangePassword is null)
                    {
                        return PatrollerLoginResult.Refused;
                    }

                    // The loop runs on a thread-pool thread and Login returns PasswordExpired at
                    // once. IsLoggedOn and OnLoggedOn are set later by the loop, and only when a
                    // password change succeeds.
                    ThreadPool.QueueUserWorkItem(ExecuteChangeUserPasswordLoop);
                }
                else
                {
                    // The flag is set before OnLoggedOn so that handlers of the logged-on
                    // notification see IsLoggedOn as true. Logoff uses the same order.
                    IsLoggedOn = true;
                    OnLoggedOn();
                }
            }
            else
            {
                // A failed login is only acted on for LoginType.NoLogin, where failure is
                // unexpected and the application is prepared for exit without shutdown.
                switch (SettingsManager.SettingLogin)
                {
                    case LoginType.DefaultNonExpiring:
                    case LoginType.Custom:
                    case LoginType.CustomNonExpiring:
                        break;
                    case LoginType.NoLogin:
                        m_messageManager.PostError(LogSource, "Default login should never fail.");
                        PrepareExit(false);
                        break;
                    default:
                        break;
                }
            }

            // LoginResult converts to PatrollerLoginResult here (same members in the same order), so
            // NeedToBeOnlineToChangePassword and other failures reach the caller unchanged.
            return (PatrollerLoginResult)result;
        }

        public void Logoff()
        {
            IsLoggedOn = false;
            OnLoggedOff();
        }

        public void LprImageClicked(Common.Facades.Read read, Common.Facades.LprImageClickedSource source)
        {
            var vehicle = read.ToInternal(DatabaseProvider, UnitProvider);
            // The cast converts the facade source to the form enum by its underlying numeric
            // value, so the two enums must keep matching values.
            LprImageClickedSourceForm form = (LprImageClickedSourceForm)source;

            HandleLprImageClicked(new LprImageClickedEventArgs(form, vehicle));
        }

        public void ManualCapture(string plateNumber, string plateState, CameraOrientationType cameraOrientation)
        {
            // Capture is handled entirely by VehicleProvider, and nothing is returned to the
            // caller.
            VehicleProvider.GetVehicleFromManualCapture(plateNumber, plateState, cameraOrientation);
        }

        public void NotEnforceHit(Common.Facades.Hit hit)
        {
            // The audit entry is written from the facade hit before it is converted. The form
            // manager is then chosen by hit type and called with Enforce(hit, false).
            LogHitGeneration(hit, UserActionType.NotEnforced);

            var hitInternal = hit.ToInternal(DatabaseProvider, UnitProvider);
            GetFormManager(hitInternal.HitType).Enforce(hitInternal, false);
        }

        public void Offload(OffloadType offloadType)
        {
            try
            {
                // Any exit option other than Exit or Shutdown leaves None.
                OffloadExitType actionAfterOffload = OffloadExitType.None;
                switch (OffloadExitAction)
                {
                    case Common.Facades.PatrollerOffloadExitType.Exit:
                        actionAfterOffload = OffloadExitType.Exit;
                        break;
                    case Common.Facades.PatrollerOffloadExitType.Shutdown:
                        actionAfterOffload = OffloadExitType.Shutdown;
                        break;
                }

                // IsExiting is passed as continueAfterError. Any exception from the offload is
                // posted as an error and is not rethrown to the caller.
                Offload(offloadType, actionAfterOffload, IsExiting);
            }
            catch (Exception ex)
            {
                m_messageManager.PostError("Offload", "An error occurred while offloading.", ex);
            }
        }

        public void Offload(OffloadType offloadType, OffloadExitType actionAfterOffload, bool continueAfterError)
        {
            // This overload catches nothing, so exceptions reach its caller unless the call came
            // through the overload above.
            OptionsFormManager.This.Offload(offloadType, actionAfterOffload, continueAfterError);
        }

        public void PrepareExit(bool shutdown)
        {
            // The handler is detached before Disable. Without this, a later Connected state could
            // run OnCurbSenseStateChanged and enable the uploads again during exit. When no
            // CurbSense service is available, only the detach is skipped.
            var curbSenseService = QualazoServices.TryGet<ICurbSenseService>();
            if (curbSenseService is not null)
            {
                curbSenseService.State.StateChanged -= OnCurbSenseStateChanged;
            }

            m_curbSense?.Disable();
            // The shutdown flag is passed unchanged: false means exit without shutting down, as in
            // the NoLogin failure path of Login.
            ShutdownController.PrepareExit(shutdown);
        }

        /// <summary>
        /// The CurbSense uploads run while the CurbSense log-on is connected: they start when it
        /// connects and stop when it disconnects; other states leave them as they are.
        /// </summary>
        private void OnCurbSenseStateChanged(object sender, AuthenticationStateChangedEventArgs e)
        {
            if (e.ConnectionState == Cloud.Infrastructure.Enumerations.ConnectionState.Connected)
            {
                // m_curbSense may be null, in which case both state changes do nothing.
                m_curbSense?.Enable();
            }
            else if (e.ConnectionState == Cloud.Infrastructure.Enumerations.ConnectionState.Disconnected)
            {
                m_curbSense?.Disable();
            }
        }

        public void PrintHit(Common.Facades.Hit hit, System.Windows.Media.Imaging.BitmapSource mapImage1, System.Windows.Media.Imaging.BitmapSource mapImage2)
        {
            // Both public PrintHit overloads convert their input to an internal hit and end in the
            // private overload.
            var hitInternal = hit.ToInternal(DatabaseProvider, UnitProvider);
            PrintHit(hitInternal, mapImage1, mapImage2);
        }

        public void PrintHit(Guid hitId, System.Windows.Media.Imaging.BitmapSource mapImage1, System.Windows.Media.Imaging.BitmapSource mapImage2)
        {
            // Without a database provider, nothing is printed and no error is posted.
            if (DatabaseProvider is null)
            {
                return;
            }

            var hit = DatabaseProvider.ReadHit(hitId);
            PrintHit(hit, mapImage1, mapImage2);
        }

        private void PrintHit(Common.Entities.Hit hit, System.Windows.Media.Imaging.BitmapSource mapImage1, System.Windows.Media.Imaging.BitmapSource mapImage2)
        {
            // The bitmaps are converted outside the try, so a conversion exception reaches the
            // caller. Only failures inside report printing are posted as errors.
            var hitMapBitmap1 = mapImage1.GetBitmap();
            var hitMapBitmap2 = mapImage2.GetBitmap();

            var report = new RdlcReportVehicle();
            try
            {
                report.PrintHit(hit, hitMapBitmap1, hitMapBitmap2);
            }
            catch (Exception ex)
            {
                m_messageManager.PostError("PatrollerBusinessLogic::PrintHit()", "Error while printing hit", ex);
            }
        }

        public void PrintRead(Guid readId, System.Windows.Media.Imaging.BitmapSource mapImage)
        {
            // As with PrintHit by id, a missing database provider makes this a silent no-op.
            if (DatabaseProvider is null)
            {
                return;
            }

            var vehicle = DatabaseProvider.ReadVehicle(readId);
            PrintRead(vehicle, mapImage);
        }

        private static void PrintRead(Common.Entities.Vehicle vehicle, System.Windows.Media.Imaging.BitmapSource mapImage)
        {
            // This overload has no try, so printing exceptions propagate to the caller, unlike the
            // facade-read overload below.
            var hitMapBitmap = mapImage.GetBitmap();


            var report = new RdlcReportVehicle();
            report.PrintVehicle(vehicle, hitMapBitmap);
        }

        public void PrintRead(Common.Facades.Read read, System.Windows.Media.Imaging.BitmapSource mapImage)
        {
            // For a null read the table is null. It is still passed to PrintVehicle inside the
            // try, so any resulting exception is posted rather than thrown.
            var dataTable = GenerateReadDataTable(read, mapImage);

            var report = new RdlcReportVehicle();
            try
            {
                report.PrintVehicle(dataTable);
            }
            catch (Exception ex)
            {
                m_messageManager.PostError("PatrollerBusinessLogic::PrintRead()", "Error while printing read", ex);
            }
        }

        private static System.Data.DataTable GenerateReadDataTable(Common.Facades.Read pVehicle, System.Windows.Media.Imaging.BitmapSource pMapImage)
        {
            if (pVehicle is null)
            {
                return null;
            }

            // The typed table gets exactly one new row, so the loop body fills that single row.
            ReportDataset.ReportHitDataTable dtVehicle = new ReportDataset.ReportHitDataTable();
            dtVehicle.Rows.Add(dtVehicle.NewRow());

            foreach (System.Data.DataRow row in dtVehicle.Rows)
            {
                row["vehicleID1"] = pVehicle.Id;
                if (pVehicle.PlateImage is not null)
                {
                    // The cast requires PlateImage to be a BitmapSource at runtime; any other type
                    // throws InvalidCastException. Image columns are left unset when an image is
                    // missing.
                    row["imageLPR1"] = ImageTransformation.ImageToByteArray((BitmapSource)pVehicle.PlateImage);
                }

                if (pVehicle.ContextImage is not null)
                {
                    row["imageContext1"] = ImageTransformation.ImageToByteArray((BitmapSource)pVehicle.ContextImage);
                }

                row["date1"] = pVehicle.Timestamp;
                // Missing text fields become empty strings.
                row["plateNumber1"] = pVehicle.PlateNumber ?? string.Empty;
                if (pMapImage is not null)
                {
                    row["imageMap1"] = ImageTransformation.ImageToByteArray(pMapImage);
                    // The same map image fills both map columns.
                    row["imageMap2"] = ImageTransformation.ImageToByteArray(pMapImage);
                }
                // A missing location is stored as latitude 0 and longitude 0.
                row["latitude1"] = pVehicle.Location?.Latitude ?? 0;
                row["longitude1"] = pVehicle.Location?.Longitude ?? 0;
                row["userName1"] = pVehicle.UserName ?? string.Empty;
                row["address1"] = pVehicle.Address ?? string.Empty;
            }
            return dtVehicle;
        }

        /// <summary>
        /// Read the vehicle locations to display on map.
        /// </summary>
        /// <returns>The list of the read locations.</returns>
        public IList<ReadLocation> ReadVehicleLocations()
        {
            var vehicleLocations = DatabaseProvider.ReadVehicleLocations();

            List<ReadLocation> readLocations = new List<ReadLocation>();

            // A null result from the provider yields an empty list, never null.
            if (vehicleLocations != null)
            {
                foreach (var vehicleLocation in vehicleLocations)
                {
                    // The read type is converted to ReadLocationType by its numeric value. As in
                    // HandleUnitStateChanged, Y is passed before X.
                    readLocations.Add(new ReadLocation(vehicleLocation.ReadId, new Geometry.Coordinate(vehicleLocation.Location.Y, vehicleLocation.Location.X),
                                                       (ReadLocationType)vehicleLocation.ReadType, vehicleLocation.ZoneColorWPF));
                }
            }

            return readLocations;
        }

        public void RejectHit(Common.Facades.Hit hit)
        {
            // Both RejectHit overloads log the same Reject action. This one passes null as the
            // reason, and the one below passes the caller's text.
            LogHitGeneration(hit, UserActionType.Reject);
            var hitInternal = hit.ToInternal(DatabaseProvider, UnitProvider);
            HitFormManager formManager = GetFormManager(hitInternal.HitType);
            formManager.Reject(hitInternal, null);
        }

        public void RejectHit(Common.Facades.Hit hit, string rejectReason)
        {
            LogHitGeneration(hit, UserActionType.Reject);
            var hitInternal = hit.ToInternal(DatabaseProvider, UnitProvider);
            HitFormManager formManager = GetFormManager(hitInternal.HitType);
            formManager.Reject(hitInternal, rejectReason);
        }

        public void RejectViolation(Common.Entities.Vehicle initialVehicle, Common.Entities.Vehicle currentVehicle)
        {
            // no site code in patroller
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        public void Remove(IHitListener listener)
        {
            // A null listener is ignored. Removing a handler that was never added leaves the event
            // unchanged, as is standard for C# events.
            if (listener is null)
            {
                return;
            }

            HitChanged -= listener.HandleHitChanged;
        }

        /// <summary>
        /// Remove an object from the events hubs in which it was added.
        /// </summary>
        /// <param name="pObject">An object.</param>
        public void RemoveFromEventHubs(object pObject)
        {
            // The object always goes to RemoveProvider, and to RemoveListener only when it is an
            // IListener. This matches AddProvider, which takes any object, and AddListener, which
            // takes only IListener.
            if (pObject is null)
            {
                return;
            }

            RemoveProvider(pObject);
            if (pObject is IListener listener)
            {
                RemoveListener(listener);
            }
        }

        public void RemoveRead(Guid readId)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        public System.Collections.Generic.IList<Guid> SearchAllHits()
        {
            return DatabaseProvider.SearchAllHits();
        }

        public System.Collections.Generic.IList<Guid> SearchAllReads()
        {
            // Reads are looked up for this application's ApplicationGuid, whereas SearchAllHits
            // passes no such filter.
            return DatabaseProvider.SearchAllVehicles(PatrollerBusinessLogic.ApplicationGuid, true);
        }

        public System.Collections.Generic.IList<Common.Entities.Vehicle> GetVehiclesFromIds(System.Collections.Generic.IList<Guid> vehicleIds, bool includeCameraImages)
        {
            return DatabaseProvider.GetVehiclesFromIds(vehicleIds, includeCameraImages);
        }

        public void SelectNextMlpiRoute()
        {
            // The route is moved by the live-reads form manager. Its selection is then copied into
            // CurrentMLPILocation before MLPILocationChanged fires, so listeners and
            // HandleVehicleChanged's counting see the new route.
            GetFormManager<LiveReadsFormManager>().HandleNextRouteButtonClicked(this, null);
            CurrentMLPILocation = GetFormManager<LiveReadsFormManager>().SelectedMLPILocation.ToExternal();
            MLPILocationChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SelectPreviousMlpiRoute()
        {
            GetFormManager<LiveReadsFormManager>().HandlePreviousRouteButtonClicked(this, null);
            CurrentMLPILocation = GetFormManager<LiveReadsFormManager>().SelectedMLPILocation.ToExternal();
            MLPILocationChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetAutoExposure(string plateReader, bool value)
        {
            CameraImageProvider.SetAutoExposure(plateReader, value);
        }

        public void SetCameraEnabledAsync(CameraOrientationType cameraOrientationType, bool isEnabled)
        {
            var form = GetFormManager<LiveReadsFormManager>();
            form.SelectCameraPresenter.SetCameraOrientationAsync(cameraOrientationType, isEnabled);
        }

        public void SetCameraExposure(CameraOrientationType orientation, PlateReaderCameraType cameraType, int exposure)
        {
            // The orientation and camera type are resolved to plate-reader and camera names, and
            // the string overload is called with them.
            GetPlateReaderAndCameraFromOrientationAndCameraType(orientation, cameraType, out string plateReader, out string camera);
            SetCameraExposure(plateReader, camera, exposure);
        }

        public void SetCameraExposure(string plateReader, string camera, int exposure)
        {
            CameraImageProvider.SetCameraExposure(plateReader, camera, exposure);
        }

        public void SetDateTime(DateTime dt)
        {
            // This sets the Windows system clock.
            Time.SetWindowsDateTime(dt);
        }

        /// <summary>
        /// Method used to pause or resume reads in SharpX
        /// </summary>
        public async Task SetIsSuspendedAsync(bool isSuspended)
        {
            // The call acts only when the requested state differs from the current one. For
            // example, calling with true while reads are already suspended neither logs nor calls
            // the provider. It also does nothing when there is no camera image provider.
            if (CameraImageProvider != null && CameraImageProvider.IsReadsSuspended != isSuspended)
            {
                if (SettingsManager.SettingsLogUserActions)
                {
                    m_messageManager.PostInfo("User Action", string.Format("{0} reads", isSuspended ? "Pausing" : "Resuming"));
                }
                await CameraImageProvider.SetIsReadsSuspendedAsync(isSuspended);
            }
        }

        public void SetPosition(Geolocation.Position position)
        {
            UnitStateProvider?.SetPosition(position);
        }

        public void SetWindowState(WindowState newWindowState)
        {
            // Only a change between minimized and not minimized updates the flag. Normal and
            // Maximized are treated alike. For example, IsMinimized false with Maximized returns,
            // and IsMinimized false with Minimized sets it to true. The real window is not touched
            // here.
            if (ApplicationState.IsMinimized && newWindowState == WindowState.Minimized)
            {
                return;
            }

            if (!ApplicationState.IsMinimized && newWindowState != WindowState.Minimized)
            {
                return;
            }

            ApplicationState.IsMinimized = newWindowState == WindowState.Minimized;
        }

        public void ShowDueReads()
        {
            ShowDueReadsChanged?.Invoke(this, new ShowDueReadsEventArgs(true));
        }

        public void StartLiveFeed(string plateReader, string cameraName, System.Drawing.Size maxSize)
        {
            // The error is posted and then thrown, so the caller receives an exception and the log
            // records it.
            if (CameraImageProvider is null)
            {
                m_messageManager.PostError("PatrollerBusinessLogic::StartLiveFeed()", "CameraImageProvider is null");
                throw new Exception("CameraImageProvider is null");
            }

            // The size and selection are stored before the timer starts. With a due time of 0 the
            // first tick may come right away, and it must see the new values. A second call
            // replaces the selection and restarts the timer.
            m_sizeLive = maxSize;
            LivePlateReaderSelected = plateReader;
            LiveCameraSelected = cameraName;
            m_liveTimer.Change(0, 100); // call every .1 second
        }

        public void StartProcessingHit()
        {
        }

        public void StopLiveFeed()
        {
            // Clearing the selection together with stopping the timer leaves no camera selected
            // between feeds.
            LivePlateReaderSelected = null;
            LiveCameraSelected = null;
            // Timeout.Infinite for both due time and period stops the timer without disposing it, so
            // StartLiveFeed can restart it.
            m_liveTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        public void StopProcessingHit()
        {
        }

        public void SynchronizeSharpClock()
        {
            CameraImageProvider.SynchronizeSharpClock();
        }

        public void TriggerPlateListDiscovery()
        {
            m_hitManager.TriggerPlateListDiscovery();
        }

        public void ViewLogFile()
        {
            m_messageManager.ViewLogFile();
        }

        internal void CheckDatabaseError()
        {
            // An error is posted only when a database exception was recorded. The exception is not
            // cleared, so each call posts the message again.
            if (m_databaseException != null)
            {
                var errorMessage = "Database state is \"" + this.m_databaseException.DatabaseState.ToString() + "\".";
                m_messageManager.PostError("AutoPatrolApplicationManager", "Could not connect to database: Error connecting to the database. " + errorMessage);
            }
        }

        #endregion

        /// <summary>
        /// Convert a CameraImage to a WpfImage
        /// </summary>
        private static System.Windows.Media.ImageSource ConvertImage(CameraImage img, System.Windows.Size? maxImageSize, IMessageManager messageManager)
        {
            // A null image gives null. A failed conversion is posted and also gives null, so
            // callers get null in both cases. A null maxImageSize is passed on as is.
            if (img is null)
            {
                return null;
            }

            try
            {
                return img.ToImageSource(maxImageSize);
            }
            catch (Exception ex)
            {
                messageManager.PostError(LogSource, "Could not get image from byte array", ex);
                return null;
            }
        }

        private void ExecuteChangeUserPasswordLoop(object state)
        {
            // A loop started while m_isLoggingIn is already set returns at once. The finally block
            // below clears the flag on every exit, including exceptions.
            if (m_isLoggingIn)
                return;

            m_isLoggingIn = true;

            try
            {
                // The request is raised repeatedly until the object is disposing, the handler is
                // removed, the user cancels, or a password change succeeds. An empty new password
                // or a failed ChangePassword, for example a wrong old password, leads to another
                // request.
                while (!IsDisposing)
                {
                    // Use a local variable for the event to avoid a 'null check then invoke' race condition.
                    var requestUserChangePassword = m_requestUserChangePassword;
                    if (requestUserChangePassword is null)
                    {
                        return;
                    }

                    var requestUserChangePasswordEventArg = new RequestUserChangePasswordEventArg();

                    // The handler runs on this thread-pool thread, not on the UI thread.
                    requestUserChangePassword(this, requestUserChangePasswordEventArg);

                    if (requestUserChangePasswordEventArg.Cancel)
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(requestUserChangePasswordEventArg.NewPassword))
                    {
                        if (ChangePassword(requestUserChangePasswordEventArg.OldPassword, requestUserChangePasswordEventArg.NewPassword))
                        {
                            IsLoggedOn = true;
                            OnLoggedOn();
                            return;
                        }
                    }
                }
            }
            finally
            {
                m_isLoggingIn = false;
            }
        }

        /// <summary> Sets the state of the main window on the UI thread. </summary>
        /// <param name="state">The state of the window.</param>
        private static void SetMainWindowState(WindowState state)
        {
            // MainWindow is checked inside the action, so the check runs when the action executes,
            // which for BeginInvoke is after queuing.
            Action action = () =>
            {
                if (System.Windows.Application.Current.MainWindow is not null)
                    System.Windows.Application.Current.MainWindow.WindowState = state;
            };

            // On the dispatcher thread the state is set synchronously. From any other thread it is
            // queued with BeginInvoke, so the caller does not wait.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Convert a camera orientation mapping in one string
        /// </summary>
        private static string GetStringFromCameraOrientationMapping(Dictionary<string, CameraOrientationType> lprCamerasOrientation)
        {
            var plateReaderCameraOrientationBuilder = new StringBuilder();

            // Each entry becomes "[key:value]" with the enum name, and entries are joined with no
            // separator in dictionary order. An empty dictionary gives an empty string.
            foreach (var plateOrientation in lprCamerasOrientation)
            {
                plateReaderCameraOrientationBuilder.AppendFormat("[{0}:{1}]", plateOrientation.Key, plateOrientation.Value);
            }

            return plateReaderCameraOrientationBuilder.ToString();
        }

        #region Private helper methods

        private void AddListener(IListener listener)
        {
            // The checks are independent rather than else-if, so an object implementing several
            // listener interfaces joins every matching hub, out of twelve. An object implementing
            // none of them is ignored silently.
            if (listener is IGpsListener gpsListener) m_gpsEventHub.Add(gpsListener);
            if (listener is IHitListener hitListener) m_hitEventHub.Add(hitListener);
            if (listener is ILicensePlateListener licensePlateListener) m_licensePlateEventHub.Add(licensePlateListener);
            if (listener is IManualHotlistEntryListener manualHotlistEntryListener) m_manualHotlistEntryEventHub.Add(manualHotlistEntryListener);
            if (listener is IMessageListener messageListener) m_messageEventHub.Add(messageListener);
            if (listener is IOdometryListener odometryListener) m_odometryEventHub.Add(odometryListener);
            if (listener is IOffloadListener offloadListener) m_offloadEventHub.Add(offloadListener);
            if (listener is IUnitStateListener unitStateListener) m_unitStateEventHub.Add(unitStateListener);
            if (listener is IUserListener userListener) m_userEventHub.Add(userListener);
            if (listener is IVehicleListener vehicleListener) m_vehicleEventHub.Add(vehicleListener);
            if (listener is IZoneListener zoneListener) m_zoneEventHub.Add(zoneListener);
            if (listener is IPatrollerSettingsListener settingsListener) m_patrollerSettingsEventHub.Add(settingsListener);
        }

        private void AddProvider(object provider)
        {
            // As in AddListener, each of the twelve provider interfaces is tested separately, so
            // one object can join several hubs. An object matching none is ignored.
            if (provider is IGpsProvider gpsProvider) m_gpsEventHub.Add(gpsProvider);
            if (provider is IHitProvider hitProvider) m_hitEventHub.Add(hitProvider);
            if (provider is ILicensePlateProvider licensePlateProvider) m_licensePlateEventHub.Add(licensePlateProvider);
            if (provider is IManualHotlistEntryProvider manualHotlistEntryProvider) m_manualHotlistEntryEventHub.Add(manualHotlistEntryProvider);
            if (provider is IMessageProvider messageProvider) m_messageEventHub.Add(messageProvider);
            if (provider is IOdometryProvider odometryProvider) m_odometryEventHub.Add(odometryProvider);
            if (provider is IOffloadProvider offloadProvider) m_offloadEventHub.Add(offloadProvider);
            if (provider is IUnitStateProvider unitStateProvider) m_unitStateEventHub.Add(unitStateProvider);
            if (provider is IUserProvider userProvider) m_userEventHub.Add(userProvider);
            if (provider is IVehicleProvider vehicleProvider) m_vehicleEventHub.Add(vehicleProvider);
            if (provider is IZoneProvider zoneProvider) m_zoneEventHub.Add(zoneProvider);
            if (provider is IPatrollerSettingsProvider settingsProvider) m_patrollerSettingsEventHub.Add(settingsProvider);
        }

        #endregion
    }

}
