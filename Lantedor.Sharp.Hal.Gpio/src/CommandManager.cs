using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Lantedor.Sharp.Hal.Gpio
{
    /// <summary>
    /// Sends text commands to the I/O controller over a serial link, one at a time under _lock, and
    /// waits for the matching reply. It also turns unsolicited board messages into
    /// GpioEventReceived events.
    /// </summary>
    public class CommandManager : IDisposable
    {
        //Wavelength type constants
        private const double ID0_590NM_LR_LOWER         = 0.20;

        private const double ID0_780NM_LOWER            = 0.45;

        private const double ID0_850NM_LR_LOWER         = 0.75;

        private const double ID0_940NM_LOWER            = 1.05;

        private const double ID0_850NM_HP_SR_LOWER      = 1.35;

        private const double ID0_850NM_SR_LOWER         = 1.65;

        private const double ID0_850NM_HP_LR_LOWER      = 1.95;

        private const double ID0_590NM_SR_LOWER         = 2.25;

        private const double ID0_590NM_SR_UPPER         = 2.55;
        
        // This struct describes a calibration data
        // Converter is used by GX serial port
        // Onvif serial port just uses array of bytes
        [TypeConverter(typeof(CalibrationDataConverter))]
        public struct CalibrationData
        {
            public byte[] Data;
            
            public CalibrationData(byte[] data)
            {
                Data = data;
            }
        }

        // This class is responsible for converting the struct into either a byte[] (ONVIF serial port)
        // or a string (GX serial port)
        public class CalibrationDataConverter : TypeConverter
        {
            // Overloaded method that takes a string as its value,
            // and returns a struct representing the calibration data
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return true;
                else
                    return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
            {
                if (value is String)
                {
                    String s = (String)value;
                    CalibrationData calData = new CalibrationData();
                    // The buffer is always 50 bytes, so at most 100 hex characters fit. A shorter
                    // string fills the front of the buffer and leaves the rest zero. For example,
                    // "0AFF" gives 0x0A, 0xFF followed by 48 zero bytes.
                    calData.Data = new byte[50];

                    //Check incoming string is not too long, and not an odd number of characters
                    if (s.Length > calData.Data.Length * 2 || s.Length % 2 != 0)
                        return null;

                    try
                    {
                        for (int i = 0; i < s.Length / 2; ++i)
                        {
                            // Convert.ToByte with base 16 accepts upper or lower case hex digits.
                            // A non-hex pair throws, and the exception falls through to the null
                            // return below.
                            calData.Data[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
                        }
                        return calData;
                    }
                    catch (Exception)
                    {
                    }
                }   // end-if is String

                    // Given type is not a supported type, defer to the base class
                else return base.ConvertFrom(context, culture, value);
                // This is reached only for a string input whose hex pairs could not be parsed.
                return null;
            }   // end-ConvertFrom

            // Overriden method that takes a calibration data struct and
            // converts it into a user-friendly string for the property grid
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return true;
                else
                    return base.CanConvertTo(context, destinationType);
            }

            public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    String s = "";

                    if (value is CalibrationData)
                    {
                        CalibrationData calData = (CalibrationData)value;

                        // Arrays longer than 50 bytes are converted to an empty string, not
                        // truncated.
                        if (calData.Data != null && calData.Data.Length <= 50)
                        {
                            foreach (byte b in calData.Data)
                            {
                                // Each byte becomes exactly two upper-case hex digits. For
                                // example, {0x0A, 0xFF} gives "0AFF", which ConvertFrom reads
                                // back.
                                s += String.Format("{0:X2}", b);
                            }
                        }
                    }
                    return s;
                }
                // Given type is not a supported type, defer to the base class
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }   // end-class CalibrationDataConverter

        /// <summary>
        /// Enumeration of the different reader modes available to the user. Blink sequences for the status LED vary depending on the reader mode selected by the user.
        /// </summary>
        public enum BlinkMode
        {
            /// <summary>
            /// Windows OS is booting
            /// </summary>
            WindowsBooting  = 0,
            /// <summary>
            /// LPR Reader application is starting after the WindowsOS has been booted
            /// </summary>
            LprStarting     = 1,
            /// <summary>
            /// LPR Reader application is running and waiting for commands from the host
            /// </summary>
            LprRunning      = 2,
            /// <summary>
            /// Used for locating a specific reader so that the camera position in the vehicle can be determined
            /// </summary>
            Locate          = 4,
        }

        /// <summary>
        /// Identification number for the camera's orientation
        /// </summary>
        public enum CameraOrientationType
        {
            Right           = 0,
            Left            = 1,
            None            = 2,
            FrontCenter     = 3,
            RearLeft        = 4,
            RearRight       = 5,
            RearCenter      = 6,

            RightFront = 7,

            LeftFront = 8,

            LeftRear = 9,

            RightRear = 10
        }

        /// <summary>
        /// Specifies which current point you are interested in querying
        /// </summary>
        /// <remarks>Old version of the illum fpga only supports 5A constants</remarks>
        public enum CurrentPoint
        {
            /// <summary>
            /// Peak Current Feedback
            /// </summary>
            _IPK_FB = 0,
            /// <summary>
            /// Window
            /// </summary>
            _WIN    = 1,
            /// <summary>
            /// Phase A
            /// </summary>
            _MA_AMP = 2,
            /// <summary>
            /// Phase B
            /// </summary>
            _MB_AMP = 3,
            /// <summary>
            /// Phase C
            /// </summary>
            _MC_AMP = 4,
        }

        /// <summary>
        /// Allows the host to discriminate between the various events sent by the GPIO
        /// </summary>
        public enum GpioEvent
        {
            OverTemperatureAlarm = 0,
            OverTemperatureAlarmClear,
            ThermalShutdown
        }

        // define a delegate that passes the event type from the triggered event
        public delegate void GpioEventHandler(object sender, GpioEvent gpioEvt);
        public event GpioEventHandler GpioEventReceived = null;

        /// <summary>
        /// Allows the host to control and discriminate the various illumination control modes available
        /// </summary>
        public enum IllumCtrlModeType
        {
            Nominal2A       = 0,
            Nominal3A       = 1,
            Nominal4A       = 2,
            Nominal5A       = 3,
            Nominal2A7      = 4,
            Reserved        = 5,
        }

        /// <summary>
        /// Allows the host to identify the discrete illumination types
        /// </summary>
        public enum IllumIDType
        {
            NoneInstalled                           = 0,
            Wavelength590nmLongRange                = 1,
            Wavelength780nm                         = 2,
            Wavelength850nmLongRange                = 3,
            Wavelength940nm                         = 4,
            Wavelength850nmHighPowerShortRange      = 5,
            Wavelength850nmShortRange               = 6,
            Wavelength850nmHighPowerLongRange       = 7,
            Wavelength590nmShortRange               = 8,
        }

        /// <summary>
        /// IO Expanders
        /// </summary>
        public enum IoExpanderDevice
        {
            /// <summary>
            /// Power supply
            /// </summary>
            _PS = 0,
            /// <summary>
            /// Illumination
            /// </summary>
            _ILL = 1,
        }

        /// <summary>
        /// Cached modem metrics data
        /// </summary>
        public struct ModemMetrics
        {
            public bool ValidMetrics;
            public string ModemImei;
            public string ModemModel;
            public string ModemVersion;
            public string CarrierName;
            public string CarrierCode;
            public string CarrierRegStatus;
            public bool DataContextActive;
            public int Rssi;
            public int SignalBars;
            public double Ber;
            public long TxBytes;
            public long RxBytes;
        }

        /// <summary>
        /// Various negotiation methods and "special" modes the mobile modem can be put into
        /// </summary>
        public enum ModemModeType
        {
            // In ModemReset mode, modem waits for ModemConnect command to be issued
            // to start attempting connection.
            Reset           = 0,
            // In ModemTest mode, modem will NOT stop trying to connect following
            // ModemConnect command.The Modem status will be set to ModemTestMode
            // once all status events have been issued by the modem.
            Test            = 1,
            // In ModemDisconnect mode, modem will NOT connect following a
            // ModemConnect command.The modem status will be set to ModemfDisconnected
            // once all status events have been issued by the modem.
            Disconnect      = 2,
            // In ModemAuto mode, modem will place itself into ModemConnected state
            // following initialization
            Auto            = 3
        }

        // This structure is the list of possible states the modem can be in
        public enum ModemStatusType
        {
            // Modem is turned off
            Idle            = 0,
            // Error occurred with modem, most times this is transient in nature
            ModemFail       = 1,
            // Test mode - SIM lock config, test apps on modem may be used
            TestMode        = 2,
            // Modem device type and configuration is initialized
            Initd           = 3,
            // Modem is ready to accept a connect command
            Ready           = 4,
            // Connection established with rogers network
            Connected       = 5,
            // Connection request failed (i.e. could not authenticate to network)
            ConnectionFail  = 6,
        }

        /// <summary>
        /// This is the list of accelerometer calibration status
        /// </summary>
        public enum NavCalibStatus
        {
            NavCalibInProgress          = 1,
            ErrorInNavCalibration       = 2
        }

        /// <summary>
        /// This is the list of accelerometer (navigation) error types
        /// </summary>
        public enum NavStatusErrors
        {
            NoNavErrors                 = 0,
            NavGpsError                 = 1
        }

        /// <summary>
        /// This is the list of odometer calibration status
        /// </summary>
        public enum OdoCalibStatus
        {
            OdoCalibInProgress          = 1,
            ErrorInOdoCalibration       = 2
        }

        /// <summary>
        /// Temperature sensor types
        /// </summary>
        public enum TemperaturePoint
        {
            _CONTROLLER = 0,
            /// <summary>
            /// Board temp near PSU
            /// </summary>
            _PSU        = 1,
            /// <summary>
            /// Board temp near cpu
            /// </summary>
            _CPU        = 2,
            /// <summary>
            /// Board temp near SYS
            /// </summary>
            _SYS        = 3,
        }

        /// <summary>
        /// Specifies which voltage point you are interested in querying
        /// </summary>
        public enum VoltagePoint
        {
            /// <summary>
            /// 3.3V
            /// </summary>
            _3_3V   = 0,
            /// <summary>
            /// VIN
            /// </summary>
            _VIN    = 1,
            /// <summary>
            /// 12V_1
            /// </summary>
            _12V_1  = 2,
            /// <summary>
            /// 12V_2
            /// </summary>
            _12V_2  = 3,
            /// <summary>
            /// 5V
            /// </summary>
            _5V     = 4,
            /// <summary>
            /// VLEDA
            /// </summary>
            _VLEDA  = 5,
            /// <summary>
            /// ID0
            /// </summary>
            _ID0    = 6,
            /// <summary>
            /// Feedback Current 5V
            /// </summary>
            _IB_5V  = 7,
            /// <summary>
            /// Battery
            /// </summary>
            _BAT    = 8
        }

        /// <summary>
        /// The default reply timeout is 500 ms. It can be changed through MessageTimeout.
        /// </summary>
        private int _MessageTimeout = 500;    // Expect the MessageTimeout to be in ms

        // Serial port
        // A message manager using the default \r\n message separator
        private SerialMessageManager _MessageManager;
        /// <summary>
        /// Only one command is outstanding at a time. Unsolicited messages are checked against it
        /// in ParseMessage.
        /// </summary>
        private Command _Command;

        /// <summary>
        /// This lock serialises command and reply exchanges, so only one _Command is outstanding at
        /// a time.
        /// </summary>
        private object _lock;

        // Property to support the value of the MessageTimeout
        public int MessageTimeout {
            get
            {
                int retVal;
                lock (_lock)
                {
                    retVal = _MessageTimeout;
                }
                return retVal;
            }
            set
            {
                lock (_lock)
                {
                    _MessageTimeout = value;
                }
            }

        }

        // WatchdogDelay property
        public int WatchdogDelay {
            get
            {
                int retVal;
                // Reading this property sends a query to the board, and it can throw on timeout or
                // a malformed reply.
                lock (_lock)
                {
                    retVal = GetWatchdogDelay();
                }
                return retVal;
            }
            set
            {
                // Setting this property sends a command. If the board does not acknowledge it, a
                // TimeoutException or ArgumentException is raised.
                lock (_lock)
                {
                    SetWatchdogDelay(value);
                }
            }   // end-set
        }

        // StatusLedCovertMode property
        public bool StatusLedCovertMode {
            get 
            {
                bool retVal;
                lock (_lock)
                {
                    retVal = GetStatusLedCovertMode();
                }
                return retVal;
            }
            set
            {
                lock (_lock)
                {
                    SetStatusLedCovertMode(value);
                }
            }
        }
    
        // StatusLedBlinkMode property
        public BlinkMode StatusLedBlinkMode {
            get 
            {
                BlinkMode retVal;
                lock (_lock)
                {
                    retVal = GetStatusLedBlinkMode();
                }
                return retVal;
            }
            set
            {
                lock (_lock)
                {
                    SetStatusLedBlinkMode(value);
                }
            }
        }

        // GpioVersion property
        public string GpioVersion {
            get
            {
                string retVal;
                lock (_lock)
                {
                    retVal = GetVersion();
                }
                return retVal;
            }
        }

        // IllumID property
        public CommandManager.IllumIDType IllumID {
            get
            {
                CommandManager.IllumIDType retVal;
                lock (_lock)
                {
                    retVal = GetIllumID();
                }
                return retVal;
            }
        }

        // IllumCtrlRev property
        public int IllumCtrlRev {
            get
            {
                int retVal;
                lock (_lock)
                {
                    retVal = GetIllumCtrlRev();
                }
                return retVal;
            }
        }

        // IllumCtrlAssy property
        public int IllumCtrlAssy {
            get
            {
                int retVal;
                lock (_lock)
                {
                    retVal = GetIllumCtrlAssy();
                }
                return retVal;
            }
        }

        // IllumCtrlMode property
        public IllumCtrlModeType IllumCtrlMode {
            get
            {
                IllumCtrlModeType retVal;
                lock (_lock)
                {
                    retVal = GetIllumCtrlMode();
                }
                return retVal;
            }
        }


        // ShutterMode property
        public int VideologyShutterMode {
            get
            {
                int retVal;
                lock (_lock)
                {
                    retVal = GetVideologyShutterMode();
                }
                return retVal;
            }
            set
            {
                lock (_lock)
                {
                    SetVideologyShutterMode(value);
                }
            }

        }

        // This property tells us whether or not the serial port is connected
        public bool DisconnectedMode { get; set; }

        /// <summary>
        /// Validates and converts a string to the expected type
        /// </summary>
        /// <param name="Data">The string data that we want to validate</param>
        /// <param name="ExpectedType">The expected type of the string data</param>
        /// <param name="obj">Filled out only if the new object is a valid type as specified by the ExpectedType parameter. Otherwise, it is null by default.</param>
        /// <returns>True if the Data parameter was converted from a string into a valid ExpectedType value, otherwise false. The converted value is returned out through the "obj" paramater</returns>
        public bool ValidateAndConvertReply(string Data, Type ExpectedType, out object obj)
        {
            obj = null;

            // In disconnected mode every reply counts as valid and obj holds the expected type's
            // default value (0, 0.0, false, an enum's zero value; null for a reference type).
            if (DisconnectedMode)
            {
                obj = ExpectedType.IsValueType ? Activator.CreateInstance(ExpectedType) : null;
                return true;
            }
            if (Data == null)
            {
                // A null reply fails validation outside disconnected mode.
                return false;
            }
            if (ExpectedType == typeof(int))
            {
                try
                {
                    obj = Convert.ToInt32(Data);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else if (ExpectedType == typeof(bool))
            {
                // Booleans are accepted only as the exact upper-case words "ON" and "OFF". Any
                // other text fails validation.
                if (Data == "ON")
                {
                    obj = true;
                    return true;
                }
                if (Data == "OFF")
                {
                    obj = false;
                    return true;
                }
                return false;
            }
            else if (ExpectedType == typeof(double))
            {
                try
                {
                    obj = Convert.ToDouble(Data, CultureInfo.InvariantCulture);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else if (ExpectedType == typeof(BlinkMode))
            {
                // Only these three reply words are recognised. Locate has no reply text here and
                // fails validation.
                if (Data == "WINDOWS_BOOTING")
                {
                    obj = BlinkMode.WindowsBooting;
                    return true;
                }
                if (Data == "LPR_STARTING")
                {
                    obj = BlinkMode.LprStarting;
                    return true;
                }
                if (Data == "LPR_RUNNING")
                {
                    obj = BlinkMode.LprRunning;
                    return true;
                }
                return false;
            }
            else
            {
                // Any other expected type is returned unchanged as the raw reply string.
                obj = Data;
                return true;
            }
        }   // end-ValidateAndConvertReply

        /// <summary>
        /// Validates that the string can be converted to the expected type
        /// </summary>
        /// <param name="Data">The string data that we want to validate</param>
        /// <param name="ExpectedType">The expected type of the string data</param>
        /// <returns>True if the Data parameter can be converted into the specified ExpectedType, otherwise false.</returns>
        public bool ValidateAndConvertReply(string Data, Type ExpectedType)
        {
            object obj;
            // The converted value is discarded, so only the parse check remains.
            return ValidateAndConvertReply(Data, ExpectedType, out obj);
        }

        //
        //Constructors
        //

        /// <summary>
        /// Constructs a CommandManager object (and its inner SerialMessageManager object)
        /// </summary>
        /// <param name="PortName">Serial port to use (eg: COM1)</param>
        /// <param name="BaudRate">Baud rate to use with nominal speed  (eg: 1200, 9600)</param>
        public CommandManager(string PortName, int BaudRate)
        {
            // Create an instance of a SerialMessageManager
            _MessageManager = new SerialMessageManager(PortName, BaudRate, false);
            // The handler is attached before Start, so no incoming message is missed.
            _MessageManager.MessageReady += new SerialMessageManager.MessageReadyEventHandler(_MessageManager_MessageReady);
                        
            // By default, set the DisconnectedMode to false
            DisconnectedMode = false;

            _lock = new object();
        }

        public void Start()
        {
            lock (_lock)
            {
                // Passing an empty string means no initial text is written when the port starts.
                _MessageManager.Start("");
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _MessageManager.Stop();
            }
        }

        /// <summary>
        /// Refreshes the PC watchdog
        /// </summary>
        /// <returns>The watchdog delay</returns>
        public int ResetWatchdog()
        {
            string result;
            object obj;
            lock (_lock)
            {
                SendCommand("REFRESH_SYS_WATCHDOG", true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(int), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            // In disconnected mode 0 is returned, the default value that obj then holds.
            if (DisconnectedMode)
                return 0;
            else
                return (int)obj;
        }

        /// <summary>
        /// Specifies which voltage point you are interested in querying
        /// </summary>
        /// <param name="vp">Voltage point that you wish to query</param>
        /// <returns>Current voltage reading</returns>
        public double GetVoltage(VoltagePoint vp)
        {
            string result;
            object obj;
            lock (_lock)
            {
                // The enum member name becomes part of the command text, so VoltagePoint._3_3V
                // sends "GET_VOLTAGE_3_3V". Renaming a member changes what is sent over the wire.
                SendCommand(String.Format("GET_VOLTAGE{0}", vp.ToString()), true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(double), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (double)obj;
        }   // end-GetVoltage

        /// <summary>
        /// Specifies which voltage point you are interested in querying
        /// </summary>
        /// <param name="vp">Voltage point that you wish to query</param>
        /// <returns>Current voltage reading</returns>
        public double GetIllumVoltage(VoltagePoint vp)
        {
            string result;
            object obj;
            lock (_lock)
            {
                SendCommand(String.Format("GET_ILL_VOLTAGE{0}", vp.ToString()), true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(double), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (double)obj;
        }   // end-GetIllumVoltage

        /// <summary>
        /// Specifies which current point you are interested in querying
        /// </summary>
        /// <param name="cp">Current point that you wish to query</param>
        /// <returns>Current current reading</returns>
        public double GetCurrent(CurrentPoint cp)
        {
            string result;
            object obj;
            lock (_lock)
            {
                SendCommand(String.Format("GET_CURRENT{0}", cp.ToString()), true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(double), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (double)obj;
        }   // end-GetCurrent

        /// <summary>
        /// Specifies which current point you are interested in querying
        /// </summary>
        /// <param name="cp">Current point that you wish to query</param>
        /// <returns>Current current reading</returns>
        public double GetIllumCurrent(CurrentPoint cp)
        {
            string result;
            object obj;
            lock (_lock)
            {
                SendCommand(String.Format("GET_ILL_CURRENT{0}", cp.ToString()), true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(double), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (double)obj;
        }   // end-GetIllumCurrent

        /// <summary>
        /// Specifies which temperature point you are interested in querying
        /// </summary>
        /// <param name="tp">Temperature point that you wish to query</param>
        /// <returns>Current temperature</returns>
        public double GetTemperature(TemperaturePoint tp)
        {
            string result;
            object obj;
            lock (_lock)
            {
                // The enum name is placed in the middle of the command, so TemperaturePoint._CPU
                // sends "GET_CPU_TEMP".
                SendCommand(String.Format("GET{0}_TEMP", tp.ToString()), true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(double), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (double)obj;
        }

        /// <summary>
        /// Queries an I2C device for successful communication
        /// </summary>
        /// <param name="dev">Device you wish to query</param>
        /// <returns>True if successful readback, otherwise false</returns>
        public bool TestIoExpander(IoExpanderDevice dev)
        {
            string result;
            object obj;
            lock (_lock)
            {
                // The command is built from the enum name, so IoExpanderDevice._PS sends
                // "TEST_I2C_PS".
                SendCommand(String.Format("TEST_I2C{0}", dev.ToString()), true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(bool), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (bool)obj;
        }

        /// <summary>
        /// Momentarily removes system 5V power causing an immediate reboot
        /// </summary>
        /// <returns>Always returns true</returns>
        public bool TestReset5v()
        {
            // No parameter is expected, but the call still waits for "R_TEST_RESET_5V". A timeout
            // is raised as a TimeoutException.
            SendCommand("TEST_RESET_5V", false);

            // Should never get here because system is rebooting
            return true;
        }

        /// <summary>
        /// Converts a reply string into the requested type using its type converter
        /// </summary>
        /// <param name="input">The string to convert</param>
        /// <returns>The converted value, or the default value of the type if the conversion failed</returns>
        public static T ConvertReply<T>(string input)
        {
            // A failed conversion returns default(T). For example, an int from "abc" becomes 0, so
            // callers cannot tell a failed conversion from a real zero.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            try
            {
                return (T)converter.ConvertFromString(null, CultureInfo.InvariantCulture, input);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Converts a string into an enum value
        /// </summary>
        /// <param name="value">The name of the enum member</param>
        /// <param name="enumValue">The parsed value, or the member with value 0 if parsing failed</param>
        /// <returns>True if the string was parsed, otherwise false</returns>
        public static bool ConvertFromStringToEnum<T>(string value, out T enumValue)
        {
            bool success = false;
            try
            {
                enumValue = (T)Enum.Parse(typeof(T), value);
                success = true;
            }
            catch (Exception)
            {
                // On failure, the member whose value is 0 is returned along with false.
                enumValue = (T)Enum.Parse(typeof(T), Enum.GetName(typeof(T), 0));
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Fills the public fields of a struct from "name{separator}value" lines
        /// </summary>
        /// <param name="value">The text to parse</param>
        /// <param name="structValue">The struct to fill, set to its default value if parsing failed</param>
        /// <param name="separator">Separator between a field name and its value</param>
        /// <param name="newLine">Separator between lines</param>
        /// <returns>True if the text was parsed, otherwise false</returns>
        public static bool ConvertFromStringToStruct<T>(string value, ref T structValue, char separator, char newLine)
        {
            bool success = false;
            try
            {
                string[] lines = value.Split(new char[] { newLine });
                // The struct is boxed once so FieldInfo.SetValue changes this single boxed copy.
                // Setting fields on the unboxed variable would only change temporary copies.
                object boxedValue = structValue;

                foreach (string line in lines)
                {
                    string[] parts = line.Split(new char[] { separator });
                    // A line is used only when it splits into exactly a name and a value. A value
                    // that itself contains the separator causes the line to be skipped, and
                    // unknown field names are ignored.
                    if (parts.Length == 2 && !parts[0].Equals(string.Empty))
                    {
                        FieldInfo field = structValue.GetType().GetField(parts[0]);
                        if (field != null)
                        {
                            Type fieldType = field.FieldType;
                            object fieldValue = null;

                            if (fieldType == typeof(string))
                                fieldValue = ConvertReply<string>(parts[1]);
                            else if (fieldType == typeof(int))
                                fieldValue = ConvertReply<int>(parts[1]);
                            else if (fieldType == typeof(bool))
                                fieldValue = ConvertReply<bool>(parts[1]);
                            else if (fieldType == typeof(long))
                                fieldValue = ConvertReply<long>(parts[1]);
                            else if (fieldType == typeof(double))
                                fieldValue = ConvertReply<double>(parts[1]);
                            else
                                throw new ArgumentException("type " + fieldType + " (for " + field.Name + ") is not yet implemented.");

                            // A failed conversion gives the type's default. For value types this
                            // is a non-null 0 or false, which is still written. Only a null string
                            // leaves the field unchanged.
                            if (fieldValue != null)
                            {
                                field.SetValue(boxedValue, fieldValue);
                            }
                        }
                    }
                }

                // Unboxing copies the filled-in fields back to the caller's variable.
                structValue = (T)boxedValue;
                success = true;
            }
            catch (Exception)
            {
                structValue = default(T);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Writes the public fields of a struct as "name{separator}value" lines
        /// </summary>
        /// <param name="structValue">The struct to write</param>
        /// <param name="separator">Separator between a field name and its value</param>
        /// <param name="newLine">Separator between lines</param>
        /// <returns>The text, or an empty string if it could not be built</returns>
        public static string ConvertFromStructToString<T>(T structValue, char separator, char newLine)
        {
            string result = "";
            try
            {
                StringBuilder sb = new StringBuilder("");
                foreach (FieldInfo field in typeof(T).GetFields())
                {
                    // Every field is followed by newLine, including the last one. Each value is
                    // written with its ToString form, which ConvertFromStringToStruct parses back.
                    sb.Append(field.Name).Append(separator).Append(field.GetValue(structValue)).Append(newLine);
                }
                result = sb.ToString();
            }
            catch (Exception)
            {
            }
            return result;
        }

        #region GPIO methods

        /// <summary>
        /// Get GPIO version
        /// </summary>
        /// <returns>Version of the GPIO hardware component</returns>
        private string GetVersion()
        {
            string result;

            // The raw reply is returned unvalidated, or null in disconnected mode.
            SendCommand("GET_VERSION", true, out result);

            return result;
        }

        /// <summary>
        /// Set watchdog delay
        /// </summary>
        /// <param name="delay">Expected heartbeat interval in milliseconds</param>
        private void SetWatchdogDelay(int delay)
        {
            string result;

            // The delay is sent as the second comma field. Only the command name before the comma
            // is matched in the reply.
            SendCommand(String.Format("SET_SYS_WATCHDOG_DELAY,{0}", delay), true, out result);

            // The reply must parse as an integer, though its value is not used.
            if (!ValidateAndConvertReply(result, typeof(int)))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }
        }

        /// <summary>
        /// Get watchdog delay
        /// </summary>
        /// <returns>Returns the watchdog delay of between 2000 and 5100 ms</returns>
        private int GetWatchdogDelay()
        {
            string result;
            object obj;

            // The documented range of 2000 to 5100 ms comes from the board. The value is returned
            // as received, without a range check.
            SendCommand(String.Format("GET_SYS_WATCHDOG_DELAY"), true, out result);

            if (!ValidateAndConvertReply(result, typeof(int), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (int)obj;
        }

        /// <summary>
        /// Get status led covert mode
        /// </summary>
        /// <returns>Return True if status LED in covert mode, False if not</returns>
        private bool GetStatusLedCovertMode()
        {
            string result;
            object obj;

            SendCommand(String.Format("GET_STATUS_LED_COVERT_MODE"), true, out result);

            if (!ValidateAndConvertReply(result, typeof(bool), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (bool)obj;
        }

        /// <summary>
        /// Set status led covert mode
        /// </summary>
        /// <param name="mode">True = status LED disabled (covert mode). False = status LED enabled.</param>
        private void SetStatusLedCovertMode(bool mode)
        {
            // These commands are acknowledged without a parameter, so no reply validation follows.
            if (mode)
            {
                SendCommand(String.Format("SET_STATUS_LED_COVERT_MODE_ON"), false);
            }
            else
            {
                SendCommand(String.Format("SET_STATUS_LED_COVERT_MODE_OFF"), false);
            }
        }

        /// <summary>
        /// Get status led blink mode
        /// </summary>
        /// <returns>Returns the blink mode for the status LED of type BlinkMode</returns>
        private BlinkMode GetStatusLedBlinkMode()
        {
            string result;
            object obj;

            SendCommand("SET_STATUS_LED_BLINK_MODE,NULL", true, out result);

            if (!ValidateAndConvertReply(result, typeof(BlinkMode), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (BlinkMode)obj;
        }
        
        /// <summary>
        /// Set status led blink mode
        /// </summary>
        /// <param name="blink">The desired BlinkMode used to indicate the status LED</param>
        private void SetStatusLedBlinkMode(BlinkMode blink)
        {
            string result = null;
            object obj;

            // Only LprStarting and LprRunning send a command. Other modes leave result null.
            switch(blink)
            {
                case BlinkMode.LprStarting:
                    SendCommand(String.Format("SET_STATUS_LED_BLINK_MODE,LPR_STARTING"), true, out result);
                    break;
                case BlinkMode.LprRunning:
                    SendCommand(String.Format("SET_STATUS_LED_BLINK_MODE,LPR_RUNNING"), true, out result);
                    break;
            }

            if (!ValidateAndConvertReply(result, typeof(BlinkMode), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }
        }

        //
        // Illumination Control
        //

        /// <summary>
        /// Get illum ID
        /// </summary>
        /// <returns>IllumIDType of the illuminator hardware</returns>
        private CommandManager.IllumIDType GetIllumID()
        {
            string result;
            object obj;

            lock (_lock)
            {
                // This is the same query GetVoltage(VoltagePoint._ID0) would send, issued with a
                // literal string.
                SendCommand("GET_VOLTAGE_ID0", true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(double), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            double idAnalog = (double)obj;

            // The illuminator type is derived from an analog ID voltage, not reported directly by
            // the board.
            return VID2IllumIDType(idAnalog);
        }

        /// <summary>
        /// This is public and static so a voltage can be classified without a board connection.
        /// </summary>
        public static CommandManager.IllumIDType VID2IllumIDType(double idAnalog)
        {
            // The ID0 voltage is split into consecutive 0.30 V windows, each lower bound inclusive
            // and each upper bound exclusive. For example, 1.20 V falls in [1.05, 1.35) and
            // returns Wavelength940nm. Readings below 0.20 V or at or above 2.55 V return
            // NoneInstalled.
            if ((idAnalog >= ID0_590NM_LR_LOWER) && (idAnalog < ID0_780NM_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength590nmLongRange;
            }
            else if ((idAnalog >= ID0_780NM_LOWER) && (idAnalog < ID0_850NM_LR_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength780nm;
            }
            else if ((idAnalog >= ID0_850NM_LR_LOWER) && (idAnalog < ID0_940NM_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength850nmLongRange;
            }
            else if ((idAnalog >= ID0_940NM_LOWER) && (idAnalog < ID0_850NM_HP_SR_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength940nm;
            }
            else if ((idAnalog >= ID0_850NM_HP_SR_LOWER) && (idAnalog < ID0_850NM_SR_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength850nmHighPowerShortRange;
            }
            else if ((idAnalog >= ID0_850NM_SR_LOWER) && (idAnalog < ID0_850NM_HP_LR_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength850nmShortRange;
            }
            else if ((idAnalog >= ID0_850NM_HP_LR_LOWER) && (idAnalog < ID0_590NM_SR_LOWER))
            {
                return CommandManager.IllumIDType.Wavelength850nmHighPowerLongRange;
            }
            else if ((idAnalog >= ID0_590NM_SR_LOWER) && (idAnalog < ID0_590NM_SR_UPPER))
            {
                return CommandManager.IllumIDType.Wavelength590nmShortRange;
            }
            else
            {
                return CommandManager.IllumIDType.NoneInstalled;
            }
        }

        /// <summary>
        /// Get illum control rev
        /// </summary>
        /// <returns>Returns the illum control revision as an integer</returns>
        private int GetIllumCtrlRev()
        {
            string result;
            object obj;
            lock (_lock)
            {
                SendCommand("GET_ILL_CTRL_REV", true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(int), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            // The raw integer reply is returned with no range check.
            return (int)obj;
        }

        /// <summary>
        /// Get illum control assy
        /// </summary>
        /// <returns>Returns the illum control assembly as an integer</returns>
        private int GetIllumCtrlAssy()
        {
            string result;
            object obj;
            lock (_lock)
            {
                SendCommand("GET_ILL_CTRL_ASSY", true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(int), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            // The raw integer reply is returned with no range check.
            return (int)obj;
        }
                
        /// <summary>
        /// Get illum control mode
        /// </summary>
        /// <returns>Returns the illum control mode of type IllumCtrlModeType</returns>
        private IllumCtrlModeType GetIllumCtrlMode()
        {
            string result;
            object obj;
            // The illuminator ID is read first because mode code 0 means different currents for
            // different illuminators. GetIllumID takes _lock itself. Monitor locks are re-entrant,
            // so calling it while the IllumCtrlMode getter already holds the lock does not block.
            IllumIDType idType = GetIllumID();
            lock (_lock)
            {
                SendCommand("GET_ILL_CTRL_MODE", true, out result);
            }

            if (!ValidateAndConvertReply(result, typeof(int), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            // Code 0 maps by illuminator type. Codes 1 to 3 are recognised only for the 850 nm
            // long-range illuminator, and any other combination yields Reserved.
            if ((int)obj == 0)
            {
                 if ((idType == IllumIDType.Wavelength590nmLongRange) || (idType == IllumIDType.Wavelength850nmLongRange))
                     return IllumCtrlModeType.Nominal2A;
                 else if (idType == IllumIDType.Wavelength780nm)
                     return IllumCtrlModeType.Nominal3A;
                 else if (idType == IllumIDType.Wavelength850nmHighPowerShortRange)
                     return IllumCtrlModeType.Nominal2A7;
                 else
                    return IllumCtrlModeType.Reserved;
            }
            else if (((int)obj == 1) && (idType == IllumIDType.Wavelength850nmLongRange))
                return IllumCtrlModeType.Nominal3A;
            else if (((int)obj == 2) && (idType == IllumIDType.Wavelength850nmLongRange))
                return IllumCtrlModeType.Nominal4A;
            else if (((int)obj == 3) && (idType == IllumIDType.Wavelength850nmLongRange))
                return IllumCtrlModeType.Nominal5A;
            else
                return IllumCtrlModeType.Reserved;
        }

        /// <summary>
        /// Get videology shutter mode.
        /// </summary>
        /// <returns>Returns shutter mode as an integer</returns>
        private int GetVideologyShutterMode()
        {
            string result;
            object obj;

            // The reply value is returned as an integer without interpretation.
            SendCommand("GET_REG_VIDEOLOGY,6", true, out result);

            if (!ValidateAndConvertReply(result, typeof(int), out obj))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }

            return (int)obj;
        }   // end-GetVideologyShutterMode

        /// <summary>
        /// Set videology shutter mode
        /// </summary>
        /// <param name="shutterMode">Shutter mode as an integrer</param>
        private void SetVideologyShutterMode(int shutterMode)
        {
            string result;

            // The mode is sent as the third comma field. The reply must parse as an integer.
            SendCommand(String.Format("SET_REG_VIDEOLOGY,6,{0}", shutterMode), true, out result);

            if (!ValidateAndConvertReply(result, typeof(int)))
            {
                throw new ArgumentException("Malformed parameter in reply string.");
            }
        }   // end-SetVideologyShutterMode

        #endregion

        // Send a command to the GPIO where "Parameter" is invalid/null if IsExpectingParameter is false
        // If IsExpectingParameter is true, it is the caller's responsibility to make sure that the output
        // parameter is valid or skip over this method if the return value is false
        private void SendCommand(string CommandText, bool IsExpectingParameter, out string Parameter)
        {
            // In disconnected mode nothing is written and Parameter stays null.
            // ValidateAndConvertReply then reports success with the expected type's default value.
            if (DisconnectedMode)
            {
                Parameter = null;
                return;
            }

            {
                // Only the text before the first comma identifies the command in the reply.
                string[] w = CommandText.Split(',');
                
                Parameter = null;
                // The expected reply is "R_" plus the text before the first comma, upper-cased by
                // Command. For example, "SET_SYS_WATCHDOG_DELAY,3000" waits for a reply starting
                // with "R_SET_SYS_WATCHDOG_DELAY". _Command must be assigned before the write so a
                // fast reply can already be matched in ParseMessage.
                _Command = new Command("R_" + w[0], IsExpectingParameter);
                // Commands are framed between '>' and '<'. The message manager adds its own line
                // separator.
                _MessageManager.Write(">" + CommandText + "<");

                // Wait until the expected response is received
                // or until the MessageTimeout has been reached
                bool bMessageReceived = _Command.EventMessageReady.WaitOne(_MessageTimeout);

                if (bMessageReceived)
                {
                    // If we were expecting a parameter
                    if (IsExpectingParameter)
                    {
                        // A matching reply always has IsParameterValid set, because ParseMessage
                        // signals only after SetParameter. This branch guards against a reply that
                        // set the event without a parameter.
                        if (_Command.IsParameterValid)
                        {
                            // At this point, we have received a reply with a valid parameter
                            // We can return true. The calling function probably should check the 
                            // output parameter[s] for valid values
                            Parameter = _Command.Parameter;
                        }
                        else
                        {
                            // Generating an exception here seems a better idea than
                            // returning false. We expect to receive a Parameter but cannot find it.
                            throw new ArgumentNullException(w[0], "Expected parameter not found in reply message.");
                        }
                    }
                }
                else
                {
                    // MessageTimeout has been reached
                    // we cannot be sure that a valid command was received
                    throw new TimeoutException("Reply not received within alloted time.");
                }
            }
        }

        /// <summary>
        /// Any reply parameter is discarded.
        /// </summary>
        private void SendCommand(string CommandText, bool IsExpectingParameter)
        {
            string Parameter;
            SendCommand(CommandText, IsExpectingParameter, out Parameter);
        }

        private void _MessageManager_MessageReady(object sender, string message)
        {
            ParseMessage(message);
        }

        /// <summary>
        /// Returns true only when the message completes the pending command.
        /// </summary>
        private bool ParseMessage(string message)
        {
            string[] w = message.Split(',');

            // The Command can be a reply to a command or an autonomous message
            // from the GPIO to the host

            // If we receive an autonomous message while expecting a response to a command
            // we should return false
            if (_Command != null)
            {
                // the message received is a reply to the command sent
                if (_Command.ExpectedResponse == w[0])
                {
                    if (_Command.IsExpectingParameter)
                    {
                        // A matching reply that has no parameter never sets the event. SendCommand
                        // then ends in a TimeoutException rather than the ArgumentNullException
                        // below.
                        if (w.Length > 1)
                        {
                            // Only the first field after the command name is kept. In "R_X,1,2",
                            // the "2" is dropped.
                            _Command.SetParameter(w[1]);

                            // Signal that we have received the right message
                            _Command.EventMessageReady.Set();

                            return true;
                        }
                    }
                    else
                    {
                        // Signal that we have received the right message
                        _Command.EventMessageReady.Set();
                        return true;
                    }
                }
                else
                {
                    // Autonomous event messages can always be received (except during serial port negotiation)
                    ParseEventMessage(message);
                }
            }
            else
            {
                // Autonomous event messages can always be received (except during serial port negotiation)
                ParseEventMessage(message);
            }

            return false;
        }

        private void ParseEventMessage(string message)
        {
            // We don't need to do anything if evenmanager is null
            if (GpioEventReceived == null)
                return;

            // Events are recognised only by an exact match of the whole line. Event lines with
            // trailing fields or different case are ignored.
            if (message == ("EVENT_OVER_TEMP_ALARM"))
                GpioEventReceived(this, GpioEvent.OverTemperatureAlarm);
            else if (message == ("EVENT_OVER_TEMP_ALARM_CLEAR"))
                GpioEventReceived(this, GpioEvent.OverTemperatureAlarmClear);
            else if (message == ("EVENT_THERMAL_SHUTDOWN"))
                GpioEventReceived(this, GpioEvent.ThermalShutdown);
        }

        /// <summary>
        /// Holds the reply expected for the one outstanding command, and the parameter taken from
        /// it.
        /// </summary>
        public class Command
        {
            private readonly string m_expectedResponse;

            public Command(string expectedResponse, bool isExpectingParameter)
            {
                // Upper-casing here matches the upper-case names the board sends, as compared in
                // ParseMessage.
                m_expectedResponse = expectedResponse.Replace("\r\n", "").ToUpperInvariant();
                IsExpectingParameter = isExpectingParameter;
                IsParameterValid = false;
                // Each command gets its own event, so a signal left over from an earlier command
                // cannot release a new wait.
                EventMessageReady = new AutoResetEvent(false);
            }

            public string ExpectedResponse {
                get
                {
                    return m_expectedResponse;
                }
            }

            public bool IsExpectingParameter { get; private set; }

            public string Parameter { get; private set; }

            public bool IsParameterValid { get; private set; }

            public AutoResetEvent EventMessageReady { get; private set; }
 
            public void SetParameter(string param)
            {
                Parameter = param;
                // The parameter is marked valid only when a matching reply carried a field after
                // the command name.
                IsParameterValid = true;
            }
        }

        public class ModemConfig
        {
            /// <summary>
            /// These are default values only. The class does not apply them anywhere itself.
            /// </summary>
            public string ModemMode         = "Reset";
            public string ModemPort         = "COM14";
            public int    ModemRetryTime    = 60000;
            public int    ModemMaxRetries   = 3;
            public bool   ModemAllowRoaming = false;
            public string ModemNumber       = "*99***1#";
            public string ModemUser         = "";
            public string ModemPass         = "";
        }

        public void Dispose()
        {
            // Only the message manager is released. Events still being waited on are left to
            // finalisation.
            if (_MessageManager != null)
            {
                _MessageManager.Dispose();
            }
        }
    }
}
