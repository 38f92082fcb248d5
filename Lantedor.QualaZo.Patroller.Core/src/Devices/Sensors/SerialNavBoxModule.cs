/*
 * Drives a serial navigation box: it wraps outgoing commands as '>text<', cuts incoming text into
 * such frames, and turns each reply into properties and events. ProcessParsedMessage and
 * FilterMessage sort replies into alerts and 'R_'-prefixed responses and dispatch them by type.
 * Odometry replies are merged with the previous reading and passed through a NavBoxDataSanitizer,
 * so a reset of the box's distance counter does not make the reported arc length go down. A
 * one-shot timer polls the box every second and re-arms itself after each tick, so ticks cannot
 * overlap. ReInitializeNavBox is the only code that starts this timer; it runs from Initialize and
 * after each system resume, pausing polling, zeroing the box, pushing the configured odometer
 * parameters and then restarting polling.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Microsoft.Win32;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public sealed class SerialNavBoxModule : SerialSubmodule, ISerialNavBoxModule
    {
        /// <summary>
        /// Flags attribute allows combined values, but every refresh raised by this class carries a
        /// single flag, for example Scale = 2.
        /// </summary>
        [Flags]
        public enum ParameterTypes
        {
            None = 0,
            Polarity = 1,
            Scale = 2,
            Sensitivity = 4,
            StopTime = 8
        }

        /// <summary>
        /// Delay between the end of one polling tick and the start of the next. It is also the
        /// first delay after ReInitializeNavBox and the base of the expected reception period.
        /// </summary>
        private static readonly TimeSpan NavBoxTimerPeriod = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Seconds between ignition-status requests. The polling tick runs every second, so roughly
        /// every tenth tick sends one.
        /// </summary>
        private const int IgnitionPollingPeriod = 10;

        private readonly SerialNavBoxSettings m_settings;
        /// <summary>
        /// Keeps a running distance correction for as long as this module lives, so it must stay a
        /// single instance per box and is not reset by ReInitializeNavBox.
        /// </summary>
        private readonly NavBoxDataSanitizer m_dataSanitizer = new NavBoxDataSanitizer(MessageManager.This);

        private bool? m_ignitionState;
        private int m_odometerCount;
        private float m_odometerScale;
        private decimal m_odometerSensitivity;
        private bool? m_polarity;
        private Timer m_pollingTimer;
        private decimal m_stopTime;
        /// <summary>
        /// MinValue makes the first elapsed time huge, so ignition is requested on the very first
        /// poll.
        /// </summary>
        private DateTime m_lastIgnitionRequestUtc = DateTime.MinValue;

        /// <summary>
        /// True if the submodule is in calibration mode, false otherwise.
        /// </summary>
        public bool CalibrationMode { get; set; }

        /// <summary>
        /// True if the car is in ignition, false otherwise.
        /// </summary>
        public bool? IgnitionState
        {
            get { return m_ignitionState; }
            private set
            {
                // A null value is ignored. IgnitionChanged fires only when the state really
                // changes, including the first known state: null to false raises false, while
                // false to false raises nothing.
                if (value != null && (m_ignitionState == null || m_ignitionState.Value != value.Value))
                {
                    m_ignitionState = value;
                    RaiseIgnitionChanged(value.Value);
                }
            }
        }

        public Odometry LastOdometry { get; private set; }

        /// <summary>
        /// Gets the odometer counter.
        /// </summary>
        public int OdometerCount
        {
            get { return m_odometerCount; }
            private set
            {
                // OdometerCountChanged fires only when the box reports a different count.
                if (m_odometerCount != value)
                {
                    m_odometerCount = value;
                    RaiseOdometerCountChanged();
                }
            }
        }

        /// <summary>
        /// Gets the odometer scale.
        /// </summary>
        public float OdometerScale
        {
            get { return m_odometerScale; }
            private set
            {
                // Scale, sensitivity and stop time raise ParameterRefreshed on every reply, not
                // only on change. The flag tells listeners whether the value differed, so a reply
                // that confirms an unchanged value is still reported.
                var changed = (m_odometerScale != value);
                m_odometerScale = value;

                RaiseParameterRefreshed(ParameterTypes.Scale, changed);
            }
        }

        /// <summary>
        /// Gets the odometer sensitivity.
        /// </summary>
        public decimal OdometerSensitivity
        {
            get { return m_odometerSensitivity; }
            private set
            {
                var changed = (m_odometerSensitivity != value);
                m_odometerSensitivity = value;

                RaiseParameterRefreshed(ParameterTypes.Sensitivity, changed);
            }
        }

        /// <summary>
        /// Gets the odometer polarity.
        /// </summary>
        public bool? Polarity
        {
            get { return m_polarity; }
            private set
            {
                // Same rule as IgnitionState but with no event: null is ignored and only a
                // different value is stored. The value comes only from the box's reply to
                // SET_BACKUP_POLARITY.
                if (value != null && (m_polarity == null || m_polarity.Value != value.Value))
                {
                    m_polarity = value;
                }
            }
        }

        /// <summary>
        /// Gets the stop time to determine when the vehicle is considered parked.
        /// </summary>
        public decimal StopTime
        {
            get { return m_stopTime; }
            private set
            {
                var changed = (m_stopTime != value);
                m_stopTime = value;

                RaiseParameterRefreshed(ParameterTypes.StopTime, changed);
            }
        }

        /// <summary>
        /// Occurs when the ignition state change.
        /// </summary>
        public event Action<bool> IgnitionChanged;

        /// <summary>
        /// Occurs when the odometer step count has changed.
        /// </summary>
        public event EventHandler OdometerCountChanged;

        public event EventHandler<OdometryEventArgs> OdometryUpdated;

        /// <summary>
        /// Occurs when a settings has been refreshed.
        /// </summary>
        public event Action<ParameterTypes, bool> ParameterRefreshed;

        /// <summary>
        /// Leaves settings and timer unset, so Initialize does nothing for an instance built this
        /// way.
        /// </summary>
        public SerialNavBoxModule()
            : base(SubmoduleType.NavBox)
        {
        }

        public SerialNavBoxModule(ISerialPort serialPort, SerialNavBoxSettings settings)
            : base(serialPort, SubmoduleType.NavBox)
        {
            m_settings = settings;
            // Created dormant, with due time and period both infinite; ReInitializeNavBox is what
            // arms it.
            m_pollingTimer = new Timer(OnPollingTimerTick, null, Timeout.Infinite, Timeout.Infinite);

            // SystemEvents is static and keeps a reference to this handler, so Dispose must
            // unsubscribe or the module stays reachable.
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SystemEvents.PowerModeChanged -= OnPowerModeChanged;

                if (m_pollingTimer != null)
                {
                    m_pollingTimer.Dispose();
                    // Nulling the field tells a tick already running in OnPollingTimerTick not to
                    // re-arm the disposed timer.
                    m_pollingTimer = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Consumes complete '&gt;...&lt;' frames from the front of the buffer and leaves a partial
        /// frame for the next call. For example, 'xx&gt;R_GET_DISTANCE,12.5&lt;&gt;R_' logs and
        /// drops 'xx', queues 'R_GET_DISTANCE,12.5', then stops with '&gt;R_' left in the buffer.
        /// Text without any '&gt;' is logged and dropped entirely.
        /// </summary>
        protected override void OnBufferChanged(ref string buffer)
        {
            do
            {
                var indexStart = buffer.IndexOf('>');
                if (indexStart == -1)
                {
                    // Flush buffer.
                    Tracer.TraceWarning("Discarded data (no leading '>'): {0}", buffer);

                    buffer = string.Empty;
                }
                else
                {
                    // Adjust buffer start.
                    if (indexStart != 0)
                    {
                        Tracer.TraceWarning("Discarded data (preceding leading '>'): {0}",
                            buffer.Substring(0, indexStart));

                        buffer = buffer.Remove(0, indexStart);
                    }

                    var indexEnd = buffer.IndexOf('<');
                    if (indexEnd == -1)
                    {
                        // End of message not yet received
                        break;
                    }

                    // Get raw message data.
                    var message = buffer.Substring(1, indexEnd - 1);

                    // Enqueue a parsed version of the raw message.
                    QueueParsedMessages(message);

                    // Remove extracted data from buffer.
                    buffer = buffer.Remove(0, indexEnd + 1);
                }
            } while (buffer.Length != 0);
        }

        /// <summary>
        /// Runs on a thread-pool timer thread and sends nothing while the port is closed, though it
        /// still re-arms.
        /// </summary>
        private void OnPollingTimerTick(object state)
        {
            try
            {
                if (SerialPort.IsOpen)
                {
                    // Refresh ignition state.
                    var nowUtc = DateTime.UtcNow;
                    // The second test catches a clock set backwards; without it, the elapsed time
                    // would stay negative and ignition would not be requested until the clock
                    // caught up.
                    if (nowUtc - m_lastIgnitionRequestUtc >= TimeSpan.FromSeconds(IgnitionPollingPeriod) ||
                        nowUtc < m_lastIgnitionRequestUtc)
                    {
                        m_lastIgnitionRequestUtc = nowUtc;
                        RequestIgnitionStatus();
                    }

                    //Refresh odometry count.
                    if (CalibrationMode)
                    {
                        Send(MessageType.GET_ODOMETER_COUNT);
                    }

                    // Distance is requested before inertial position, so each inertial reply
                    // normally follows a distance reply and picks up its arc length through Merge.
                    if (m_settings.UseOdometry)
                    {
                        Send(MessageType.GET_DISTANCE);
                        Send(MessageType.GET_INERTIAL_POSITION);
                    }
                }
            }
            finally
            {
                // The timer is one-shot and re-armed here even when the body throws, so the next
                // tick starts a full period after this one ends. Reading the field once guards
                // against Dispose nulling it between the null check and the call.
                var timer = m_pollingTimer;
                if (timer != null)
                {
                    try
                    {
                        timer.Change((long) NavBoxTimerPeriod.TotalMilliseconds, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        // The module was disposed while this tick was running; polling ends here.
                    }
                }
            }
        }

        /// <summary>
        /// On resume from suspend the box is reset and reconfigured, because ReInitializeNavBox
        /// also restarts polling.
        /// </summary>
        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                ReInitializeNavBox();
            }
        }

        /// <summary>
        /// Does nothing without settings. With odometry off, the only regular poll is the ignition
        /// request every 10 seconds, so the expected reception period is 12 seconds. With odometry
        /// on it is 1 + 2 = 3 seconds.
        /// </summary>
        public override void Initialize()
        {
            if (m_settings != null)
            {
                base.Initialize();

                if (!m_settings.UseOdometry)
                {
                    ExpectedDataReceptionPeriod = TimeSpan.FromSeconds(12);
                }
                else
                {
                    // Take in account the timer tolerance.
                    ExpectedDataReceptionPeriod = NavBoxTimerPeriod + TimeSpan.FromSeconds(2);
                }

                ReInitializeNavBox();
            }
        }

        public void RequestIgnitionStatus()
        {
            Send(MessageType.GET_IGNITION_STATUS);
        }

        /// <summary>
        /// The Request methods only send a query. The answer arrives later through
        /// ProcessMessageAnswer, which sets the matching property and raises its event.
        /// </summary>
        public void RequestOdomoterScale()
        {
            Send(MessageType.GET_ODOMETER_SCALE);
        }

        public void RequestOdomoterSensitivity()
        {
            Send(MessageType.GET_ODOMETER_SENSITIVITY);
        }

        public void RequestStopTime()
        {
            Send(MessageType.GET_STOP_TIME);
        }

        /// <summary>
        /// Zeroes position, speed, heading, distance and step count on the box. The sanitizer then
        /// sees the drop in distance as a regression and offsets later readings.
        /// </summary>
        public void ResetInertial()
        {
            // This resets arc length as well as inertial data (i.e. x, y, speed, heading)
            Send(MessageType.SET_INERTIAL_POSITION, "0.0,0.0,0.0,0.0");
            Send(MessageType.SET_DISTANCE, "0.0");
            Send(MessageType.SET_ODOMETER_COUNT, "0.0");
        }

        /// <summary>
        /// Set the scale factor.
        /// </summary>
        /// <param name="scale">The scale factor</param>
        public void SetOdomoterScale(float scale)
        {
            Send(MessageType.SET_ODOMETER_SCALE, scale);
        }

        /// <summary>
        /// Set the sensitivity factor.
        /// </summary>
        /// <param name="sensitivity">The sensitivity factor.</param>
        public void SetOdomoterSensitivity(decimal sensitivity)
        {
            Send(MessageType.SET_ODOMETER_SENSITIVITY, sensitivity);
        }

        /// <summary>
        /// True sends POSITIVE and false sends NEGATIVE; Polarity itself changes only when the box
        /// answers.
        /// </summary>
        public void SetPolarity(bool polarity)
        {
            Send(MessageType.SET_BACKUP_POLARITY, polarity ? "POSITIVE" : "NEGATIVE");
        }

        /// <summary>
        /// Set the odometer stop time.
        /// </summary>
        /// <param name="stopTime">The stop time parameter.</param>
        public void SetStopTime(float stopTime)
        {
            Send(MessageType.SET_STOP_TIME, stopTime);
        }

        /// <summary>
        /// Toggle the actual polarity.
        /// </summary>
        public void TogglePolarity()
        {
            // Unknown polarity counts as false, so the first toggle sends POSITIVE, and true
            // becomes NEGATIVE. Polarity updates only on the box's reply, so two toggles before a
            // reply send the same value.
            var polarityValue = !Polarity.HasValue || !Polarity.Value;
            SetPolarity(polarityValue);
        }

        /// <summary>
        /// Rejects messages with the fixed leading prefix and drops ERROR replies. It then strips
        /// leftover frame markers and routes alerts by AlertType and responses by MessageType; a
        /// name matching neither enum throws ArgumentException.
        /// </summary>
        protected override void ProcessParsedMessage(string message)
        {
            if (message.StartsWith("QualaZo"))
            {
                throw new ArgumentException(
                    string.Format("Parameter represents a Telcom box message, which is no longer supported. [{0}]",
                        message), "message");
            }

            if (message.StartsWith("ERROR,"))
            {
                Tracer.TraceWarning("Discarded message: {0}", message);
                return;
            }

            // Remove PREFIX and SUFFIX
            if (message.IndexOf('>') != -1)
            {
                // Keeps only the text after the first '>' and before the first '<'.
                message = message.Substring(message.IndexOf('>') + 1);
            }
            if (message.IndexOf('<') != -1)
            {
                message = message.Substring(0, message.IndexOf('<'));
            }

            string[] tokens;
            bool isAlert;

            if (!FilterMessage(message, out tokens, out isAlert))
            {
                return;
            }

            // Alert messages don't use a serial identifier, while client-triggered message responses
            // begin with the client request's identifier.
            if (isAlert)
            {
                // Enum.IsDefined needs the exact member name, case included.
                if (Enum.IsDefined(typeof (AlertType), tokens[0]))
                {
                    //A simple but valid alert was received. We can process the request
                    ProcessAlertAnswer((AlertType) Enum.Parse(typeof (AlertType), tokens[0]));
                }
                else
                {
                    throw new ArgumentException(string.Format("Unknown NavBox alert: {0}", message), "message");
                }
            }
            else
            {
                if (Enum.IsDefined(typeof (MessageType), tokens[0]))
                {
                    //A simple but valid message was received. We can process the request
                    ProcessMessageAnswer((MessageType) Enum.Parse(typeof (MessageType), tokens[0]), tokens);
                }
                else
                {
                    throw new ArgumentException(string.Format("Unknown NavBox message: {0}", message), "message");
                }
            }
        }

        /// <summary>
        /// Sets isAlert for text starting with 'EVENT_' and splits on commas. It strips 'R_' from
        /// response names so they match MessageType: 'R_GET_DISTANCE,12.5' gives tokens
        /// GET_DISTANCE and 12.5. Returns false for ERROR and GYRO_OFFSET messages, which the
        /// caller drops; any other text without 'R_' throws.
        /// </summary>
        private static bool FilterMessage(string message, out string[] tokens, out bool isAlert)
        {
            // Basic filtering to differentiate request/response from NavBox alerts/warnings
            isAlert = message.StartsWith("EVENT_");
            tokens = message.Split(',');

            var isError = (tokens[0] == "ERROR");
            var isGyroOffset = tokens[0].StartsWith("GYRO_OFFSET");

            if (!isAlert && !isError && !isGyroOffset)
            {
                if (!tokens[0].StartsWith("R_"))
                {
                    throw new Exception(string.Format("Malformed NavBox answer: {0}", message));
                }
                
                // Remove response prefix from the first token
                tokens[0] = tokens[0].Substring(2);
            }

            return !(isGyroOffset || isError);
        }

        /// <summary>
        /// Only EVENT_IGNITION_OFF has an effect; other defined alerts are accepted and ignored.
        /// </summary>
        private void ProcessAlertAnswer(AlertType alertType)
        {
            switch (alertType)
            {
                case AlertType.EVENT_IGNITION_OFF:
                    Tracer.TraceInformation("Ignition off received.");

                    IgnitionState = false;
                    break;
            }
        }

        private void ProcessMessageAnswer(MessageType messageType, string[] tokens)
        {
            switch (messageType)
            {
                case MessageType.GET_INERTIAL_POSITION:
                case MessageType.GET_DISTANCE:
                    var odometry = Odometry.Parse(messageType, tokens);

                    if (odometry == null)
                    {
                        Tracer.TraceWarning("Invalid odometry message received: {0}", messageType);
                        return;
                    }

                    // Merge carries values over only when the two readings differ in type. A
                    // distance reply keeps the previous position, speed and heading; an inertial
                    // reply keeps the previous arc length.
                    if (LastOdometry != null)
                    {
                        odometry.Merge(LastOdometry);
                    }

                    // Only arc-length readings are adjusted. If the last raw distance was 500 and
                    // a reset brings 20, the correction grows by 480 and the reading becomes 500;
                    // a following 30 becomes 510.
                    m_dataSanitizer.SanitizeOdometry(odometry);

                    LastOdometry = odometry;
                    
                    // Listeners are notified once per inertial reply, which already holds the
                    // merged, corrected arc length; distance replies are only stored.
                    if (odometry.DataType == Odometry.OdometryDataType.InertialPosition)
                    {
                        RaiseOdometryUpdated(LastOdometry);
                    }
                    break;
                case MessageType.GET_ODOMETER_COUNT:
                    // Parse throws FormatException on a non-numeric token, and the exception
                    // propagates out of ProcessParsedMessage.
                    OdometerCount = Int32.Parse(tokens[1], CultureInfo.InvariantCulture);
                    break;
                case MessageType.GET_ODOMETER_SCALE:
                    OdometerScale = Single.Parse(tokens[1], CultureInfo.InvariantCulture);
                    break;
                case MessageType.GET_ODOMETER_SENSITIVITY:
                    OdometerSensitivity = decimal.Parse(tokens[1], CultureInfo.InvariantCulture);
                    break;
                case MessageType.GET_STOP_TIME:
                    StopTime = decimal.Parse(tokens[1], CultureInfo.InvariantCulture);
                    break;
                case MessageType.GET_IGNITION_STATUS:
                    // Any value other than "ON" is read as ignition off.
                    IgnitionState = (tokens[1] == "ON");
                    break;
                case MessageType.SET_BACKUP_POLARITY:
                    Polarity = (tokens[1] == "POSITIVE");
                    break;
            }
        }

        private void RaiseIgnitionChanged(bool state)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // the check and the call.
            var handler = IgnitionChanged;

            if (handler != null)
            {
                handler(state);
            }
        }

        private void RaiseOdometerCountChanged()
        {
            var handler = OdometerCountChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseOdometryUpdated(Odometry odometry)
        {
            var handler = OdometryUpdated;

            if (handler != null)
            {
                handler(this, new OdometryEventArgs(odometry));
            }
        }

        private void RaiseParameterRefreshed(ParameterTypes parameterTypes, bool changed)
        {
            var handler = ParameterRefreshed;

            if (handler != null)
            {
                handler(parameterTypes, changed);
            }
        }

        /// <summary>
        /// Order matters: polling stops first so its replies don't interleave with setup, then the
        /// box is zeroed and configured, then the timer is rearmed for its first tick one period
        /// later.
        /// </summary>
        private void ReInitializeNavBox()
        {
            // Ensure the NavBox isn't polled getGpsData until initialization completes.
            m_pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);

            ResetInertial();

            // The settings store sensitivity as int, which widens to decimal for this call.
            SetOdomoterScale(m_settings.OdometerScale);
            SetOdomoterSensitivity(m_settings.OdometerSensitivity);
            SetStopTime(m_settings.OdometerStopTime);
            // Reverse mode true sends NEGATIVE polarity.
            SetPolarity(!m_settings.OdometerReverseMode);

            // Request values to re-establish the state
            RequestIgnitionStatus();
            // Only ignition and sensitivity are read back here; scale and stop time refresh only
            // through their own Request methods.
            RequestOdomoterSensitivity();

            // Ensure the NavBox in polled for inertial data.
            m_pollingTimer.Change((long) NavBoxTimerPeriod.TotalMilliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// The numeric overloads format with the invariant culture, so a scale of 0.2 is sent as
        /// "SET_ODOMETER_SCALE,0.2" whatever the system locale.
        /// </summary>
        private void Send(MessageType messageType)
        {
            SendToControler(messageType.ToString());
        }

        private void Send(MessageType messageType, decimal pParameter)
        {
            SendToControler(string.Format("{0},{1}", messageType,
                pParameter.ToString(CultureInfo.InvariantCulture)));
        }

        private void Send(MessageType messageType, float parameter)
        {
            SendToControler(string.Format("{0},{1}", messageType,
                parameter.ToString(CultureInfo.InvariantCulture)));
        }

        private void Send(MessageType messageType, string parameters)
        {
            SendToControler(string.Format("{0},{1}", messageType, parameters));
        }

        private void SendToControler(string value)
        {
            // Every command waits 50 ms first, so ReInitializeNavBox's nine commands take at least
            // 450 ms on the calling thread.
            Thread.Sleep(50);
            var data = ">" + value + "<";

            try
            {
                // Write errors are logged and not rethrown, and a null port sends nothing.
                if (SerialPort != null)
                {
                    SerialPort.Write(data);
                }
            }
            catch (System.IO.IOException ex)
            {
                Tracer.TraceError("Could not send NavBox message ({0}) on port {1}. {2}", value, SerialPort?.PortName, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Tracer.TraceError("Could not send NavBox message ({0}) on port {1}. {2}", value, SerialPort?.PortName, ex);
            }
            catch (InvalidOperationException ex) 
            {
                Tracer.TraceError("Could not send NavBox message ({0}) on port {1}. {2}", value, SerialPort?.PortName, ex);
            }

            // Raised even when the port was null or the write failed.
            RaiseRawDataSent(data);
        }
    }
}
