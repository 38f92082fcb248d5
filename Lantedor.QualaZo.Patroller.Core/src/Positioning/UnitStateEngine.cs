/*
 * Keeps one current estimate of the vehicle's position, heading, speed, travelled arc length and
 * street address, and republishes it whenever it changes. Gps and odometry callbacks run on their
 * providers' threads: they keep only the newest sample in volatile fields and signal an auto-reset
 * event. A single background engine thread wakes on that signal and snapshots the newest samples.
 * It then runs, by positioning mode, either dead reckoning followed by a gps correction or a
 * direct gps fix, and finally map matching against the geodecoder, before publishing an immutable
 * state. Each pass keeps its samples as the "old" pair, so the next pass works on differences. A
 * second thread can instead feed states read line by line from a simulator socket, and an optional
 * rotating debug file records every sample and published state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Geolocation;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.IO;
using Lantedor.QualaZo.Common.Mapping;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication;
using GpsEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs;
using OdometryEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core.Positioning
{
    /// <summary>
    /// Computes a unit state that continuously estimates the current state (speed, position and heading) of the mobile platform.
    /// </summary>
    internal class UnitStateEngine : IDiagnosticProvider, IUnitStateProvider,
        IGpsListener,
        IOdometryListener,
        IDisposable
    {
        #region enum PositioningMode
        /// <summary>
        /// Chooses the pipeline the engine thread runs and which events wake it. The field default
        /// is Gps. Gps runs the gps-only path with reverse detection until a gps match succeeds,
        /// which moves the mode to GpsAndOdometry for good. Odometry is set by SetPosition.
        /// GpsAndOdometry runs dead reckoning and then blends in matcher results.
        /// CombinedGpsAndOdometry takes positions straight from gps samples and ignores odometry
        /// events.
        /// </summary>
        private enum PositioningMode
        {
            Gps,
            Odometry,
            GpsAndOdometry,
            CombinedGpsAndOdometry
        }
        #endregion

        #region Fields
        /// <summary>
        /// Represents the maximal gps heading correction in degrees two the power two. For instance, a value of 45
        /// means that a full gps heading correction is applied to the heading if it differs more than 45 degrees
        /// from the odometry heading.
        /// </summary>
        private const double SettingGpsAngleTolerance = 45;

        /// <summary>
        /// The correction is capped at d²/T, where d is the gap to the matcher position and T is
        /// this value. For example, with T = 20 a 10 m gap gives a cap of 100/20 = 5 m, so the
        /// estimate moves halfway. A 40 m gap gives 80 m, more than the gap itself, so it is
        /// applied fully. From d = T upward the full gap is applied.
        /// </summary>
        [Settings("Mobile.Mapping.MapEngine.GpsCorrection.GpsDistanceTolerance",
            Comment =
                "Represents the distance in meters from a gps match within which the vehicle is located with near 100% certainty. For instance, a value of 50 means that we're pretty much 100% sure that a location result from the gps matcher is accurate withing 50 meters. The smaller the value, the more aggressive will be the gps matching location corrections.")]
        private static double SettingGpsDistanceTolerance = 20;

        /// <summary>
        /// This value is multiplied by the speed in m/s to cap each pass's map heading correction.
        /// At 36 km/h, which is 10 m/s, the cap value is 10 × 0.2 = 2.
        /// </summary>
        private static double SettingMapAngleCorrectionSpeed = 0.2;
        /// <summary>
        /// If the road heading differs from the estimated heading by more than this many degrees,
        /// map correction is refused with the NotEmbedded state.
        /// </summary>
        private static double SettingMaxAngleError = 20d;
        /// <summary>
        /// Below this absolute radius of curvature, the vehicle is treated as turning: map matching
        /// then moves only the location and leaves the heading unchanged.
        /// </summary>
        private static double SettingMinRadiusOfCurvature = 30d;

        /// <summary>
        /// In gps-only mode, the reverse flag is cleared once more than this much distance has been
        /// accumulated since the last detected direction change.
        /// </summary>
        [Settings("Mobile.Driving.ReverseTolerance", Invisible = true)]
        private static int SettingReverseTolerance = 75;

        /// <summary>
        /// Set by both sample handlers and by Dispose. Because it auto-resets, several signals that
        /// arrive before the engine thread waits again collapse into a single pass over the newest
        /// samples.
        /// </summary>
        private readonly AutoResetEvent m_engineThreadEvent = new AutoResetEvent(false);
        private readonly IMapGeodecoder m_mapGeodecoder;
        /// <summary>
        /// Replaced with null for one navigation equipment type. Every matcher-based step then
        /// returns early, so gps-driven correction only happens in the combined path.
        /// </summary>
        private readonly GpsMatcher m_gpsMatcher = new GpsMatcher();
        /// <summary>
        /// Guards only the compare-and-replace of m_currentUnitState in the UnitState setter. The
        /// log write and the event run after the lock is released.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Held for a whole engine pass and by SetPosition, so neither publishes a state derived
        /// from one that the other has already replaced.
        /// </summary>
        private readonly object m_stateUpdateLock = new object();
        /// <summary>
        /// Rebuilt at the start of every engine pass from the position held at that moment. It is
        /// null when there is no position yet, and that null stops both dead reckoning and map
        /// matching.
        /// </summary>
        private Conversion m_currentConversion;
        /// <summary>
        /// Replaced by a copy at the start of each pass. The diagnostics getters therefore read an
        /// object that the engine thread keeps writing to during the current pass.
        /// </summary>
        private MapDiagnostics m_currentMapDiagnostics = new MapDiagnostics(null);
        private GpsMeasure m_currentGps;
        private Odometry m_currentOdometry;
        /// <summary>
        /// Scales odometry displacement, arc length and speed. It starts at 1.0 and is nudged
        /// toward the matcher's factor after each successful blended gps correction.
        /// </summary>
        private double m_currentOdometryCalibrationFactor = 1.0;
        /// <summary>
        /// Always holds an immutable published state. Readers on other threads see the latest one
        /// without taking the lock.
        /// </summary>
        private volatile UnitState m_currentUnitState;
        private bool m_disposed;
        private Thread m_engineThread;
        /// <summary>
        /// This flag, the transition flag, the distance counter and the reverse flag below are the
        /// gps-only reverse detection state. The first two are only ever cleared, never set back.
        /// </summary>
        private bool m_gpsOnlyCorrectOldGpsHeading = true;
        private bool m_gpsOnlyFirstTransition = true;
        private double m_gpsOnlyArcLengthBetweenTransitions;
        private bool m_gpsOnlyDrivingReverseFlag;
        /// <summary>
        /// Both latest-sample fields are written by provider threads and read exactly once per
        /// pass, so one pass works on a consistent pair.
        /// </summary>
        private volatile GpsMeasure m_latestGps;
        private volatile Odometry m_latestOdometry;
        private Thread m_listener;
        private LogFile m_lprLog;
        /// <summary>
        /// The samples used by the previous pass. They are compared with the current ones to get
        /// heading change, distance and radius of curvature.
        /// </summary>
        private GpsMeasure m_oldGps;
        private Odometry m_oldOdometry;
        private volatile PositioningMode m_positioningMode;
        #endregion

        #region Properties
        /// <summary>
        /// True only when the simulator type is the full simulator and no navigation equipment is
        /// configured. In that case odometry events always wake the engine and a fixed starting
        /// position is set.
        /// </summary>
        private bool UsingSimulatedOdometry
        {
            get
            {
                return SettingsManager.SettingUseSimulatorType == SimulatorType.Simulator
                    && HardwareSettings.SettingNavEquipmentType == NavEquipmentType.None;
            }
        }

        /// <summary>
        /// Looked up from the service provider on every access. Every published state is stamped
        /// with the current unit and user.
        /// </summary>
        private static Unit Unit
        {
            get
            {
                return QualazoServices.Get<IProviderProvider>().UnitProvider.Unit;
            }
        }

        private static Common.Interfaces.Identity.IUser User
        {
            get
            {
                return QualazoServices.Get<IProviderProvider>().UserProvider.User;
            }
        }

        /// <summary>
        /// Returns an empty list when there is no navigation equipment. When location is provided,
        /// it adds the positioning (skipped for one equipment type), map and unit-state entries.
        /// Any of these entries can be null when no state exists.
        /// </summary>
        public List<Diagnostic> Diagnostics
        {
            [SuppressMessage("Microsoft.Performance", "CA1818:DoNotConcatenateStringsInsideLoops", Justification = "Used on diagnostics report, which happens at (most) every minute.")]
            get
            {
                var diagnostics = new List<Diagnostic>();

                // No need to advertise UnitState and MapEngine if there is no positioning device.
                if (HardwareSettings.SettingNavEquipmentType == NavEquipmentType.None)
                {
                    return diagnostics;
                }

                if (HardwareSettings.GetSettings().ProvideLocation)
                {
                    if (HardwareSettings.SettingNavEquipmentType != NavEquipmentType.GoTalk) // For gotalk, this diag is disabled.
                    {
                        diagnostics.Add(PositioningDiagnostic);
                    }
                    diagnostics.Add(MapDiagnostic);
                    diagnostics.Add(UnitStateDiagnostic);
                }

                return diagnostics;
            }
        }

        /// <summary>
        /// Selects the unit system used to format speed in the positioning diagnostic.
        /// </summary>
        public SystemUnitType SystemUnit
        {
            get
            {
                return SettingsManager.SettingSystemUnit;
            }
        }

        public UnitState UnitState
        {
            get
            {
                return m_currentUnitState;
            }

            // Null values and values equal to the current state are dropped, so subscribers and
            // the debug log only see real changes. Both the engine thread and the simulator
            // listener publish through this setter.
            private set
            {
                if (value == null)
                {
                    return;
                }

                lock (m_lock)
                {
                    if (value.Equals(m_currentUnitState))
                    {
                        return;
                    }
                    m_currentUnitState = value;
                }

                if (m_lprLog != null)
                {
                    string position;
                    // A state without a position is written to the log as "(0, 0)" so that every
                    // line keeps the same shape.
                    if (value.Position == null)
                    {
                        position = "(0, 0)";
                    }
                    else
                    {
                        position = string.Format("({0}, {1})",
                            value.Position.Location.X.ToString(CultureInfo.InvariantCulture),
                            value.Position.Location.Y.ToString(CultureInfo.InvariantCulture));
                    }
                    m_lprLog.WriteLine(string.Format("UnitState updated: Time: {0}, Position: {1}, Speed: {2}, ArcLengthDistance: {3}, Mode: {4}",
                        value.TimeStamp, position, value.Speed,
                        value.ArcLengthDistance.ToString(CultureInfo.InvariantCulture),
                        m_positioningMode), 0);
                }
                OnUnitStateChanged(new UnitStateChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Undefined states are shown with the "unavailable" label. In combined mode only the map
        /// correction state is reported, because that path never runs the gps matcher that sets the
        /// gps state.
        /// </summary>
        private Diagnostic MapDiagnostic
        {
            get
            {
                var mapDiagnostic = m_currentMapDiagnostics;

                var gpsState = mapDiagnostic.GpsState == GpsState.UndefinedState ? Language.STE_LABEL_UNAVAILABLE : mapDiagnostic.GpsState.ToString();
                var mapCorrectionState = mapDiagnostic.MapCorrectionState == MapCorrectionState.UndefinedState ? Language.STE_LABEL_UNAVAILABLE : mapDiagnostic.MapCorrectionState.ToString();

                if (m_positioningMode == PositioningMode.CombinedGpsAndOdometry)
                {
                    return mapDiagnostic != null ?
                        new Diagnostic(Language.STE_LABEL_MAP, DiagnosticState.Message, string.Format(Language.STE_PATROLLER_DIAGNOSTICS_MAP_MATCHING, mapCorrectionState)) :
                        null;
                }

                return mapDiagnostic != null ?
                    new Diagnostic(Language.STE_LABEL_MAP,
                        DiagnosticState.Message,
                        string.Format(Language.STE_PATROLLER_DIAGNOSTICS_MAP_INFOS, gpsState, mapCorrectionState)) :
                    null;
            }
        }

        private Diagnostic PositioningDiagnostic
        {
            get
            {
                var unitState = UnitState;
                if (unitState == null)
                {
                    return null;
                }

                // Shows the current positioning mode, the odometry calibration factor and the
                // speed formatted for the configured unit system.
                var info = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_POSITIONING_INFOS, m_positioningMode, m_currentOdometryCalibrationFactor, SystemUnitManager.PrintSpeed(unitState.Speed, SystemUnit, true));
                return new Diagnostic(Language.STE_PATROLLER_DIAGNOSTICS_POSITIONING, DiagnosticState.Message, info);
            }
        }

        /// <summary>
        /// Reports only whether a position and a backward intersection street name are present, not
        /// their values.
        /// </summary>
        private Diagnostic UnitStateDiagnostic
        {
            get
            {
                var unitState = UnitState;
                var defined = Language.STE_MESSAGE_DEFINED;
                var undefined = Language.STE_MESSAGE_UNDEFINED;
                if (unitState != null)
                {
                    return new Diagnostic(Language.STE_PATROLLER_DIAGNOSTICS_UNIT_STATE, DiagnosticState.Message, string.Format(Language.STE_PATROLLER_DIAGNOSTICS_UNIT_STATE_INFOS,
                        unitState.Position == null ? undefined : defined,
                        unitState.Address.BackwardIntersectionStreetName == null ? undefined : defined));
                }
                return null;
            }
        }
        #endregion

        #region Constructors and Public methods
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitStateEngine"/> class.
        /// </summary>
        /// <param name="mapGeodecoder">The map geodecoder.</param>
        public UnitStateEngine(IMapGeodecoder mapGeodecoder)
        {
            if (DiagnosticStateChanged != null)
            {
                DiagnosticStateChanged(this, null);
            }

            // Starts with a fresh id and the current time but no position. UnitState is therefore
            // never null, and map matching reports PositionUndefined until a position arrives.
            m_currentUnitState = new UnitState(Guid.NewGuid()) { TimeStamp = DateTime.Now, Unit = Unit, User = User, Address = new Lantedor.QualaZo.Common.Entities.Address() };
            m_mapGeodecoder = mapGeodecoder;

            // For this equipment type the matcher is dropped, and the mode is fixed to gps-only or
            // combined depending on the installation flag.
            if (HardwareSettings.SettingNavEquipmentType == NavEquipmentType.GoTalk)
            {
                m_gpsMatcher = null;

                if (SettingsManager.InstallationType.HasFlag(PatrollerInstallationType.MotoScan))
                {
                    MessageManager.This.PostInfo("Initialization", "Odometry system will now be deactivated under the MotoScan mode until it is supported.");
                    m_positioningMode = PositioningMode.Gps;
                }
                else
                {
                    m_positioningMode = PositioningMode.CombinedGpsAndOdometry;
                }
            }

            // The engine thread starts before the providers are registered. A signal raised before
            // it first waits is kept by the auto-reset event. InitSimulator runs last, and with
            // simulated odometry its SetPosition overrides the mode chosen above with Odometry.
            InitializeMapThread();
            InitializeProviders();
            InitLogFile();
            InitSimulator();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~UnitStateEngine()
        {
            Dispose(false);
        }

        public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

        public event ProviderEventArgsDelegate<IUnitStateProvider, UnitStateChangedEventArgs> UnitStateChanged;

        /// <summary>
        /// m_disposed is set first so that both loops see it. Setting the event wakes the engine
        /// thread so it can observe the flag and leave. Join then waits for it before the event is
        /// closed, so the thread never waits on a closed handle. The finalizer path releases
        /// nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    m_disposed = true;
                    DiagnosticManager.This.Remove(this);
                    if (m_listener != null)
                    {
                        m_listener.Abort();
                    }
                    m_engineThreadEvent.Set();
                    if (m_engineThread != null)
                    {
                        // Let the Map Updater thread end gracefully.
                        m_engineThread.Join();
                    }
                    m_engineThreadEvent.Close();
                    if (m_lprLog != null)
                    {
                        m_lprLog.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot leave a null delegate.
        /// </summary>
        private void OnUnitStateChanged(UnitStateChangedEventArgs e)
        {
            var evt = UnitStateChanged;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        public void Add(IUnitStateListener listener)
        {
        }

        /// <summary>
        /// Gets the translated position.
        /// </summary>
        /// <param name="pUnitState">State of the p unit.</param>
        /// <param name="pTranslation">The p translation.</param>
        public Position GetTranslatedPosition(UnitState pUnitState, Vector2D pTranslation)
        {
            return GetTranslatedPositionStatic(pUnitState, pTranslation);
        }

        /// <summary>
        /// Gets the translated position.
        /// </summary>
        /// <param name="pUnitState">State of the p unit.</param>
        /// <param name="pTranslation">The p translation.</param>
        public static Position GetTranslatedPositionStatic(UnitState pUnitState, Vector2D pTranslation)
        {
            if (pUnitState != null && pUnitState.Position != null)
            {
                Conversion conversion = new Conversion(pUnitState.Position.Location);

                Angle mapHeading = pUnitState.Position.Heading - new Heading(0);
                Vector2D translation = pTranslation.GetRotated(mapHeading);

                Point2D pos = pUnitState.Position.Location + conversion.MeterToDegree(translation);

                return new Position(pos, pUnitState.Position.Heading);
            }
            return null;
        }

        /// <summary>
        /// The matcher is fed before the sample is stored, so its match is ready for the next pass.
        /// Gps events wake the engine only in Gps and Combined modes. In the odometry-driven modes,
        /// the stored sample is picked up by the next pass that odometry triggers.
        /// </summary>
        public void HandleGpsChanged(IGpsProvider source, GpsEventArgs e)
        {
            if (e == null || e.Gps == null)
            {
                return;
            }

            // Computes a valid match for the gps data.
            if (m_gpsMatcher != null)
            {
                m_gpsMatcher.HandleGpsChanged(source, e);
            }

            // The underlying object is a thread-safe GpsMeasure object cloned by the map thread.
            m_latestGps = e.Gps;

            if (m_lprLog != null)
            {
                m_lprLog.WriteLine(string.Format("GPS:DateTime= {0}; PosX= {1}; PosY= {2}; HeadingRadian= {3}; Speed= {4}; " +
                                                 "NbSatellites= {5}; DoP= {6}",
                    e.Gps.TimeStamp.ToString(CultureInfo.InvariantCulture),
                    e.Gps.Location.X.ToString(CultureInfo.InvariantCulture),
                    e.Gps.Location.Y.ToString(CultureInfo.InvariantCulture),
                    e.Gps.Heading.Radian.ToString(CultureInfo.InvariantCulture),
                    e.Gps.Speed.ToString(CultureInfo.InvariantCulture),
                    e.Gps.NumSatellites.HasValue ? e.Gps.NumSatellites.Value.ToString(CultureInfo.InvariantCulture) : "",
                    e.Gps.DoP
                    ), 0);
            }

            // Wake up the engine thread.
            if (m_positioningMode == PositioningMode.Gps
             || m_positioningMode == PositioningMode.CombinedGpsAndOdometry)
            {
                if (!m_disposed)
                {
                    m_engineThreadEvent.Set();
                }
            }
        }

        /// <summary>
        /// In combined mode odometry samples are discarded entirely, matcher included. Otherwise
        /// they wake the engine in every mode except Gps; simulated odometry wakes it even in Gps
        /// mode, which keeps the simulated vehicle moving.
        /// </summary>
        public void HandleOdometryChanged(IOdometryProvider source, OdometryEventArgs e)
        {
            if (e == null || e.Odometry == null || m_positioningMode == PositioningMode.CombinedGpsAndOdometry)
            {
                return;
            }

            // Computes a valid match for the gps data.
            if (m_gpsMatcher != null)
            {
                m_gpsMatcher.HandleOdometryChanged(source, e);
            }

            // The underlying object is a thread-safe Odometry object cloned by the odometry thread.
            m_latestOdometry = e.Odometry;

            if (m_lprLog != null)
            {
                m_lprLog.WriteLine(string.Format("ODOMETRY:DateTime= {0}; PosX= {1}; PosY= {2}; HeadingRadian= {3}; Speed= {4}; ArcDistance= {5}",
                    e.Odometry.TimeStamp.ToString(CultureInfo.InvariantCulture),
                    e.Odometry.Location.X.ToString(CultureInfo.InvariantCulture),
                    e.Odometry.Location.Y.ToString(CultureInfo.InvariantCulture),
                    e.Odometry.Heading.Radian.ToString(CultureInfo.InvariantCulture),
                    e.Odometry.Speed.ToString(CultureInfo.InvariantCulture),
                    e.Odometry.ArcLengthDistance.ToString(CultureInfo.InvariantCulture)
                    ), 0);
            }

            // Wake up the engine thread.
            if (m_positioningMode != PositioningMode.Gps || UsingSimulatedOdometry)
            {
                if (!m_disposed)
                {
                    m_engineThreadEvent.Set();
                }
            }
        }

        public void Remove(IUnitStateListener listener)
        {
        }

        /// <summary>
        /// Returns without any change when the position is equal to the current one. Otherwise it
        /// publishes the new position and switches to Odometry mode. From then on, gps events no
        /// longer wake the engine. Gps still reaches ComputeGpsCorrection, however, and the first
        /// pass with a successful match takes the matcher position and moves the mode to
        /// GpsAndOdometry.
        /// </summary>
        public void SetPosition(Position pPosition)
        {
            lock (m_stateUpdateLock)
            {
                if (UnitState != null && UnitState.Position != null && UnitState.Position.Equals(pPosition))
                {
                    return;
                }

                var unitState = new MutableUnitState(UnitState)
                {
                    Position = pPosition,
                };

                UnitState = unitState.ToReadOnly();
                m_positioningMode = PositioningMode.Odometry; // Disable gps corrections.
            }
        }

        /// <summary>
        /// Gets the distance between two headings with respect of being the angle difference between two headings in the same direction.
        /// For instance, the difference between new heading = 10 and old heading = 350 is 20. But it is 340 in reverse order.
        /// </summary>
        internal static int ComputeAbsoluteHeadingDifference(int oldHeading, int newHeading)
        {
            var absHeadingsSub = Math.Abs(oldHeading - newHeading);
            if (absHeadingsSub > 180)
            {
                absHeadingsSub = 360 - absHeadingsSub;
            }
            return absHeadingsSub;
        }
        #endregion

        #region Changing UnitState
        /// <summary>
        /// Uses the gps sample itself as the position, with the gps speed and time stamp. The
        /// radius starts at the maximum value so that a first or stationary fix never counts as a
        /// tight turn. When the heading does not change, the final division yields an infinite or
        /// NaN radius, and neither is below SettingMinRadiusOfCurvature.
        /// </summary>
        private void ComputeCombinedCorrection(MutableUnitState pUnitState)
        {
            if (m_currentGps == null)
            {
                return;
            }

            pUnitState.Speed = m_currentGps.Speed;
            pUnitState.TimeStamp = m_currentGps.TimeStamp;
            pUnitState.RadiusOfCurvature = Double.MaxValue;

            if (m_oldGps == null) // Simple assignment for that case.
            {
                pUnitState.Position = new Position(m_currentGps.Location, m_currentGps.Heading) { Timestamp = pUnitState.TimeStamp };
                return;
            }

            // For a v=0, the heading must be that of oldGps
            if (m_currentGps.Speed == 0)
            {
                m_currentGps.Heading = m_oldGps.Heading;
            }

            var arcLengthDistance = m_currentGps.ArcLengthDistance - m_oldGps.ArcLengthDistance;
            m_gpsOnlyArcLengthBetweenTransitions = m_gpsOnlyArcLengthBetweenTransitions + arcLengthDistance;

            pUnitState.Position = new Position(m_currentGps.Location, m_currentGps.Heading) { Timestamp = pUnitState.TimeStamp };
            var headingDifference = m_currentGps.Heading - m_oldGps.Heading;
            pUnitState.ArcLengthDistance = m_currentGps.ArcLengthDistance;
            pUnitState.RadiusOfCurvature = arcLengthDistance / headingDifference.Radian;
        }

        /// <summary>
        /// The matcher-based path is always tried first, whatever the mode. Success switches to
        /// GpsAndOdometry, and no code path returns to Gps. The gps-only fallback therefore runs
        /// only while the mode is still Gps. In the Odometry or GpsAndOdometry modes, a failed
        /// match leaves the dead-reckoned position from ComputeOdometryCorrection unchanged.
        /// </summary>
        private void ComputeGpsCorrection(MutableUnitState pUnitState)
        {
            bool gpsOdometry = ComputeGpsCorrectionWithFullOdometry(pUnitState);

            if (gpsOdometry)
            {
                m_positioningMode = PositioningMode.GpsAndOdometry;
            }

            // gpsOdometry can fail to succeed.
            if (m_positioningMode == PositioningMode.Gps)
            {
                ComputeGpsCorrectionWithNoOdometry(pUnitState);
            }
        }

        /// <summary>
        /// Returns true when the matcher supplied a position that was applied, and false for any
        /// failure so the caller can fall back. The matcher's position is estimated from the
        /// current odometry sample.
        /// </summary>
        private bool ComputeGpsCorrectionWithFullOdometry(MutableUnitState pUnitState)
        {
            if (m_gpsMatcher == null)
            {
                return false;
            }

            if (!m_gpsMatcher.ComputeGpsMatch(m_currentMapDiagnostics))
            {
                Log("ComputeGpsCorrectionWithFullOdometry(): m_gpsMatcher.ComputeGpsMatch() returned false. Gps State : " + m_currentMapDiagnostics.GpsState.ToString());
                return false;
            }

            var gpsPosition = m_gpsMatcher.GetPosition(m_currentOdometry);
            if (gpsPosition == null)
            {
                Log("ComputeGpsCorrectionWithFullOdometry(): m_gpsMatcher.GetPosition() returned null");
                return false;
            }

            // On the first success, or when there is nothing to blend with, the matcher position
            // is adopted outright and the calibration update below is skipped.
            if (pUnitState.Position == null || m_positioningMode != PositioningMode.GpsAndOdometry)
            {
                // No correction for that case since there is no saved data.
                pUnitState.Position = gpsPosition;
                return true;
            }

            if (m_currentConversion == null)
            {
                Log("ComputeGpsCorrectionWithFullOdometry(): m_currentConversion is null");
                return false;
            }

            // Position correction
            Vector2D deltaMeter = m_currentConversion.DegreeToMeter(gpsPosition.Location - pUnitState.Position.Location);
            // With a 10 m gap and the default tolerance of 20, the length cap is 100/20 = 5, so
            // only half of the gap is closed. Small disagreements are mostly ignored, and large
            // ones are corrected at once.
            double squaredTolerance = deltaMeter.LengthSq / SettingGpsDistanceTolerance;
            Point2D correctedLocation = pUnitState.Position.Location + m_currentConversion.MeterToDegree(deltaMeter.GetMaxLengthVector(squaredTolerance));

            // Heading correction
            Angle deltaHeading = gpsPosition.Heading - pUnitState.Position.Heading;
            // This is the same quadratic cap as for position, built from the difference in
            // degrees. A 15° difference gives 225/45 = 5, so the heading moves by 5 instead of 15.
            // Because d² is positive, the clamp works the same way on both sides.
            Angle maxAngleDiffAllowed = new Angle(deltaHeading.Degree * deltaHeading.Degree / SettingGpsAngleTolerance);
            Heading correctedHeading = pUnitState.Position.Heading + (deltaHeading > maxAngleDiffAllowed ? maxAngleDiffAllowed :
                                                                     (deltaHeading < -maxAngleDiffAllowed ? -maxAngleDiffAllowed :
                                                                                                             deltaHeading));

            pUnitState.Position = new Position(correctedLocation, correctedHeading)
            {
                Timestamp = pUnitState.TimeStamp,
            };

            // Odometry calibration correction
            var newOdometerClalibrationFactor = m_gpsMatcher.OdometryCalibrationFactor;

            // The relative deviation is capped at deviation²/tolerance. For example, with the
            // factor at 1.0, a matcher factor of 1.1 and a tolerance of 0.5, the deviation is 0.1
            // and the cap is 0.02, so the factor becomes 1.02. If either factor is zero or
            // negative, the factor is left unchanged.
            if (m_currentOdometryCalibrationFactor > 0 && newOdometerClalibrationFactor > 0)
            {
                var deviation = ((newOdometerClalibrationFactor - m_currentOdometryCalibrationFactor) / m_currentOdometryCalibrationFactor);
                var maxDeviationAllowed = deviation * deviation / SettingsManager.SettingGpsOdometryCalibrationTolerance;
                m_currentOdometryCalibrationFactor += m_currentOdometryCalibrationFactor *
                                                        (deviation > maxDeviationAllowed ? maxDeviationAllowed :
                                                        (deviation < -maxDeviationAllowed ? -maxDeviationAllowed : deviation));
            }
            return true;
        }

        /// <summary>
        /// This is the gps-only path. It takes each fix as the position and detects reversing from
        /// sudden heading flips, because gps reports the direction of travel.
        /// </summary>
        private void ComputeGpsCorrectionWithNoOdometry(MutableUnitState pUnitState)
        {
            if (m_currentGps == null)
            {
                return;
            }

            pUnitState.Speed = m_currentGps.Speed;
            pUnitState.TimeStamp = m_currentGps.TimeStamp;
            pUnitState.RadiusOfCurvature = Double.MaxValue;

            if (m_oldGps == null) // Simple assignment for that case.
            {
                pUnitState.Position = new Position(m_currentGps.Location, m_currentGps.Heading) { Timestamp = pUnitState.TimeStamp };
                return;
            }

            // When both the current and the previous fixes are stopped, the method returns with
            // only speed and time updated. The previous position, heading and arc length are kept.
            if (m_currentGps.Speed == 0) // It happens in an hardware where the heading is zero when stopped.
            {
                m_currentGps.Heading = m_oldGps.Heading;
                if (m_oldGps.Speed == 0)
                {
                    return;
                }
            }

            // This runs once per engine lifetime. If the first fix compared here follows a stopped
            // fix, the stopped fix takes the new heading, so the first difference is not measured
            // from a meaningless heading.
            if (m_gpsOnlyCorrectOldGpsHeading)
            {
                if (m_oldGps.Speed == 0) // It happens in an hardware where the heading is zero when stopped.
                {
                    m_oldGps.Heading = m_currentGps.Heading;
                }
                m_gpsOnlyCorrectOldGpsHeading = false;
            }

            var arcLengthDistance = Conversion.Distance(m_currentGps.Location, m_oldGps.Location);
            m_gpsOnlyArcLengthBetweenTransitions = m_gpsOnlyArcLengthBetweenTransitions + arcLengthDistance;

            // Only short steps are checked for a direction change. A heading flip of 140° or more
            // over less than 3 units of distance is treated as a change of direction rather than a
            // turn. For example, headings of 10 and 185 give a difference of 175, so the reverse
            // flag toggles.
            if (arcLengthDistance < 3)
            {
                var headingDifference = ComputeAbsoluteHeadingDifference((int)m_oldGps.Heading.MapDegree, (int)m_currentGps.Heading.MapDegree);

                // a heading difference above 140 degrees indicates that the unit may have changed directions.
                if (headingDifference >= 140)
                {
                    // The first flip seen with less than 20 accumulated distance forces forward
                    // instead of toggling. Every flip restarts the distance count.
                    if (m_gpsOnlyFirstTransition && m_gpsOnlyArcLengthBetweenTransitions < 20) // The vast majority of time it is due to the taping on screen.
                    {
                        m_gpsOnlyDrivingReverseFlag = false;
                    }
                    else
                    {
                        m_gpsOnlyDrivingReverseFlag = !m_gpsOnlyDrivingReverseFlag;
                    }
                    m_gpsOnlyFirstTransition = false;
                    m_gpsOnlyArcLengthBetweenTransitions = 0;
                }
            }

            // reverse driving management
            if (m_gpsOnlyDrivingReverseFlag)
            {
                if ((m_currentGps.Speed > 20)
                 || (m_gpsOnlyArcLengthBetweenTransitions > SettingReverseTolerance))
                {
                    m_gpsOnlyDrivingReverseFlag = false;
                    m_gpsOnlyArcLengthBetweenTransitions = 0;
                }
            }

            // While reversing, the reported heading is turned 180° away from the gps course, so it
            // points the way the vehicle faces. The speed is also negated.
            if (m_gpsOnlyDrivingReverseFlag)
            {
                pUnitState.Position = new Position(m_currentGps.Location, new Heading(m_currentGps.Heading.MapDegree + 180, AngleUnit.Degree)) { Timestamp = pUnitState.TimeStamp };
                pUnitState.Speed = m_currentGps.Speed * (-1); // For reverse mode a negative speed is needed.
            }
            else
            {
                pUnitState.Position = new Position(m_currentGps.Location, m_currentGps.Heading) { Timestamp = pUnitState.TimeStamp };
            }
            // Arc length only grows, whether the vehicle drives forward or in reverse.
            pUnitState.ArcLengthDistance += arcLengthDistance;
        }


        /// <summary>
        /// The correction state is reset every pass. Matching needs a conversion, which exists only
        /// if a position existed when the pass started, and it also needs a position now. The
        /// address is refreshed before any correction checks run, so it is updated even when the
        /// correction is refused.
        /// </summary>
        private void ComputeMapMatching(MutableUnitState pUnitState, MapDiagnostics mapDiagnostics, Conversion conversion)
        {
            // Nothing to do if there is no map or conversion.
            mapDiagnostics.MapCorrectionState = MapCorrectionState.UndefinedState;
            if (m_mapGeodecoder == null || conversion == null)
            {
                return;
            }

            if (pUnitState.Position == null)
            {
                mapDiagnostics.MapCorrectionState = MapCorrectionState.PositionNotDefined;
                return;
            }

            MapMatchingPoint pt = m_mapGeodecoder.ComputeMapMatching(
                                pUnitState.Position.Location,
                                (ushort)Math.Abs(pUnitState.Speed),
                                pUnitState.Position.Heading,
                                true
                                );

            // Reverse geocoding information.
            ExtractReverseGeocodeResult(pUnitState, pt);

            ComputeMapMatchingCorrection(pUnitState, mapDiagnostics, conversion, pt);
        }

        /// <summary>
        /// Each check below stops the correction and records why: no match, confidence below the
        /// threshold, too far from the road, or a heading that disagrees by more than
        /// SettingMaxAngleError.
        /// </summary>
        private void ComputeMapMatchingCorrection(MutableUnitState pUnitState, MapDiagnostics mapDiagnostics, Conversion conversion, MapMatchingPoint mapMatchingPt)
        {
            // In the simulator, the position snaps directly to the matched road point and heading.
            // A random angle is added only when the last published position already equals the
            // matched location.
            if (SettingsManager.SettingUseSimulatorType == SimulatorType.Simulator)
            {
                // If the Unit Position = map matched Position that indicates
                // The unit moved to a new location, rendering the previous random angle obsolete.
                // Therefore, simulate map matching by adding an arbitrary deviation.
                if (mapMatchingPt != null)
                {
                    var arbitraryAngle = 0;
                    if (m_currentUnitState.Position != null)
                    {
                        if (m_currentUnitState.Position.Location.Equals(mapMatchingPt.Location))
                        {
                            var errorGenerator = new Random();
                            arbitraryAngle = errorGenerator.Next(0, 360);
                        }
                    }

                    var mapMatchedPosition = new Position(
                                mapMatchingPt.Location,
                                mapMatchingPt.RoadHeading + new Lantedor.Geometry.Angle(arbitraryAngle))
                            { Timestamp = pUnitState.TimeStamp };
                    pUnitState.Position = mapMatchedPosition;
                    return;
                }
            }

            if (mapMatchingPt == null)
            {
                mapDiagnostics.MapCorrectionState = MapCorrectionState.NoMatch;
                return;
            }

            if (mapMatchingPt.ConfidenceValue < SettingsManager.SettingMapCorrectionConfidenceValueThreshold)
            {
                mapDiagnostics.MapCorrectionState = MapCorrectionState.ConfidenceValueInferior;
                return;
            }

            var mapMatchingDistance = conversion.GetDistance(mapMatchingPt.Location, pUnitState.Position.Location);

            if (mapMatchingDistance > SettingsManager.SettingMaxDistanceError)
            {
                mapDiagnostics.MapCorrectionState = MapCorrectionState.TooFar;
                return;
            }

            var angleDifferenceWithMapHeading = mapMatchingPt.RoadHeading - pUnitState.Position.Heading;

            if (angleDifferenceWithMapHeading.GetAbsolute().Degree > SettingMaxAngleError)
            {
                mapDiagnostics.MapCorrectionState = MapCorrectionState.AngleTooLarge;
                return;
            }

            // The speed in km/h is divided by 3.6 to get m/s, and its absolute value is used so
            // reverse speeds still count. The location pull per pass is capped at speed ×
            // SettingMapDistanceCorrectionSpeed. At 36 km/h that is 10 times the setting, and a
            // stopped vehicle gets no pull at all.
            var speedMeterPerSec = Math.Abs(pUnitState.Speed / 3.6);
            var deltaMapMatchingMeter = conversion.DegreeToMeter(mapMatchingPt.Location - pUnitState.Position.Location);
            double maxLength = speedMeterPerSec * SettingsManager.SettingMapDistanceCorrectionSpeed;
            Point2D correctedPosition = pUnitState.Position.Location + conversion.MeterToDegree(deltaMapMatchingMeter.GetMaxLengthVector(maxLength));

            Heading correctedHeading;

            // During a tight turn the road heading is not trusted, so only the location is moved.
            if (Math.Abs(pUnitState.RadiusOfCurvature) < SettingMinRadiusOfCurvature)
            {
                correctedHeading = pUnitState.Position.Heading;
                mapDiagnostics.MapCorrectionState = MapCorrectionState.NoAngularCorrection;
            }
            else
            {
                // The heading cap grows with speed: at 10 m/s it is 10 × 0.2 = 2. Differences
                // within the cap are applied fully.
                Angle maxAngle = new Angle(speedMeterPerSec * SettingMapAngleCorrectionSpeed);
                correctedHeading = pUnitState.Position.Heading + (angleDifferenceWithMapHeading > maxAngle ? maxAngle :
                                                                 (angleDifferenceWithMapHeading < -maxAngle ? -maxAngle :
                                                                                                               angleDifferenceWithMapHeading));
                mapDiagnostics.MapCorrectionState = MapCorrectionState.AngleCorrection;
            }

            pUnitState.Position = new Position(correctedPosition, correctedHeading)
            {
                Timestamp = pUnitState.TimeStamp,
            };
        }

        /// <summary>
        /// Dead reckoning: it needs two odometry samples and is skipped in Gps mode. The odometry
        /// displacement is scaled by the calibration factor. It is then rotated by the gap between
        /// the estimated heading and the odometry heading, converted to degrees at the
        /// start-of-pass location, and added to the position. The odometry heading change is added
        /// to the heading.
        /// </summary>
        private void ComputeOdometryCorrection(MutableUnitState unitState)
        {
            if (m_positioningMode == PositioningMode.Gps
             || m_currentOdometry == null
             || m_oldOdometry == null)
            {
                return;
            }

            if (unitState.Position != null && m_currentConversion != null)
            {
                Angle headingOffset = unitState.Position.Heading - m_currentOdometry.Heading;
                Vector2D offsetMeter = (m_currentOdometry.Location - m_oldOdometry.Location) * m_currentOdometryCalibrationFactor;
                Point2D newLocation = unitState.Position.Location + m_currentConversion.MeterToDegree(offsetMeter.GetRotated(headingOffset));

                Angle deltaHeading = m_currentOdometry.Heading - m_oldOdometry.Heading;
                Heading newHeading = unitState.Position.Heading + deltaHeading;

                unitState.Position = new Position(newLocation, newHeading) { Timestamp = unitState.TimeStamp };
            }

            // The absolute value lets reverse motion still add to arc length. The radius is
            // distance divided by heading change in radians, so a straight run gives an infinite
            // or NaN radius. Speed is scaled by the same calibration factor as distance.
            double wheelsDiffDistance = Math.Abs(m_currentOdometry.ArcLengthDistance - m_oldOdometry.ArcLengthDistance) * m_currentOdometryCalibrationFactor;
            Angle wheelsDiffAngle = m_currentOdometry.Heading - m_oldOdometry.Heading;

            unitState.ArcLengthDistance += wheelsDiffDistance;
            unitState.RadiusOfCurvature = wheelsDiffDistance / wheelsDiffAngle.Radian;
            unitState.TimeStamp = m_currentOdometry.TimeStamp;
            unitState.Speed = m_currentOdometry.Speed * m_currentOdometryCalibrationFactor;
        }
        #endregion

        #region Other methods
        /// <summary>
        /// Rotates the debug file into name(1).log through name(N).log, moving it into the first
        /// free slot. When all N slots exist, the slot written least recently is deleted and its
        /// name reused. With N = 0 nothing moves, and the file is later truncated by
        /// FileMode.Create.
        /// </summary>
        private void CreateBackupFile(string filename)
        {
            if (!File.Exists(filename))
            {
                return;
            }

            try
            {
                var backupFiles = new List<FileInfo>();

                for (var i = 1; i <= SettingsManager.SettingNumberOfBackupOfPositionDebugFile; i++)
                {
                    var backupFileName = Path.GetFileNameWithoutExtension(filename) + "(" + i + ").log";

                    // Create a new backup file if it does not exist.
                    if (!File.Exists(backupFileName))
                    {
                        File.Move(filename, backupFileName);
                        return;
                    }

                    backupFiles.Add(new FileInfo(backupFileName));
                }

                // All our backup files exist. Let's retrieve the oldest one.
                if (backupFiles.Count != 0)
                {
                    var fileToRemove = backupFiles.OrderBy(f => f.LastWriteTime).Select(f => f.Name).First();

                    File.Delete(fileToRemove);
                    File.Move(filename, fileToRemove);
                }
            }
            catch (Exception)
            { } // Nothing worst will happen than log loss.
        }


        /// <summary>
        /// Without a match, an empty address replaces the previous one, so a stale street never
        /// outlives the match.
        /// </summary>
        private void ExtractReverseGeocodeResult(MutableUnitState pUnitState, MapMatchingPoint mapMatchingPt)
        {
            if (mapMatchingPt == null)
            {
                pUnitState.Address = new Lantedor.QualaZo.Common.Entities.Address();
                return;
            }

            pUnitState.Address = new Lantedor.QualaZo.Common.Entities.Address(
                    (int)mapMatchingPt.CivicNumber,
                    mapMatchingPt.StreetName,
                    mapMatchingPt.City,
                    mapMatchingPt.PostalCode,
                    mapMatchingPt.StreetBlock.BackwardIntersection,
                    mapMatchingPt.StreetBlock.ForwardIntersection
                );
        }

        /// <summary>
        /// As a background thread it does not keep the process alive. The above-normal priority
        /// favours position updates over ordinary work.
        /// </summary>
        private void InitializeMapThread()
        {
            m_engineThread = new Thread(MapThreadRun)
            {
                Name = "UnitStateEngine.MapThreadRun",
                IsBackground = true,
                Priority = ThreadPriority.AboveNormal,
            };
            m_engineThread.Start();
        }

        private void InitializeProviders()
        {
            DiagnosticManager.This.Add(this);
            QualazoServices.Get<IProviderProvider>().AddToEventHubs(this);
        }

        /// <summary>
        /// The existing file is rotated before it is opened with FileMode.Create, which would
        /// otherwise truncate the previous run's log.
        /// </summary>
        private void InitLogFile()
        {
            // Trace position
            if (SettingsManager.SettingPositionDebugFile)
            {
                const string filename = "MapPositionDebugFile.log";

                CreateBackupFile(filename);

                m_lprLog = new LogFile(filename, FileMode.Create, true);
            }
        }

        /// <summary>
        /// With simulated odometry, a fixed starting position is set, which also switches to
        /// Odometry mode. The socket listener starts only when the simulator setting is on.
        /// </summary>
        private void InitSimulator()
        {
            if (UsingSimulatedOdometry)
            {
                SetPosition(new Position(new Point2D(-73.76134000, 45.48507750000), new Heading(101)));
            }

            if (!SettingsManager.SettingUseSimulator)
            {
                return;
            }

            m_listener = new Thread(ListenForSimulatedUnitStates)
            {
                IsBackground = true
            };
            m_listener.Start();
        }

        /// <summary>
        /// Each line read from the socket is parsed into a state, stamped with the unit and the
        /// current time, and published through the setter, so equal states are dropped. The loop
        /// pauses about 30 ms between lines. A thread abort ends listening quietly; any other
        /// exception ends listening and posts a fatal error.
        /// </summary>
        private void ListenForSimulatedUnitStates()
        {
            try
            {
                using (var tcpClient = new TcpClient(SettingsManager.SettingSimulatorAddress, SettingsManager.SettingSimulatorPort))
                {
                    using (var networkStream = tcpClient.GetStream())
                    {
                        using (var reader = new StreamReader(networkStream))
                        {
                            while (!m_disposed)
                            {
                                var simulatedUnitState = reader.ReadLine();

                                UnitState = new UnitState(simulatedUnitState)
                                {
                                    Unit = Unit,
                                    TimeStamp = DateTime.Now
                                };
                                Thread.Sleep(TimeSpan.FromMilliseconds(30));
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                MessageManager.This.PostFatalError("Simulator", e.Message);
            }
        }

        /// <summary>
        /// Writes a timestamped line only when the debug log is enabled.
        /// </summary>
        private void Log(string log)
        {
            if (m_lprLog != null)
            {
                m_lprLog.WriteLineFormat("{0:yyyy-MM-dd HH:mm:ss.fff} - {1}", DateTime.Now, log);
            }
        }

        /// <summary>
        /// Each pass follows a fixed order: snapshot samples, dead reckoning plus gps correction
        /// (or the combined fix), map matching, publish, and finally remember the samples. Moving
        /// the "old" assignment before the computations would reduce every difference to zero.
        /// </summary>
        private void MapThreadRun()
        {
            try
            {
                while (!m_disposed)
                {
                    /*
                     * In reality, we should wait only if the location or odometry data changes.
                     * In simulator mode, it causes the position to not move until there is change speed or heading.
                     */
                    m_engineThreadEvent.WaitOne();

                    if (m_disposed)
                    {
                        break;
                    }

                    // Each volatile field is read exactly once, so later writes by provider
                    // threads cannot change the samples in the middle of a pass.
                    m_currentOdometry = m_latestOdometry;
                    m_currentGps = m_latestGps;
                    lock (m_stateUpdateLock)
                    {
                        // The DoP is set on the new state only, so the published state is left
                        // untouched. It is null when no gps sample exists.
                        var unitState = new MutableUnitState(UnitState)
                        {
                            Unit = Unit,
                            User = User,
                            DoP = m_currentGps?.DoP
                        };

                        m_currentConversion = (unitState.Position == null) ? null : new Conversion(unitState.Position.Location);

                        m_currentMapDiagnostics = new MapDiagnostics(m_currentMapDiagnostics);
                        if (m_positioningMode != PositioningMode.CombinedGpsAndOdometry)
                        {
                            ComputeOdometryCorrection(unitState);
                            ComputeGpsCorrection(unitState);
                        }
                        else
                        {
                            ComputeCombinedCorrection(unitState);
                        }
                        ComputeMapMatching(unitState, m_currentMapDiagnostics, m_currentConversion);

                        UnitState = unitState.ToReadOnly();
                    }

                    m_oldOdometry = m_currentOdometry;
                    m_oldGps = m_currentGps;
                }
            }
            #region Exception Handling
            catch (ThreadAbortException)
            {
                //just let the program exit the thread gracefully
            }
            catch (Exception exception)
            {
                // Any other exception ends the engine thread after this warning, and no further
                // passes run.
                MessageManager.This.PostWarning("UnitStateEngine", "Exception in map thread run", exception);
            }
            finally
            {
                MessageManager.This.PostDebugInfo("UnitStateEngine", "MapThreadRun() terminating");
            }
            #endregion
        }
        #endregion
    }
}
