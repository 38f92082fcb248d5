using System;
using System.Net;
using static Lantedor.Sharp.Hal.Gpio.CommandManager;

namespace Lantedor.Sharp.Hal
{
    /// <summary>
    /// Hal Virtual client
    /// </summary>
    public interface IHalClient : IDisposable
    {
        #region Properties

        /// <summary>
        /// Enables\disables LED Blinking mode on Illuminator
        /// </summary>
        BlinkMode StatusLedBlinkMode { get; set; }

        /// <summary>
        /// Enables\disables covert mode to LED 1
        /// </summary>
        bool StatusLedCovertMode { get; set; }

        /// <summary>
        /// Enables\disables covert mode to LED 2
        /// </summary>
        bool StatusLedCovertMode2 { get; set; }

        /// <summary>
        /// Gets the scanner controller value.
        /// </summary>
        IllumIDType IllumId { get; }

        /// <summary>
        /// Gets the illumination control board revision.
        /// </summary>
        int IllumCtrlRev { get; }

        /// <summary>
        /// Gets the illumination control board assembly number.
        /// </summary>
        int IllumCtrlAssy { get; }

        /// <summary>
        /// Gets the illumination impulse mode: 0=disabled, 1=capture-locked, 2=free-running
        /// </summary>
        IllumCtrlModeType IllumCtrlMode { get; }

        /// <summary>
        /// Sets the videology shutter mode. 0=long, 1=short
        /// </summary>
        int VideologyShutterMode { get; set; }

        /// <summary>
        /// Gets and sets the serial number of the first connected camera
        /// </summary>
        string CameraSerialNumber { get; set; }

        /// <summary>
        /// Gets and sets the serial number of the second connected camera
        /// </summary>
        string CameraSerialNumber2 { get; set; }

        /// <summary>
        /// Gets and sets the first camera's calibration data. if the calibration data doesn't exist (e.g. during startup) an empty byte array is returned
        /// </summary>
        byte[] CalibrationData { get; set; }

        /// <summary>
        /// Gets and sets the second camera's calibration data. if the calibration data doesn't exist (e.g. during startup) an empty byte array is returned
        /// </summary>
        byte[] CalibrationData2 { get; set; }

        /// <summary>
        /// Returns true if the device connected to the first auxiliary input is detected.
        /// </summary>
        bool AuxInput1State { get; }

        /// <summary>
        /// Returns true if the device connected to the second auxiliary input is detected.
        /// </summary>
        bool AuxInput2State { get; }

        /// <summary>
        /// Gets or sets the IP address of SharpX
        /// </summary>
        IPAddress SharpXBaseIpAddress { get; set; }

        /// <summary>
        /// Gets or sets the subnet mask of SharpX
        /// </summary>
        IPAddress SharpXSubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the gateway address of SharpX
        /// </summary>
        IPAddress SharpXGatewayIpAddress { get; set; }

        /// <summary>
        /// Gets or sets whether SharpX's internal DHCP is enabled
        /// </summary>
        bool SharpXInternalDhcpEnabled { get; set; }

        /// <summary>
        /// Gets or sets the DNS server IP address of SharpX
        /// </summary>
        IPAddress SharpXDnsServerIpAddress { get; set; }

