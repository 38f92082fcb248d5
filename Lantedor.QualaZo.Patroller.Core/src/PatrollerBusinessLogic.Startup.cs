/*
 * Starts the patroller business logic and formats record attributes for display. InitializeAsync
 * drives startup: it checks prerequisites, subscribes to application events, builds providers and
 * adapters, checks the database and camera setup, starts the managers, and then marks the
 * application ready. InitializeCreateProvidersAndAdapters builds components in dependency order,
 * because later ones take earlier ones (DatabaseInterop, DevicesAdapter, UnitProvider, ImmAdapter)
 * as arguments. InitializeAsync catches every exception and reports it through
 * ErrorOnInitialization instead of letting it reach the caller. The extension class turns a record
 * attribute's stored value into display text, converting UTC dates into a given time zone.
 */
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Matching;
using Lantedor.QualaZo.Common.Net;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Threading;
using Lantedor.QualaZo.Common.Windows;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Data.DataSet;
using Lantedor.QualaZo.DataSharing;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.IO.Lpr;
using Lantedor.QualaZo.Patroller.Core.Net;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;
using Lantedor.QualaZo.Patroller.Core.Reports;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.SecurityCenterProxy;
using static Lantedor.Sharp.Hal.Gpio.CommandManager;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Text;
using Monitoring.Common;
using Monitoring.Common.Facades.Patroller;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Business logic for QualaZo Patroller.
    /// </summary>
    public partial class PatrollerBusinessLogic : IPatroller, IDisposable, ISupportAddress, ISupportLocation, IUnitStateListener, IListener, IHitListener, IOffloadListener, IHitProvider, IProvider<IHitListener>, IMessageListener, IVehicleListener, INewWantedEntryProvider, IProviderProvider, IService, IPlatelistManager, IUploadProgressIndicator
    {
        #region Read inner class

        private sealed partial class PatrollerBusinessLogicRead : Read
        {
        }
        #endregion

        #region Methods

#pragma warning restore 612 ,1591

#pragma warning disable 612, 1591

        /// <summary>
        /// Runs the whole startup sequence once. When the prerequisite check fails it returns
        /// without raising either event. When the database or camera setup is missing, it raises
        /// ErrorOnInitialization and stops before IsReady is set. A ConfigurationException is
        /// wrapped in a SystemPrerequisitesException tagged CheckConfiguration. Any other exception
        /// is passed to ErrorOnInitialization unchanged.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                // Nothing has been subscribed or created at this point, so an early return leaves
                // no handlers to undo.
                if (!CheckSystemPrerequisites())
                {
                    return;
                }

                AddToEventHubs(m_messageManager);
                m_messageManager.PostInfo(InitializationCategory, "Initializing business logic.");

                m_systemMonitorManager.AddMonitor(new NetworkItemMonitor());
                m_systemMonitorManager.AddMonitor(new PowerItemMonitor());

                // Registers this object with the event hubs before the providers exist, so it is
                // already listening while they are built.
                AddToEventHubs(this);

                ShutdownController.ExitReady += OnExitReady;
                ApplicationState.Minimized += OnWindowStateChanged;
                ApplicationState.Restored += OnWindowStateChanged;
                Time.DateTimeChanged += OnDateTimeChanged;
                // These handlers are attached before any provider is created, so events raised
                // during provider setup can reach them.
                m_readCounter.CounterOverLimit += OnMlpiReadCounterOverLimit;

                // The moto-scan mode is set before the providers are created.
                DetermineMotoScanMode();

                // Can return early after storing DatabaseException. DatabaseInterop is assigned
                // before that return, so the connection check below can run safely.
                await InitializeCreateProvidersAndAdapters();

                // Catches the case where provider creation stopped at the database step. The later
                // providers were not built, so initialization must end here.
                if (!DatabaseInterop.IsDatabaseConnected)
                {
                    m_messageManager.PostError(LogSource, "Cannot connect to database. Stop initialization");
                    EventLauncher.Fire(ErrorOnInitialization, this, new PatrollerInitializationErrorEventArgs(new Exception("Cannot connect to database. Stop initialization")));
                    return;
                }

                // An empty camera connection array ends startup. The error is logged with the
                // settings wording, while the event carries its own message.
                if (SettingsManager.SettingConnections.Length == 0)
                {
                    m_messageManager.PostError(LogSource, "No LPR cameras configured in settings. Stop initialization");
                    EventLauncher.Fire(ErrorOnInitialization, this, new PatrollerInitializationErrorEventArgs(new Exception("No LPR cameras are connected")));
                    return;
                }

                // Database space events are subscribed only after both checks pass, so a failed
                // start leaves them unhooked.
                DatabaseInterop.DatabaseFull += OnDatabaseFull;
                DatabaseInterop.DatabaseDiskOccupancy += OnDatabaseDiskOccupancy;
                DatabaseInterop.OffloadDiskOccupancy += OnOffloadDiskOccupancy;

                VehicleProvider.ReadType = PatrollerInstallationType.GetPatrollerReadTypes();
                UnitStateProvider.Add(this);
                // CameraImageProvider is the IMM adapter, whose reads were suspended when it was
                // created. This clears only the LPR pause flag, which is a separate setting.
                CameraImageProvider.IsLprPaused = false;

                // LiveAdapter exists only when the WCF service setting was on during provider
                // creation, so it can be null here.
                if (LiveAdapter?.SecurityCenterClient != null)
                {
                    LiveAdapter.SecurityCenterClient.IsConnectedChanged += OnLiveConnectedChanged;
                }

                // These hotlist handlers are attached only when HitProvider is the concrete
                // HitManager. Any other implementation gets none of them.
                if (HitProvider is HitManager hitManager)
                {
                    hitManager.PermitFileParsed += HandlePermitFileParsed;
                    hitManager.FileParsingStarted += OnParsingFileStarted;
                    hitManager.PlateListsPropertiesLoaded += OnPlateListsPropertiesLoaded;
                    hitManager.PlateListsUpdateCompleted += OnPlateListsUpdateCompleted;
                    hitManager.NewWantedAdded += OnNewWantedAdded;
                }

                AddToEventHubs(DevicesAdapter);

                // From here the order matters: context and form managers first, then the mobile
                // server and read counters that use DatabaseInterop, then the initial connectivity
                // state and the state events.
                InitializeContext();
                InitializeFormManagers();
                InitializeMobileServerManager(this);
                InitializeMlpiReadCounters(DatabaseInterop);
                OnServerConnectivityChanged();
                SetupStatesEvents();

                // The business logic starts suspended, so Initialized below is raised while
                // suspended.
                await SetIsSuspendedAsync(true);

                m_messageManager.PostDebugInfo(LogSource, "Business logic initialized.");
                // IsReady is set before Initialized is raised, so handlers already see it as true.
                IsReady = true;
                EventLauncher.Fire(Initialized, this, EventArgs.Empty);

                if (SettingsManager.SettingStartApplicationMinimized)
                {
                    ApplicationState.IsMinimized = true;
                }

                StartTimerCheckAllHotlistsParsedStatus();
                InitializeCurbSense();
                InitializeDataSharing();
                // This flag is set last, after CurbSense and data sharing have started, so reads
                // are not processed while those services are still starting.
                ApplicationIsReadyToProcessReads = true;
            }
            catch (ConfigurationException ex)
            {
                m_messageManager.PostError(InitializationCategory, "Error during initialization.", ex);
                // Wraps the configuration error so listeners receive a prerequisites error that
                // names the configuration check.
                var prerequisitesException = new SystemPrerequisitesException("An error occurred while initializing services.", ex, SystemPrerequisitesError.CheckConfiguration);
                EventLauncher.Fire(ErrorOnInitialization, this, new PatrollerInitializationErrorEventArgs(prerequisitesException));
            }
            catch (Exception ex)
            {
                // For general exceptions, the full exception text goes to the log and the
                // exception itself goes to listeners.
                m_messageManager.PostInfo(LogSource, "Error during PatrollerBusinessLogic initialization", ex.ToString());
                EventLauncher.Fire(ErrorOnInitialization, this, new PatrollerInitializationErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Builds providers in dependency order: database, settings, devices, positioning, IMM, the
        /// optional Security Center link, then the hit manager and hosts. On a database exception
        /// it returns after setting DatabaseProvider, and the rest stays unbuilt. The settings loop
        /// has no retry limit, so it waits until the database holds settings with a read count
        /// above zero. Exceptions from the IMM or Security Center steps are rethrown after cleanup.
        /// </summary>
        private async Task InitializeCreateProvidersAndAdapters()
        {
            ZoneManager.PreferredLongTermOvertimeZone = SettingsManager.SettingPreferredLongTermOvertimeZone;

            m_messageManager.PostInfo(InitializationCategory, "Creating database adapter...");

            // Initializes the 2 Database Accessor that we use to play with the database
            var qualaZoDatabase = new QualaZoDatabase();
            // A second accessor on the "master" database, passed to SqlDirectOperation together
            // with the QualaZo database.
            var masterDatabase = new QualaZoDatabase("master");

            // Setup
            var sqlOperation = new SqlDirectOperation(qualaZoDatabase, masterDatabase);
            // The wheel-imaging flag comes from the installation type and is passed to the SQL
            // interop.
            var sqlInterop = new SqlInterop(m_messageManager, sqlOperation, PatrollerInstallationType.SupportsWheelImaging());
            DatabaseInterop = sqlInterop;

            m_databaseAdapter = new DatabaseAdapter(sqlInterop, new ActiveDirectoryAdapter());
            DatabaseProvider = m_databaseAdapter;

            // UnitProvider and UserProvider are not set on this path. InitializeAsync then stops
            // on its database connection check.
            if (sqlInterop.DatabaseException != null)
            {
                DatabaseException = sqlInterop.DatabaseException;
                return;
            }

            UnitProvider = m_databaseAdapter;
            UserProvider = m_databaseAdapter;

            m_messageManager.PostInfo(InitializationCategory, "Database adapter created.");

            m_messageManager.PostInfo(InitializationCategory, "Initializing Patroller settings provider...");

            IConfigurationService configuration = QualazoServices.Get<IConfigurationService>();

            int count;

            // Repeats until ReadCount is above zero. Each pass reads the configuration again from
            // the database and replaces PatrollerSettings and UnitProvider.
            do
            {
                PatrollerConfigurationXml patrollerConfiguration = DatabaseInterop.GetConfiguration();
                PatrollerSettings = patrollerConfiguration.PatrollerSettings;
                count = PatrollerSettings.ReadCount;
                // Builds the unit pair from the patroller and policing GUIDs and display names,
                // using the database provider's usage flags.
                UnitProvider = new UnitProvider(new Unit(patrollerConfiguration.PatrollerSettingsGuid, patrollerConfiguration.PatrollerSettings.DisplayName, DatabaseProvider.UsageFlags),
                    new Unit(patrollerConfiguration.PolicingSettingsGuid, patrollerConfiguration.PolicingSettings.DisplayName, DatabaseProvider.UsageFlags));

                // A read count above zero is taken to mean stored settings exist. Only then are
                // retention, hotlist, read limit and privacy values copied into the server-side
                // settings.
                if (count > 0)
                {
                    m_messageManager.PostInfo(InitializationCategory, "Patroller settings found, read count {0}", count);
                    configuration.ServerSideSettings.ReadRetention = PatrollerSettings.ReadRetention;
                    configuration.ServerSideSettings.RealTimeReadRetention = PatrollerSettings.RealTimeReadRetention;
                    configuration.ServerSideSettings.DeadEntryRetention = PatrollerSettings.DeadEntryRetention;
                    configuration.ServerSideSettings.HitRetention = PatrollerSettings.HitRetention;
                    configuration.ServerSideSettings.HotlistSettings = PatrollerSettings.HotlistSettings;
                    configuration.ServerSideSettings.ServerSideMatchingEnabled = PatrollerSettings.HotlistSettings.IsServerSideMatching;
                    configuration.ServerSideSettings.AvailableReadLimit = PatrollerSettings.AvailableReadLimit;
                    // Stores a clone of the privacy settings rather than the object returned by
                    // Get().
                    configuration.ServerSideSettings.PrivacyDataSettings = (PrivacyDataSettings)PatrollerSettings.PrivacyDataSettings.Get().Clone();
                }
                else
                {
                    m_messageManager.PostError(InitializationCategory, "Patroller settings not found");
                    // Waits 500 ms before the next pass. Meanwhile UnitProvider holds empty-GUID
                    // unknown units with no usage flags.
                    await Task.Delay(500);
                    UnitProvider = new UnitProvider(new Unit(Guid.Empty, Unit.UnknownUnit.Name, UsageFlags.None), new Unit(Guid.Empty, Unit.UnknownUnit.Name, UsageFlags.None));
                }

                m_messageManager.PostInfo(InitializationCategory, "Patroller settings created.");
            } while (count == 0);

            m_messageManager.PostInfo(InitializationCategory, "Creating devices adapter...");

            // Reads from files when the simulator type is NavLog. Otherwise it uses the configured
            // hardware and camera connections.
            DevicesAdapter = new DevicesAdapter(SettingsManager.SettingUseSimulatorType == SimulatorType.NavLog, HardwareSettings.GetSettings(), SettingsManager.SettingConnections, m_messageManager, m_hardwareModuleFactory);
            // The devices adapter serves as both the odometry and GPS source.
            OdometryProvider = DevicesAdapter;
            GpsProvider = DevicesAdapter;
            
            // Ignition and GNSS time-delta events are hooked as soon as the adapter exists.
            DevicesAdapter.IgnitionChanged += OnIgnitionChanged;
            DevicesAdapter.GnssTimeDeltaUpdated += OnGnssTimeDeltaChanged;

            m_messageManager.PostInfo(InitializationCategory, "Devices adapter created.");

            m_messageManager.PostInfo(InitializationCategory, "Creating Positioning adapter...");

            m_positioningAdapter = new PositioningAdapter();
            UnitStateProvider = m_positioningAdapter;

            // The map geodecoder is taken from the positioning adapter, so it is bound to this
            // adapter instance.
            MapGeodecoder = m_positioningAdapter.MapGeodecoder;

            m_messageManager.PostInfo(InitializationCategory, "Positioning adapter created.");

            m_messageManager.PostInfo(InitializationCategory, "Creating IMM adapter...");

            // The read fuser manager is created for VehicleToReadFuserAdapter and handed to the
            // IMM adapter below.
            var readFuserManager = ReadFuserManagerFactory.Create<VehicleToReadFuserAdapter>(m_messageManager);
            var plateEventAccumulator = new PlateEventAccumulator();
            
            // If the IMM adapter constructor throws, the accumulator is disposed here and the
            // exception is rethrown. On success it is left undisposed.
            try
            {
                // When m_curbSenseService is null, CitySelector is passed as null.
                ImmAdapter = new ImmAdapter(this, DevicesAdapter, plateEventAccumulator, readFuserManager, m_messageManager, m_curbSenseService?.CitySelector);
            }
            catch
            {
                DisposeSafely(plateEventAccumulator);

                throw;
            }

            // Reads are suspended right after creation. InitializeAsync later sets the whole
            // business logic suspended.
            await ((ICameraImageProvider)ImmAdapter).SetIsReadsSuspendedAsync(true);

            // Each read done by a camera orientation is forwarded to ReportNewReadToHal.
            ImmAdapter.ReadDoneByCameraOrientation += ReportNewReadToHal;

            // The single IMM adapter serves as the camera image, vehicle and license plate
            // provider.
            CameraImageProvider = ImmAdapter;
            VehicleProvider = ImmAdapter;
            LicensePlateProvider = ImmAdapter;

            m_messageManager.PostInfo(InitializationCategory, "IMM adapter created.");

            // When the WCF service setting is off, this whole block is skipped and LiveAdapter
            // stays unassigned.
            if (SettingsManager.SettingEnableWCFService)
            {
                if (SettingsManager.SettingEncryptWcfCommunicationChannel)
                {
                    // The crypto provider is set up before the proxy is created with the same
                    // encryption flag.
                    InitializeCryptoProvider();
                }

                // This query is deferred and only runs when ToArray is called while filling
                // patrollerInfo.
                var lprInterfaceInfos = CameraImageProvider.PlateReaderInfos.Cast<PlateReaderInfo>().Select(i => new PatrollerLprUnitInfo
                {
                    LprCamerasOrientations = i.CameraOrientationAssociations.ConvertEnums(),
                    SoftwareVersion = i.SoftwareVersion,
                    FirmawareVersion = i.FirmwareVersion
                });

                var patrollerInfo = new PatrollerInfo
                {
                    PatrollerId = UnitProvider.Unit.UnitId,
                    PatrollerName = UnitProvider.Unit.Name,
                    LastPatrollerNameUpdated = QualazoServices.Get<IConfigurationService>().ClientSideLastWrite,
                    PatrollerType = (PatrollerSubtype)UnitProvider.Unit.PatrollerType,
                    SoftwareVersion = Product.Version.ToString(),
                    TimeZoneId = TimeZoneInfo.Local.Id,
                    LprUnits = lprInterfaceInfos.ToArray(),
                    IPAddress = Network.GetIpAddress(),
                    MachineName =  Environment.MachineName
                };

                var liveAsynchronousSend = SettingsManager.SettingLiveAsynchronousSend;

                // These locals start as null so the catch block can dispose only what was actually
                // created.
                SecurityCenterProxy.SecurityCenterProxy securityCenterProxy = null;
                PatrollerSecurityCenterClient securityCenterClient = null;
                AsyncProcess asyncWrite = null;
                AsyncProcess asyncRead = null;
                try
                {
                    securityCenterProxy = new SecurityCenterProxy.SecurityCenterProxy(SettingsManager.SettingEncryptWcfCommunicationChannel, SettingsManager.SettingOffloadType);
                    securityCenterClient = new PatrollerSecurityCenterClient(DatabaseInterop, patrollerInfo, securityCenterProxy);
                    // The write process is given 500 and the read process 5000 as their first
                    // argument. The read process uses the callback that skips loading persistence.
                    asyncWrite = new AsyncProcess(500, securityCenterClient.AsyncProcessCallback, liveAsynchronousSend, SecurityCenterDisposeWaitTimeoutMilliseconds);
                    asyncRead = new AsyncProcess(5000, securityCenterClient.AsyncProcessCallbackWithoutLoadingPersistence, liveAsynchronousSend, SecurityCenterDisposeWaitTimeoutMilliseconds);
                    // Initialize needs both async processes, so it runs only after both are built.
                    securityCenterClient.Initialize(asyncWrite, asyncRead);
                    // Trims the live folder to the configured record storage duration.
                    securityCenterClient.GroomLiveFolder(SettingsManager.SettingRecordStorageDuration);
                    LiveAdapter = new LiveAdapter(this, securityCenterClient, new SystemStopwatch());

                    // The settings provider is created only when a server name is present and a
                    // Security Center password is stored.
                    if (UpdateSecurityCenterServerName())
                    {
                        // A server name alone is not enough. A stored Security Center password is
                        // also required before the settings provider is started.
                        if (DatabaseInterop.GetSecuritycenterPassword() != null)
                        {
                            InitializePatrollerSettingsProvider();
                        }
                        else
                        {
                            // Report bad configuration
                            m_messageManager.PostError(InitializationCategory, "Error: Patroller not paired to Security Center.");
                        }
                    }
                    else
                    {
                        // Server name is empty, display binary XML as string
                        m_messageManager.PostError(InitializationCategory, string.Format(CultureInfo.InvariantCulture,"Error: Patroller server name is empty. Please ensure that your XML file contains a valid value: {0}", Encoding.UTF8.GetString(DatabaseProvider!.ConfigurationBinary)));
                    }
                }
                catch
                {
                    // On any failure, each component created in the try block is disposed.
                    // LiveAdapter is reset to null so InitializeAsync's null check skips it, and
                    // the exception is rethrown.
                    DisposeSafely(securityCenterClient);
                    DisposeSafely(asyncWrite);
                    DisposeSafely(asyncRead);

                    DisposeSafely(LiveAdapter);
                    LiveAdapter = null;

                    DisposeSafely(securityCenterProxy);
                    throw;
                }
            }

            // The hit manager is created whether or not the Security Center block ran, and it uses
            // the same DatabaseInterop.
            InstantiateHitManager(DatabaseInterop);

            if (UserProvider != null)
            {
                UserProvider.UserChanged += OnUserProviderUserChanged;
            }

            // The simple host may also be started from InitializeMobileServerManager when
            // real-time read retention is off; each call goes through the enable check and
            // builds a new interop.
            InitializeSimpleHost(DatabaseInterop, this);
            // The launcher starts after the simple host.
            InitializeLauncher();

            // This is applied again because the managers started above may have replaced
            // PatrollerSettings. The server-side matching flag must follow the current hotlist
            // settings.
            configuration.ServerSideSettings.ServerSideMatchingEnabled = PatrollerSettings.HotlistSettings.IsServerSideMatching;

            // SessionInfo may be null when DatabaseProvider is null, and that null is stored in
            // the status as it is.
            StatusProvider.Status.UserSession = DatabaseProvider?.SessionInfo;
        }

        /// <summary>
        /// The status service, which holds the status of the running patroller.
        /// </summary>
        private IStatusService StatusProvider => QualazoServices.Get<IStatusService>();

        /// <summary>
        /// Points the Security Center gateway setting at the server named in the configuration
        /// stored in the database. Returns false, changing nothing, when it names no server.
        /// </summary>
        private bool UpdateSecurityCenterServerName()
        {
            // Reads the configuration from the database again rather than reusing the one loaded
            // in the settings loop.
            string serverName = DatabaseInterop.GetConfiguration().SecurityCenterServerName;
            if (string.IsNullOrEmpty(serverName))
            {
                return false;
            }

            // This is a static setting on the proxy type, assigned after the proxy instance was
            // already constructed.
            SecurityCenterProxy.SecurityCenterProxy.SettingIPAddress = serverName;
            return true;
        }
#pragma warning restore 612, 1591
        #endregion
    }

#pragma warning disable 1591

    /// <summary>
    /// Display formatting for record attributes. String values pass through unchanged, DateTime
    /// values are reformatted, and any other value type throws.
    /// </summary>
    public static class RecordAttributeExtension
    {
        /// <summary>
        /// Used to detect hour ("h", "H") and minute ("m") specifiers. The month specifier "M" is
        /// not in the list, so a date format such as "yyyy-MM-dd" counts as having no time part.
        /// </summary>
        private static readonly string[] TimeSpecifiers = { "h", "H", "m" };

        /// <summary>
        /// Returns an empty string when any argument is null. A string-typed value is returned as
        /// stored. A DateTime-typed value goes to GetFormattedDateTime.
        /// </summary>
        public static string GetFormattedValue(this RecordAttribute recordAttribute, IFormatProvider formatProvider, TimeZoneInfo localTimeZone)
        {
            if (recordAttribute == null)
            {
                return string.Empty;
            }

            if (formatProvider == null)
            {
                return string.Empty;
            }

            if (localTimeZone == null)
            {
                return string.Empty;
            }

            string result = recordAttribute.Value;

            if (recordAttribute.ValueType == typeof(DateTime))
            {
                result = GetFormattedDateTime(recordAttribute, formatProvider, localTimeZone);
            }
            else if (recordAttribute.ValueType != typeof(string))
            {
                // Any value type other than string or DateTime throws, and the exception names the
                // attribute key.
                throw new NotImplementedException($"Unable to process attribute {recordAttribute.Key}. The type of its value is not defined.");
            }

            return result;
        }

        /// <summary>
        /// Parses the stored value with its own ValueFormat and renders it with the given format
        /// provider. If parsing fails, the stored text is returned unchanged.
        /// </summary>
        private static string GetFormattedDateTime(RecordAttribute recordAttribute, IFormatProvider formatProvider, TimeZoneInfo localTimeZone)
        {
            string recordValue = recordAttribute.Value;
            // With AdjustToUniversal, a value carrying an offset is returned as UTC. A value
            // without an offset comes back with Unspecified kind and is not converted.
            if (DateTime.TryParseExact(recordAttribute.Value, recordAttribute.ValueFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var readTime))
            {
                // Only UTC values are moved into localTimeZone. Unspecified values are shown as
                // parsed.
                DateTime localTime = readTime.Kind == DateTimeKind.Utc ? TimeZoneInfo.ConvertTime(readTime, TimeZoneInfo.Utc, localTimeZone) : readTime;
                string format = recordAttribute.ValueFormat;
                // For example, ValueFormat "yyyy-MM-dd HH:mm" contains "H", so the output is short
                // date plus short time. "yyyy-MM-dd" has no time specifier, so the output is the
                // long date pattern "D".
                if (DateTimeFormatExtension.HasAnySpecifier(format, TimeSpecifiers))
                {
                    //In strings (followed by {0}), we cannot take control on the format so we format with Short Date + Short Time.
                    recordValue = localTime.ToString("d", formatProvider) + " " + localTime.ToString("t", formatProvider);
                }
                else
                {
                    //If we don't see the hour during prep, it means it is not really important.
                    recordValue = localTime.ToString("D", formatProvider);
                }
            }

            // Holds either the reformatted text or, when parsing failed, the original stored
            // value.
            return recordValue;
        }
    }
#pragma warning restore 1591
}
