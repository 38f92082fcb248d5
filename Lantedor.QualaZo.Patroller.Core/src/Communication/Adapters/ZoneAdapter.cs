/*
 * Loads zone, permit, polygon and MLPI definitions into ZoneManager and tracks which of them the
 * vehicle is currently in. The constructor runs LoadSelector first, which builds the permit,
 * overtime and polygon state objects, then UpdateZoneAdapter, which decides whether zones are
 * used, hooks live-client connection changes and calls InitializeZones. InitializeZones writes
 * zone bytes downloaded from the gateway beside the product, or falls back to the existing local
 * file, and LoadFile parses it. Listener subscriptions are forwarded to the events of the state
 * objects. Each position update re-evaluates all three states on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.State;
using Lantedor.QualaZo.Patroller.Core.PayByPlate;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Geometry;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    internal class ZoneAdapter : IZoneProvider, IProvider<IZoneListener>, IUnitStateListener, IListener, IDisposable
    {
        #region Constants

        /// <summary>
        /// Both the download in InitializeZones and the parse in LoadFile join this name to the
        /// product's directory, so they always work on the same file.
        /// </summary>
        private const string DefaultZoneFilename = "zones.xml";

        #endregion

        #region Fields

        /// <summary>
        /// Keeps the last bytes downloaded for each data type, replaced on every successful
        /// download.
        /// </summary>
        private readonly Dictionary<DataType, byte[]> m_gatewaySettings = new Dictionary<DataType, byte[]>();
        private readonly object m_vehicleLock = new object();
        private readonly object m_zoneLock = new object();
        /// <summary>
        /// Read once when the adapter is built; it decides whether permits and overtimes clear each
        /// other.
        /// </summary>
        private readonly bool m_isParkingEnforcementEssential = PatrollerInstallationTypeExtensions.GetSubType(QualazoServices.Get<IConfigurationService>().InstallationType).HasFlag(PatrollerSubType.ParkingEnforcementEssential);
        private Point2D m_currentVehicleLocation;
        /// <summary>
        /// Set only after a zone file has been downloaded and written. It stops further downloads
        /// on reconnect, and together with ZoneEnabled it makes InitializeZones return early.
        /// </summary>
        private bool m_gotZoneFromExternalSystem;
        /// <summary>
        /// Marks that the long-term overtime lookup has run, even if it found no zone.
        /// </summary>
        private bool m_isPreferredLtoZoneDefined;
        private bool m_isSamePositionParallelZone;
        private Zone m_longTermOvertimeZone;
        private OvertimeState m_overtimeState;
        private PermitState m_permitState;
        private MlpiLocation m_selectedMLPILocation;
        private ZoneState m_zoneState;

        #endregion

        #region Properties

        /// <summary>
        /// The setter also passes the value to the tire imaging workflow when one exists.
        /// </summary>
        public bool IsSamePositionParallelZone
        {
            get => m_isSamePositionParallelZone;
            set
            {
                var immAdapter = Provider.ImmAdapter;
                m_isSamePositionParallelZone = value;
                if (immAdapter?.TireImagingWorkflow != null) immAdapter.TireImagingWorkflow.IsSamePositionParallel = value;
            }
        }

        public List<Mlpi> MLPIs => ZoneManager.This.Mlpis;

        public IOvertimeState OvertimeState => m_overtimeState;

        public List<Permit> Permits => PermitState.Permits;

        public IPermitState PermitState => m_permitState;

        public MlpiLocation SelectedMLPILocation
        {
            get
            {
                lock (m_zoneLock)
                    return m_selectedMLPILocation;
            }

            set
            {
                lock (m_zoneLock)
                    m_selectedMLPILocation = value;
            }
        }

        public bool ZoneEnabled { get; private set; }

        public ZoneModeType ZoneMode => QualazoServices.Get<IConfigurationService>().InstallationType.ZoneModeShort();

        public ICollection<Zone> Zones => OvertimeState.Overtimes;

        public IZoneState ZoneState => m_zoneState;

        /// <summary>
        /// The unit state handler writes this value and thread-pool work items read it, so both
        /// sides go through m_vehicleLock.
        /// </summary>
        private Point2D CurrentVehicleLocation
        {
            get
            {
                lock (m_vehicleLock) return m_currentVehicleLocation;
            }

            set
            {
                lock (m_vehicleLock) m_currentVehicleLocation = value;
            }
        }

        private IProviderProvider Provider => QualazoServices.Get<IProviderProvider>();

        /// <summary>
        /// Back-office mode always uses zones. Otherwise zones are used only when a hit provider
        /// exists and either overtime or the permit setting is on.
        /// </summary>
        private bool UseZone
        {
            get
            {
                if (ZoneMode == ZoneModeType.BackOffice)
                    return true;

                var hitProvider = Provider.HitProvider;
                if (hitProvider == null)
                {
                    return false;
                }

                return hitProvider.UseOvertime || SettingsManager.SettingUsePermit;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Subscribing through these forwarding events attaches handlers to the state objects that
        /// exist at that moment. If LoadSelector replaced those objects, earlier subscriptions
        /// would stay on the old ones.
        /// </summary>
        public event EventHandler<PermitChangedEventArgs> PermitChanged
        {
            add { PermitState.PermitChanged += value; }
            remove { PermitState.PermitChanged -= value; }
        }

        public event PermitFileParsedDelegate PermitFileParsed;

        public event EventHandler<PolygonChangedEventArgs> PolygonChanged
        {
            add { ZoneState.PolygonChanged += value; }
            remove { ZoneState.PolygonChanged -= value; }
        }

        public event EventHandler ReadTypeUpdateRequested;

        public event EventHandler<ZoneChangedEventArgs> ZoneChanged
        {
            add { OvertimeState.OvertimeChanged += value; }
            remove { OvertimeState.OvertimeChanged -= value; }
        }

        public event EventHandler ZoneFileParsed;

        #endregion

        #region Construction



        /// <summary>
        /// LoadSelector must run first, because UpdateZoneAdapter can parse the file and register
        /// the adapter while the state objects are needed to carry events.
        /// </summary>
        public ZoneAdapter()
        {
            if (Provider.HitProvider != null)
                Provider.HitProvider.PermitFileParsed += HandlePermitFileParsed;

            LoadSelector();
            UpdateZoneAdapter();
        }

        /// <summary>
        /// Removes only the handlers this class attached; the permit/overtime cross handlers were
        /// added only in parking-enforcement-essential installs.
        /// </summary>
        public void Dispose()
        {
            if (m_isParkingEnforcementEssential)
            {
                m_permitState.PermitChanged -= HandlePermitChanged;
                m_overtimeState.OvertimeChanged -= HandleOvertimeChanged;
            }

            if (Provider.LiveAdapter?.SecurityCenterClient != null)
                Provider.LiveAdapter.SecurityCenterClient.IsConnectedChanged -= LiveClientIsConnectedChanged;

            if (Provider.HitProvider != null)
                Provider.HitProvider.PermitFileParsed -= HandlePermitFileParsed;
        }

        #endregion

        #region Private Methods

        private void OnReadTypeUpdateRequested(object sender, EventArgs eventArgs)
        {
            ReadTypeUpdateRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A newly entered permit clears the current overtime. HandleOvertimeChanged does the
        /// reverse, so at most one of the two is current at a time.
        /// </summary>
        private void HandlePermitChanged(object sender, PermitChangedEventArgs eventArgs)
        {
            if (eventArgs.NewPermit != null)
            {
                m_overtimeState.ForceCurrentOvertime(null);
            }
        }

        private void HandleOvertimeChanged(object sender, ZoneChangedEventArgs eventArgs)
        {
            if (eventArgs.NewZone != null)
            {
                m_permitState.ForceCurrentPermit(null);
            }
        }

        #endregion

        #region Public Methods

        public void Add(IZoneListener pListener)
        {
            if (pListener != null)
            {
                ZoneFileParsed += pListener.HandleZoneFileParsed;
                ZoneChanged += pListener.HandleZoneChanged;
                PermitFileParsed += pListener.HandlePermitFileParsed;
                PermitChanged += pListener.HandlePermitChanged;
                PolygonChanged += pListener.HandlePolygonChanged;
            }
        }

        /// <summary>
        /// The first call scans ZoneManager's zones and caches the first long-term overtime zone,
        /// or null if there is none. Later calls return that cached result without rescanning, so
        /// zones loaded afterwards are not seen.
        /// </summary>
        public Zone GetPreferredLongTermOvertimeZone()
        {
            if (m_isPreferredLtoZoneDefined)
            {
                return m_longTermOvertimeZone;
            }

            foreach (var zone in ZoneManager.This.Zones)
            {
                if (zone.IsLongTermOvertime)
                {
                    m_longTermOvertimeZone = zone;
                    break;
                }
            }
            m_isPreferredLtoZoneDefined = true;
            return m_longTermOvertimeZone;
        }

        /// <summary>
        /// Updates with no unit state or no position are ignored. The three evaluations run in the
        /// order permit, overtime, polygon on a pool thread. Each one rereads
        /// CurrentVehicleLocation, so a newer position that arrives in between is used by the later
        /// evaluations.
        /// </summary>
        public void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e)
        {
            if (e?.UnitState != null && e.UnitState.Position != null)
            {
                CurrentVehicleLocation = e.UnitState.Position.Location;
                ThreadPool.QueueUserWorkItem(t =>
                    {
                        m_permitState.EvaluateCurrentPermit(CurrentVehicleLocation);
                        m_overtimeState.EvaluateCurrentOvertime(CurrentVehicleLocation);
                        m_zoneState.EvaluateCurrentPolygon(CurrentVehicleLocation);
                    }
                );
            }
        }

        public void HandleZoneFileParsed(bool pParsed)
        {
            ZoneFileParsed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates fresh state objects and routes each object's read-type requests to this
        /// adapter's ReadTypeUpdateRequested event.
        /// </summary>
        public void LoadSelector()
        {
            m_permitState = new PermitState();
            m_permitState.ReadTypeUpdateRequested += OnReadTypeUpdateRequested;
            m_overtimeState = new OvertimeState(this);
            m_overtimeState.ReadTypeUpdateRequested += OnReadTypeUpdateRequested;

            if (m_isParkingEnforcementEssential)
            {
                m_permitState.PermitChanged += HandlePermitChanged;
                m_overtimeState.OvertimeChanged += HandleOvertimeChanged;
            }

            m_zoneState = new ZoneState(this);
            m_zoneState.ReadTypeUpdateRequested += OnReadTypeUpdateRequested;
        }

        public void Remove(IZoneListener pListener)
        {
            if (pListener != null)
            {
                ZoneFileParsed -= pListener.HandleZoneFileParsed;
                ZoneChanged -= pListener.HandleZoneChanged;
                PermitFileParsed -= pListener.HandlePermitFileParsed;
                PermitChanged -= pListener.HandlePermitChanged;
                PolygonChanged -= pListener.HandlePolygonChanged;
            }
        }

        public void UpdatePermitParsed(bool isChanged)
        {
            var handler = PermitFileParsed;
            handler?.Invoke(this, isChanged);
        }

        /// <summary>
        /// Only the first ordered overtime of the named zone decides the flag. For example, a zone
        /// whose first overtime enforces SamePosition sets it to true; an unknown zone or a zone
        /// with no overtimes sets it to false.
        /// </summary>
        public void UpdateSamePositionVariable(string pName)
        {
            var lZone = ZoneManager.This.Zones.Get(pName);
            if (lZone != null && lZone.OrderedOvertimes.Count > 0)
            {
                IsSamePositionParallelZone = lZone.OrderedOvertimes[0].EnforcementZone == EnforcementType.SamePosition;
            }
            else
            {
                IsSamePositionParallelZone = false;
            }
        }

        /// <summary>
        /// Returns null when there is no live adapter, the client is disconnected or no data comes
        /// back. Otherwise the bytes are cached under the data type and returned.
        /// </summary>
        private byte[] GetXmlSettingFromGateway(DataType name)
        {
            if (Provider.LiveAdapter == null || !Provider.LiveAdapter.SecurityCenterClient.IsConnected)
                return null;

            var expiredConfig = Provider.LiveAdapter.SecurityCenterClient.GetData(name, Provider.UnitProvider.Unit.UnitId, true, false);
            if (expiredConfig == null)
                return null;

            if (!m_gatewaySettings.ContainsKey(name)) { m_gatewaySettings.Add(name, expiredConfig); }
            else { m_gatewaySettings[name] = expiredConfig; }

            return m_gatewaySettings[name];
        }

        private void HandlePermitFileParsed(IZoneProvider source, bool isParsed)
        {
            PermitFileParsed?.Invoke(this, isParsed);
        }

        private void InitializeZones()
        {
            // Once a downloaded file has been parsed, later calls do nothing.
            if (ZoneEnabled && m_gotZoneFromExternalSystem)
                return;

            var zoneFileBytes = GetXmlSettingFromGateway(DataType.Zones);
            if (zoneFileBytes == null)
            {
                MessageManager.This.PostInfo("Zones Settings", "Could not download zones.xml file from SecurityCenter. Using existing file (if present).");
            }
            else
            {
                var zoneFilePath = Path.GetDirectoryName(Product.Location) + "\\" + DefaultZoneFilename;

                // FileMode.Create truncates any existing zones file, so the downloaded bytes
                // replace it completely.
                using (var zoneFile = new FileStream(zoneFilePath, FileMode.Create))
                {
                    zoneFile.Write(zoneFileBytes, 0, zoneFileBytes.Length);
                    zoneFile.Close();
                }
                m_gotZoneFromExternalSystem = true;

                MessageManager.This.PostInfo("Zones Settings", "Successfully downloaded zones.xml file from SecurityCenter.");
            }
            // Runs whether or not the download worked, so a file already on disk is parsed when
            // the gateway cannot be reached.
            LoadFile();
        }

        private void LiveClientIsConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            // Each reconnect retries the download until one succeeds.
            if (e.NewValue && !m_gotZoneFromExternalSystem)
            {
                InitializeZones();
            }
        }

        private void LoadFile()
        {
            var file = Path.GetDirectoryName(Product.Location) + "\\" + DefaultZoneFilename;
            // Serializes parsing between the constructor path and connection-change callbacks.
            lock (this)
            {
                try
                {
                    // Standalone installs load permits only and leave early, without setting
                    // ZoneEnabled or raising ZoneFileParsed.
                    if (SettingsManager.IsStandalone)
                    {
                        ZoneManager.This.LoadPermitsFromStandalone();
                        return;
                    }

                    // If the file is missing, ZoneEnabled stays false, so a later reconnect can
                    // still download and parse it.
                    if (!File.Exists(file))
                    {
                        MessageManager.This.PostWarning("Zones Settings", "Cannot find local zone file ({0}). Will try to download the file from SecurityCenter if connection becomes available.".FormatEx(file));
                        return;
                    }

                    ZoneManager.This.LoadFile(file);

                    MessageManager.This.PostInfo("Zones Settings", "Local zone file ({0}) has been parsed successfully.".FormatEx(file));

                    var sb = new StringBuilder();
                    sb.AppendFormat("Retained {0} zones are:\n", ZoneManager.This.Zones.Count);
                    foreach (var zone in ZoneManager.This.Zones)
                    {
                        // Example: an overtime zone with a 3-day long-term overtime gets "  [LTO
                        // (3 days)]"; an ordinary overtime zone gets "  [OT]"; a zone without
                        // overtime gets no suffix.
                        sb.AppendLine("'{0}'{1}".FormatEx(zone.Name,
                            (zone.IsZoneOvertime ? zone.IsLongTermOvertime ? "  [LTO (" + zone.LongTermOvertimeInDays + " days)]" : "  [OT]" : "")));
                    }

                    sb.AppendLine();
                    sb.AppendFormat("Retained {0} permits are:\n", ZoneManager.This.Permits.Count);
                    foreach (var permit in ZoneManager.This.Permits)
                    {
                        sb.AppendLine("'{0}' [{1}]".FormatEx(permit.Name, permit.UniqueId));
                    }

                    sb.AppendLine();
                    sb.AppendFormat("Retained {0} polygons are:\n", ZoneManager.This.Polygons.Count);
                    foreach (var polygon in ZoneManager.This.Polygons)
                    {
                        // If a polygon has both a permit and a zone, only the permit is shown.
                        string infos = (polygon.Permit != null ? " => permit: " + polygon.Permit.Name : (polygon.Zone != null ? " => zone: " + polygon.Zone.Name : string.Empty));
                        sb.AppendLine("'{0}' ({1} places) [{2}]{3}".FormatEx(polygon.Name, polygon.Capacity, polygon.UniqueId, infos));
                    }

                    sb.AppendLine();
                    sb.AppendFormat("Retained {0} MLPIs are:\n", ZoneManager.This.Mlpis.Count);
                    foreach (var mlpi in ZoneManager.This.Mlpis)
                    {
                        sb.AppendLine("'{0}' ({1} locations) [{2}]".FormatEx(mlpi.Name, mlpi.Locations.Count, mlpi.UniqueId));
                    }

                    MessageManager.This.PostInfo("Zones Settings", "Zones.XML File contents:\n" + sb);

                    // ZoneEnabled is set only after a full parse and log, and only then are
                    // listeners told through ZoneFileParsed.
                    ZoneEnabled = true;
                    HandleZoneFileParsed(ZoneEnabled);
                }
                catch (Exception e)
                {
                    Common.Diagnostics.MessageManager.This.PostError("Initialization", "Cannot load local zone file ({0}).".FormatEx(file), e);
                }
            }
        }

        private void UpdateZoneAdapter()
        {
            // When zones are unused, no connection hook or registration happens. A warning is
            // posted when Pay-by-Plate is on but permits are off.
            if (!UseZone)
            {
                if (PayByPlateSettings.UsePayByPlate && !SettingsManager.SettingUsePermit)
                {
                    MessageManager.This.PostWarning("Zones Settings", "Pay-by-Plate zones won't be updated since 'Use Permits' is turned off.");
                }

                return;
            }

            try
            {
                if (Provider.LiveAdapter?.SecurityCenterClient != null)
                {
                    // Subscribing before the first InitializeZones lets a later connection retry
                    // the download if the client is offline now.
                    Provider.LiveAdapter.SecurityCenterClient.IsConnectedChanged += LiveClientIsConnectedChanged;
                }

                InitializeZones();

                // The adapter is registered only after the first zone initialization attempt has
                // finished.
                Provider.AddToEventHubs(this);
            }
            catch (Exception e)
            {
                // Parse errors are already handled inside LoadFile, so this wraps failures in
                // subscribing, downloading or writing the file.
                throw new Exception("Cannot initialize zone manager.", e);
            }
        }

        #endregion
    }
}
