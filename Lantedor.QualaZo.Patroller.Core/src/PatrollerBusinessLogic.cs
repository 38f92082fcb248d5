using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.XPath;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Addins;
using Lantedor.QualaZo.Common.Addins.Contexts;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Xml;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Exceptions;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.DataSharing;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Patroller.Core.Addins;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Enumerations;
using Lantedor.QualaZo.Patroller.Core.Sdk;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.QualaZo.Patroller.Core.Xml;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Diagnostics;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.LicensePlateManagement.Sharp.ApplicationState;
using Lantedor.Mapping.Interface;
using Lantedor.Matcher;
using Lantedor.Sharp.Hal;
using Lantedor.Sharp.Hal.Gpio;
using AVPatroller = Lantedor.QualaZo.Common.Facades;
using AVUpLink = Lantedor.QualaZo.CurbSense;
using Monitoring.Common;
using TabControl = System.Windows.Forms.TabControl;

namespace Lantedor.QualaZo.Patroller.Core
{
    public partial class PatrollerBusinessLogic : IPatroller, IDisposable, ISupportAddress, ISupportLocation, IUnitStateListener, IListener, IHitListener, IOffloadListener, IHitProvider, IProvider<IHitListener>, IMessageListener, IVehicleListener, INewWantedEntryProvider, IProviderProvider, Lantedor.QualaZo.Common.Infrastructure.Interfaces.IService, IPlatelistManager, IUploadProgressIndicator
    {
        #region Fields

        private static Guid ApplicationGuid => (QualazoServices.Get<IConfigurationService>()).ApplicationGuid;

        private const string InitializationCategory = "Initialization";
        private const string LogSource = "Patroller";

        private readonly HttpClient m_client;
        private DatabaseNotAvailableException m_databaseException;
        private EventHandler<RequestUserChangePasswordEventArg> m_requestUserChangePassword;
        private System.Drawing.Size m_sizeLive;

        // Use volatile bool to access them, since their values can be changed by different threads.
        private volatile bool m_isDisposing;
        private volatile bool m_isExiting;
        private volatile bool m_isInitialized;
        private volatile bool m_isLoggingIn;
        private volatile bool m_isLoggedOn;
        private volatile bool m_usersSynchronized;

        public const int SecurityCenterDisposeWaitTimeoutMilliseconds = 10000;

        /// <summary>
        /// Holds the timer that checks that all hotlists are parsed the first time; it is readonly,
        /// so it is assigned once in the constructor.
        /// </summary>
        private readonly Timer m_checkAllHotlistsAreParsedFirstTime;
        private readonly IHardwareModuleFactory m_hardwareModuleFactory;
        private readonly Timer m_liveTimer;
        private SharedMemory m_memory;
        private readonly IMessageManager m_messageManager;
        private readonly SystemMonitorManager m_systemMonitorManager;
        private bool? m_applicationCanCommunicateWithAllCameras;
        private bool? m_applicationIsReadyToProcessReads;
        private ContextManager m_contextManager;
        private CurbSenseFacade m_curbSense;
        private readonly ICurbSenseService m_curbSenseService;
        private IDatabaseAdapter m_databaseAdapter;
        private DataSharingFacade m_dataSharing;
        private volatile bool m_disposed;
        private GpsOdometrySimulator m_gpsOdometrySimulator;
        private HitManager m_hitManager;
        private OdometrySimulator m_odometrySimulator;
        private PositioningAdapter m_positioningAdapter;
        private SimpleHostServiceInterop m_simpleHostServiceInterop;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets a collection that contains the accept reasons that the user can select when accepting a hit.
        /// </summary>
        public List<AcceptReasonsGroupXml> AcceptReasons
        {
            get
            {
                // A new list is returned on each call, so callers may change it without affecting
                // the server-side settings.
                List<AcceptReasonsGroupXml> acceptReasons = new List<AcceptReasonsGroupXml>();
                SystemConfigurationXml serverConfiguration = QualazoServices.Get<IConfigurationService>().ServerSideSettings;
                acceptReasons.AddRange(serverConfiguration.AcceptReasonsSettings.AcceptReasonsGroups);

                return acceptReasons;
            }
        }

        /// <summary>
        /// Gets the service address of the server we're connected to.
        /// </summary>
        public string Address { get; private set; }

        public bool AllowMultipleHitsInARow
        {
            get
            {
                throw new Exception("Implementation needed for IHitProvider. Should not be used.");
            }
        }

