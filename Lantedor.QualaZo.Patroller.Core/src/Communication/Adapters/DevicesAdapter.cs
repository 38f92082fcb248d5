/*
 * Wraps a hardware module built by the supplied factory and turns its device events into the
 * provider events that GPS, odometry, ignition and clock-offset listeners subscribe to. The
 * constructor builds and initializes the module, hooks the GPS, serial navigation box and network
 * navigation box events that the settings call for, and registers the adapter with the diagnostic
 * manager. Each device reading is converted into the common measure types and raised only when
 * someone is subscribed. Operational-state changes become Diagnostic entries raised through
 * DiagnosticStateChanged. Dispose detaches every handler before disposing the module, which the
 * adapter owns.
 */
using System;
using System.Windows.Forms;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Math;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common.Entities.Navigation;
using Lantedor.QualaZo.Common.Sensors;
using System.Collections.Generic;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    [Serializable]
    internal class DevicesAdapter : IDisposable, IDiagnosticProvider, IGpsProvider, IProvider<IGpsListener>, IOdometryProvider, IProvider<IOdometryListener>
    {
        #region Private Members

        /// <summary>
        /// Created in the constructor and disposed in Dispose; the device properties below read
        /// through it on every access instead of caching the modules.
        /// </summary>
        private readonly IHardwareModule m_hardwareModule;
        private readonly IMessageManager m_messageManager;
        /// <summary>
        /// Decides which events are hooked and which diagnostics are produced; it is read many
        /// times here and never modified.
        /// </summary>
        private readonly HardwareSettings m_settings;
        /// <summary>
        /// Makes Dispose idempotent, so the detach-and-dispose sequence runs at most once.
        /// </summary>
        private bool m_disposed;

        private IGpsModule GpsModule
        {
            get { return m_hardwareModule.GpsModule; }
        }

        /// <summary>
        /// Builds a fresh list on every read from the devices' current state. A serial GPS adds a
        /// GPS entry. A serial navigation box adds ignition when ShutdownDelay is above zero and
        /// odometry when odometry is provided. A network box adds ignition the same way, and adds
        /// GPS and odometry only when location is provided. Example: network equipment with
        /// ShutdownDelay 30, location on and odometry off yields two entries, ignition then GPS;
        /// with ShutdownDelay 0 it yields only GPS.
        /// </summary>
        List<Diagnostic> IDiagnosticProvider.Diagnostics
        {
            get
            {
                var diags = new List<Diagnostic>();

                if (m_settings.HasSerialGps)
                {
                    diags.Add(BuildGpsDiagnostic(GpsModule.IsOperational, GpsModule.LastLocation));
                }

                if (m_settings.NavEquipmentType == NavEquipmentType.ExternalNavBox)
                {
                    if (m_settings.ShutdownDelay > 0)
                    {
                        diags.Add(BuildIgnitionDiagnostic(SerialNavBoxModule.IsOperational, SerialNavBoxModule.IgnitionState));
                    }

                    if (m_settings.ProvideOdometry)
                    {
                        diags.Add(BuildOdometryDiagnostic(SerialNavBoxModule.IsOperational, SerialNavBoxModule.LastOdometry));
                    }
                }

                if (m_settings.NavEquipmentType == NavEquipmentType.InternalNavBox)
                {
                    if (m_settings.ShutdownDelay > 0)
                    {
                        diags.Add(BuildIgnitionDiagnostic(IpNavBoxModule.IsOperational, IpNavBoxModule.IgnitionState));
                    }
                    if (m_settings.ProvideLocation)
                    {
                        // The network box reports GPS and odometry health separately, so each
                        // entry uses its own operational flag rather than the box's overall one.
                        diags.Add(BuildNavBoxGpsDiagnostic(IpNavBoxModule.IsGpsOperational, IpNavBoxModule.LastNavigationData));

                        if (m_settings.ProvideOdometry)
                        {
                            diags.Add(BuildNavBoxOdoDiagnostic(IpNavBoxModule.IsOdoOperational, IpNavBoxModule.LastNavigationData));
                        }
                    }
                }

                return diags;
            }
        }

        private IIPNavBoxModule IpNavBoxModule
        {
            get { return m_hardwareModule.IpNavBoxModule; }
        }

        private ISerialNavBoxModule SerialNavBoxModule
        {
            get { return m_hardwareModule.SerialNavBoxModule; }
        }

        /// <summary>
        /// Resolved through the service locator on every read, so a unit change affects the next
        /// diagnostic text; metric is the fallback when no unit state provider is available.
        /// </summary>
        private SystemUnitType SystemUnit
        {
            get
            {
                var stateProvider = QualazoServices.Get<IProviderProvider>().UnitStateProvider;

                return stateProvider != null ? stateProvider.SystemUnit : SystemUnitType.Metric;
            }
        }
        #endregion

        #region Events

        public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

        // Delegates
        public event ProviderEventArgsDelegate<IGpsProvider, Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs> GpsChanged;
        /// <summary>
        /// Raised with the reported state from either navigation box, since both feed the same
        /// handler.
        /// </summary>
        public event Action<bool> IgnitionChanged;
        /// <summary>
        /// Carries the network box's GNSS clock offset unchanged; it is only hooked when location
        /// is provided.
        /// </summary>
        public event Action<TimeSpan> GnssTimeDeltaUpdated;
        /// <summary>
        /// Fed both by the serial box's odometry updates and by the network box's navigation data;
        /// listeners attach through Add(IOdometryListener).
        /// </summary>
        public event ProviderEventArgsDelegate<IOdometryProvider, Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs> OdometryChanged;
        #endregion

        #region Public Methods

        /// <summary>
        /// Settings are stored before the factory call because they are passed to it, and the
        /// module is built and initialized before any of its events are hooked. The network box's
        /// GPS, navigation data and time events are hooked only with location enabled, and odometry
        /// events only with odometry enabled. The operational and ignition events of both
        /// navigation boxes are hooked whichever equipment type is configured.
        /// </summary>
        internal DevicesAdapter(
           bool isSimulationMode,
           HardwareSettings hardwareSettings,
           ConnectionSettings[] lprUnitCandidates,
           IMessageManager messageManager,
           IHardwareModuleFactory hardwareModuleFactory)
        {
            m_messageManager = messageManager;

            // The simulation flag only posts a warning here; it also reaches the factory, which
            // decides where the data comes from.
            if (isSimulationMode)
            {
                m_messageManager.PostWarning("Initialization", "Navigation information will come from recorded data file, not from connected hardware. Turn off simulation in PCT to restore hardware utilization.");
            }

            m_settings = hardwareSettings;

            m_hardwareModule = hardwareModuleFactory.Build(m_settings, lprUnitCandidates, isSimulationMode, messageManager);

            m_hardwareModule.Initialize();

            if (m_settings.ProvideLocation)
            {
                GpsModule.IsOperationalChanged += OnSerialGpsOperationalStateChanged;
                GpsModule.LocationChanged += OnGpsLocationChanged;

                IpNavBoxModule.IsGpsOperationalChanged += OnNavBoxIsGpsOperationalChanged;
                IpNavBoxModule.NavigationDataUpdated += OnNavigationDataUpdated;
                IpNavBoxModule.GnssTimeDeltaUpdated += OnGnssTimeDeltaUpdated;
            }

            if (m_settings.ProvideOdometry)
            {
                SerialNavBoxModule.OdometryUpdated += OnOdometryUpdated;
                IpNavBoxModule.IsOdoOperationalChanged += OnNavBoxIsOdoOperationalChanged;
            }

            SerialNavBoxModule.IsOperationalChanged += OnSerialOdometryOperationalStateChanged;
            SerialNavBoxModule.IgnitionChanged += OnIgnitionChanged;

            IpNavBoxModule.IsOperationalChanged += OnNavBoxIsOperationalChanged;
            IpNavBoxModule.IgnitionChanged += OnIgnitionChanged;

            // Registers this adapter as a diagnostic provider with the shared diagnostic manager,
            // which then reads the Diagnostics list.
            DiagnosticManager.This.Add(this);
        }

        /// <summary>
        /// Runs the managed cleanup, then suppresses finalization so the finalizer does not run the
        /// sequence again.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path touches no handlers or module: it only marks the instance disposed,
        /// because managed objects may already be finalized.
        /// </summary>
        ~DevicesAdapter()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    m_messageManager.PostDebugInfo("Mobile", "Disposing DevicesAdapter.");

                    DiagnosticManager.This.Remove(this);

                    // Every handler is removed regardless of which settings hooked it; removing a
                    // handler that was never added is a no-op for C# events.
                    if (GpsModule != null)
                    {
                        GpsModule.LocationChanged -= OnGpsLocationChanged;
                        GpsModule.IsOperationalChanged -= OnSerialGpsOperationalStateChanged;
                    }

                    // Shared components
                    if (SerialNavBoxModule != null)
                    {
                        SerialNavBoxModule.IgnitionChanged -= OnIgnitionChanged;
                        SerialNavBoxModule.IsOperationalChanged -= OnSerialOdometryOperationalStateChanged;
                        SerialNavBoxModule.OdometryUpdated -= OnOdometryUpdated;
                    }

                    if (IpNavBoxModule != null)
                    {
                        IpNavBoxModule.IsOperationalChanged -= OnNavBoxIsOperationalChanged;
                        IpNavBoxModule.IsGpsOperationalChanged -= OnNavBoxIsGpsOperationalChanged;
                        IpNavBoxModule.IsOdoOperationalChanged -= OnNavBoxIsOdoOperationalChanged;
                        IpNavBoxModule.NavigationDataUpdated -= OnNavigationDataUpdated;
                        IpNavBoxModule.IgnitionChanged -= OnIgnitionChanged;
                        IpNavBoxModule.GnssTimeDeltaUpdated -= OnGnssTimeDeltaUpdated;
                    }

                    // The module is disposed last, after the adapter has stopped listening to all
                    // of its devices.
                    if (m_hardwareModule != null)
                        m_hardwareModule.Dispose();
                }

                m_disposed = true;
            }
        }

        private void OnDiagnosticStateChanged(Diagnostic diagnostic)
        {
            // The null-conditional invoke reads the event once, so an unsubscribe between the
            // check and the call cannot cause a null reference.
            DiagnosticStateChanged?.Invoke(this, new EventArgs<Diagnostic>(diagnostic));
        }

        private void OnGpsLocationChanged(object sender, Lantedor.QualaZo.Patroller.Core.Devices.Geolocation.GpsEventArgs args)
        {
            // The delegate is copied into a local before the null check for the same reason.
            // Readings without a fix are dropped, so GPS listeners only receive positioned
            // measures. Longitude goes in as X and latitude as Y, and the heading is taken as
            // degrees.
            var delegates = GpsChanged;
            if (delegates != null)
            {
                if (args.Location.HasFix)
                {
                    var measure = new GpsMeasure(
                                        args.Location.ReceptionTime,
                                        new Point2D(args.Location.Longitude, args.Location.Latitude),
                                        new Heading(args.Location.Heading, AngleUnit.Degree),
                                        args.Location.Speed,
                                        args.Location.SatelliteCount,
                                        0);

                    delegates(this, new Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs(measure));
                }
            }
        }

        /// <summary>
        /// Shared by both navigation boxes. After listeners are notified, the ignition diagnostic
        /// is refreshed with operational set to true; that refresh happens only when an
        /// IgnitionChanged listener exists.
        /// </summary>
        private void OnIgnitionChanged(bool state)
        {
            var ignitionChanged = IgnitionChanged;
            if (ignitionChanged != null)
            {
                ignitionChanged(state);
                UpdateIgnitionDiagnostic(true, state);
            }
        }

        private void OnNavBoxIsGpsOperationalChanged(object sender, IsOperationalEventArgs eventArgs)
        {
            // When nobody listens for diagnostic changes, building the diagnostic is skipped
            // entirely.
            if (DiagnosticStateChanged == null) return;

            // Uses the operational flag from the event but the box's latest navigation data. That
            // data may be null before the first update, which gives the no-information text.
            var diag = BuildNavBoxGpsDiagnostic(eventArgs.IsOperational, IpNavBoxModule.LastNavigationData);
            OnDiagnosticStateChanged(diag);
        }

        private void OnNavBoxIsOdoOperationalChanged(object sender, IsOperationalEventArgs eventArgs)
        {
            if (DiagnosticStateChanged == null) return;

            var diag = BuildNavBoxOdoDiagnostic(eventArgs.IsOperational, IpNavBoxModule.LastNavigationData);
            OnDiagnosticStateChanged(diag);
        }

        private void OnNavBoxIsOperationalChanged(object sender, IsOperationalEventArgs eventArgs)
        {
            // The network box's overall operational flag drives only the ignition diagnostic; its
            // GPS and odometry health arrive through their own events.
            UpdateIgnitionDiagnostic(eventArgs.IsOperational, IpNavBoxModule.IgnitionState);
        }

        private void OnNavigationDataUpdated(NavigationData navdata)
        {
            // Each navigation update publishes odometry before GPS. Both paths drop updates whose
            // fix quality is Unassisted.
            UpdateNavBoxOdometry(navdata);
            UpdateNavBoxGps(navdata);
        }

        private void OnGnssTimeDeltaUpdated(TimeSpan gnssTimeDelta)
        {
            GnssTimeDeltaUpdated?.Invoke(gnssTimeDelta);
        }

        private void OnOdometryUpdated(object sender, Lantedor.QualaZo.Patroller.Core.Devices.Sensors.OdometryEventArgs args)
        {
            var delegates = OdometryChanged;
            if (delegates != null)
            {
                // Converts the device odometry into the common type. X and Y become the point, the
                // heading is in degrees, and ArcLength is the travelled distance.
                var odometry = new Lantedor.QualaZo.Common.Sensors.Odometry(
                                args.Odometry.ReceptionTime,
                                new Point2D(args.Odometry.X, args.Odometry.Y),
                                new Heading(args.Odometry.Heading, AngleUnit.Degree),
                                args.Odometry.Speed,
                                args.Odometry.ArcLength);

                delegates(this, new Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs(odometry));
            }
        }

        private void OnSerialGpsOperationalStateChanged(object sender, IsOperationalEventArgs eventArgs)
        {
            if (DiagnosticStateChanged == null) return;

            var diag = BuildGpsDiagnostic(eventArgs.IsOperational, GpsModule.LastLocation);
            OnDiagnosticStateChanged(diag);
        }

        private void OnSerialOdometryOperationalStateChanged(object sender, IsOperationalEventArgs eventArgs)
        {
            // The odometry entry is rebuilt only when odometry is provided, and it reads the box's
            // current flag and last odometry. The ignition entry then uses the flag carried by the
            // event.
            if (DiagnosticStateChanged == null) return;

            if (m_settings.ProvideOdometry)
            {
                var odoInfo = BuildOdometryDiagnostic(SerialNavBoxModule.IsOperational, SerialNavBoxModule.LastOdometry);
                OnDiagnosticStateChanged(odoInfo);
            }

            UpdateIgnitionDiagnostic(eventArgs.IsOperational, SerialNavBoxModule.IgnitionState);
        }

        /// <summary>
        /// Null listeners are ignored. Adding the same listener twice subscribes its handler twice,
        /// so it is called twice per update until it is removed twice.
        /// </summary>
        public void Add(IGpsListener pListener)
        {
            if (pListener != null)
            {
                GpsChanged += pListener.HandleGpsChanged;
            }
        }

        public void Add(IOdometryListener pListener)
        {
            if (pListener != null)
            {
                OdometryChanged += pListener.HandleOdometryChanged;
            }
        }

        /// <summary>
        /// Returns a new form on each call, bound to the live hardware module and settings; it
        /// returns null only when no module exists.
        /// </summary>
        public Form GetIOServicesForm()
        {
            return m_hardwareModule != null
                ? new IOServicesForm(m_hardwareModule, m_settings)
                : null;
        }

        /// <summary>
        /// Removes one subscription of the listener's handler; a listener that was never added is a
        /// no-op.
        /// </summary>
        public void Remove(IGpsListener pListener)
        {
            if (pListener != null)
            {
                GpsChanged -= pListener.HandleGpsChanged;
            }
        }

        public void Remove(IOdometryListener pListener)
        {
            if (pListener != null)
            {
                OdometryChanged -= pListener.HandleOdometryChanged;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With no reading yet, the no-information text is used. Latitude and longitude are printed
        /// in the invariant culture and left empty without a fix. With zero satellites the heading
        /// becomes 0 and the speed empty. The state is Ok or Error purely from isOperational.
        /// </summary>
        private Diagnostic BuildGpsDiagnostic(bool isOperational, Gps lastLocation)
        {
            string dataStr = Language.STE_PATROLLER_DIAGNOSTICS_NOINFO;
            if (lastLocation != null)
            {
                dataStr = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_GPS_INFOS,
                    lastLocation.SatelliteCount,
                    lastLocation.HasFix ? lastLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty,
                    lastLocation.HasFix ? lastLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty,
                    lastLocation.SatelliteCount > 0 ? lastLocation.Heading : 0,
                    (lastLocation.SatelliteCount > 0) ? SystemUnitManager.PrintSpeed(lastLocation.Speed, SystemUnit, true) : string.Empty);
            }
            return new Diagnostic(Language.STE_PATROLLER_OPTION_POSITIONING_GPS, isOperational ? DiagnosticState.Ok : DiagnosticState.Error, dataStr);
        }

        /// <summary>
        /// Ignition text appears only when the device is operational and has reported a state. For
        /// example, isOperational false with ignition true gives Error with the no-information
        /// text.
        /// </summary>
        private Diagnostic BuildIgnitionDiagnostic(bool isOperational, bool? ignitionState)
        {
            var dataStr = Language.STE_PATROLLER_DIAGNOSTICS_NOINFO;
            if (isOperational && ignitionState != null)
            {
                dataStr = ignitionState.Value ? Language.STE_LABEL_IGNITION_ON : Language.STE_LABEL_IGNITION_OFF;
            }

            return new Diagnostic(Language.STE_LABEL_CATEGORY_IGNITION_STATE, isOperational ? DiagnosticState.Ok : DiagnosticState.Error, dataStr);
        }

        /// <summary>
        /// Unlike the serial GPS text, coordinates are always printed here. Heading and signed
        /// speed depend on the operational flag rather than on the satellite count: when not
        /// operational, heading becomes 0 and speed is empty.
        /// </summary>
        private Diagnostic BuildNavBoxGpsDiagnostic(bool isOperational, NavigationData navData)
        {
            string dataStr = Language.STE_PATROLLER_DIAGNOSTICS_NOINFO;
            if (navData != null)
            {
                dataStr = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_GPS_INFOS,
                    navData.NumberOfSatellitesInView,
                    navData.Coordinates.Latitude,
                    navData.Coordinates.Longitude,
                    isOperational ? navData.Heading.MapDegree : 0,
                    (isOperational) ? SystemUnitManager.PrintSpeed(navData.SignedSpeed, SystemUnit, true) : string.Empty);
            }

            return new Diagnostic(Language.STE_PATROLLER_OPTION_POSITIONING_GPS, isOperational ? DiagnosticState.Ok : DiagnosticState.Error, dataStr);
        }

        /// <summary>
        /// The distance comes from the navigation data's Distance and is printed with the map
        /// heading and signed speed in the current unit system.
        /// </summary>
        private Diagnostic BuildNavBoxOdoDiagnostic(bool isOperational, NavigationData navData)
        {
            string dataStr = Language.STE_PATROLLER_DIAGNOSTICS_NOINFO;
            if (navData != null)
            {
                dataStr = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_ODOMETRY_INFOS,
                    SystemUnitManager.PrintDistance(navData.Distance, SystemUnit, true),
                    navData.Heading.MapDegree,
                    SystemUnitManager.PrintSpeed(navData.SignedSpeed, SystemUnit, true));
            }

            return new Diagnostic(Language.STE_PATROLLER_OPTION_POSITIONING_ODOMETRY, isOperational ? DiagnosticState.Ok : DiagnosticState.Error, dataStr);
        }

        /// <summary>
        /// For serial odometry, ArcLength is shown as the distance and the heading is passed
        /// unformatted.
        /// </summary>
        private Diagnostic BuildOdometryDiagnostic(bool isOperational, Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Odometry lastOdometry)
        {
            string dataStr = Language.STE_PATROLLER_DIAGNOSTICS_NOINFO;
            if (lastOdometry != null)
            {
                dataStr = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_ODOMETRY_INFOS,
                    SystemUnitManager.PrintDistance(lastOdometry.ArcLength, SystemUnit, true),
                    lastOdometry.Heading,
                    SystemUnitManager.PrintSpeed(lastOdometry.Speed, SystemUnit, true));
            }

            return new Diagnostic(Language.STE_PATROLLER_OPTION_POSITIONING_ODOMETRY, isOperational ? DiagnosticState.Ok : DiagnosticState.Error, dataStr);
        }

        private void UpdateIgnitionDiagnostic(bool isOperational, bool? ignitionState)
        {
            // A ShutdownDelay of 0 suppresses every ignition diagnostic update, matching
            // Diagnostics, which omits the ignition entry in that case.
            if (m_settings.ShutdownDelay == 0)
            {
                return;
            }

            if (DiagnosticStateChanged == null)
            {
                return;
            }

            var ignitionDiagnostic = BuildIgnitionDiagnostic(isOperational, ignitionState);
            OnDiagnosticStateChanged(ignitionDiagnostic);
        }

        private void UpdateNavBoxGps(NavigationData navData)
        {
            // Do not consider invalid coordinates
            if (navData.FixQuality == FixQuality.DoNotTrust)
                return;

            // Unlike the serial GPS path, this measure also carries Distance and DoP. The heading
            // already arrives as a Heading value.
            var gpsChangedEvent = GpsChanged;
            if (gpsChangedEvent == null)
                return;

            var coordinates = new Point2D(navData.Coordinates.Longitude, navData.Coordinates.Latitude);
            var measure = new GpsMeasure(
                navData.ReceptionTime,
                coordinates,
                navData.Heading,
                navData.SignedSpeed,
                navData.NumberOfSatellitesInView,
                navData.Distance,
                navData.DoP);
            gpsChangedEvent(this, new Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs(measure));
        }

        private void UpdateNavBoxOdometry(NavigationData navData)
        {
            // Do not consider invalid coordinates
            if (navData.FixQuality == FixQuality.DoNotTrust)
                return;

            var odometryChangedEvent = OdometryChanged;
            // Odometry is also dropped while the box reports its odometry as not operational, even
            // with listeners attached; the GPS path has no such check.
            if (odometryChangedEvent == null || !IpNavBoxModule.IsOdoOperational)
                return;

            // Here odometry uses geographic coordinates as its point, with longitude as X, whereas
            // the serial box supplies its own X and Y.
            var coordinates = new Point2D(navData.Coordinates.Longitude, navData.Coordinates.Latitude);
            var odometry = new Lantedor.QualaZo.Common.Sensors.Odometry(
                navData.ReceptionTime,
                coordinates,
                navData.Heading,
                navData.SignedSpeed,
                navData.Distance);
            odometryChangedEvent(this, new Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs(odometry));
        }
        #endregion
    }
}