        /// <summary>
        /// Get the SBC number this instance is running on:
        /// 0 = interface not found,
        /// 1 = SBC0,
        /// 2 = SBC1
        /// </summary>
        int CurrentSbc { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the serial numbers of all cameras connected to the Sharp HD
        /// </summary>
        string[] GetCameraSerialNumbers();

        /// <summary>
        /// Gets the VBLACK, V_28V, V_12V, or V_5V Value
        /// </summary>
        /// <param name="voltagePoint">Voltage measurement point.</param>
        double GetVoltage(VoltagePoint voltagePoint);

        /// <summary>
        /// Gets the V_SYS, or V_8V5 value
        /// </summary>
        /// <param name="voltagePoint">Illum voltage measurement point.</param>
        double GetIllumVoltage(VoltagePoint voltagePoint);

        /// <summary>
        /// Gets the I_28V, I_12V, I_5V, or IDC value
        /// </summary>
        /// <param name="currentPoint">Current measurement point.</param>
        double GetCurrent(CurrentPoint currentPoint);

        /// <summary>
        /// Gets the I_SYS, or I_8V5 value
        /// </summary>
        /// <param name="currentPoint">Illum current measurement point.</param>
        double GetIllumCurrent(CurrentPoint currentPoint);

        /// <summary>
        /// Gets Temperature
        /// </summary>
        /// <param name="temperaturePoint">Temperature measurement point.</param>
        /// <returns>Drastic/Benign temperature</returns>
        double GetTemperature(TemperaturePoint temperaturePoint);

        /// <summary>
        /// Tests the expected IODir on the IO expander
        /// </summary>
        bool TestIoExpander(IoExpanderDevice ioExpanderDevice);

        /// <summary>
        /// Check if Reset5V device is present on the communication interface.
        /// </summary>
        bool TestReset5V();

        /// <summary>
        /// Gets the IP address used by the HAL to communicate with the DCMP.
        /// The address is also returned for simulation via the loopback interface
        /// </summary>
        string GetMpuIp();

        /// <summary>
        /// Get the IP address of the other SBC.
        /// </summary>
        string GetPeerIp();

        /// <summary>
        /// Get the IP address of the second other SBC.
        /// </summary>
        string GetPeerIp2();

        /// <summary>
        /// for HDN.
        /// </summary>
        /// <param name="cameraNumber">the number of the camera to be located (1 or 2)</param>
        /// <returns>the current peer camera's IpAddress</returns>
        string GetPeerIpByCam(int cameraNumber);

        /// <summary>
        /// Start a Camera Query for the first camera
        /// </summary>
        /// <param name="cameraNumber">The camera's number</param>
        /// <param name="locateTime">Locate (strobe) time in [s]</param>
        string StartCameraLocate(int cameraNumber, int locateTime);

        /// <summary>
        /// Get the Soft Ipaddress for this SBC-MJU
        /// </summary>
        string GetOwnLocation();

        /// <summary>
        /// Get the version of the Hal Service running on the device.
        /// </summary>
        string GetHalServiceVersion();
        
        /// <summary>
        /// Get the version for the GPIO-related control files
        /// </summary>
        string GetGpioVersion();

        /// <summary>
        /// Get Auxiliary input state
        /// </summary>
        /// <param name="inputNumber">Input number</param>
        bool GetAuxInputState(int inputNumber);

        /// <summary>
        /// Get the maximum number of inputs
        /// </summary>
        /// <returns>The number of inputs</returns>
        int GetAuxMaxInputs();

        /// <summary>
        /// Get all the auxiliary input states
        /// </summary>
        /// <returns>An array for all states</returns>
        bool[] GetAuxInputStates();

        /// <summary>
        /// Reset the other SBC
        /// </summary>
        void ResetMpu();

        /// <summary>
        /// Shutdown the current SBC
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Restart the HAL because of a reconfiguration by a user (to apply the LHD reconfiguration)
        /// </summary>
        void IpReload();

        /// <summary>
        /// Gets the IP address of a host computer as known by the SBC. 
        /// </summary>
        /// <param name="sbc">SBC whose host is being requested. Use 0 for host running on the same SBC as the HAL client </param>
        IPAddress GetSbcIp(int sbc);

        /// <summary>
        /// Returns true if the camera provided is connected.
        /// </summary>
        /// <param name="camera">The Id of the camera (1~2)</param>
        bool IsCameraConnected(int camera);

        /// <summary>
        /// Method to get the serial number from a specific camera
        /// </summary>
        /// <param name="camera">Id of the camera (1~2)</param>
        string GetCameraSerialNumber(uint camera);

        /// <summary>
        /// Method to get the calibration data
        /// </summary>
        /// <param name="camera">Id of the camera (1~2)</param>
        byte[] GetCalibrationData(uint camera);

        /// <summary>
        /// Mehod to turn ON/OFF the covert mode of the illumination unit.
        /// </summary>
        /// <param name="camera">Id of the camera (1~2).</param>
        /// <param name="covertMode">Turns ON/OFF the covert mode.</param>
        void SetStatusLedCovertMode(uint camera, bool covertMode);

        /// <summary>
        /// Sets the current SHARPx ID accumulation type. One of REQSTART_EQ_FLASHON, DECAY, REQSTART_EQ_REQEND, FLASHON_EQ_FLASHOFF
        /// </summary>
        /// <param name="type">Id of the accumulation type.</param>
        void SetSharpXAccumType(string type);

        /// <summary>
        /// Causes the agent to take a snapshot of current data
        /// </summary>
        /// <param name="source">The source requesting the snapshot</param>
        void SnapshotSharpXPeriodic(string source);

        /// <summary>
        /// Gets the SharpX log time
        /// </summary>
        System.DateTime GetSharpXLogTime();

        /// <summary>
        /// Gets the SharpX hardware time
        /// </summary>
        System.DateTime GetSharpXHwTime();

        /// <summary>
        /// Gets a snapshot of a SharpX Voltage adc
        /// </summary>
        /// <param name="vPoint">The Voltage point</param>
        double GetSharpXVoltage(string vPoint);

        /// <summary>
        /// Gets a snapshot of a SharpX Current adc
        /// </summary>
        /// <param name="iPoint">The current point</param>
        double GetSharpXCurrent(string iPoint);

        /// <summary>
        /// Gets a snapshot of a SharpX Temperature adc
        /// </summary>
        /// <param name="tPoint">The temperature Point</param>
        double GetSharpXTemperature(string tPoint);

        /// <summary>
        /// Gets the relay "state"
        /// </summary>
        /// <param name="relay">1 based relays</param>
        bool GetRelay(uint relay);

        /// <summary>
        /// Gets the threshold voltage in volts
        /// </summary>
        double GetThresholdVoltage();

        /// <summary>
        /// Sets the threshold voltage in volts
        /// </summary>
        void SetThresholdVoltage(double voltage);

        /// <summary>
        /// Returns the active Scanning Mode
        /// </summary>
        bool IsMotoScanModeOn();

        /// <summary>
        /// Sets the control of the conventional output relay
        /// </summary>
        /// <param name="relay">1 based relays</param>
        /// <param name="state">state to set for the relay</param>
        void SetRelay(uint relay, bool state);

        /// <summary>
        /// Sets the state of a mezzanine IO expander pin
        /// </summary>
        /// <param name="pin">1 based pin</param>
        /// <param name="state">state to set for the pin</param>
        void SetMezzIoExpanderPin(uint pin, bool state);

        /// <summary>
        /// Gets the state of a mezzanine IO expander pin
        /// </summary>
        /// <param name="pin">1 based pin</param>
        bool GetMezzIoExpanderPin(uint pin);

        /// <summary>
        /// Sets the control of the conventional output relay
        /// </summary>
        /// <param name="relay">1 based relays</param>
        /// <param name="duration">duration in seconds</param>
        /// <param name="state">state to set for the toggle relay</param>
        void ToggleRelay(uint relay, uint duration, bool state);

        #region LPR Connector

        /// <summary>
        /// Sets the LPR system status to OK or Failure
        /// </summary>
        /// <param name="state">The LPR system status.</param>
        void SetLprSystemStatus(bool state);
        
        /// <summary>
        /// Sets the server connectivity status to OK or Failure
        /// </summary>
        /// <param name="state">The server connectivity status.</param>
        void SetServerConnectivityStatus(bool state);

        /// <summary>
        /// Sending the command to the HAL to get the image and overlay the text for one camera.
        /// </summary>
        /// <param name="camera">the number of the camera to be located (1 or 2)</param>
        void PlateRead(CameraOrientationType camera);

        /// <summary>
        /// Return the OPU and Firmware Versions from a given loader format
        /// </summary>
        string[] GetFirmwareVersions(int formatNumber);

        /// <summary>
        /// Return the illum FPGA version and MF versions
        /// </summary>
        string[] GetIllumData(int formatNumber);
        #endregion

        #region Modem
        /// <summary>
        /// Returns the modem status that follows the mode change.
        /// </summary>
        ModemStatusType SetModemMode(ModemModeType modemMode);
        ModemStatusType GetModemStatus();
        /// <summary>
        /// The result reports whether the configuration was accepted.
        /// </summary>
        bool SetModemConfig(ModemConfig modemConfig);
        ModemConfig GetModemConfig();
        ModemMetrics GetModemMetrics();
        /// <summary>
        /// The reply comes back through the out parameter. Read it only together with the returned
        /// result.
        /// </summary>
        bool SendModemCommand(string commandText, int timeout, out string parameter);
        #endregion

        /// <summary>
        /// The timeout limits how long the connection attempt waits.
        /// </summary>
        void Connect(int timeout);
        /// <summary>
        /// The camera is given by its number, as in SetStatusLedCovertMode, which sets the value
        /// this reads.
        /// </summary>
        bool GetStatusLedCovertMode(uint camera);

        #endregion
    }
}
