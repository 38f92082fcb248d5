/*
 * Builds and wires the patroller's runtime components at startup, choosing which to create from
 * SettingsManager flags and the installation type, then turns their events into this class's own
 * events. InitializeMobileServerManager runs most of the sequence: it registers the database and
 * positioning adapters, sets up IMM and any simulator, and, only when the database is connected,
 * adds zones, grooming, the hit manager, Live, offload, the simple host and user sync. Components
 * share state through fields such as m_hitManager, ZoneProvider, LiveAdapter and m_messageManager,
 * and each one is handed to AddToEventHubs. Call order matters: InstantiateHitManager must come
 * before InitializeHitManager, InitializeDataSharing and InitializeSimpleHost, because they read
 * m_hitManager. The event handlers further down forward component events through TriggerEvent or
 * EventLauncher.Fire, with this object as the sender.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using QualaZo.Mobile.ServerContext;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Implementations.Data;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Helpers.Utilities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Matching;
using Lantedor.QualaZo.Common.Net;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.DataSharing;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Addins;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Net;
using Lantedor.QualaZo.Patroller.Core.PayByPlate;
using Lantedor.QualaZo.Patroller.Core.Sdk;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Diagnostics;
using Lantedor.LicensePlateManagement.Common;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.Sharp.Hal;
using Lantedor.Sharp.Hal.Factory;
using DownloadInfo = Lantedor.QualaZo.Common.Facades.DownloadInfo;
using PlatelistsUpdateCompletedEventArgs = Lantedor.QualaZo.Common.Facades.PlatelistsUpdateCompletedEventArgs;
using Unit = Lantedor.QualaZo.Common.Entities.Unit;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    ///     Patroller business logic class.
    /// </summary>
    public partial class PatrollerBusinessLogic
    {
        private void DetermineMotoScanMode()
        {
            // Builds a manager that reports the status of the named services. Only the HAL service
            // is asked about here.
            var serviceManager = new ServiceManager(@"ServiceManager");
            var services = serviceManager.GetServiceStatus(new List<string>()
            {
                "SharpHal"
            });

            // If any returned entry is not Running, the mode comes from a HAL client. If every
            // entry is Running, or none is returned, FirstOrDefault gives null and the
            // installation-type flag decides instead.
            if (services.FirstOrDefault(s => s.ServiceStatus != ServiceStatus.Running) is not null)
            {
                // HalClient is assigned before ConnectHalClient runs, so the connect step works on
                // this new instance.
                HalClient = HalClientFactory.Create();
                ConnectHalClient();
                try
                {
                    // If the query throws, only a warning is posted and IsMotoScanMode keeps its
                    // earlier value.
                    IsMotoScanMode = HalClient.IsMotoScanModeOn();
                }
                catch (Exception e)
                {
                    m_messageManager.PostWarning(InitializationCategory, "IsMotoScanModeOn", e.Message);
                }
            }
            else
            {
                // Uses the MotoScan bit of the installation-type flags, so other bits set
                // alongside it do not matter.
                IsMotoScanMode = SettingsManager.InstallationType.HasFlag(PatrollerInstallationType.MotoScan);
            }
        }

        private void InitializeContext()
        {
            m_messageManager.PostInfo(InitializationCategory, "Initializing Patroller contexts...");

            // The pay-by-plate internal context is added only when the installation type supports
            // overtime. Otherwise the context manager starts with no internal contexts.
            var internalContexts = new List<IContext>();
            if (PatrollerInstallationType.SupportsOvertime())
            {
                internalContexts.Add(new PayByPlateInternalContext());
            }

            m_contextManager = new ContextManager(internalContexts, DatabaseProvider);

            // Without a server context the method returns here. It is not added to the event hubs,
            // the three validators are not assigned, and no completion message is posted.
            if (!m_contextManager.ExistsServerContext)
            {
                return;
            }

            AddToEventHubs(m_contextManager);

            // One context manager instance serves as the server-context, hit and vehicle
            // validator.
            ServerContextValidator = m_contextManager;
            HitValidator = m_contextManager;
            VehicleValidator = m_contextManager;

            m_messageManager.PostInfo(InitializationCategory, "Patroller contexts initialized.");
        }

        private void InitializeCurbSense()
        {
            try
            {
                // The mode check sits inside the try, so returning early when Curb Sense is off
                // posts nothing at all.
                if (!IsCurbSenseMode)
                {
                    return;
                }

                m_messageManager.PostInfo(InitializationCategory, "Initializing Curb Sense service...");

                var curbSenseService = QualazoServices.Get<ICurbSenseService>();
                // The data provider gets the service's State object and the current unit id. It
                // needs UnitProvider.Unit to be set, or the catch below reports the failure.
                ICurbSenseEntitiesDataProvider curbSenseEntitiesDataProvider = new CurbSenseEntitiesDataProvider(
                    Logger.CurbSense,
                    m_databaseAdapter,
                    curbSenseService.State,
                    UnitProvider.Unit.UnitId,
                    new ImageStitcher(MessageManager.This));

                var context = new CurbSenseContext(
                    curbSenseService,
                    Logger.CurbSense,
                    SettingsManager.SettingEnableCurbSenseInfoLogs,
                    SettingsManager.SettingUseOvertime == OvertimeType.OvertimeWithTireImages,
                    UnitProvider.Unit.UnitId,
                    SettingsManager.SettingRegionId,
                    curbSenseEntitiesDataProvider,
                    m_hitManager,
                    UnitStateProvider,
                    CameraImageProvider);

                // m_curbSense is set only if every step above succeeds. An exception leaves it
                // untouched and posts an error.
                m_curbSense = new CurbSenseFacade(context);

                // Subscribes only after the facade exists, so a failed setup never leaves the
                // state handler attached.
                curbSenseService.State.StateChanged += OnCurbSenseStateChanged;

                m_messageManager.PostInfo(InitializationCategory, "Curb Sense service initialized.");
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(InitializationCategory, "Cannot initialize Curb Sense service.", ex);
            }
        }

        private void InitializeDataSharing()
        {
            // With data sharing off, m_dataSharing is not created and none of its handlers are
            // attached.
            if (!SettingsManager.SettingIsUseDataSharing)
            {
                return;
            }

            // An empty or null PlateLink URI setting falls back to a fixed URI, so the facade
            // always receives a non-empty address.
            string plateLinkUri = !String.IsNullOrEmpty(SettingsManager.SettingPlateLinkUri) ?
            SettingsManager.SettingPlateLinkUri :
            "http://fake.com";

            // The context reads m_hitManager, the zone and hit event hubs,
            // ImmAdapter.TireImagingWorkflow and ZoneProvider as they are at this moment. Run it
            // after the hit manager, IMM and zone provider exist, or it captures nulls.
            m_dataSharing = new DataSharingFacade(new DataSharingContext()
            {
                DatabaseProvider = DatabaseProvider,
                PatrollerId = UnitProvider.Unit.UnitId,
                IsSharedPermitEnabled = SettingsManager.ReadType.HasFlag(ReadType.SharedPermit),
                IsTireImagingEnabled = SettingsManager.SettingUseOvertime == OvertimeType.OvertimeWithTireImages,
                HitManager = m_hitManager,
                ZonesHub = m_zoneEventHub,
                HitsHub = m_hitEventHub,
                TireImagingWorkflow = ImmAdapter.TireImagingWorkflow,
                IsDetailedLoggingActivated = SettingsManager.SettingEnablePlateLinkInfoLogs,
                ZoneManager = ZoneManager.This,
                ZoneProvider = ZoneProvider
            },
            plateLinkUri);

            // All six handlers are attached before Enable, so events raised once the facade is
            // enabled reach them.
            m_dataSharing.UploadCompleted += OnDataSharingUploadCompleted;
            m_dataSharing.UploadStarted += OnDataSharingUploadStarted;
            m_dataSharing.DownloadStarted += OnDataSharingDownloadStarted;
            m_dataSharing.DownloadCompleted += OnDataSharingDownloadCompleted;
            m_dataSharing.OvertimeVehicleDownloaded += OnDataSharingOvertimeVehicleDownloaded;
            m_dataSharing.ConnectionStateChanged += OnDataSharingConnectionStateChanged;

            m_dataSharing.Enable();
        }

        private void InitializeFormManagers()
        {
            LiveReadsFormManager liveReadsForm = new LiveReadsFormManager();
            HotlistHitFormManager hotlistHitForm = new HotlistHitFormManager();
            OvertimeHitFormManager overtimeHitForm = new OvertimeHitFormManager();
            // The options form manager receives the live reads manager and both hit form managers,
            // so it works with the same instances that are registered below.
            OptionsFormManager optionsForm = new OptionsFormManager(liveReadsForm, new HitFormManager[] { hotlistHitForm, overtimeHitForm });

            // These registrations are what GetFormManager searches later. The zone adapter's
            // read-type callback and InitializeSimpleHost both look up managers from this
            // collection.
            m_formManagers.Add(liveReadsForm);
            m_formManagers.Add(hotlistHitForm);
            m_formManagers.Add(overtimeHitForm);
            m_formManagers.Add(optionsForm);

            // Only the live reads form manager is added to the event hubs. The hit and options
            // managers are not.
            AddToEventHubs(liveReadsForm);

            // Sets the live reads form's read type once at startup. Later changes arrive through
            // the zone adapter's ReadTypeUpdateRequested event.
            GetFormManager<LiveReadsFormManager>().UpdateReadType();
        }

        private void InitializeHitManager()
        {
            try
            {
                m_messageManager.PostInfo(InitializationCategory, "Initializing Hit manager...");

                // Takes the delay from the first patroller-specific settings entry, in minutes.
                // For example, a value of 5 gives a TimeSpan of 5 minutes. An empty settings list
                // throws here and ends in the catch below.
                TimeSpan? duplicateHotlistDelay = TimeSpan.FromMinutes(PatrollerSettings.PatrollerSpecificSettings[0].DuplicateHotlistDelay);
                // Assumes m_hitManager was already created by InstantiateHitManager.
                m_hitManager.UpdatePatrollerSettings(PatrollerSettings.HotlistSettings, PatrollerSettings.PermitSettings, duplicateHotlistDelay);
                m_hitManager.DownloadInfoChanged += HandleDownloadInfoStatusChanged;

                AddToEventHubs(m_hitManager);

                // InitializeMobileServerManager has usually set ZoneProvider already, in which
                // case this call returns at once because of its null guard.
                InitializeZoneProvider();

                // Starts with the hit manager marked as disconnected. OnServerConnectivityChanged
                // passes on the real state later.
                NotifyHitManagerOfConnectivityChange(false);

                m_messageManager.PostInfo(InitializationCategory, "Hit manager initialized.");
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(InitializationCategory, "Cannot initialize hit manager.", ex);
                // On failure all three providers are cleared, even a ZoneProvider created earlier.
                // GetDownloadInfo then returns an empty list, and InitializeOffload receives a
                // null zone provider.
                HitProvider = null;
                SystemInfoProvider = null;
                ZoneProvider = null;
            }
        }

        private void InitializeImm()
        {
            try
            {
                m_messageManager.PostInfo(InitializationCategory, "Initializing IMM adapter...");

                // The adapter joins the event hubs before Initialize, so anything it raises while
                // initializing can reach the hubs.
                AddToEventHubs(ImmAdapter);
                ImmAdapter.Initialize(m_databaseAdapter);

                // The tire-imaging workflow is optional. It is registered and given the unit id
                // only when the adapter exposes one after Initialize.
                if (ImmAdapter.TireImagingWorkflow != null)
                {
                    AddToEventHubs(ImmAdapter.TireImagingWorkflow);

                    // The unit id is set only when both UnitProvider and its Unit are non-null.
                    // Otherwise the workflow has no unit id.
                    if (UnitProvider?.Unit != null)
                    {
                        ImmAdapter.TireImagingWorkflow.SetUnitId(UnitProvider.Unit.UnitId);
                    }
                }

                m_messageManager.PostInfo(InitializationCategory, "IMM adapter initialized.");
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(InitializationCategory, "Cannot initialize IMM adapter.", ex);
            }
        }

        private void InitializeLive(ICameraImageProvider cameraProvider, Unit unit)
        {
            // Live exists only when the WCF service is enabled. When it is off, nothing here
            // subscribes to the Security Center client.
            if (!SettingsManager.SettingEnableWCFService)
            {
                return;
            }

            m_messageManager.PostInfo(InitializationCategory, "Initializing Live...");

            // Privacy settings are copied from the server-side configuration before connecting, so
            // they are in place for the first exchange.
            LiveAdapter.SecurityCenterClient.SettingPrivacyData = QualazoServices.Get<IConfigurationService>().ServerSideSettings.PrivacyDataSettings;

            LiveAdapter.SecurityCenterClient.Error += HandleGatewayProxyError;
            // The connection handler is attached before ConnectUnitToGateway. A connection made by
            // that call then syncs users and the clock through
            // OnSecurityCenterClientIsConnectedChanged.
            LiveAdapter.SecurityCenterClient.IsConnectedChanged += OnSecurityCenterClientIsConnectedChanged;
            LiveAdapter.SecurityCenterClient.SetFailoverServers(PatrollerSettings.FailoverAddresses);

            AddToEventHubs(LiveAdapter);

            // Sends the local IP address, the unit and the camera's plate reader info. The caller
            // passes Unit.UnknownUnit when no unit is known.
            LiveAdapter.ConnectUnitToGateway(Network.GetIpAddress(), unit, cameraProvider.PlateReaderInfos);
            m_messageManager.PostInfo(InitializationCategory, "Live initialized.");
        }

        /// <summary>
        /// Lets EventLauncher report through the message manager a subscriber that throws.
        /// </summary>
        private void InitializeLauncher()
        {
            EventLauncher.MessageManager = m_messageManager;
        }

        private void InitializeMlpiReadCounters(IDatabaseInterop databaseInterop)
        {
            // MLPI is not supported.
            if (!SupportsMLPI)
            {
                return;
            }

            // Get read count per mlpi zone.
            var mlpiReadCounts = databaseInterop.GetReadCountPerMlpiZone();

            // Initialize counters.
            m_readCounter.InitReadCounts(mlpiReadCounts);

            // Enable counters.
            m_readCounter.Enabled = true;
        }

        private void InitializeMobileServerManager(Communication.INewWantedEntryProvider newWantedProvider)
        {
            // The database and positioning adapters join the event hubs, and IMM and the simulator
            // are set up, whether or not the database is connected.
            AddToEventHubs(m_databaseAdapter);
            AddToEventHubs(m_positioningAdapter);

            InitializeImm();
            InitializeSimulator();

            // Every database-backed component below is created only when the adapter reports a
            // connection.
            if (m_databaseAdapter.IsDatabaseConnected)
            {
                m_messageManager.PostInfo(InitializationCategory, "Connected to database.");

                UpdatePatrollerNameIfChanged();

                // Creates the zone adapter before InitializeHitManager, whose own call to
                // InitializeZoneProvider then does nothing.
                InitializeZoneProvider();

                m_messageManager.PostInfo(InitializationCategory, "Grooming database...");
                // Old records are deleted before the hit manager loads its settings and before the
                // simple host starts.
                m_databaseAdapter.DeleteOldRecords();
                m_messageManager.PostInfo(InitializationCategory, "Database groomed...");

                InitializeHitManager();
                // A null unit is replaced with Unit.UnknownUnit, so InitializeLive never receives
                // null.
                InitializeLive(CameraImageProvider, UnitProvider.Unit ?? Unit.UnknownUnit);
                // ZoneProvider is null here if InitializeHitManager failed, since its catch clears
                // it.
                InitializeOffload(ZoneProvider);
                // With real-time read retention enabled, the simple host is not started.
                if (!SettingsManager.IsRealTimeReadRetentionEnabled)
                {
                    InitializeSimpleHost(DatabaseInterop, newWantedProvider);
                }

                // Users are synced here as well as on each Live connection.
                SynchronizeUsers();
            }
            else
            {
                m_messageManager.PostError(InitializationCategory, "Cannot connect to database.");
            }

            // IsInitialized is set even when the database connection failed. It marks that startup
            // has finished, not that it succeeded.
            IsInitialized = true;
            m_messageManager.PostInfo(InitializationCategory, "MobileServerManager initialized.");
        }

        private void InitializeOffload(Common.Communication.IZoneProvider zoneProvider)
        {
            // With offload type None, OffloadProvider is not assigned here and the
            // exit-after-offload path never fires.
            if (SettingsManager.SettingOffloadType == OffloadType.None)
            {
                return;
            }

            m_messageManager.PostInfo(InitializationCategory, "Creating Offload adapter...");

            // The adapter receives the Live adapter and the user provider along with the zone
            // provider. Its privacy settings come from the same server-side source that
            // InitializeLive uses.
            var offloadAdapter = new OffloadAdapter(DatabaseInterop, ImmAdapter, zoneProvider, LiveAdapter, UserProvider, m_messageManager)
            {
                PrivacyDataSettings = QualazoServices.Get<IConfigurationService>().ServerSideSettings.PrivacyDataSettings
            };
            // The provider is published before its events are attached. The handlers below are
            // added through the OffloadProvider property.
            OffloadProvider = offloadAdapter;

            m_messageManager.PostInfo(InitializationCategory, "Offload adapter created.");

            m_messageManager.PostInfo(InitializationCategory, "Initializing Offload adapter...");

            // Offload status changes feed the shutdown controller through OnOffloadStatusChanged.
            OffloadProvider.OffloadChanged += OnOffloadStatusChanged;
            // OnExitAfterOffload starts the exit, with or without a machine shutdown.
            OffloadProvider.ExitAfterOffload += OnExitAfterOffload;

            AddToEventHubs(OffloadProvider);

            m_messageManager.PostInfo(InitializationCategory, "Offload adapter initialized.");
        }

        private void InitializePatrollerSettingsProvider()
        {
            // Needs LiveAdapter.SecurityCenterClient to exist. Settings are read through that
            // client, keyed by this application's GUID.
            PatrollerSettingsProvider = new SecurityCenterPatrollerSettingsProvider(LiveAdapter.SecurityCenterClient, ApplicationGuid);

            AddToEventHubs(PatrollerSettingsProvider);

            // The configuration service is cast to a settings listener. If it does not implement
            // IPatrollerSettingsListener, the cast throws InvalidCastException.
            PatrollerSettingsProvider.Add((IPatrollerSettingsListener)QualazoServices.Get<IConfigurationService>());

            // Configuration changes reported by the status service surface as this class's
            // PatrollerSettingsChanged event.
            QualazoServices.Get<IStatusService>().ConfigurationChanged += OnPatrollerSettingsChanged;
        }

        private void InitializeReadsManager()
        {
            // Uses the ReadsManager created in InstantiateHitManager, so that method must run
            // first.
            ReadsManager.Initialize();

            AddToEventHubs(ReadsManager);

            // This will start the read flush timer.
            ReadsManager.Reset();
        }

        private void InitializeSimpleHost(IDatabaseInterop databaseInterop, Communication.INewWantedEntryProvider newWantedProvider)
        {
            // The host is started only when its setting is on. The caller also skips it when
            // real-time read retention is enabled.
            if (!SettingsManager.SettingEnableSimpleHost)
            {
                return;
            }

            try
            {
                m_messageManager.PostInfo(InitializationCategory, "Initializing simple host service...");

                // Both form managers come from the collection filled by InitializeFormManagers.
                var overtimeFormManager = GetFormManager<OvertimeHitFormManager>();
                var hotlistFormManager = GetFormManager<HotlistHitFormManager>();

                m_simpleHostServiceInterop = new SimpleHostServiceInterop(
                    databaseInterop,
                    newWantedProvider,
                    m_hitManager,
                    overtimeFormManager,
                    hotlistFormManager);
                // The exit handler is attached before hosting starts, so an exit request that
                // arrives once hosting is running is not missed.
                m_simpleHostServiceInterop.ExternalExitRequested += OnExternalExitRequested;

                var result = m_simpleHostServiceInterop.StartHosting();
                // A false result posts a warning and leaves m_simpleHostServiceInterop assigned
                // but not hosting.
                if (result is false)
                {
                    m_messageManager.PostWarning(InitializationCategory, "Simple host service could not be started.");
                    return;
                }

                m_messageManager.PostInfo(InitializationCategory, "Simple host service initialized and running.");
            }
            catch (Exception ex)
            {
                // Unlike the other initializers, a failure here is posted as a warning rather than
                // an error.
                m_messageManager.PostWarning(InitializationCategory, "Could not load simple host service.", ex);
            }
        }

        private void InitializeSimulator()
        {
            // Any other simulator type, including none, leaves OdometryProvider and GpsProvider
            // unchanged.
            switch (SettingsManager.SettingUseSimulatorType)
            {
                case SimulatorType.OdometryOnly:
                    {
                        m_odometrySimulator = new OdometrySimulator();
                        // In OdometryOnly mode the simulator emits an event once per second,
                        // starting with zero rotational speed.
                        m_odometrySimulator.EventTimeInterval = new TimeSpan(0, 0, 0, 1);
                        // A rotational speed of 0 means the simulated vehicle starts out standing
                        // still.
                        m_odometrySimulator.RotationalSpeed = 0;

                        // Note: order is important here.
                        OdometryProvider = m_odometrySimulator;
                        AddToEventHubs(m_odometrySimulator);
                    }
                    break;

                case SimulatorType.GpsAndOdometry:
                    {
                        // A single simulator instance acts as both the odometry and the GPS
                        // provider.
                        m_gpsOdometrySimulator = new GpsOdometrySimulator();

                        // Note: order is important here.
                        OdometryProvider = m_gpsOdometrySimulator;
                        // Both providers are assigned before the simulator joins the event hubs,
                        // which follows the order noted above.
                        GpsProvider = m_gpsOdometrySimulator;
                        AddToEventHubs(m_gpsOdometrySimulator);
                    }
                    break;
            }
        }

        private void InitializeZoneProvider()
        {
            // The null guard lets this run from both InitializeMobileServerManager and
            // InitializeHitManager while creating only one zone adapter.
            if (ZoneProvider != null)
            {
                return;
            }

            m_messageManager.PostInfo(InitializationCategory, "Initializing zone adapter...");

            var zoneAdapter = new ZoneAdapter();

            // Subscribe after instantiation to avoid getting event on initial creation
            zoneAdapter.ReadTypeUpdateRequested += (sender, args) =>
            {
                // Looks up the live reads form manager on each request. InitializeFormManagers
                // must have registered it by the time the event fires.
                GetFormManager<LiveReadsFormManager>().UpdateReadType();
            };

            ZoneProvider = zoneAdapter;

            // Registration goes through the ZoneProvider property, which now holds this adapter.
            AddToEventHubs(ZoneProvider);

            m_messageManager.PostInfo(InitializationCategory, "Zone adapter initialized.");
        }

        private void InstantiateHitManager(IDatabaseInterop databaseInterop)
        {
            // Hour-based settings become TimeSpans. For example, a look-back of 24 gives one day
            // and an overtime persistence of 2 gives two hours. UseOvertime is true for every
            // overtime type except None, while TireImagingEnabled is true only for
            // OvertimeWithTireImages.
            var matchingOptions = new MatchingOptions()
            {
                AllowConsecutiveHotlistHits = SettingsManager.SettingAllowSameHitsInARow,
                TireImagingEnabled = SettingsManager.SettingUseOvertime == OvertimeType.OvertimeWithTireImages,
                PastReadMatchingEnabled = SettingsManager.SettingIsPastReadMatchingEnabled,
                PastReadMatchingMaxLookBack = TimeSpan.FromHours(SettingsManager.SettingPastReadMatchingMaximumLookBack),
                UseOvertime = SettingsManager.SettingUseOvertime != OvertimeType.None,
                UsePermits = SettingsManager.SettingUsePermit,
                UsePermitRestrictions = PatrollerInstallationType.IsUniversityMode(),
                UseHotlist = PatrollerInstallationType.SupportsHotlist(),
                IsUserSelectableHotlistEnabled = SettingsManager.SettingIsUserSelectableHotlistEnabled,
                IsTimeLimitPermittedParkingEnabled = SettingsManager.IsTimeLimitPermittedParkingEnabled,
                OvertimePersistence = TimeSpan.FromHours(SettingsManager.SettingHoursOvertimePersist),
                UseSharedPermits = SettingsManager.ReadType.HasFlag(ReadType.SharedPermit),
                MinutesToDueReads = SettingsManager.SettingMinutesToDueVehicles,
                SamePositionRadius = SettingsManager.SettingSamePositionRadius
            };

            // Uses the same first patroller-specific settings entry as InitializeHitManager for
            // the duplicate hit delay, in minutes.
            var matcherHandlersBuilder = new MatcherHandlersBuilder(DatabaseProvider)
            {
                DuplicateHitDelay = TimeSpan.FromMinutes(PatrollerSettings.PatrollerSpecificSettings[0]
                    .DuplicateHotlistDelay)
            };

            // Get plate list provider.
            IPlateListDataProvider securityCenterPlateListProvider = SettingsManager.SettingEnableWCFService ? LiveAdapter.SecurityCenterClient : null;
            // With WCF enabled, the Security Center client is the data provider and the standalone
            // provider is null. With WCF disabled, it is the other way round.
            IPlateListDataProvider standalonePlateListDataProvider = SettingsManager.SettingEnableWCFService ? null : new StandalonePlateListProvider();

            // The reads manager is created here, not in InitializeReadsManager, and gets its
            // record search duration from settings.
            ReadsManager = new ReadsManager(databaseInterop, m_databaseAdapter, UnitProvider.Unit.UnitId)
            {
                RecordSearchDuration = SettingsManager.SettingRecordSearchDuration
            };

            var context = new HitManagerContext()
            {
                MatchingOptions = matchingOptions,
                DatabaseProvider = m_databaseAdapter,
                PlateListProvider = SettingsManager.IsStandalone ? (IPlateListProvider)standalonePlateListDataProvider : new SecurityCenterPlateListProvider(securityCenterPlateListProvider, UnitProvider.Unit.UnitId),
                PlateListDataProvider = SettingsManager.IsStandalone ? standalonePlateListDataProvider : securityCenterPlateListProvider,
                IsStandalone = SettingsManager.IsStandalone,
                UnitId = UnitProvider.Unit.UnitId,
                MatcherHandlersBuilder = matcherHandlersBuilder,
                MustDecryptFile = SettingsManager.SettingsDumpDecryptedFile,
                UseSimpleMatcher = SettingsManager.SettingsUseSimpleHotlistMatcher,
                FuzzyMatcherThreshold = SettingsManager.SettingsFuzzyMatcherThreshold,
                ManualHotlistEntryReader = m_databaseAdapter.ManualHotlistEntryReader,
                PeriodicTransfer = TimeSpan.FromMinutes(SettingsManager.SettingsPeriodicTransfer),
                HotlistSettings = PatrollerSettings.HotlistSettings,
                ZoneManager = ZoneManager.This,
                EnableMatchingInfoLogs = SettingsManager.SettingEnableMatchingInfoLogs
            };

            // The hit manager receives a fully built context, so any matching option change after
            // this point needs a new context.
            m_hitManager = new HitManager(context);
            m_hitManager.HitSettingsChanged += OnHitSettingsChanged;

            // Save the hit provider.
            HitProvider = m_hitManager;
            // The same HitManager instance also serves as HitProvider and as the system info
            // provider that GetDownloadInfo reads.
            SystemInfoProvider = m_hitManager;
        }

        #region "Event hookup"

        /// <summary>
        /// Timer callback: once every hotlist is loaded, the timer stops and HotlistsParsedFirstTime is raised.
        /// </summary>
        private void OnCheckAllHotlistsAreParsedFirstTime(object state)
        {
            // The timer keeps firing while the hit manager is missing or its plate lists are not
            // loaded yet. Each of those calls simply returns.
            if (m_hitManager == null || !m_hitManager.ArePlateListsLoaded)
            {
                return;
            }

            // Setting both due time and period to Infinite stops the timer before the event is
            // raised, so later callbacks do not raise it again.
            m_checkAllHotlistsAreParsedFirstTime.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            TriggerEvent(HotlistsParsedFirstTime);
        }

        private void OnDatabaseDiskOccupancy(object sender, DiskOccupancyEventArgs e)
        {
            // Raises the event again with this object as sender. EventLauncher reports any
            // subscriber that throws through the message manager.
            EventLauncher.Fire(DatabaseDiskOccupancy, this, e);
        }

        private void OnDatabaseFull(object sender, DatabaseFullEventArgs e)
        {
            EventLauncher.Fire(DatabaseFull, this, e);
        }

        private void OnDateTimeChanged(object sender, EventArgs e)
        {
            TriggerEvent(DateTimeChanged);
        }

        /// <summary>
        /// When the args are not ExitEventArgs, or are null, PrepareExit gets false and the machine
        /// does not shut down.
        /// </summary>
        private void OnExitAfterOffload(object sender, EventArgs e)
        {
            // The offload adapter says whether the machine shuts down too.
            PrepareExit((e as ExitEventArgs)?.Shutdown ?? false);
        }

        private void OnExitReady(object sender, ExitEventArgs e)
        {
            EventLauncher.Fire(ExitReady, this, e);
        }

        private void OnGenerateZipFileCompleted(object sender, GenerateZipFileEventArgs e)
        {
            EventLauncher.Fire(GenerateZipFileCompleted, this, e);
        }

        private void OnGnssTimeDeltaChanged(TimeSpan delta)
        {
            // The delta is logged in milliseconds at debug level only, under LogSource rather than
            // the initialization category.
            m_messageManager.PostDebug(LogSource, "GNSS time delta: {0} ms.", delta.TotalMilliseconds);
        }

        private void OnHitSettingsChanged(object sender, EventArgs e)
        {
            // Hit settings changes are raised directly on PatrollerSettingsChanged. Configuration
            // changes reach the same event through OnPatrollerSettingsChanged.
            PatrollerSettingsChanged?.Invoke(this, e);
        }

        #endregion "Event hookup"

        #region IService

        /// <inheritdoc/>
        void IService.Initialized()
        {
        }

        /// <inheritdoc/>
        void IService.Initializing()
        {
        }

        #endregion IService

        #region IPatroller

        #region Hits

        /// <inheritdoc/>
        public Guid NewWantedPlateListGuid => m_hitManager.NewWantedPlateListGuid;

        #endregion Hits

        #region events

        /// <inheritdoc/>
        public event EventHandler NewWantedAdded;

        /// <inheritdoc/>
        public event EventHandler<PlatelistsUpdateCompletedEventArgs> PlateListsUpdateCompleted;

        /// <inheritdoc/>
        public event EventHandler UserSelectedHotlistChanged;

        /// <summary>
        /// The ignition starts or cancels the automatic shutdown.
        /// </summary>
        private void OnIgnitionChanged(bool state)
        {
            ShutdownController.IgnitionChanged(state);
        }

        private void OnLiveConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            // Ignores the args and reads the connection state again from the live client.
            OnServerConnectivityChanged();
        }

        private void OnLoggedOff()
        {
            TriggerEvent(LoggedOff);
        }

        private void OnLoggedOn()
        {
            TriggerEvent(LoggedOn);
        }

        private void OnMlpiReadCounterOverLimit(object sender, MlpiTooManyReadsEventArgs e)
        {
            EventLauncher.Fire(TooManyReadsInMlpiLocation, this, e);
        }

        private void OnNewWantedAdded(object sender, EventArgs e)
        {
            TriggerEvent(NewWantedAdded);
        }

        private void OnOffloadDiskOccupancy(object sender, DiskOccupancyEventArgs e)
        {
            EventLauncher.Fire(OffloadDiskOccupancy, this, e);
        }

        /// <summary>
        /// The shutdown controller waits for a running offload before exiting.
        /// </summary>
        private void OnOffloadStatusChanged(IOffloadProvider source, OffloadChangedEventArgs e)
        {
            // Only the Started status marks an offload as running. Any other status clears the
            // flag, which lets a pending shutdown proceed.
            ShutdownController.OffloadInProgress = e.OffloadStatus == OffloadStatusType.Started;
            TriggerEvent(OffloadStatusChanged);
        }

        private void OnParsingFileStarted(object sender, EventArgs e)
        {
            TriggerEvent(FileParsingStarted);
        }

        private void OnPatrollerSettingsChanged(object sender, EventArgs e)
        {
            TriggerEvent(PatrollerSettingsChanged);
        }

        private void OnPlateListsPropertiesLoaded(object sender, EventArgs e)
        {
            TriggerEvent(PlateListsPropertiesLoaded);
        }

        /// <summary>
        /// Once connected to Security Center, the users and the clock are taken from the server.
        /// </summary>
        private void OnSecurityCenterClientIsConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            // Nothing happens on disconnect. Users and the clock are synced again on each new
            // connection.
            if (e.NewValue)
            {
                SynchronizeUsers();
                SynchronizePatrollerClock();
            }
        }

        /// <summary>
        /// Takes the connection state of the live link and hands it to the hit manager.
        /// </summary>
        private void OnServerConnectivityChanged()
        {
            // A missing Live adapter or client counts as disconnected. Standalone units therefore
            // report false.
            IsConnectedToServer = LiveAdapter?.SecurityCenterClient?.IsConnected ?? false;
            // The hit manager gets the same value that is stored in IsConnectedToServer, before
            // ServerConnectionChanged is raised.
            NotifyHitManagerOfConnectivityChange(IsConnectedToServer);
            TriggerEvent(ServerConnectionChanged);
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            // Only two window states are reported: Minimized when the application is minimized,
            // and Normal otherwise.
            EventLauncher.Fire(WindowStateChanged, this, new WindowStateEventArgs(Common.Windows.ApplicationState.IsMinimized ? System.Windows.WindowState.Minimized : System.Windows.WindowState.Normal));
        }

        private void OnPlateListsUpdateCompleted(object sender, Common.Matching.PlatelistsUpdateCompletedEventArgs e)
        {
            // Converts the matching-layer args into the facade type before they are raised or
            // queued.
            PlatelistsUpdateCompletedEventArgs eventArgs = BuildPlatelistsUpdateCompletedEventArgs(e);
            RaiseOrCachePlateListsUpdateCompleted(eventArgs);
            // UserSelectedHotlistChanged is raised after every plate-list update, whether the
            // completion event was raised or cached.
            TriggerEvent(UserSelectedHotlistChanged);
        }

        /// <summary>
        /// on demand pull all PlatelistsUpdateCompletedEvents events sequentially 
        /// </summary>
        public IEnumerable<PlatelistsUpdateCompletedEventArgs> GetCachedPlatelistsUpdateCompletedEvents()
        {
            // remove events from queue one at a time, enumerator will lazy evaluate one at a time
            return m_platelistsUpdateCompletedCache.DequeueAll();
        }

        #endregion events

        #region Retrieve

        /// <inheritdoc/>
        public List<DownloadInfo> GetDownloadInfo(bool includeCovert)
        {
            // Returns an empty list, not null, when no system info provider exists, for example
            // after InitializeHitManager failed.
            var result = new List<DownloadInfo>();
            if (SystemInfoProvider != null)
            {
                foreach (Common.Entities.DownloadInfo item in SystemInfoProvider.DownloadInfo(includeCovert))
                {
                    // Each internal entry is converted with ToExternal, in the order the provider
                    // returns them.
                    result.Add(item.ToExternal());
                }
            }

            return result;
        }

        #endregion Retrieve

        #region Matching

        /// <inheritdoc/>
        public bool HasPastReadToRematch()
        {
            // The window runs from now back by the look-back hours. For example, a setting of 24
            // at 14:00 covers from 14:00 the day before up to now.
            var historicalSearchDuration = DateTime.Now - TimeSpan.FromHours(SettingsManager.SettingPastReadMatchingMaximumLookBack);
            // Returns false when DatabaseInterop is null, and true only when at least one read
            // falls inside the window.
            return DatabaseInterop != null && DatabaseInterop.GetReadsCount(historicalSearchDuration, DateTime.Now) > 0;
        }

        #endregion Matching

        #endregion IPatroller
    }
}