        /// <summary>
        /// Indicate if the plate lists have been loaded already or not.
        /// </summary>
        public bool ArePlateListsLoaded
        {
            get { return m_hitManager.ArePlateListsLoaded; }
        }

        /// <summary>
        /// Gets the attached plate readers.
        /// </summary>
        public List<PlateReader> AttachedPlateReaders
        {
            get
            {
                List<PlateReader> plateReaders = new List<PlateReader>();
                // With no camera image provider yet, the result is an empty list rather than null.
                if (CameraImageProvider != null)
                {
                    foreach (Lantedor.QualaZo.Common.Entities.PlateReaderInfo plateReaderInfo in CameraImageProvider.PlateReaderInfos)
                    {
                        // Flattens each association into a new dictionary, so the returned reader
                        // owns its own copy of the key-to-orientation pairs rather than sharing
                        // the plate reader info's collection.
                        Dictionary<string, CameraOrientationType> cameraOrientationAssociations = plateReaderInfo.CameraOrientationAssociations
                            .Select(coa => new { coa.Key, coa.Value })
                            .ToDictionary(coa => coa.Key, coa => coa.Value);

                        // The second argument is always 0 here; each reader is built from the
                        // provider's current infos on every read of this property, so callers get
                        // a fresh list each time.
                        PatrollerBusinessLogicPlateReader plateReader = new PatrollerBusinessLogicPlateReader(
                            cameraOrientationAssociations,
                            0,
                            plateReaderInfo.IsConnected,
                            plateReaderInfo.LprCameraNames,
                            plateReaderInfo.ContextCameraNames,
                            plateReaderInfo.TireCameraNames);

                        plateReaders.Add(plateReader);
                    }
                }

                return plateReaders;
            }
        }

        /// <summary>
        /// Gets the camera image provider.
        /// </summary>
        public ICameraImageProvider CameraImageProvider { get; private set; }

        /// <summary>
        /// Gets the current camera mode.
        /// </summary>
        public PatrollerLeftRightMode CurrentCameraMode
        {
            get
            {
                // The button tag is matched as exact, case-sensitive text; any tag other than
                // "Left", "Right" or "Both", null included, maps to Single.
                var liveReadsFormManager = GetFormManager<LiveReadsFormManager>();
                switch (liveReadsFormManager.CameraButtonTag)
                {
                    case "Left": return PatrollerLeftRightMode.Left;
                    case "Right": return PatrollerLeftRightMode.Right;
                    case "Both": return PatrollerLeftRightMode.Both;
                    default: return PatrollerLeftRightMode.Single;
                }
            }
        }

        /// <summary>
        /// Gets the current left right mode.
        /// </summary>
        public PatrollerLeftRightMode CurrentLeftRightMode
        {
            get
            {
                // When no LPR cameras are counted (argument true), the mode is Single whatever the
                // live reads screen asks for, so Left, Right or Both are reported only when at
                // least one such camera exists.
                if (GetLprCamerasCount(true) == 0)
                {
                    return PatrollerLeftRightMode.Single;
                }

                var liveReadsFormManager = GetFormManager<LiveReadsFormManager>();
                // Any desired mode other than "Left" or "Right", null included, maps to Both.
                switch (liveReadsFormManager.DesiredLeftRightMode)
                {
                    case "Left": return PatrollerLeftRightMode.Left;
                    case "Right": return PatrollerLeftRightMode.Right;
                    default: return PatrollerLeftRightMode.Both;
                }
            }
        }

