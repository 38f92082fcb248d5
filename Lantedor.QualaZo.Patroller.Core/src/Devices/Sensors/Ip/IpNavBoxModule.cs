using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities.Navigation;
using static Lantedor.QualaZo.Common.Extension;
using Lantedor.QualaZo.Common.Infrastructure.Providers;
using Lantedor.QualaZo.Common.Networking;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Threading.Tasks;
using Lantedor.Windows.Controls;

using NavDoP = Lantedor.QualaZo.Common.Entities.NavDoP;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip
{
    /// <summary>
    /// Finds the navigation unit through the camera unit candidates, checks that it answers, then
    /// polls it on half-second boundaries. It raises events for data, ignition, time delta and
    /// operational changes.
    /// </summary>
    public class IPNavBoxModule : IIPNavBoxModule
    {
        #region Fields

        /// <summary>
        /// This module name is reported when message are logged using a message manager.
        /// </summary>
        public const string ModuleName = "QualaZo Navigation";

        /// <summary>
        /// Wait in milliseconds before retrying after discovery found no reachable navigation unit;
        /// it keeps a failing network from being hit back-to-back.
        /// </summary>
        private const int DiscoveryInterval = 10000;
        /// <summary>
        /// Used both as the per-request timeout and as the half-second poll boundary in
        /// WaitForHalfSecond, so changing it moves both.
        /// </summary>
        private const int GetNavBoxDataTimeout = 500;
        private readonly NavBoxDataSanitizer m_dataSanitizer = new NavBoxDataSanitizer(MessageManager.This);

        private readonly INavigationProvider m_gnssNavigationProvider;
        private readonly ConnectionSettings[] m_lprUnitCandidates;

        /// <remarks>
        /// expose <see cref="FaultTolerance"/> for unit test so that we can simulate many successive communication drop
        /// </remarks>
        protected FaultTolerance CommunicationFaultTolerance = new FaultTolerance();

        /// <summary>
        /// Nav box settings passed in the constructor.
        /// </summary>
        protected readonly IPNavBoxSettings NavBoxSettings;

        protected IMessageManager Logger;

        private CancellationTokenSource m_cts = new CancellationTokenSource();

        private Task m_backgroundTask;
        private volatile bool m_disposed;
        private bool m_isGpsOperational;
        private bool m_isOdoOperational;
        private volatile bool m_isOperational;

        private NavigationState m_lastNavigationState;

        /// <summary>
        /// Represent the client used to communicate with the odometry module.
        /// This client is <see langword="null"/> if the system is not discovered.
        /// </summary>
        protected INavBoxClient NavClient;

        public NavigationData LastNavigationData { get; private set; }

        public bool? IgnitionState { get; private set; }

        /// <summary>
        /// Static and public, so the UDP port is read when the test constructor chains into the
        /// listener constructor, before any instance exists.
        /// </summary>
        public static int m_udpPort = 3300;

        #endregion Fields

        #region Public Events

        public event Action<TimeSpan> GnssTimeDeltaUpdated;
        public event Action<bool> IgnitionChanged;

        public event EventHandler<IsOperationalEventArgs> IsGpsOperationalChanged;
        public event EventHandler<IsOperationalEventArgs> IsOdoOperationalChanged;
        public event EventHandler<IsOperationalEventArgs> IsOperationalChanged;

        /// <summary>
        /// Triggered when the NavData are updated since last polling.
        /// </summary>
        public event Action<NavigationData> NavigationDataUpdated;

        /// <summary>
        /// NavBox raw data ( NMEA + RFID + Pulse ) that has been received and diagnostic.
        /// </summary>
        public event Action<string> RawDataReceived;

        /// <summary>
        /// NavBox raw data ( NMEA + RFID + Pulse ) that has been sent and diagnostic.
        /// </summary>
        public event Action<string> RawDataSent;

        #endregion Public Events

        #region Constructors

        /// <summary>
        /// Creates an IPNavBoxSubmodule.
        /// This is required to be instantiate.
        /// </summary>
        public IPNavBoxModule()
        {
        }

        public IPNavBoxModule(IPNavBoxSettings navBoxSettings,
                              ConnectionSettings[] lprUnitCandidates,
                              IMessageManager logger)
        {
            Logger = logger;
            NavBoxSettings = navBoxSettings;
            m_lprUnitCandidates = lprUnitCandidates;
        }

        public IPNavBoxModule(IPNavBoxSettings navBoxSettings,
                              ConnectionSettings[] lprUnitCandidates,
                              IMessageManager logger,
                              IUdpClientListener udpClientListener)
        {
            Logger = logger;
            NavBoxSettings = navBoxSettings;
            m_lprUnitCandidates = lprUnitCandidates;

            var dateTimeProvider = new DateTimeProvider();
            m_gnssNavigationProvider = new GnssNavigationProvider(udpClientListener, logger, dateTimeProvider,
                new GnssTimeParser(dateTimeProvider, new SystemStopwatch()));

            // These handlers are removed again in Dispose; any handler added here must also be
            // removed there.
            m_gnssNavigationProvider.NavigationState.Changed += LogNavigationStates;
            m_gnssNavigationProvider.IgnitionState.Changed += OnIgnitionChanged;
            m_gnssNavigationProvider.TimeDelta.Changed += OnGnssTimeUpdated;
        }

        // internal and unit tests
        public IPNavBoxModule(IPNavBoxSettings navBoxSettings,
            IMessageManager logger,
            INavBoxClient navBoxClient)
            : this(navBoxSettings, null, logger, new UdpClientListener(m_udpPort, logger))
        {
            NavClient = navBoxClient;
        }

        #endregion Constructors

        #region Public Methods

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion Public Methods

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_gnssNavigationProvider != null)
                    {
                        m_gnssNavigationProvider.NavigationState.Changed -= LogNavigationStates;
                        m_gnssNavigationProvider.IgnitionState.Changed -= OnIgnitionChanged;
                        m_gnssNavigationProvider.TimeDelta.Changed -= OnGnssTimeUpdated;
                    }

                    // Nullables so that waiting threads are signaled at cancellation, and we can null them
                    m_cts?.Cancel();
                    // Waiting after Cancel lets the polling loop leave before NavClient is
                    // disposed under it.
                    m_backgroundTask?.WaitSilent();

                    NavClient?.Dispose();
                    m_cts?.Dispose();

                    m_cts = null;
                    m_backgroundTask = null;
                }
            }

            // Set even when disposing is false, so a second Dispose call does nothing.
            m_disposed = true;
        }

        private void LogNavigationStates(NavigationState state)
        {
            // Only report new code.
            if (m_lastNavigationState != state)
            {
                // Keeps only the bits that are set now and were clear before; bits that cleared
                // are not logged. Example: last 0b0101, new 0b0110 gives diff 0b0010.
                var diff = (NavigationState)(~(int)m_lastNavigationState & (int)state);
                // Updated before logging, so a repeated state is not reported again on the next
                // poll.
                m_lastNavigationState = state;

                foreach (NavigationState code in Enum.GetValues(typeof(NavigationState)))
                {
                    if (code == NavigationState.Nothing)
                    {
                        continue;
                    }

                    if (!diff.HasFlag(code))
                    {
                        continue;
                    }

                    var attr = code.GetEnumerationAttribute();
                    if (attr == null || attr.ResourceId == null)
                    {
                        continue;
                    }

                    string msg = LanguageHelper.GetString(attr.ResourceId, LanguageHelper.EnglishCulture);

                    // Always log it on the normal log. However they might also end up in the event log!
                    switch (attr.TraceLevel)
                    {
                        case TraceLevel.Error:
                            Logger.PostError(ModuleName, msg);

                            // The message box only opens when the whole state equals TemperatureCriticalExceeded,
                            // not when that flag is combined with others.
                            if (state == NavigationState.TemperatureCriticalExceeded)
                            {
                                // Posted to the UI dispatcher because this runs on the polling
                                // thread; BeginInvoke does not block polling while the box is
                                // open.
                                Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
                                {
                                    EmoMessageBox.Show(msg, "", Language.STE_LABEL_OK);
                                }));
                            }
                            break;

                        case TraceLevel.Warning:
                            Logger.PostWarning(ModuleName, msg);
                            break;

                        default:
                            Logger.PostInfo(ModuleName, msg);
                            break;
                    }
                }
            }
        }

        protected virtual void OnGnssTimeUpdated(TimeSpan gnssTimeDelta)
        {
            GnssTimeDeltaUpdated?.Invoke(gnssTimeDelta);
        }

        protected virtual void OnIgnitionChanged(bool state)
        {
            IgnitionChanged?.Invoke(state);
        }

        #endregion Protected Methods

        #region Private Methods

        #region Public Methods

        public void Initialize()
        {
            try
            {
                // Without settings the module stays idle: no background task is started and no
                // exception is raised.
                if (NavBoxSettings == null)
                {
                    return;
                }

                m_gnssNavigationProvider?.Initialize();

                // Initialize may be called again, so any running discovery task is stopped before
                // a new token source replaces it.
                if (m_cts != null)
                {
                    Shutdown();
                }

                m_cts = new CancellationTokenSource();
                // LongRunning asks for a dedicated thread, because discovery loops for the
                // module's whole lifetime.
                m_backgroundTask = Task.Factory.StartNew(() => DiscoverNavBoxAsync(m_cts.Token), m_cts.Token,
                    TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();

                Logger.PostDebug(ModuleName, "Module initialized.");
            }
            catch (Exception ex)
            {
                throw new InitializationException("Exception initializing IPNavBoxModule", ex);
            }
        }

        /// <summary>
        /// Stops the background thread, if any.
        /// </summary>
        public void Shutdown()
        {
            // Logger must already be set; the parameterless constructor leaves it null.
            Logger.PostDebug(ModuleName, "Shutdowning (and stopping periodic polling).");

            m_cts?.Cancel();
            m_backgroundTask?.WaitSilent();

            m_cts?.Dispose();
            m_backgroundTask = null;
            m_cts = null;

            // In case we stopped in the middle of a cycle...
            IsOperational = false;
            IsGpsOperational = false;
            IsOdoOperational = false;
        }

        public Task WaitForHalfSecond(CancellationToken token)
        {
            // This calculation, determining the time interval between polls,
            // offers two main benefits. It minimizes the communication between Patroller+OdService, and it
            // guarantees smooth state of calls to the `GetNavBoxDataTimeout`.
            var currentMillisecond = DateTime.UtcNow.Millisecond;
            // Aligns each poll to the next .000 or .500 of the UTC second. Example: at 200 ms it
            // waits 300 (lands on 500); at 700 ms it waits 300 (lands on 1000); at 500 ms it waits
            // the full 500.
            var waitDuration = currentMillisecond < GetNavBoxDataTimeout ? GetNavBoxDataTimeout - currentMillisecond : 1000 - currentMillisecond;

            return Task.Delay(waitDuration, token);
        }

        #endregion Public Methods

        /// <summary>
        /// Continuously polls until a Nav Box is found. Then polls for location and NavData.
        /// This task can be stopped with the passed CancellationToken.
        /// </summary>
        protected async Task DiscoverNavBoxAsync(CancellationToken token)
        {
            try
            {
                token.ThrowIfCancellationRequested();

                // Keep looking until we find a Nav Box and get a battery state response:
                do
                {
                    await RefreshNavBoxStatusAsync(token)
                        .ConfigureAwait(false);
                } while (!TryCommunicateAndSetDiagnosticMode());

                // Then on to polling IP based data:
                while (!m_disposed)
                {
                    // Check if the connection to the navigation system is still available
                    if (!TryCommunicateAndSetDiagnosticMode())
                    {
                        token.ThrowIfCancellationRequested();
                        await RefreshNavBoxStatusAsync(token)
                            .ConfigureAwait(false);
                    }

                    // if no exception has been thrown then we must have get the data...
                    token.ThrowIfCancellationRequested();

                    Logger.PostInfo(ModuleName, "Start gathering information.");

                    await StartGetNavDataPollingAsync(token)
                        .ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                Logger.PostInfo(ModuleName, "Navigation system discovering has been stopped.");
            }
            catch (Exception e)
            {
                // other exceptions may be thrown due to a loss of connection
                // while we are in the middle of a processing...
                Logger.PostError(ModuleName, $"Navigation system stopped by an error: {e.Message.TrimEnd('.')}.", e);
            }
        }

        protected virtual void LostConnectionToNavBox()
        {
            if (m_disposed)
            {
                return;
            }

            // The cast picks the NavBoxData overload; a null clears all three operational flags.
            UpdateOperationalStates((NavBoxData)null);
        }

        protected virtual void OnNavigationDataUpdated(NavigationData navdata)
        {
            NavigationDataUpdated?.Invoke(navdata);
        }

        protected virtual void OnRawDataReceived(string data)
        {
            RawDataReceived?.Invoke(data);
        }

        protected virtual void OnRawDataSent(string data)
        {
            RawDataSent?.Invoke(data);
        }

        /// <summary>
        /// Do a single poll from the Navigation system.
        /// Reports faults with an exception. Any graceful failures of 
        /// the system to report a valid result should be marked in other
        /// result properties.
        /// </summary>
        protected virtual void PollNavigationSystem()
        {
            try
            {
                // Throws on a failed or timed-out request; the catch below decides whether the
                // failure stops polling.
                NavBoxData navBoxData = NavClient.GetNavBoxData(GetNavBoxDataTimeout);

                // OD may not yet be enabled, disabled in Diagnostic mod...
                // Before using data, sanitize it...
                // The sanitizing removes odometer data if the data is not valid.
                m_dataSanitizer.SanitizeOdometry(navBoxData);

                // Nav box diagnostic mode.
                if (SettingsManager.SettingsNavigationDiagnosticLogs != NavLogMode.Off)
                {
                    ReportDiagnostics(navBoxData);
                }

                // Success is reported before the DoP request, so a DoP failure still counts
                // against the fault tolerance below.
                CommunicationFaultTolerance.ReportSuccessfulOperation();
                OnRawDataReceived(navBoxData.RawData);

                NavDoP navDoP = NavClient.GetNavBoxDoP(GetNavBoxDataTimeout);

                var navigationData = new NavigationData(navBoxData, navDoP);
                // The operational flags are refreshed even for a repeated frame that is dropped
                // just after.
                UpdateOperationalStates(navBoxData);

                // When polling very fast, we might get the old frame twice.
                if (LastNavigationData != null && navigationData.GpsTimeUtc == LastNavigationData.GpsTimeUtc)
                {
                    return; //ignore
                }

                LastNavigationData = navigationData;

                #region Ignition event

                // The first reading only records the ignition state; an event is raised only on a
                // later change.
                if (IgnitionState == null)
                {
                    IgnitionState = navBoxData.IgnitionState;
                }
                else if (IgnitionState != navBoxData.IgnitionState)
                {
                    IgnitionState = navBoxData.IgnitionState;
                    OnIgnitionChanged(IgnitionState.Value);
                }

                #endregion

                #region NavigationState event

                LogNavigationStates(navBoxData.State);

                #endregion

                OnNavigationDataUpdated(navigationData);
            }
            catch (Exception e)
            {
                // Only after fault tolerance says too many failures happened in a row is the error
                // rethrown, ending this polling cycle.
                if (CommunicationFaultTolerance.ReportUnsuccessfulOperation())
                {
                    // This error usually result in the a new discovery, not an unrecoverable error.
                    throw;
                }

                // If we miss one poll, that's not a reason to flood the gateway with warnings...
                if (LastNavigationData != null)
                {
                    Logger.PostWarning(ModuleName, $"Getting navigation data failed: {e.Message}");
                }

                LastNavigationData = null;
            }
        }

        /// <summary>
        /// Maps a 9-bit message ID to text; IDs outside the table come back as their decimal
        /// number.
        /// </summary>
        private static string ToDiagnosticMessage(int messageId)
        {
            string[] messages = new[]
            {
                "Setup complete",                                      //    0
                "Setup not completed",                                 //    1
                "RFID FIFO buffer error",                              //    2
                "Can't get RFID calibration data",                     //    3
                "Can't get ODO calibration data",                      //    4
                "No input selected",                                   //    5
                "Invalid coordinates",                                 //    6
                "Coordinates precision recovered",                     //    7
                "GPS not responding",                                  //    8
                "Forcing factory default values",                      //    9
                "Forcing user default values",                         //   10
                "Error writing factory to EEPROM",                     //   11
                "Error writing user to EEPROM",                        //   12
                "Initialization not complete",                         //   13
                "Bad page size",                                       //   14
                "Can't write outside CFG_U section",                   //   15
                "Can't write across pages",                            //   16
                "Error reading from EEPROM",                           //   17
                "Wrong magic value",                                   //   18
                "Unsupported layout",                                  //   19
                "Bad factory CRC",                                     //   20
                "Can't create cfg_r_mutex",                            //   21
                "Can't create cfg_write_queue",                        //   22
                "CFG task write error",                                //   23
                "Message from GPS: {GPS message}",                     //   24
                "Unknown NMEA message ID {NMEA message ID}",           //   25
                "Unknown UBX message Class / ID {UBX message Class, ID}", // 26
                "User write to EEPROM at addr 0x{EEPROM address, EEPROM value}", // 27
                "SPULSE task not responding, state = {task state}",    //   28
                "GPS task not responding, state = {task state}",       //   29
                "Recovered from crash = {crash data}",                 //   30
            };
            // Any ID of 31 or more, or below zero, falls back to its invariant-culture number.
            return messageId >= 0 && messageId < messages.Length ?
                messages[messageId] :
                messageId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps a 5-bit source ID to text; values of 9 or more come back as their decimal number.
        /// </summary>
        private static string ToDiagnosticSource(int sourceId)
        {
            string[] sources = new[]
            {
                "Odometer",
                "Rfid",
                "SpeedPulse",
                "GPS",
                "CFG write",
                "CFG read",
                "CFG setup",
                "Monitor",
                "Main"
            };
            return sourceId >= 0 && sourceId < sources.Length ?
                sources[sourceId] :
                sourceId.ToString(CultureInfo.InvariantCulture);
        }

        private void DiscoverNavClient(CancellationToken token)
        {
            Logger.PostDebug(ModuleName, "Discovering QualaZo Navigation on the network.");

            try
            {
                // Returns units in the order found; the first one is always the one used.
                List<NavigationBoxDescription> foundNavBoxIpAdresses
                    = IpNavBoxDiscovery.DiscoverNavigationMezzanines(m_lprUnitCandidates);

                token.ThrowIfCancellationRequested();

                if (foundNavBoxIpAdresses != null && foundNavBoxIpAdresses.Count > 0)
                {
                    LogIfMultipleNavSystems(foundNavBoxIpAdresses);

                    // The first discovery creates the REST client; later ones only retarget the
                    // existing client.
                    if (NavClient == null)
                    {
                        NavClient = new NavBoxRestClient(foundNavBoxIpAdresses[0].IpAddress, Logger);
                        Logger.PostInfo(ModuleName, $"Using QualaZo Navigation '{foundNavBoxIpAdresses[0].IpAddress}' from '{foundNavBoxIpAdresses[0].LprUnitName}'.");
                    }
                    else
                    {
                        token.ThrowIfCancellationRequested();

                        // False means the found address matches the current one, so nothing
                        // changed.
                        if (NavClient.TryChangeIpAddress(foundNavBoxIpAdresses[0].IpAddress))
                        {
                            Logger.PostInfo(ModuleName, $"Using QualaZo Navigation '{foundNavBoxIpAdresses[0].IpAddress}' from '{foundNavBoxIpAdresses[0].LprUnitName}'.");
                        }
                        else
                        {
                            Logger.PostInfo(ModuleName, "Found the same QualaZo Navigation system on the network.");
                        }
                    }
                }
                else
                {
                    // m_lprUnitCandidates must not be null here; the test constructor passes null,
                    // and the exception that follows is caught and logged below.
                    Logger.PostInfo(ModuleName, "Found no QualaZo Navigation system on the network for {0} candidate units", m_lprUnitCandidates.Length);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                Logger.PostInfo(ModuleName, "Navigation system discovering has been stopped.");
                return;
            }
            catch (Exception e)
            {
                // Eat error when continuously polling.
                // This could cause a drastic increase in memory usage if the error keeps happening!
                Logger.PostError(ModuleName, "Unexpected exception occured during navigation system discovery", e);
            }
        }

        private void LogIfMultipleNavSystems(IList<NavigationBoxDescription> navSystems)
        {
            // Only logs; the caller still uses the first unit in the list.
            if (navSystems.Count > 1)
            {
                // Even if we found more than one nav box, we use the first one found.
                // Network discovery information of the Nav box was unreliable in this case.
                // We believe sometimes we receive notification for the previous IP address of a nav box.

                StringBuilder msg = new StringBuilder("More than one QualaZo Navigation system have been found, ").
                    Append("the first one found will be use for the navigation.");

                msg.AppendLine("Navigation system found: ");
                for (int i = 0; i < navSystems.Count; i++)
                {
                    msg.AppendLine($"{i + 1} : {navSystems[i].IpAddress} on {navSystems[i].LprUnitName}");
                }

                // I believe an error is more like to catch the eye of the users, replicated in log IDE-114675
                Logger.PostError(ModuleName, msg.ToString());
            }
        }

        private void RaiseIsOperationalChangedEvent(EventHandler<IsOperationalEventArgs> operationalEvent,
            bool isOperational)
        {
            if (operationalEvent != null)
            {
                operationalEvent(this, new IsOperationalEventArgs(isOperational));
            }
        }

        /// <summary>
        /// Discovers the navigation system and waits before retrying when it cannot be reached.
        /// </summary>
        private async Task RefreshNavBoxStatusAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            DiscoverNavClient(token);

            token.ThrowIfCancellationRequested();

            // Reachability is checked right after discovery, so a unit that is found but mute
            // still waits the full interval.
            if (!TryCommunicateAndSetDiagnosticMode())
            {
                // Delay this task to let time for the background to retry, if we just fail back-to-back, the CPU and memory explode baddly,
                Logger.PostError(ModuleName, "QualaZo Navigation system is still not reachable. Waiting {0} ms before retrying.", DiscoveryInterval);
                // The token cancels the delay, so Shutdown is not held up by the wait.
                await Task.Delay(DiscoveryInterval, token).ConfigureAwait(false);
            }
        }

        private void ReportDiagnostics(NavBoxData data)
        {
            if (data != null && !string.IsNullOrEmpty(data.DiagnosticBlob))
            {
                // Starts at the least severe level; the loop lowers it to the most severe entry
                // seen, which picks the log level.
                int severity = 3; // Info.

                string[] items = data.DiagnosticBlob.Split(';');

                StringBuilder sb = new StringBuilder();

                const int EntrySize = 4;
                // Each event is four fields: date, seconds, encoded value, context. A trailing
                // partial group is skipped.
                for (int i = 0; i + EntrySize <= items.Length; i += EntrySize)
                {
                    string dateAndTime = items[i];
                    string seconds = items[i + 1];

                    // Encoding: {Severity, Source, and Message ID}
                    // The 16 bits of the encoded value are frisked as follows:
                    // Severity (2 bits):
                    // 0 == Critical,
                    // 1 == Error,
                    // 2 == Warning
                    // 3 == Info,
                    // Source (5 bits).
                    // 0 == Odometer,
                    // 1 == Rfid,
                    // 2 == SpeedPulse,
                    // 3 == GPS,
                    // 4 == CFG write,
                    // 5 == CFG read,
                    // 6 == CFG setup,
                    // 7 == Monitor,
                    // 8 == Main,
                    // **The client shouldn't care, nor need to know, about sources that are not listed above.
                    // Message ID (9 bits).
                    // 0-2 == Placeholder for considerations in setting diagnostic codes.
                    // 3-23 == codes pertaining to errors.
                    // 24-31 == diagnostic messages unrelated to errors

                    ushort value;
                    // The encoded value is hex; an entry that fails to parse is skipped but still
                    // counted in the event total below.
                    if (!ushort.TryParse(items[i + 2], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                    {
                        continue;
                    }

                    // Example: "4605" is 0x4605, giving severity 1 (Error), source 3 (GPS) and
                    // message 5 ("No input selected").
                    int entrySeverity = value >> 14;
                    int sourceId = (value >> 9) & 31;
                    int messageId = (value >> 0) & 511;

                    string context = items[i + 3];

                    if (sb.Length > 0)
                    {
                        sb.Append(Environment.NewLine);
                    }

                    if (entrySeverity < severity)
                    {
                        severity = entrySeverity;
                    }

                    string message = ToDiagnosticMessage(messageId);

                    sb.AppendFormat("{0} {1}: {2} src={3} msg={4} context={5}", dateAndTime, seconds, entrySeverity == 0 ? "Critical" : entrySeverity == 1 ? "Error" : entrySeverity == 2 ? "Warning" : entrySeverity == 3 ? "Info" : "???", ToDiagnosticSource(sourceId), message, context);
                }

                switch (severity)
                {
                    case 0:
                        // Only Critical entries are logged as errors; Error and Warning entries
                        // both go out as warnings.
                        Logger.PostError(ModuleName,
                            "NavBox reported the following {0} events: {1}{2}",
                            items.Length / EntrySize, Environment.NewLine, sb);
                        break;

                    case 1:
                        Logger.PostWarning(ModuleName,
                            "NavBox reported the following {0} events: {1}{2}",
                            items.Length / EntrySize, Environment.NewLine, sb);
                        break;

                    case 2:
                        Logger.PostWarning(ModuleName,
                            "NavBox reported the following {0} events: {1}{2}",
                            items.Length / EntrySize, Environment.NewLine, sb);
                        break;

                    default:
                        Logger.PostInfo(ModuleName,
                            "NavBox reported the following {0} events: {1}{2}",
                            items.Length / EntrySize, Environment.NewLine, sb);
                        break;
                }
            }
        }

        /// <summary>
        /// Off and Simple both map to Normal mode; any other value leaves the unit's mode
        /// unchanged.
        /// </summary>
        private void SetDiagnosticMode(NavLogMode settingsNavigationDiagnosticLogs)
        {
            if (NavClient == null)
            {
                return;
            }

            switch (settingsNavigationDiagnosticLogs)
            {
                case NavLogMode.Off:
                case NavLogMode.Normal:
                    NavClient.SetDiagnosticMode(DiagnosticMode.Normal);
                    break;

                case NavLogMode.Verbose:
                    NavClient.SetDiagnosticMode(DiagnosticMode.Verbose);
                    break;
            }
        }

        /// <summary>
        /// Polls for navigation data every half second while the system is operational.
        /// Will exit when data can't be fetched.
        /// </summary>
        private async Task StartGetNavDataPollingAsync(CancellationToken token)
        {
            try
            {
                // The loop runs while IsOperational stays true; LostConnectionToNavBox clears it,
                // which sends control back to rediscovery.
                while (IsOperational)
                {
                    await WaitForHalfSecond(token)
                        .ConfigureAwait(false);

                    try
                    {
                        // Checked after the delay because WaitForHalfSecond may finish just as
                        // cancellation arrives.
                        token.ThrowIfCancellationRequested();

                        PollNavigationSystem();
                    }
                    catch (OperationCanceledException) when (token.IsCancellationRequested)
                    {
                        // This is a graceful ending.
                        throw;
                    }
                    catch
                    {
                        // When getting nav data failed there's no reason to post a warning.
                        Logger.PostError(ModuleName, "Persistent communication problem, retrying to discover the system again.", DiscoveryInterval);

                        LostConnectionToNavBox();
                    }
                }
            }

            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                Logger.PostInfo(ModuleName,"Navigation system data polling has been stopped.");
                throw;
            }
        }

        private bool TryCommunicateAndSetDiagnosticMode()
        {
            if (NavClient == null)
            {
                return false;
            }

            try
            {
                // Ping and put in diagnostic mode to check if we can communicate
                // with the navigation system
                Logger.PostInfo(ModuleName, "Trying communication with the navigation system");
                Logger.PostInfo(ModuleName, "Try to get navigation data");
                // The returned data is ignored; the call only has to succeed inside the timeout.
                NavClient.GetNavBoxData(GetNavBoxDataTimeout);

                Logger.PostInfo(ModuleName, $"Try to set the diagnostic mode: {SettingsManager.SettingsNavigationDiagnosticLogs}");
                SetDiagnosticMode(SettingsManager.SettingsNavigationDiagnosticLogs);

                Logger.PostInfo(ModuleName, "Communication test succeeded");

                // Setting this is what lets StartGetNavDataPollingAsync enter its loop.
                IsOperational = true;

                return true;
            }
            catch (Exception e)
            {
                Logger.PostInfo(ModuleName, "Test communication exception : " + e.Message);
                return false;
            }
        }

        private void UpdateOperationalStates(NavBoxData navBoxData)
        {
            if (navBoxData == null)
            {
                IsOperational = false;
                IsGpsOperational = false;
                IsOdoOperational = false;
            }
            else
            {
                IsOperational = true;

                // Since the operational status of FixQuality.DoNotTrust == FixQuality.Unknown, we must check against both
                IsGpsOperational = navBoxData.FixQuality != FixQuality.DoNotTrust && navBoxData.FixQuality != FixQuality.Unknown;

                // Odometry counts as operational only when position comes from dead reckoning or
                // there is no valid GPS fix.
                IsOdoOperational = navBoxData.FixQuality == FixQuality.DoNotTrust ||
                                   navBoxData.FixQuality == FixQuality.DeadReckoning;
            }
        }

        private void UpdateOperationalStates(NavigationData navData)
        {
            if (navData == null)
            {
                IsOperational = false;
                IsGpsOperational = false;
                IsOdoOperational = false;
            }
            else
            {
                IsOperational = true;

                // Since the operational status of FixQuality.DoNotTrust == FixQuality.Unknown, we must check against both
                IsGpsOperational = navData.FixQuality != FixQuality.DoNotTrust && navData.FixQuality != FixQuality.Unknown;

                IsOdoOperational = navData.FixQuality == FixQuality.DoNotTrust ||
                                   navData.FixQuality == FixQuality.DeadReckoning ||
                                   navData.FixQuality == FixQuality.ReferenceLocationEdit;
            }
        }

        #endregion Private Methods

        #region Properties

        #region Public Properties

        public bool IsGpsOperational
        {
            get => m_isGpsOperational;
            // The event fires only on a real change, so repeated polls with the same fix do not
            // raise it again.
            protected set
            {
                if (value != IsGpsOperational)
                {
                    m_isGpsOperational = value;
                    RaiseIsOperationalChangedEvent(IsGpsOperationalChanged, m_isGpsOperational);
                }
            }
        }

        public bool IsOdoOperational
        {
            get => m_isOdoOperational;
            protected set
            {
                if (value != IsOdoOperational)
                {
                    m_isOdoOperational = value;
                    RaiseIsOperationalChangedEvent(IsOdoOperationalChanged, m_isOdoOperational);
                }
            }
        }

        /// <summary>
        /// Backed by a volatile field because it is written on the polling thread and read from
        /// other threads.
        /// </summary>
        public bool IsOperational
        {
            get => m_isOperational;
            protected set
            {
                if (value != IsOperational)
                {
                    m_isOperational = value;
                    RaiseIsOperationalChangedEvent(IsOperationalChanged, m_isOperational);
                }
            }
        }

        #endregion Public Properties

        #endregion Properties
    }
}
