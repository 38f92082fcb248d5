/*
 * Holds the construction, readiness reporting, cloud image download, data-sharing event forwarding
 * and teardown of the Patroller core object. The constructor builds the HTTP client, logging
 * listeners and idle timers, then registers this instance with the other services. Download
 * methods fetch images through the data-sharing component, write them to the local database and
 * notify the reads manager so views refresh. Data-sharing events are re-raised as this object's
 * own events. Dispose tears components down in a fixed order, detaching handlers before each
 * disposal and isolating every failure so one faulty component cannot stop the rest.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Http;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Windows;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Communication.Security.Cryptography;
using Lantedor.LicensePlateManagement.Sharp.ApplicationState;
using static Lantedor.Sharp.Hal.Gpio.CommandManager;
using Monitoring.Common;
using Timer = System.Threading.Timer;
using CameraOrientationType = Lantedor.Sharp.Hal.Gpio.CommandManager.CameraOrientationType;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    ///     Manages the business logic of the Patroller application.
    /// </summary>
    public partial class PatrollerBusinessLogic : IPatroller,
                                                  IDisposable,
                                                  ISupportAddress,
                                                  ISupportLocation,
                                                  IUnitStateListener,
                                                  IListener,
                                                  IHitListener,
                                                  IOffloadListener,
                                                  IHitProvider,
                                                  IProvider<IHitListener>,
                                                  IMessageListener,
                                                  IVehicleListener,
                                                  INewWantedEntryProvider,
                                                  IProviderProvider,
                                                  Common.Infrastructure.Interfaces.IService,
                                                  IPlatelistManager,
                                                  IUploadProgressIndicator
    {
        #region Constants and Fields

        /// <summary>
        /// Every entry is disposed through DisposeSafely during Dispose, so a manager added here
        /// needs no separate cleanup.
        /// </summary>
        private readonly List<IDisposable> m_formManagers = new List<IDisposable>();

        /// <summary>
        /// There is one event hub per provider/listener pair, each created eagerly so listeners can
        /// attach before any provider exists.
        /// </summary>
        private readonly EventHub<IGpsProvider, IGpsListener> m_gpsEventHub = new EventHub<IGpsProvider, IGpsListener>();

        private readonly EventHub<IHitProvider, IHitListener> m_hitEventHub = new EventHub<IHitProvider, IHitListener>();
        private readonly object m_hitManagerInitializationSyncRoot = new object();

        private readonly EventHub<ILicensePlateProvider, ILicensePlateListener> m_licensePlateEventHub =
            new EventHub<ILicensePlateProvider, ILicensePlateListener>();

        private readonly EventHub<IManualHotlistEntryProvider, IManualHotlistEntryListener> m_manualHotlistEntryEventHub =
            new EventHub<IManualHotlistEntryProvider, IManualHotlistEntryListener>();

        private readonly EventHub<IMessageProvider, IMessageListener> m_messageEventHub = new EventHub<IMessageProvider, IMessageListener>();
        private readonly EventHub<IOdometryProvider, IOdometryListener> m_odometryEventHub = new EventHub<IOdometryProvider, IOdometryListener>();

        private readonly EventHub<IOffloadProvider, IOffloadListener> m_offloadEventHub =
            new EventHub<IOffloadProvider, IOffloadListener>();

        private readonly EventHub<IPatrollerSettingsProvider, IPatrollerSettingsListener> m_patrollerSettingsEventHub =
            new EventHub<IPatrollerSettingsProvider, IPatrollerSettingsListener>();

        /// <summary>
        /// Its CounterOverLimit handler is detached in Dispose, so the counter cannot call back
        /// into a disposed instance.
        /// </summary>
        private readonly MlpiReadLimitCounter m_readCounter = new MlpiReadLimitCounter();

        /// <summary>
        /// Starts unsignaled. Dispose sets it to release the reconnection thread and disposes it
        /// near the very end, after every other component.
        /// </summary>
        private readonly AutoResetEvent m_reconnectionWaitEvent = new AutoResetEvent(false);

        private readonly EventHub<IUnitStateProvider, IUnitStateListener> m_unitStateEventHub =
            new EventHub<IUnitStateProvider, IUnitStateListener>();

        private readonly EventHub<IUserProvider, IUserListener> m_userEventHub = new EventHub<IUserProvider, IUserListener>();
        private readonly EventHub<IVehicleProvider, IVehicleListener> m_vehicleEventHub = new EventHub<IVehicleProvider, IVehicleListener>();
        private readonly EventHub<IZoneProvider, IZoneListener> m_zoneEventHub = new EventHub<IZoneProvider, IZoneListener>();

        private readonly ConcurrentQueue<PlatelistsUpdateCompletedEventArgs> m_platelistsUpdateCompletedCache = 
            new ConcurrentQueue<PlatelistsUpdateCompletedEventArgs>();

        /// <summary>
        ///     Access to the shutdown controller.
        /// </summary>
        public readonly ShutdownController ShutdownController = new ShutdownController();

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="PatrollerBusinessLogic" /> class.
        /// </summary>
        /// <param name="messageManager">The message manager allowing the posting of diagnostic messages.</param>
        /// <param name="hardwareModuleFactory">Provides on-board devices abstraction.</param>
        public PatrollerBusinessLogic(IMessageManager messageManager, Devices.IHardwareModuleFactory hardwareModuleFactory)
        {
            // Passing true as the second argument makes the client dispose the CloudHttpHandler
            // along with itself.
            m_client = new HttpClient(
                new CloudHttpHandler
                {
                    ServerCertificateCustomValidationCallback =
                        (httpRequestMessage, cert, cetChain, policyErrors) =>
                        {
                            // A server certificate is accepted only when the platform reports no
                            // SSL policy errors; any name mismatch or chain problem rejects the
                            // connection.
                            return policyErrors == SslPolicyErrors.None;
                        }
                }, true);

            m_messageManager = messageManager;
            m_hardwareModuleFactory = hardwareModuleFactory;

            // Wraps the message manager in an adapter so the system monitor's output reaches the
            // same diagnostic sink as the rest of the application.
            m_systemMonitorManager = new SystemMonitorManager(new MessageManagerLoggerAdapter(m_messageManager));

            // These listeners route PlateLink and Matching logger output into the message manager.
            Logger.PlateLink.Listeners.Add(new MessageManagerTraceListener());
            Logger.Matching.Listeners.Add(new MessageManagerTraceListener());

            // This must run before AdviseApplicationReady or ReportNewReadToHal is used, because
            // both branch on IsMotoScanMode.
            DetermineMotoScanMode();

            IsCurbSenseMode = SettingsManager.InstallationType.IsCurbSenseMode();

            // The object starts out not ready, so the host is told False until initialization
            // elsewhere sets this flag.
            ApplicationIsReadyToProcessReads = false;

            MaxImagesSize = new Size(200, 200);

            // The single-callback Timer constructor leaves the timer stopped until Change is
            // called, so neither callback fires during construction.
            m_liveTimer = new Timer(LiveFeedCallback);

            m_checkAllHotlistsAreParsedFirstTime = new Timer(OnCheckAllHotlistsAreParsedFirstTime);

            ApplicationState.Minimized += OnApplicationMinimized;

            // This instance is itself one of the registered services, so it is initialized
            // together with the configuration and status services.
            var services = new List<Common.Infrastructure.Interfaces.IService>
            {
                new ConfigurationService(),
                this,
                new StatusService(),
            };

            // The curb-sense service exists only in curb-sense installations. Everywhere else
            // m_curbSenseService stays null, and Dispose and OnCpvOptionsChanged handle that.
            if (IsCurbSenseMode)
            {
                m_curbSenseService = new CurbSenseService();
                services.Add(m_curbSenseService);
                // CPV option changes are forwarded to the database adapter's read retention time.
                // See OnCpvOptionsChanged.
                m_curbSenseService.CpvOptionsChanged += OnCpvOptionsChanged;
            }
            // All services are handed over in one array, so the list must be complete before this
            // call, including the optional curb-sense entry.
            Common.ServiceProvider.QualazoServices.Initialize(services.ToArray());
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Advertises to the host that Pltaroller is ready to process reads.
        /// </summary>
        public void AdviseApplicationReady()
        {
            // Readiness is published only in moto scan mode. In any other mode the call does
            // nothing.
            if (!IsMotoScanMode)
            {
                return;
            }

            try
            {
                // Shared memory is created lazily on the first call and reused on later calls.
                // Dispose releases it.
                if (m_memory == null)
                {
                    m_memory = new SharedMemory(LogSource, true, 2000);
                }

                // Both conditions must hold. For example, ready to process reads but with one
                // camera unreachable still publishes False.
                var isReady = ApplicationIsReadyToProcessReads && ApplicationCanCommunicateWithAllCameras;

                var status = new ApplicationSharedStatus(m_memory);
                // The status is written as the strings "True" or "False", not as a boolean, under
                // the key IsReady.
                status.SetStatus("IsReady",
                                 isReady
                                     ? "True"
                                     : "False",
                                 false);
            }
            catch (Exception exception)
            {
                m_messageManager?.PostWarning(LogSource,
                                              @"Failed to advise application readiness: " +
                                              exception.Message.DotTerminated(),
                                              exception);
            }
        }

        /// <summary>
        ///     Downloads LPR images from the server.
        /// </summary>
        /// <param name="readId">Identifies the read for which to download LPR images.</param>
        public async Task<Dictionary<ImagePurposeType, ImageWithId>> DownloadContextLprImagesAsync(Guid readId)
        {
            // An empty GUID is rejected before any lookup takes place.
            Guard.NotEmptyGuid(readId, nameof(readId));

            var readImages = new Dictionary<ImagePurposeType, ImageWithId>();
            // Without a data-sharing component, the result is an empty dictionary.
            if (m_dataSharing == null) { return await Task.FromResult(readImages); }

            var vehicle = DatabaseInterop.ReadVehicle(readId);
            // The download proceeds only when the local vehicle exists and its hide_shared
            // attribute is non-null. Otherwise the result is an empty dictionary.
            if (vehicle?.Attributes["hide_shared"] == null)
            {
                return readImages;
            }

            var images = await m_dataSharing.DownloadContextLprImagesAsync(readId);

            foreach (var image in images)
            {
                // Null entries in the server response are skipped.
                if (image == null) { continue; }

                // The server's compressed bytes are copied into the vehicle's own context or LPR
                // image, which is then saved back to the database.
                var cameraImage = UpdateCameraImageCompressedData(image, vehicle);
                DatabaseInterop.UpdateCameraImage(cameraImage);
                // Results are keyed by purpose type through Dictionary.Add, so two images with the
                // same purpose type would throw ArgumentException.
                readImages.Add((ImagePurposeType) image.PurposeType,
                               new PatrollerBusinessLogicImage(image.Id,
                                                               ConvertImage(cameraImage, null, m_messageManager),
                                                               cameraImage.TimeStamp));
            }

            var vehicleChangedEventArgs = new VehicleChangedEventArgs(vehicle);
            // The reads manager receives the updated vehicle with a null sender, which lets it
            // pick up the newly filled image data.
            ReadsManager.HandleVehicleChanged(null, vehicleChangedEventArgs);

            return readImages;
        }

        /// <summary>
        /// Downloads tire images from the server.
        /// </summary>
        /// <param name="readId">Identifies the read for which to download tire images.</param>
        public async Task<List<Guid>> DownloadTireImagesAsync(Guid readId)
        {
            Guard.NotEmptyGuid(readId, nameof(readId));
            // Follows the same rules as the LPR download: no data-sharing component, an unknown
            // vehicle or a null hide_shared attribute all produce an empty list.
            if (m_dataSharing == null) { return await Task.FromResult(new List<Guid>()); }

            var vehicle = DatabaseInterop.ReadVehicle(readId);
            if (vehicle?.Attributes["hide_shared"] == null)
            {
                return new List<Guid>();
            }

            var downloadedTireImages = await m_dataSharing.DownloadTireImagesAsync(readId);
            // Downloaded tire images are written to the database before their IDs are returned, so
            // callers can load them by ID straight away.
            DatabaseInterop.WriteCameraTireImages(downloadedTireImages);
            return downloadedTireImages.Select(tireImage => tireImage.ImageId).ToList();
        }

        /// <summary>
        /// Returns the current state of the connection to QualaZo.
        /// </summary>
        public ConnectionState GetDataSharingConnectionState()
        {
            // Reports NotInitialized when no data-sharing component exists, instead of failing.
            return m_dataSharing == null?
                ConnectionState.NotInitialized:
                m_dataSharing.ConnectionState;
        }

        /// <summary>
        /// Returns pending uploads information.
        /// </summary>
        public PendingUploads GetPendingUploads()
        {
            // With no data-sharing component, zero pending items are reported in both counts.
            return m_dataSharing == null?
                new PendingUploads(0, 0):
                m_dataSharing.GetPendingUploads();
        }

        /// <summary>
        ///     Exits SC Patroller
        /// </summary>
        public void RaiseExternalExitRequested()
        {
            // This is also the handler target of OnExternalExitRequested, so a host-initiated exit
            // and a direct call raise the same event.
            ExternalExitRequested?.Invoke(this, new EventArgs());
        }

        /// <summary>/
        ///     Sets identity information for data sharing.
        /// </summary>
        /// <param name="identityInfo">Cloud identity information.</param>
        public void SetDataSharingIdentityInfo(IdentityInfo identityInfo)
        {
            Guard.ArgumentNotNull(identityInfo, nameof(identityInfo));

            // Null identity info is rejected even when data sharing is absent, in which case the
            // call does nothing further.
            m_dataSharing?.SetIdentityInfo(identityInfo);
        }

        /// <summary>
        /// Sets data sharing state as not active.
        /// </summary>
        public void SetDataSharingAsNotActive()
        {
            // Marks the state as not active first, then disables the component. Both calls are
            // skipped when data sharing is absent.
            m_dataSharing?.SetDataSharingAsNotActive();
            m_dataSharing?.Disable();
        }

        /// <summary>
        /// Sets data sharing as not registered state.
        /// </summary>
        public void SetDataSharingNotRegistered()
        {
            m_dataSharing?.SetDataSharingNotRegistered();
        }

        /// <summary>
        /// Sets data sharing login error
        /// </summary>
        public void SetDataSharingLoginFailed()
        {
            m_dataSharing?.SetDataSharingLoginFailed();
        }

        /// <summary>
        ///     Releases all resources used by this instance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
                         Justification = "Either the dispose pattern in our BCL is flawed, or this approach is valid.")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases the unmanaged resources used and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     If true, both managed and unmanaged resources are disposed; if false, only unmanaged resources
        ///     are disposed.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return immediately once the first call has finished.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_simpleHostServiceInterop != null)
                {
                    m_simpleHostServiceInterop.ExternalExitRequested -= OnExternalExitRequested;
                }

                ApplicationState.Minimized -= OnApplicationMinimized;

                // These flags are raised before any component is torn down, so code still running
                // during teardown can see that the application is exiting.
                IsDisposing = true;
                IsExiting = true;

                m_readCounter.CounterOverLimit -= OnMlpiReadCounterOverLimit;

                // Tell the reconnection thread to exit, if still required.
                if (m_reconnectionWaitEvent != null && !m_reconnectionWaitEvent.SafeWaitHandle.IsClosed)
                {
                    // Wakes the reconnection thread so it can observe the exit flags. The
                    // closed-handle check avoids calling Set on an already released handle, which
                    // would throw.
                    m_reconnectionWaitEvent.Set();
                }

                // The live timer is stopped before the adapters its callback may use are disposed.
                DisposeSafely(m_liveTimer, "live timer");

                foreach (var formManager in m_formManagers)
                {
                    DisposeSafely(formManager);
                }

                // Clean up some event handlers that wouldn't unregister themselves.
                if (LiveAdapter?.SecurityCenterClient != null)
                {
                    LiveAdapter.SecurityCenterClient.IsConnectedChanged -= OnSecurityCenterClientIsConnectedChanged;
                    // These handlers are detached before LiveAdapter is disposed further down,
                    // because the client would not remove them itself.
                    LiveAdapter.SecurityCenterClient.Error -= HandleGatewayProxyError;
                }

                if (LiveAdapter != null)
                {
                    if (UnitProvider?.Unit != null)
                    {
                        // The unit is disconnected from the gateway while LiveAdapter is still
                        // alive. It is disposed only later.
                        LiveAdapter.DisconnectUnitFromGateway(UnitProvider.Unit.UnitId);
                    }
                }

                // Clean up data sharing interop unsubscribing from events and disposing.
                if (m_dataSharing != null)
                {
                    // Every data-sharing handler is detached before disposal, so events raised
                    // during its shutdown do not reach this object.
                    m_dataSharing.UploadStarted -= OnDataSharingUploadStarted;
                    m_dataSharing.UploadCompleted -= OnDataSharingUploadCompleted;
                    m_dataSharing.DownloadStarted -= OnDataSharingDownloadStarted;
                    m_dataSharing.DownloadCompleted -= OnDataSharingDownloadCompleted;
                    m_dataSharing.OvertimeVehicleDownloaded -= OnDataSharingOvertimeVehicleDownloaded;
                    DisposeSafely(m_dataSharing, "DataSharing");
                }

                // Clean up curb sense interop unsubscribing from events and disposing.
                DisposeSafely(m_curbSense, "Curb Sense");

                // Clean up CPV options updates.
                if (m_curbSenseService != null)
                {
                    m_curbSenseService.CpvOptionsChanged -= OnCpvOptionsChanged;
                }

                // Clean up SimpleHostServiceInterop unsubscribing from events and stop hosting.
                m_simpleHostServiceInterop?.StopHosting();

                // Clean up simulator.
                DisposeSafely(m_odometrySimulator, "odometry simulator");
                DisposeSafely(m_gpsOdometrySimulator, "GPS odometry simulator");
                DisposeSafely(m_systemMonitorManager, "System monitoring manager");

                // The message manager is never disposed here, because every later DisposeSafely
                // call logs through it.
                m_messageManager.PostInfo(LogSource, @"Exiting Patroller application.");

                DisposeSafely(m_contextManager, "ContextManager");
                // Fields are cleared after disposal so any later access sees null rather than a
                // disposed object.
                m_contextManager = null;

                if (OffloadProvider != null)
                {
                    OffloadProvider.OffloadChanged -= OnOffloadStatusChanged;
                    OffloadProvider.ExitAfterOffload -= OnExitAfterOffload;
                    // OffloadProvider is disposed only if it implements IDisposable. The as-cast
                    // yields null otherwise, which DisposeSafely ignores.
                    DisposeSafely(OffloadProvider as IDisposable, "OffloadProvider");
                    OffloadProvider = null;
                }

                DisposeSafely(ImmAdapter, "ImmAdapter");
                ImmAdapter = null;

                DisposeSafely(m_positioningAdapter, "PositioningAdapter");
                m_positioningAdapter = null;

                DisposeSafely(LiveAdapter, "LiveAdapter");
                LiveAdapter = null;

                DisposeSafely(PatrollerSettingsProvider as IDisposable, "PatrollerSettingsProvider");

                DisposeSafely(ReadsManager, "ReadsManager");

                if (m_hitManager != null)
                {
                    m_hitManager.HitSettingsChanged -= OnHitSettingsChanged;
                    DisposeSafely(m_hitManager, "HitManager");
                }

                if (DevicesAdapter != null)
                {
                    DevicesAdapter.IgnitionChanged -= OnIgnitionChanged;
                    DevicesAdapter.GnssTimeDeltaUpdated -= OnGnssTimeDeltaChanged;
                    DisposeSafely(DevicesAdapter);
                    DevicesAdapter = null;
                }

                DisposeSafely(m_databaseAdapter);
                m_databaseAdapter = null;

                if (DatabaseInterop != null)
                {
                    DatabaseInterop.DatabaseFull -= OnDatabaseFull;
                    DatabaseInterop.DatabaseDiskOccupancy -= OnDatabaseDiskOccupancy;
                    DatabaseInterop.OffloadDiskOccupancy -= OnOffloadDiskOccupancy;
                    // Database event handlers are detached first, then the interop is disposed.
                    // This comes after the reads and hit managers that may have used it.
                    DisposeSafely(DatabaseInterop, "DatabaseInterop");
                    DatabaseInterop = null;
                }

                if (UserProvider != null)
                {
                    UserProvider.UserChanged -= OnUserProviderUserChanged;
                }

                // The shutdown controller and shared memory are released near the end, after every
                // component that might still report status.
                DisposeSafely(ShutdownController, "ShutdownController");

                DisposeSafely(m_memory, "SharedMemory");

                DisposeSafely(m_client, "HTTP client");

                // The reconnection event is disposed last, after it was set earlier in this
                // method, so the Set call never targets a released handle.
                DisposeSafely(m_reconnectionWaitEvent, "Reconnection wait event");

                m_messageManager.PostDebugInfo(LogSource, @"Disposed PatrollerBusinessLogic.");
            }

            // Set on both the disposing and finalizer paths, so the finalizer's call does no work
            // beyond marking the object disposed.
            m_disposed = true;
        }

        private void DisposeSafely(IDisposable objectToDispose)
        {
            // Null components, for example optional services never created, are skipped without
            // logging.
            if (objectToDispose == null) { return; }

            try
            {
                // The type name stands in for a description. If m_messageManager were null, this
                // line would throw, and the catch below would absorb that as well.
                m_messageManager.PostDebugInfo(LogSource, @"Disposing " + objectToDispose.GetType().Name + ".");
                objectToDispose.Dispose();
            }
            catch (Exception exception)
            {
                // The warning is wrapped in its own try so that a failure while logging can never
                // escape from Dispose.
                try
                {
                    m_messageManager?.PostWarning(LogSource,
                                                  @"Failed to dispose object of type " +
                                                  objectToDispose.GetType().Name + @": " +
                                                  exception.Message.DotTerminated(),
                                                  exception);
                }
                catch
                {
                    // Don't crash the application because we can't dispose an object.
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but it logs the caller's description instead of the runtime
        /// type name.
        /// </summary>
        private void DisposeSafely(IDisposable objectToDispose, string objectDescription)
        {
            // The object may be null.
            if (objectToDispose == null) { return; }

            try
            {
                m_messageManager.PostDebugInfo(LogSource, @"Disposing " + objectDescription + ".");
                objectToDispose.Dispose();
            }
            catch (Exception exception)
            {
                try
                {
                    m_messageManager?.PostWarning(LogSource,
                                                  @"Failed to dispose " + objectDescription + @": " +
                                                  exception.Message.DotTerminated(),
                                                  exception);
                }
                catch
                {
                    // Don't crash the application because we can't dispose an object.
                }
            }
        }

        ~PatrollerBusinessLogic()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            // Managed components are not touched on this path.
            Dispose(false);
        }

        /// <summary>
        /// When the application is minimized from outside, the main window follows.
        /// </summary>
        private void OnApplicationMinimized(object sender, EventArgs e)
        {
            SetMainWindowState(WindowState.Minimized);
        }

        private void OnCpvOptionsChanged(object sender, CpvOptions e)
        {
            // Only events from this instance's curb-sense service are honoured. Its reads
            // time-to-live becomes the database's read retention time.
            if (sender == m_curbSenseService)
            {
                m_databaseAdapter.OverrideReadsRetentionTime(e.ReadsTimeToLive);
            }
        }

        private void OnDataSharingConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Forward the event to the subscribing maganers if any.
            DataSharingConnectionStateChanged?.RaiseWithExceptionHandling(this, e);

            // An expired login additionally raises STSLoginExpired, after the general state change
            // has been forwarded.
            if (e.ConnectionState == ConnectionState.Expired)
            {
                STSLoginExpired?.RaiseWithExceptionHandling(this);
            }
        }

        private void OnDataSharingDownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            DownloadCompleted?.Invoke(this, e);
        }

        private void OnDataSharingDownloadStarted(object sender, EventArgs e)
        {
            DownloadStarted?.Invoke(this, e);
        }

        private void OnDataSharingOvertimeVehicleDownloaded(object sender, VehicleChangedEventArgs e)
        {
            // An overtime vehicle from the cloud is wrapped as a read and published through
            // ReadReceived, the same event used for other reads.
            var read = new PatrollerBusinessLogicRead(e.Vehicle, m_messageManager);
            EventLauncher.Fire(ReadReceived, this, new ReadEventArgs(read));
        }

        private void OnDataSharingUploadStarted(object sender, UploadStartedEventArgs e)
        {
            UploadStarted?.Invoke(this, e);
        }

        private void OnDataSharingUploadCompleted(object sender, UploadCompletedEventArgs e)
        {
            UploadCompleted?.Invoke(this, e);
        }

        private void OnExternalExitRequested(object sender, EventArgs e)
        {
            RaiseExternalExitRequested();
        }

        /// <summary>
        /// The change of user is logged; the log-on state itself follows Login and Logoff.
        /// </summary>
        private void OnUserProviderUserChanged(IUserProvider source, UserChangedEventArgs e)
        {
            m_messageManager.PostInfo(LogSource, e?.User == null ? "No user logged on." : $"User '{e.User.LoginName}' logged on.");
        }

        private void InitializeCryptoProvider()
        {
            // Progress and outcome are logged under the initialization category, so a crypto
            // failure appears with the other startup messages.
            m_messageManager.PostInfo(InitializationCategory, "Initializing the cryptographic provider...");

            using (var initializationCompletedEvent = new AutoResetEvent(false))
            {
                // The handler logs the error message together with its inner exception message, or
                // logs success otherwise, then signals the completion event.
                EventHandler<ProviderInitializationEventArgs> onInitializationCompleted =
                    (sender, e) =>
                    {
                        if (e.Error != null)
                        {
                            m_messageManager
                                .PostError(
                                    InitializationCategory,
                                    $"Cryptographic provider failed to fully initialize: {e.Error.Message.DotTerminated()} {e.Error.InnerException?.Message.DotTerminated()}");
                        }
                        else
                        {
                            m_messageManager
                                .PostInfo(
                                    InitializationCategory,
                                    "Cryptographic provider successfully initialized.");
                        }

                        initializationCompletedEvent.
                            Set();
                    };

                // The handler is attached only for the duration of the request call and removed in
                // finally, so it does not stay registered on the singleton factory after this
                // method returns.
                try
                {
                    RsaProviderFactory.Instance.ClientInitializationCompleted += onInitializationCompleted;

                    RsaProviderFactory.Instance.RequestClientEncryptionProvider(true);
                }
                finally
                {
                    RsaProviderFactory.Instance.ClientInitializationCompleted -= onInitializationCompleted;
                }
            }
        }

        /// <summary>
        /// Updates CameraImage with the compressed data from the data sharing ImageInfo since this information is missing on the server.
        /// </summary>
        private static CameraImage UpdateCameraImageCompressedData(DataSharing.Services.Contracts.ImageInfo imageInfo, Common.Entities.Vehicle vehicle)
        {
            // Processed context data goes to the vehicle's context image and processed LPR data to
            // its LPR image. Any other purpose type returns null and modifies nothing.
            if (imageInfo.PurposeType == (int)ImagePurposeType.Context)
            {
                vehicle.ContextImage.CompressedData = imageInfo.CompressedData;
                return vehicle.ContextImage;
            }
            
            if (imageInfo.PurposeType == (int)ImagePurposeType.LPR)
            {
                vehicle.LprImage.CompressedData = imageInfo.CompressedData;
                return vehicle.LprImage;
            }

            return null;
        }
        private void ConnectHalClient()
        {
            try
            {
                // The connection attempt is bounded by
                // SecurityCenterDisposeWaitTimeoutMilliseconds. A failure is logged as a warning
                // and not rethrown, so startup continues without the HAL client.
                HalClient.Connect(SecurityCenterDisposeWaitTimeoutMilliseconds);
            }
            catch (Exception exception)
            {
                m_messageManager.PostWarning(nameof(PatrollerBusinessLogic), nameof(ConnectHalClient), exception.Message);
            }
        }
        private void ReportNewReadToHal(CameraOrientationType cameraOrientation)
        {
            // A read is reported to the HAL client with its camera orientation, but only in moto
            // scan mode. In other modes the call does nothing.
            if (IsMotoScanMode)
            {
                HalClient.PlateRead(cameraOrientation);
            }
        }
        #endregion
    }
}