        /// <summary>
        /// Gets the current MLPI location.
        /// </summary>
        public MlpiLocation CurrentMLPILocation
        {
            get
            {
                if (ZoneProvider == null)
                {
                    return null;
                }

                // The selected location and its parent are converted separately; the parent is
                // attached only when the converted location is not null.
                MlpiLocation patrollerMlpiLocation = ZoneProvider.SelectedMLPILocation.ToExternal();
                if (patrollerMlpiLocation != null)
                {
                    Mlpi patrollerMlpi = ZoneProvider.SelectedMLPILocation.MlpiParent.ToExternal();
                    patrollerMlpiLocation.MlpiParent = patrollerMlpi;
                }

                return patrollerMlpiLocation;
            }
            set
            {
                // Without a zone provider the assignment is ignored, and neither the read counter
                // nor the live reads screen is touched.
                if (ZoneProvider == null)
                    return;

                // Clearing the location turns the read counter off before the screen is updated
                // and listeners are told, so no read is counted against a location that is gone.
                if (value == null)
                {
                    m_readCounter.Enabled = false;
                    GetFormManager<LiveReadsFormManager>().SelectedMLPILocation = null;
                    GetFormManager<LiveReadsFormManager>().UpdateReadType();

                    MLPILocationChanged?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // Matching is by parent id against the zone provider's MLPIs; an unknown
                    // parent makes the set a silent no-op with no event raised.
                    var patrollerMlpi = ZoneProvider.MLPIs.FirstOrDefault(mlpi => mlpi.UniqueId == value.MlpiParent.Id);
                    if (patrollerMlpi == null)
                    {
                        return;
                    }

                    // A known parent with no locations is treated as an error and throws, unlike
                    // an unknown parent, which is ignored.
                    if (patrollerMlpi.Locations == null || patrollerMlpi.Locations.Count == 0)
                    {
                        throw new Exception("Cannot find Mlpi location");
                    }

                    // This lookup may yield null when no location has the given unique id, and
                    // that null is still passed to the read counter and the screen.
                    var patrollerMlpiLocation = patrollerMlpi.Locations.FirstOrDefault(l => l.UniqueId == value.UniqueId);
                    // The read counter gets its location before it is enabled, so it never counts
                    // with a stale location.
                    m_readCounter.SetCurrentMlpiLocation(patrollerMlpi, patrollerMlpiLocation);
                    m_readCounter.Enabled = true;

                    GetFormManager<LiveReadsFormManager>().SelectedMLPILocation = patrollerMlpiLocation;
                    GetFormManager<LiveReadsFormManager>().UpdateReadType();

                    // Listeners are told only after the counter and the live reads screen have
                    // both been updated.
                    MLPILocationChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the current location.
        /// </summary>
        public Lantedor.Geolocation.Position CurrentPosition { get; private set; }

        /// <summary>
        /// Gets the current weather control setting.
        /// </summary>
        [Obsolete("Disabled since SharpOS 10 see #2478556")]
        public WeatherControlType CurrentWeatherControlSetting => WeatherControlType.WeatherControlOff;

        /// <summary>
        /// Gets the database exception.
        /// </summary>
        public DatabaseNotAvailableException DatabaseException
        {
            // The getter reads from DatabaseInterop and returns null when that is null; the value
            // given to the setter is stored in a separate field and then checked, so a set does
            // not change what the getter returns.
            get { return DatabaseInterop?.DatabaseException; }
            set
            {
                m_databaseException = value;
                CheckDatabaseError();
            }
        }

        /// <summary>
        /// Gets the database interop.
        /// </summary>
        public Common.Data.IDatabaseInterop DatabaseInterop { get; private set; }

        /// <summary>
        /// Gets the database provider.
        /// </summary>
        public Common.Data.IDatabaseProvider DatabaseProvider { get; private set; }

        /// <summary>
        /// Gets the desired left right mode.
        /// </summary>
        public PatrollerLeftRightMode DesiredLeftRightMode
        {
            get
            {
                var liveReadsFormManager = GetFormManager<LiveReadsFormManager>();
                // Unlike CurrentLeftRightMode, this does not check the LPR camera count, so it can
                // report Left, Right or Both even when the current mode is Single.
                switch (liveReadsFormManager.DesiredLeftRightMode)
                {
                    case "Left": return PatrollerLeftRightMode.Left;
                    case "Right": return PatrollerLeftRightMode.Right;
                    default: return PatrollerLeftRightMode.Both;
                }
            }
        }

        /// <summary>
        /// Gets a flag indicating whether accept reasons should be displayed.
        /// </summary>
        public bool DisplayAcceptReasons
        {
            get
            {
                // AcceptReasons builds a new list on every access, so this line reads the server
                // settings twice.
                bool hasAcceptReasons = AcceptReasons != null && AcceptReasons.Count > 0;
                // A hit context that does not ask for its own accept reason display suppresses the
                // built-in accept reasons, even when reasons exist.
                bool messageBoxForAcceptReasonDisplayed = GetFormManager<HotlistHitFormManager>().ExistsHitContext && !HitValidator.DisplayHitAcceptReasons;

                return hasAcceptReasons && !messageBoxForAcceptReasonDisplayed;
            }
        }

        /// <summary>
        /// Gets the enforced hit attributes.
        /// </summary>
        public List<string> EnforcedHitAttributes
        {
            get
            {
                var attributes = new List<string>();
                // Before initialization an empty list is returned rather than asking for
                // attributes from parts not yet set up.
                if (IsInitialized)
                {
                    attributes.AddRange(GetEnforcedHitAttributes());
                }
                return attributes;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether file transfer is the first since logon.
        /// </summary>
        public bool FirstFileTransferSinceLogon
        {
            get { throw new Exception("Implementation needed for IHitProvider. Should not be used."); }
            set { }
        }

        /// <summary>
        /// Gets a flag indicating whether the system options is set to force the user to init an offloading before exiting the application.
        /// </summary>
        public bool ForceOffloadBeforeExit
        {
            // Forcing an offload before exit takes effect only when an offload type other than
            // None is configured; the setting alone is not enough.
            get { return SettingsManager.SettingForceOffloadBeforeExit && SettingsManager.SettingOffloadType != OffloadType.None; }
        }

        /// Gets the Hal client.
        public IHalClient HalClient { get; set; }

        /// <summary>
        /// Gets a value indicating whether the patroller has new error messages to be displayed.
        /// </summary>
        public bool HasNewErrors
        {
            get
            {
                return QualazoServices.Get<IStatusService>().ErrorMessageDetected;
            }
            set
            {
                QualazoServices.Get<IStatusService>().ErrorMessageDetected = value;
            }
        }

        /// <summary>
        /// The deprecated IPatroller version of hit manager implementation of hit names.
        /// Needed for compatibility with old context.
        /// </summary>
        public Common.Entities.Hit Hit
        {
            get { throw new Exception("Implementation needed for IHitProvider. Should not be used."); }
        }

        /// <summary>
        /// Gets the hit provider.
        /// </summary>
        public IHitProvider HitProvider
        {
            // Reads and writes go through the event hub, so listeners registered on the hub follow
            // whichever provider is current.
            get
            {
                return m_hitEventHub.Provider;
            }
            private set
            {
                m_hitEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets the hit validator.
        /// </summary>
        public IHitValidator HitValidator { get; private set; }

        /// <summary>
        /// Gets all the hotlist categories.
        /// </summary>
        public List<string> HotlistCategories
        {
            get
            {
                // A copy of the categories is returned so callers cannot change the
                // configuration's collection.
                var hotlistCategories = QualazoServices.Get<IConfigurationService>().ServerSideSettings.GetHotlistCategories();
                return new List<string>(hotlistCategories);
            }
        }

        /// <summary>
        /// Gets the status of the hotlist files associated with the <see cref="PatrollerBusinessLogic"/>
        /// </summary>
        public HotlistFilesStatus HotlistFilesStatus
        {
            get
            {
                // Only two states are reported; NotStarted covers everything until the hit manager
                // says the plate lists are loaded.
                if (!ArePlateListsLoaded)
                {
                    return HotlistFilesStatus.NotStarted;
                }
                return HotlistFilesStatus.Completed;
            }
        }

        /// <summary>
        /// Gets the reject reasons for hotlist hits.
        /// </summary>
        public List<string> HotlistRejectReasons
        {
            get
            {
                // Only reasons for the hotlist hit type are given; overtime and permit have their
                // own properties.
                var rejectReasons = QualazoServices.Get<IConfigurationService>().ServerSideSettings.GetRejectReasons(Common.Entities.HitType.Hotlist);
                return new List<string>(rejectReasons);
            }
        }

        /// <summary>
        /// Gets the IMM adapter.
        /// </summary>
        public IImmAdapter ImmAdapter { get; private set; }

        /// <summary>
        /// Gets the is administrator flag.
        /// </summary>
        public bool IsAdministrator { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected to the server.
        /// </summary>
        public bool IsConnectedToServer { get; private set; }

        /// <summary>
        /// Gets the is database connected flag.
        /// </summary>
        public bool IsDatabaseConnected
        {
            get
            {
                // False when no database provider has been set, as well as when it reports no
                // connection.
                return DatabaseProvider != null && DatabaseProvider.IsDatabaseConnected;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is already disposing.
        /// </summary>
        public bool IsDisposing
        {
            get { return m_isDisposing; }
            private set { m_isDisposing = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is exiting.
        /// </summary>
        public bool IsExiting
        {
            get { return m_isExiting; }
            set { m_isExiting = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_isInitialized; }
            private set { m_isInitialized = value; }
        }

        /// <summary>
        /// Gets a boolean indicating if the current camera mode is left/right.
        /// </summary>
        public bool IsLeftRightCameraMode
        {
            get
            {
                // CameraImageProvider is used without a null check here, unlike
                // AttachedPlateReaders and IsSuspended.
                int lprCameraCount = GetLprCamerasCount(false);
                return CameraImageProvider.IsLeftRightMode(lprCameraCount);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the plate reader is logged on the server.
        /// </summary>
        public bool IsLoggedOn
        {
            get { return m_isLoggedOn; }
            private set { m_isLoggedOn = value; }
        }

        /// <summary>
        /// Gets a boolean indicating if the mlpi is enabled.
        /// </summary>
        public bool IsMLPIEnabled
        {
            get
            {
                // Reads false before initialization even when a zone provider is already set.
                if (!IsInitialized)
                    return false;

                // Needs both a zone provider and an installation type that supports MLPI.
                return ZoneProvider != null && SupportsMLPI;
            }
        }

        /// <summary>
        /// Gets a boolean indicating if the MotoScan mode is enabled.
        /// </summary>
        public bool IsMotoScanMode { get; private set; }

        /// <summary>
        /// Gets a boolean indicating if the CurbSense mode is enabled.
        /// </summary>
        public bool IsCurbSenseMode { get; private set; }

        /// <summary>
        /// Gets a boolean indicating if the overtime is enabled.
        /// </summary>
        public bool IsOvertimeEnabled
        {
            get
            {
                // Before initialization false is returned without looking at HitProvider.
                if (!IsInitialized)
                    return false;

                return HitProvider != null && HitProvider.UseOvertime;
            }
        }

        /// <summary>
        /// Gets a boolean indicating if the permit is enabled.
        /// </summary>
        public bool IsPermitEnabled
        {
            get
            {
                // Before initialization false is returned without looking at HitProvider.
                if (!IsInitialized)
                    return false;

                return HitProvider != null && HitProvider.UsePermit;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PatrollerBusinessLogic"/> is ready to communicate with its server.
        /// </summary>
        public bool IsReady { get; private set; }

        /// <summary>
        /// Gets a boolean indicating if camera reading is suspended.
        /// </summary>
        public bool IsSuspended
        {
            get
            {
                // With no camera image provider, reads count as not suspended.
                return CameraImageProvider != null && CameraImageProvider.IsReadsSuspended;
            }
        }

        /// <summary>
        /// Gets the last offload completion time from the local Patroller.
        /// </summary>
        public DateTime? LastOffload
        {
            get { return OffloadProvider?.LastOffloadTime; }
        }

        /// <summary>
        /// Gets the license plate provider.
        /// </summary>
        public ILicensePlateProvider LicensePlateProvider
        {
            get
            {
                return m_licensePlateEventHub.Provider;
            }
            private set
            {
                m_licensePlateEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets the live adapter.
        /// </summary>
        public ILiveAdapter LiveAdapter { get; private set; }

        /// <summary>
        /// Gets the camera selected for the live input source.
        /// </summary>
        public string LiveCameraSelected { get; private set; }

        /// <summary>
        /// Gets the PlateReader selected for the live camera input source.
        /// </summary>
        public string LivePlateReaderSelected { get; private set; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        public Lantedor.Geometry.Coordinate? Location { get; private set; }

        /// <summary>
        /// Gets the map geodecoder.
        /// </summary>
        public IMapGeodecoder MapGeodecoder { get; private set; }

        /// <summary>
        /// Gets or sets the max size for LPR images.
        /// </summary>
        public System.Windows.Size MaxImagesSize { get; set; }

        /// <summary>
        /// Gets the setting minimum angle to rotate map.
        /// </summary>
        public int MinAngleToRotateMap
        {
            get { return SettingsManager.SettingMinAngleToRotateMap; }
        }

        /// <summary>
        /// Gets the MLPIs.
        /// </summary>
        public List<Mlpi> MLPIs
        {
            get
            {
                List<Mlpi> mlpis = new List<Mlpi>();

                // Do not provide this property when the instance is not initialized.
                if (IsInitialized && ZoneProvider != null)
                {
                    foreach (Lantedor.QualaZo.Common.Entities.Mlpi businessLogicMlpi in ZoneProvider.MLPIs)
                    {
                        // Each MLPI is rebuilt as a new object, and every location points back to
                        // this new parent, not to the business logic object.
                        Mlpi patrollerMlpi = new Mlpi(businessLogicMlpi.Name)
                        {
                            Id = businessLogicMlpi.UniqueId
                        };

                        patrollerMlpi.Locations.AddRange(businessLogicMlpi.Locations.Select(l => new MlpiLocation()
                        {
                            Name = l.Name,
                            Delimiter = l.Delimiter,
                            MlpiParent = patrollerMlpi,
                            UniqueId = l.UniqueId
                        }));

                        mlpis.Add(patrollerMlpi);
                    }
                }

                return mlpis;
            }
        }

        /// <summary>
        /// Gets the new wanted data.
        /// </summary>
        public List<NewWanted> NewWanted
        {
            get { return GetManualHotlistEntries(); }
        }

        /// <summary>
        /// Gets the new wanted entry attribute names.
        /// </summary>
        public List<string> NewWantedAttributes
        {
            get { return new List<string>(GetManualEntryAttributes()); }
        }

        /// <summary>
        /// Gets the new wanted expiry days.
        /// </summary>
        public List<int> NewWantedExpiryDays
        {
            get
            {
                // The configured options are copied and sorted ascending, for example 30, 7, 90
                // becomes 7, 30, 90, so the settings source is left unchanged.
                var expirationOptions = SettingsManager.SettingExpirationOptionsForNewWanted.ToList();
                expirationOptions.Sort();
                return expirationOptions;
            }
        }

        /// <summary>
        /// Gets a boolean indicating if an offload is available.
        /// </summary>
        public bool OffloadAvailable
        {
            // With no offload provider, no offload is reported as available.
            get { return OffloadProvider?.OffloadAvailable ?? false; }
        }

        /// <summary>
        /// Gets a boolean indicating the offload exit type.
        /// </summary>
        public PatrollerOffloadExitType OffloadExitAction
        {
            get
            {
                PatrollerOffloadExitType offloadExitAction;
                // Any offload exit setting other than Exit or Shutdown is reported as None.
                switch (SettingsManager.SettingOffloadExit)
                {
                    case Common.Enumerations.OffloadExitType.Exit:
                        offloadExitAction = PatrollerOffloadExitType.Exit;
                        break;

                    case Common.Enumerations.OffloadExitType.Shutdown:
                        offloadExitAction = PatrollerOffloadExitType.Shutdown;
                        break;

                    default:
                        offloadExitAction = PatrollerOffloadExitType.None;
                        break;
                }

                // While exiting, the force-offload setting upgrades only None to Exit; a
                // configured Shutdown action is kept.
                if (ForceOffloadBeforeExit && IsExiting && offloadExitAction == PatrollerOffloadExitType.None)
                {
                    offloadExitAction = PatrollerOffloadExitType.Exit;
                }
                return offloadExitAction;
            }
        }

        /// <summary>
        /// Gets the offload provider.
        /// </summary>
        public IOffloadProvider OffloadProvider
        {
            get
            {
                // Stored on the offload event hub so offload listeners follow provider changes.
                return m_offloadEventHub.Provider;
            }

            private set
            {
                m_offloadEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets the odometry provider.
        /// </summary>
        public IOdometryProvider OdometryProvider
        {
            get { return m_odometryEventHub.Provider; }
            private set { m_odometryEventHub.Provider = value; }
        }

        /// <summary>
        /// Gets the state of the offload file.
        /// </summary>
        public PatrollerOffloadStatusType OffloadState
        {
            // With no offload provider the state is Unknown rather than an error.
            get { return OffloadProvider == null ? PatrollerOffloadStatusType.Unknown : (PatrollerOffloadStatusType)OffloadProvider.OffloadStatus; }
        }

        /// <summary>
        /// Gets the overtime reject reasons.
        /// </summary>
        public List<string> OvertimeRejectReasons
        {
            get
            {
                var serverConfiguration = QualazoServices.Get<IConfigurationService>().ServerSideSettings;
                return new List<string>(serverConfiguration.GetRejectReasons(Common.Entities.HitType.Overtime));
            }
        }

        /// <summary>
        /// Gets the patroller settings read from the database at start-up.
        /// </summary>
        public SystemConfigurationXml PatrollerSettings { get; private set; }

        /// <summary>
        /// Gets the provider of the patroller settings downloaded from Security Center.
        /// </summary>
        public IPatrollerSettingsProvider PatrollerSettingsProvider
        {
            get { return m_patrollerSettingsEventHub.Provider; }
            private set { m_patrollerSettingsEventHub.Provider = value; }
        }

        /// <summary>
        /// Gets the patroller configuration type.
        /// </summary>
        public PatrollerInstallationType PatrollerInstallationType
        {
            get { return QualazoServices.Get<IConfigurationService>().InstallationType; }
        }

        /// <summary>
        /// Gets the name of the unit.
        /// </summary>
        public string PatrollerName
        {
            get
            {
                // Null when there is no unit provider or no unit.
                return UnitProvider?.Unit?.Name;
            }
        }

        /// <summary>
        /// Gets a boolean indicating of offloadings is pending. It's only checked at startup.
        /// </summary>
        public bool PendingOffloadDetectedAtStartup
        {
            // With no offload provider this reads false.
            get { return OffloadProvider?.PendingOffloadDetectedAtStartup ?? false; }
        }

        /// <summary>
        /// Gets the permit reject reasons.
        /// </summary>
        public List<string> PermitRejectReasons
        {
            get
            {
                var serverConfiguration = QualazoServices.Get<IConfigurationService>().ServerSideSettings;
                return new List<string>(serverConfiguration.GetRejectReasons(Common.Entities.HitType.Permit));
            }
        }

        /// <summary>
        /// Gets the color of reads.
        /// </summary>
        public System.Windows.Media.Color ReadsColor
        {
            get { return System.Windows.Media.Colors.LightGray; }
        }

        /// <summary>
        /// Gets the reads manager.
        /// </summary>
        public ReadsManager ReadsManager { get; private set; }

        /// <summary>
        /// Gets the server context validator.
        /// </summary>
        public IBaseContextValidator ServerContextValidator { get; private set; }

        /// <summary>
        /// Gets a boolean indicating if a "No Infraction" option must be displayed in the accept reasons.
        /// </summary>
        public bool ShowNoInfractionOption
        {
            get
            {
                var serverConfiguration = QualazoServices.Get<IConfigurationService>().ServerSideSettings;
                // A missing accept reasons section reads as false rather than failing.
                return serverConfiguration.AcceptReasonsSettings != null && serverConfiguration.AcceptReasonsSettings.ShowNoInfractionOption;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the patroller should snap the map rotation to 90 degrees steps.
        /// </summary>
        public bool SnapMapRotationTo90Degrees
        {
            get
            {
                return SettingsManager.SettingSnapMapRotationTo90Degrees;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we support upload to Data Sharing.
        /// </summary>
        public bool SupportsDataSharing
        {
            get { return SettingsManager.SettingIsUseDataSharing; }
        }

        /// <summary>
        /// Gets a boolean indicating if the patroller provider supports hits.
        /// </summary>
        public bool SupportsHits
        {
            get { return PatrollerInstallationType.SupportsHits(); }
        }

        /// <summary>
        /// Gets a boolean indicating if the patroller configuration supports hotlist.
        /// </summary>
        public bool SupportsHotlist
        {
            get { return PatrollerInstallationType.SupportsHotlist(); }
        }

        /// <summary>
        /// Gets a boolean indicating if the patroller provider supports maps.
        /// </summary>
        public bool SupportsMaps
        {
            get { return PatrollerInstallationType.SupportsMaps(); }
        }

        /// <summary>
        /// Gets a boolean indicating if the patroller provider supports mlpi.
        /// </summary>
        public bool SupportsMLPI
        {
            get { return PatrollerInstallationType.SupportsMlpi(); }
        }

        /// <summary>
        /// Gets a value indicating whether overtime feature is supported.
        /// </summary>
        public bool SupportsOvertime
        {
            get { return PatrollerInstallationType.SupportsOvertime(); }
        }

        /// <summary>
        /// Gets a value indicating whether overtime readings with tire thumbnails are supported.
        /// </summary>
        public bool SupportsOvertimeWithTireImages
        {
            get { return SettingsManager.SettingUseOvertime == OvertimeType.OvertimeWithTireImages; }
        }

        /// <summary>
        /// Gets a boolean indicating if the patroller provider supports permit.
        /// </summary>
        public bool SupportsPermit
        {
            get { return PatrollerInstallationType.SupportsPermit(); }
        }

        /// <summary>
        /// Gets a value indicating whether the application is actively sending data to Data Sharing.
        /// </summary>
        public bool IsBusySendingDataSharing
        {
            get
            {
                // The pending uploads are read before the Data Sharing setting is checked, so
                // GetPendingUploads runs even when Data Sharing is off.
                var pendingUploads = GetPendingUploads();

                // Busy means Data Sharing is on and reads are waiting or the tire image set count
                // is not zero.
                return SupportsDataSharing && (pendingUploads.RemainingReads > 0 || pendingUploads.RemainingTireImagesSet != 0);
            }
        }

        /// <summary>
        /// Gets whether there are pending current CurbSense uploads.
        /// </summary>
        public bool HasPendingCurbSenseUploads => IsCurbSenseMode && (m_curbSense?.Progress.PendingCount ?? 0) > 0;

        /// <summary>
        /// Gets a boolean indicating if the current installation configuration is set to "Shared" and supports shared permit.
        /// </summary>
        public bool SupportsSharedPermit
        {
            get { return PatrollerInstallationType.SupportsSharedPermit(); }
        }

        /// <summary>
        /// Gets a boolean indicating if the patroller provider supports zone.
        /// </summary>
        public bool SupportsZone
        {
            get { return PatrollerInstallationType.SupportsZone(); }
        }

        /// <summary>
        /// Gets the system informations.
        /// </summary>
        public ISystemInfoProvider SystemInfoProvider { get; private set; }

        /// <summary>
        /// Gets the unit provider.
        /// </summary>
        public IUnitProvider UnitProvider { get; private set; }

        /// <summary>
        /// Gets the unit state provider.
        /// </summary>
        public IUnitStateProvider UnitStateProvider
        {
            get
            {
                return m_unitStateEventHub.Provider;
            }
            private set
            {
                m_unitStateEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the patroller use overtime feature.
        /// </summary>
        public bool UseOvertime
        {
            get { throw new Exception("Implementation needed for IHitProvider. Should not be used."); }
        }

        /// <summary>
        /// Gets a value indicating whether the patroller use permit.
        /// </summary>
        public bool UsePermit
        {
            get { throw new Exception("Implementation needed for IHitProvider. Should not be used."); }
        }

        /// <summary>
        /// Gets the user full name.
        /// </summary>
        public string UserFullName
        {
            get
            {
                // Null when there is no user provider or no user signed in.
                return UserProvider?.User?.FullName;
            }
        }

        /// <summary>
        /// Gets the user login name.
        /// </summary>
        public string UserLoginName
        {
            get
            {
                return UserProvider?.User?.LoginName;
            }
        }

        /// <summary>
        /// Gets the user provider.
        /// </summary>
        public IUserProvider UserProvider
        {
            get
            {
                return m_userEventHub.Provider;
            }
            private set
            {
                m_userEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets the vehicle provider.
        /// </summary>
        public IVehicleProvider VehicleProvider
        {
            get
            {
                return m_vehicleEventHub.Provider;
            }
            private set
            {
                m_vehicleEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets the vehicle validator.
        /// </summary>
        public IVehicleValidator VehicleValidator { get; private set; }

        /// <summary>
        /// Gets the zone mode.
        /// </summary>
        public Common.Facades.ZoneModeType ZoneMode
        {
            get { return PatrollerInstallationType.ZoneMode(); }
        }

        /// <summary>
        /// Gets the zone provider.
        /// </summary>
        public IZoneProvider ZoneProvider
        {
            get
            {
                return m_zoneEventHub.Provider;
            }
            private set
            {
                m_zoneEventHub.Provider = value;
            }
        }

        /// <summary>
        /// Gets the devices adapter.
        /// </summary>
        internal DevicesAdapter DevicesAdapter { get; private set; }

        private IGpsProvider GpsProvider
        {
            get
            {
                return m_gpsEventHub.Provider;
            }

            set
            {
                m_gpsEventHub.Provider = value;
            }
        }

        private Guid LoggedUserId
        {
            get
            {
                // Guid.Empty stands for "no logged user" when the provider or its user is missing.
                return UserProvider?.User?.UserId ?? Guid.Empty;
            }
        }

        private bool MustMinimizeApplicationUponAcceptHitByContext
        {
            get
            {
                // Without a hit validator, the application is never minimized on accept.
                if (HitValidator == null)
                    return false;

                // Minimizes only while a hit context exists and the validator asks for it.
                return GetFormManager<HotlistHitFormManager>().ExistsHitContext && HitValidator.MinimizeApplication;
            }
        }

        #endregion Properties
    }
}
