/*
 * Presents and edits the navigation receiver's configuration for a WPF view, and turns streamed
 * packet data into readable log entries. Each group of settings lives in a model object. An Apply
 * command copies the view's choices into the model's "to set" value, sends it with Set, reads it
 * back with Get, and then raises PropertyChanged so bindings show the values the model now holds.
 * A ConnectionStateChangeEvent triggers a Get of every model and a refresh of all display strings
 * and radio-button flags, and RefreshAll reuses that path. Lever arm and mount misalignment values
 * can be saved to INI files in the working directory and restored into the staged values, which
 * reach the receiver only through the matching Apply.
 */
using IniParser;
using IniParser.Model;
using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace NavigationDiagnostics.ViewModels
{
    public class SettingsViewModel : BindableBase
    {
        /// <summary>
        /// The static field initializer runs inside the type's static constructor, so
        /// GetCurrentMethod().DeclaringType yields SettingsViewModel and log lines carry that name.
        /// </summary>
        private static readonly log4net.ILog LOGGER =
            log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string UDP_RX_METHOD = "RX";
        private const string CONFIG_HNR_STREAM_UDP_PORT = "SettingsViewModel.HNR_STREAM_UDP_PORT";
        private const string CONFIG_HNR_STREAM_URI = "SettingsViewModel.HNR_STREAM_URI";
        private const string CONFIG_HNR_STREAM_MSG_FREQUENCY = "SettingsViewModel.HNR_STREAM_MSG_FREQUENCY";
        private const string CONFIG_HNR_STREAM_LEASE_TIME_SEC = "SettingsViewModel.HNR_STREAM_LEASE_TIME_SEC";
        private const string CONFIG_KEY_ENABLE_DIAG_STACK = "SettingsViewModel.EnableDiagStack";
        /// <summary>
        /// Supplied by the constructor and used by every Apply, Get and registration path; it must
        /// be assigned before the recording properties are first set, because their setters call
        /// it.
        /// </summary>
        private readonly INavigationCommService m_navigationCommService;
        private readonly IEventAggregator m_eventAggregator;
        private readonly HttpTransactionLogger m_httpTranxLogger;
        private readonly SelectedInputModel m_selectedInput;
        private readonly SelectedSpeedDistSourceModel m_selectedSpeedpulseSource;
        private readonly VehicleTypeModel m_vehicleType;
        private readonly InstrumentationModel m_instrumentationModel;
        private readonly NavPvtModel m_navPvtModel;
        private readonly DiagnosticStackModel m_diagStackModel;
        private readonly DiagUipTcpModel m_diagUipTcpModel;
        private bool m_isExpertMode;
        private bool m_recordInstrumentationEnabled;
        /// <summary>
        /// Starts true, and the constructor pushes it through RecordNavPvtEnabled so the NavPvt
        /// model is registered from the start; m_recordInstrumentationEnabled starts false, so the
        /// instrumentation models start unregistered.
        /// </summary>
        private bool m_recordNavPvtEnabled = true;
        /// <summary>
        /// Each command is a DelegateCommand wired in the constructor to a private handler; the
        /// setters are private, so the view can invoke these commands but not replace them.
        /// </summary>
        public ICommand ApplyInputType { get; private set; }
        public ICommand ApplySpeedDistInputType { get; private set; }
        public ICommand ApplyVehicleType { get; private set; }
        public ICommand ApplyLeverArm { get; private set; }
        public ICommand SaveLeverArmData { get; private set; }
        public ICommand RestoreLeverArmData { get; private set; }
        public ICommand ApplyImuMountMisalignment { get; private set; }
        public ICommand SaveImuMountMisalignmentData { get; private set; }
        public ICommand RestoreImuMountMisalignmentData { get; private set; }
        public ICommand ApplyDeadReckoningType { get; private set; }

        /// <summary>
        /// Radio-button flags such as this one are plain auto-properties with no change
        /// notification; UpdateSpeedInputSelection rewrites all three and raises PropertyChanged
        /// for them explicitly.
        /// </summary>
        public bool RfidChecked { get; set; }

        /// <summary>
        /// Setting this publishes the value on ExpertModeChangedEvent on every assignment, even
        /// when it is unchanged, so any subscriber of that event follows this toggle.
        /// </summary>
        public bool IsExpertMode
        {
            get
            {
                return m_isExpertMode;
            }
            set
            {
                m_isExpertMode = value;
                RaisePropertyChanged("IsExpertMode");
                m_eventAggregator.GetEvent<ExpertModeChangedEvent>().Publish(m_isExpertMode);
            }
        }

        private bool m_isConnected;
        /// <summary>
        /// Read-only mirror of the last connection event: only OnConnectionStateChange writes the
        /// backing field and raises this name. The Apply handlers check the service's own
        /// IsConnected instead of this value.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return m_isConnected;
            }
        }

        /// <summary>
        /// Switching on registers the instrumentation and UIP TCP models with the service, and also
        /// the diagnostic stack model when the config key was true at construction. Switching off
        /// unregisters the same set. Because _enableDiagStack is readonly, both branches always
        /// cover matching models.
        /// </summary>
        public bool RecordInstrumentationEnabled
        {
            get
            {
                return m_recordInstrumentationEnabled;
            }
            set
            {
                m_recordInstrumentationEnabled = value;
                RaisePropertyChanged("RecordInstrumentationEnabled");
                if (m_recordInstrumentationEnabled)
                {
                    m_navigationCommService.Register(m_instrumentationModel);
                    m_navigationCommService.Register(m_diagUipTcpModel);
                    if (_enableDiagStack)
                    {
                        m_navigationCommService.Register(m_diagStackModel);
                    }
                }
                else
                { 
                    m_navigationCommService.Unregister(m_instrumentationModel);
                    m_navigationCommService.Unregister(m_diagUipTcpModel);
                    if (_enableDiagStack)
                    {
                        m_navigationCommService.Unregister(m_diagStackModel);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for the NavPvt model alone. The setter acts on every assignment, so setting
        /// true twice calls Register twice.
        /// </summary>
        public bool RecordNavPvtEnabled
        {
            get
            {
                return m_recordNavPvtEnabled;
            }
            set
            {
                m_recordNavPvtEnabled = value;
                RaisePropertyChanged("RecordNavPvtEnabled");
                if (m_recordNavPvtEnabled)
                {
                    m_navigationCommService.Register(m_navPvtModel);
                }
                else
                {
                    m_navigationCommService.Unregister(m_navPvtModel);
                }
            }
        }

        /// <summary>
        /// Defaults to true so that the odometer input is the initial choice before any Get has
        /// synced the radio buttons.
        /// </summary>
        public bool OdoChecked { get; set; } = true;

        public bool CanObd2Checked { get; set; }

        /// <summary>
        /// The text comes from CurrentInputType, the value last read from the receiver, not from
        /// the radio buttons, so it changes only after a Get. Any input type not listed shows
        /// "None". The property has no setter, so handlers raise its name after each Get.
        /// </summary>
        public string OdoRfidSetting
        {
            get
            {
                switch (m_selectedInput.CurrentInputType)
                {
                    case SelectedInputModel.InputType.OdometerInput: return "Wheel tick sensor";
                    case SelectedInputModel.InputType.RfidInput: return "RFID";
                    case SelectedInputModel.InputType.Can: return "CAN/OBD2";
                    default: return "None";
                }
            }
        }

        /// <summary>
        /// Defaults to true so that the Input source is preselected before the first sync.
        /// </summary>
        public bool SpeedDistInputChecked { get; set; } = true;

        public bool SpeedDistGpsChecked { get; set; }

        /// <summary>
        /// Maps the receiver-reported source to text: Input gives "Input", Gps gives "GPS", and
        /// anything else gives "None".
        /// </summary>
        public string SpeedDistSourceSetting
        {
            get
            {
                switch (m_selectedSpeedpulseSource.CurrentSourceType)
                {
                    case SelectedSpeedDistSourceModel.SourceType.Input: return "Input";
                    case SelectedSpeedDistSourceModel.SourceType.Gps: return "GPS";
                    default: return "None";
                }
            }
        }

        /// <summary>
        /// OnApplyDeadReckoningTypeCommand does not read this flag. Only EnableAdrChecked decides,
        /// so choosing the disable button takes effect through the enable flag being false.
        /// </summary>
        public bool DisableAdrChecked { get; set; }

        public bool EnableAdrChecked { get; set; } = true;

        /// <summary>
        /// Only EnableAdrUdr reads as enabled; every other value the model reports shows "Disable".
        /// </summary>
        public string DeadReckoningSetting
        {
            get
            {
                if (m_deadReckoningType.CurrentDeadReckoningType ==
                    DeadReckoningTypeModel.DeadReckoningType.EnableAdrUdr)
                {
                    return "Enable ADR / UDR";
                }
                return "Disable";
            }
        }

        public bool OdoPowerEnableChecked { get; set; }

        public bool OdoPowerDisableChecked { get; set; } = true;

        /// <summary>
        /// Only Enabled shows "Enable"; every other state the model reports shows "Disable".
        /// </summary>
        public string OdoPowerStateSetting
        {
            get
            {
                if (m_odoPowerState.CurrentOdoPowerState ==
                    OdoPowerStateModel.OdoPowerState.Enabled)
                {
                    return "Enable";
                }
                return "Disable";
            }
        }

        /// <summary>
        /// Preselected so the vehicle type group has a checked button before the first connection
        /// sync replaces all three flags.
        /// </summary>
        public bool AutomobileChecked { get; set; } = true;

        public bool ScooterChecked { get; set; }

        public bool LowSpeedChecked { get; set; }

        /// <summary>
        /// Derived from CurrentVehicleType, so it shows the receiver's value after a Get; types not
        /// listed show "None".
        /// </summary>
        public string VehicleType
        {
            get
            {
                switch (m_vehicleType.CurrentVehicleType)
                {
                    case VehicleTypeModel.VehicleType.Automobile: return "Automobile";
                    case VehicleTypeModel.VehicleType.Scooter: return "Scooter";
                    case VehicleTypeModel.VehicleType.LowSpeed: return "LowSpeed";
                    default: return "None";
                }
            }
        }

        /// <summary>
        /// The five lever arm models are get-only and created in the constructor. Their object
        /// identity never changes, so after each Get this class raises the property name to make
        /// bindings re-read the models' inner values.
        /// </summary>
        public LeverArmAccelModel LeverArmsAccelModel { get; }

        public LeverArmAntennaModel LeverArmsAntennaModel { get; }

        public LeverArmImuToAntennaModel LeverArmsImuToAntennaModel { get; }

        public LeverArmImuToVrpModel LeverArmsImuToVrpModel { get; }

        public LeverArmImuToCrpModel LeverArmsImuToCrpModel { get; }

        /// <summary>
        /// Single model for the IMU mount misalignment, handled with the same Apply, Save and
        /// Restore pattern as the lever arms but on its own file.
        /// </summary>
        public ImuMountMisalignemntModel ImuMountMisalignemntModel { get; }

        /// <summary>
        /// The odometer, CAN, wheel tick and quantization models are created by field initializers,
        /// which run before the constructor body. They therefore exist before any subscribed event
        /// can reach OnConnectionStateChange.
        /// </summary>
        public OdoHysteresisModel OdoHysteresis { get; } = new OdoHysteresisModel();

        public OdoHysteresisCorrectionModel OdoHysteresisCorrection { get; } = new OdoHysteresisCorrectionModel();

        public OdoGainModel OdoGain { get; } = new OdoGainModel();

        public OdoOffsetModel OdoOffset { get; } = new OdoOffsetModel();

        public OdoInputSurgeActionModel OdoInputSurgeAction { get; } = new OdoInputSurgeActionModel();

        public OdoInputSurgeThresholdKphModel OdoInputSurgeThresholdKph { get; } = new OdoInputSurgeThresholdKphModel();

        public OdoInputSurgeThresholdTicksModel OdoInputSurgeThresholdTicks { get; } = new OdoInputSurgeThresholdTicksModel();

        public CanBaudrateIndexModel CanBaudrateIndex { get; } = new CanBaudrateIndexModel();

        public CanUseExtIdModel CanUseExtId { get; } = new CanUseExtIdModel();

        public CanObd2VehSpeedProviderIdModel CanObd2VehSpeedProviderId { get; } = new CanObd2VehSpeedProviderIdModel();

        public CanInhibitRxFilteringModel CanInhibitRxFiltering { get; } = new CanInhibitRxFilteringModel();

        public WheelTickScaleFactorModel WheelTickScaleFactor { get; } = new WheelTickScaleFactorModel();

        public QuantErrorModel QuantError { get; } = new QuantErrorModel();

        /// <summary>
        /// One bitmask model backs the eight checkbox properties below, each tied to a single power
        /// of two. GPS uses bit 0 (1), PulseOut bit 1 (2), SpeedPulse bit 2 (4), UIP bit 3 (8), ODO
        /// bit 4 (16), ODO_TICKS bit 6 (64), and the reserved names cover bits 5 (32) and 7 (128).
        /// </summary>
        public NavInstrumentationEnabledModel NavInstrumentationEnabled { get; } = new NavInstrumentationEnabledModel();

        public bool NavInstrumentationEnabled_GPS
        {
            get { return NavInstrumentationEnabled.TestBits(1); }
            set { UpdateNavInstrumentationCategory(value, 1, "NavInstrumentationEnabled_GPS"); }
        }

        public bool NavInstrumentationEnabled_SpeedPulse
        {
            get { return NavInstrumentationEnabled.TestBits(4); }
            set { UpdateNavInstrumentationCategory(value, 4, "NavInstrumentationEnabled_SpeedPulse"); }
        }

        /// <summary>
        /// Declared after SpeedPulse but uses the lower value 2, so the property order here does
        /// not follow bit order.
        /// </summary>
        public bool NavInstrumentationEnabled_PulseOut
        {
            get { return NavInstrumentationEnabled.TestBits(2); }
            set { UpdateNavInstrumentationCategory(value, 2, "NavInstrumentationEnabled_PulseOut"); }
        }

        public bool NavInstrumentationEnabled_UIP
        {
            get { return NavInstrumentationEnabled.TestBits(8); }
            set { UpdateNavInstrumentationCategory(value, 8, "NavInstrumentationEnabled_UIP"); }
        }

        public bool NavInstrumentationEnabled_ODO
        {
            get { return NavInstrumentationEnabled.TestBits(16); }
            set { UpdateNavInstrumentationCategory(value, 16, "NavInstrumentationEnabled_ODO"); }
        }

        /// <summary>
        /// The reserved bits are still exposed, so every bit of the low byte can be toggled from
        /// the view.
        /// </summary>
        public bool NavInstrumentationEnabled_RESERVED_BIT5
        {
            get { return NavInstrumentationEnabled.TestBits(32); }
            set { UpdateNavInstrumentationCategory(value, 32, "NavInstrumentationEnabled_RESERVED_BIT5"); }
        }

        public bool NavInstrumentationEnabled_ODO_TICKS
        {
            get { return NavInstrumentationEnabled.TestBits(64); }
            set { UpdateNavInstrumentationCategory(value, 64, "NavInstrumentationEnabled_ODO_TICKS"); }
        }

        public bool NavInstrumentationEnabled_RESERVED_BIT7
        {
            get { return NavInstrumentationEnabled.TestBits(128); }
            set { UpdateNavInstrumentationCategory(value, 128, "NavInstrumentationEnabled_RESERVED_BIT7"); }
        }

        public ICommand ApplyOdoConfig { get; private set; }
        public ICommand RefreshOdoConfig { get; private set; }
        public ICommand ApplyOdoInputSurgeAction { get; private set; }
        public ICommand ApplyOdoInputSurgeThresholdKph { get; private set; }
        public ICommand ApplyOdoInputSurgeThresholdTicks { get; private set; }
        public ICommand ApplyCanConfig { get; private set; }
        public ICommand ApplyWtFactorConfig { get; private set; }
        public ICommand ApplyQuantErrorConfig { get; private set; }
        public ICommand ApplyOdoPowerState { get; private set; }
        public ICommand RefreshAll { get; private set; }

        /// <summary>
        /// These start grey. OnConnectionStateChange switches each one to the normal text brush
        /// when its value is known. The setters are private and raise nothing, so that method
        /// raises the four names itself.
        /// </summary>
        public SolidColorBrush OdoHysteresisCorrFgcolor { get; private set; } = FGCOLOR_OFF;
        public SolidColorBrush OdoHysteresisFgcolor { get; private set; } = FGCOLOR_OFF;
        public SolidColorBrush OdoGainFgcolor { get; private set; } = FGCOLOR_OFF;
        public SolidColorBrush OdoOffsetFgcolor { get; private set; } = FGCOLOR_OFF;

        /// <summary>
        /// Static fields are initialized before any instance exists, so the instance initializers
        /// above can use FGCOLOR_OFF even though it is declared later. Both are shared system
        /// brushes from SystemColors.
        /// </summary>
        private static readonly SolidColorBrush FGCOLOR_ON = SystemColors.WindowTextBrush;
        private static readonly SolidColorBrush FGCOLOR_OFF = SystemColors.GrayTextBrush;
        /// <summary>
        /// Read once in the constructor, and it must be set before the first
        /// RecordInstrumentationEnabled assignment, whose setter consults it.
        /// </summary>
        private readonly bool _enableDiagStack;
        /// <summary>
        /// Private models like these are touched only by their Apply handlers and by the connection
        /// refresh, and they are reached through display strings rather than bound directly.
        /// </summary>
        private readonly DeadReckoningTypeModel m_deadReckoningType;
        private readonly OdoPowerStateModel m_odoPowerState;

        /// <summary>
        /// Subscribes, reads config, builds the models and commands, stores the services, and
        /// finally replays the two recording flags through their setters. Those last two lines must
        /// stay after m_navigationCommService is assigned, because the setters call Register and
        /// Unregister on it.
        /// </summary>
        public SettingsViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService, HttpTransactionLogger httpTranxLogger)
        {
            // Prism's default subscription delivers on the publisher's thread, so
            // OnConnectionStateChange runs on whichever thread publishes the event.
            eventAggregator.GetEvent<ConnectionStateChangeEvent>().Subscribe(OnConnectionStateChange);
            eventAggregator.GetEvent<ApplicationClosingEvent>().Subscribe(OnApplicationClosing);

            // The key is read through ConfigUtil with false as the fallback, and the result is
            // logged so a run's log shows whether diagnostic stack recording was possible.
            _enableDiagStack = ConfigUtil.GetConfig(CONFIG_KEY_ENABLE_DIAG_STACK, false); // Disabled by default.
            LOGGER.Info("_enableDiagStack=" + _enableDiagStack);

            m_selectedInput = new SelectedInputModel();
            m_selectedSpeedpulseSource = new SelectedSpeedDistSourceModel();
            LeverArmsAccelModel = new LeverArmAccelModel();
            LeverArmsAntennaModel = new LeverArmAntennaModel();
            LeverArmsImuToAntennaModel = new LeverArmImuToAntennaModel();
            LeverArmsImuToVrpModel = new LeverArmImuToVrpModel();
            LeverArmsImuToCrpModel = new LeverArmImuToCrpModel();
            ImuMountMisalignemntModel = new ImuMountMisalignemntModel();
            m_vehicleType = new VehicleTypeModel();
            m_instrumentationModel = new InstrumentationModel();
            m_navPvtModel = new NavPvtModel();
            m_diagStackModel = new DiagnosticStackModel();
            m_diagUipTcpModel = new DiagUipTcpModel();
            m_deadReckoningType = new DeadReckoningTypeModel();
            m_odoPowerState = new OdoPowerStateModel();
            ApplyInputType = new DelegateCommand(OnApplyInputTypeCommand);
            ApplySpeedDistInputType = new DelegateCommand(OnApplySpeedDistInputTypeCommand);
            ApplyVehicleType = new DelegateCommand(OnApplyVehicleTypeCommand);
            ApplyLeverArm = new DelegateCommand(OnApplyLeverArmCommand);
            SaveLeverArmData = new DelegateCommand(OnSaveLeverArmData);
            RestoreLeverArmData = new DelegateCommand(OnRestoreLeverArmData);
            ApplyDeadReckoningType = new DelegateCommand(OnApplyDeadReckoningTypeCommand);
            ApplyImuMountMisalignment = new DelegateCommand(OnApplyImuMountMisalignmentCommand);
            SaveImuMountMisalignmentData = new DelegateCommand(OnSaveImuMountMisalignmentData);
            RestoreImuMountMisalignmentData = new DelegateCommand(OnRestoreImuMountMisalignmentData);
            ApplyOdoConfig = new DelegateCommand(OnApplyOdoConfigCommand);
            RefreshOdoConfig = new DelegateCommand(OnRefreshOdoConfigCommand);
            ApplyOdoInputSurgeAction = new DelegateCommand(OnApplyOdoInputSurgeActionCommand);
            ApplyOdoInputSurgeThresholdKph = new DelegateCommand(OnApplyOdoInputSurgeThresholdKphCommand);
            ApplyOdoInputSurgeThresholdTicks = new DelegateCommand(OnApplyOdoInputSurgeThresholdTicksCommand);
            ApplyCanConfig = new DelegateCommand(OnApplyCanConfigCommand);
            ApplyWtFactorConfig = new DelegateCommand(OnApplyWtFactorConfig);
            ApplyQuantErrorConfig = new DelegateCommand(OnApplyQuantErrorConfig);
            ApplyOdoPowerState = new DelegateCommand(OnApplyOdoPowerState);
            RefreshAll = new DelegateCommand(OnRefreshAllCommand);
            m_navigationCommService = navigationCommService;
            m_eventAggregator = eventAggregator;
            m_httpTranxLogger = httpTranxLogger;
            // Assigning each field back through its property runs the setter side effects. NavPvt
            // (true) is registered and the instrumentation models (false) are unregistered, which
            // leaves the service in step with the initial flags.
            RecordNavPvtEnabled = m_recordNavPvtEnabled;
            RecordInstrumentationEnabled = m_recordInstrumentationEnabled;
        }

        private void OnApplicationClosing(bool obj)
        {    
        }

        /// <summary>
        /// Like every Apply handler, this returns without doing anything when the service reports
        /// no connection, so the view's edits stay in the model until a later Apply.
        /// </summary>
        private void OnApplyOdoInputSurgeActionCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            // Set sends the edited model and the Get right after it refreshes the model. The
            // change is raised only after that, so the view shows what Get left in the model
            // rather than what was typed.
            m_navigationCommService.Set(OdoInputSurgeAction);
            m_navigationCommService.Get(OdoInputSurgeAction);

            RaisePropertyChanged("OdoInputSurgeAction");
        }

        private void OnApplyOdoInputSurgeThresholdKphCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(OdoInputSurgeThresholdKph);
            m_navigationCommService.Get(OdoInputSurgeThresholdKph);

            RaisePropertyChanged("OdoInputSurgeThresholdKph");
        }

        private void OnApplyOdoInputSurgeThresholdTicksCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(OdoInputSurgeThresholdTicks);
            m_navigationCommService.Get(OdoInputSurgeThresholdTicks);

            RaisePropertyChanged("OdoInputSurgeThresholdTicks");
        }

        /// <summary>
        /// All four odometer calibration models are sent first and only then read back, in the same
        /// order; the four notifications follow the Gets.
        /// </summary>
        private void OnApplyOdoConfigCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(OdoHysteresisCorrection);
            m_navigationCommService.Set(OdoHysteresis);
            m_navigationCommService.Set(OdoGain);
            m_navigationCommService.Set(OdoOffset);

            m_navigationCommService.Get(OdoHysteresisCorrection);
            m_navigationCommService.Get(OdoHysteresis);
            m_navigationCommService.Get(OdoGain);
            m_navigationCommService.Get(OdoOffset);

            RaisePropertyChanged("OdoHysteresisCorrection");
            RaisePropertyChanged("OdoHysteresis");
            RaisePropertyChanged("OdoGain");
            RaisePropertyChanged("OdoOffset");
        }

        /// <summary>
        /// Counterpart of OnApplyOdoConfigCommand that only reads: the same four Gets and
        /// notifications, with no Set.
        /// </summary>
        private void OnRefreshOdoConfigCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Get(OdoHysteresisCorrection);
            m_navigationCommService.Get(OdoHysteresis);
            m_navigationCommService.Get(OdoGain);
            m_navigationCommService.Get(OdoOffset);

            RaisePropertyChanged("OdoHysteresisCorrection");
            RaisePropertyChanged("OdoHysteresis");
            RaisePropertyChanged("OdoGain");
            RaisePropertyChanged("OdoOffset");
        }

        /// <summary>
        /// Merges the five current lever arm vectors into LeverArm.ini in the working directory.
        /// The file is read, updated and written back rather than overwritten, so sections and keys
        /// not named here survive.
        /// </summary>
        private void OnSaveLeverArmData()
        {
            // File.Create returns an open stream. Closing it at once leaves an empty file that
            // ReadFile can parse into empty data.
            if (!File.Exists("LeverArm.ini"))
                File.Create("LeverArm.ini").Close();
            var parser = new FileIniDataParser
            {
            };
            var data = parser.ReadFile("LeverArm.ini");
            // Each section is named after its model property and holds one CurrentXyz key with the
            // vector's ToString form. Restore reads the same section and key names, so renaming
            // one side breaks the round trip. The value saved is CurrentXyz, the one last read
            // from the receiver, not the staged XyzToSet.
            data["LeverArmsAntennaModel"]["CurrentXyz"] = LeverArmsAntennaModel.CurrentXyz.ToString();
            data["LeverArmsImuToAntennaModel"]["CurrentXyz"] = LeverArmsImuToAntennaModel.CurrentXyz.ToString();
            data["LeverArmsAccelModel"]["CurrentXyz"] = LeverArmsAccelModel.CurrentXyz.ToString();
            data["LeverArmsImuToVrpModel"]["CurrentXyz"] = LeverArmsImuToVrpModel.CurrentXyz.ToString();
            data["LeverArmsImuToCrpModel"]["CurrentXyz"] = LeverArmsImuToCrpModel.CurrentXyz.ToString();
            parser.WriteFile("LeverArm.ini", data);
        }

        /// <summary>
        /// Does nothing when the file is absent. Values go into each model's XyzToSet through
        /// Update, which only stages them. Nothing reaches the receiver and no notification is
        /// raised until ApplyLeverArm runs.
        /// </summary>
        private void OnRestoreLeverArmData()
        {
            if (!File.Exists("LeverArm.ini"))
                return;
            var parser = new FileIniDataParser
            {
            };
            IniData data = parser.ReadFile("LeverArm.ini");
            LeverArmsAntennaModel.XyzToSet.Update(data["LeverArmsAntennaModel"]["CurrentXyz"]);
            LeverArmsImuToAntennaModel.XyzToSet.Update(data["LeverArmsImuToAntennaModel"]["CurrentXyz"]);
            LeverArmsAccelModel.XyzToSet.Update(data["LeverArmsAccelModel"]["CurrentXyz"]);
            LeverArmsImuToVrpModel.XyzToSet.Update(data["LeverArmsImuToVrpModel"]["CurrentXyz"]);
            LeverArmsImuToCrpModel.XyzToSet.Update(data["LeverArmsImuToCrpModel"]["CurrentXyz"]);
        }

        /// <summary>
        /// Sends all five lever arm models, reads all five back, and then raises each model's name
        /// so the view re-reads the refreshed objects.
        /// </summary>
        private void OnApplyLeverArmCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(LeverArmsAccelModel);
            m_navigationCommService.Set(LeverArmsAntennaModel);
            m_navigationCommService.Set(LeverArmsImuToAntennaModel);
            m_navigationCommService.Set(LeverArmsImuToVrpModel);
            m_navigationCommService.Set(LeverArmsImuToCrpModel);

            m_navigationCommService.Get(LeverArmsAccelModel);
            m_navigationCommService.Get(LeverArmsAntennaModel);
            m_navigationCommService.Get(LeverArmsImuToAntennaModel);
            m_navigationCommService.Get(LeverArmsImuToVrpModel);
            m_navigationCommService.Get(LeverArmsImuToCrpModel);

            RaisePropertyChanged("LeverArmsAccelModel");
            RaisePropertyChanged("LeverArmsAntennaModel");
            RaisePropertyChanged("LeverArmsImuToAntennaModel");
            RaisePropertyChanged("LeverArmsImuToVrpModel");
            RaisePropertyChanged("LeverArmsImuToCrpModel");
        }

        /// <summary>
        /// The first checked flag in the order Automobile, Scooter, LowSpeed decides the value. If
        /// none is checked, VehicleTypeToSet keeps whatever it held before and that value is sent
        /// again.
        /// </summary>
        private void OnApplyVehicleTypeCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            if (AutomobileChecked)
            {
                m_vehicleType.VehicleTypeToSet = VehicleTypeModel.VehicleType.Automobile;
            }
            else if (ScooterChecked)
            {
                m_vehicleType.VehicleTypeToSet = VehicleTypeModel.VehicleType.Scooter;
            }
            else if (LowSpeedChecked)
            {
                m_vehicleType.VehicleTypeToSet = VehicleTypeModel.VehicleType.LowSpeed;
            }

            m_navigationCommService.Set(m_vehicleType);
            m_navigationCommService.Get(m_vehicleType);
            RaisePropertyChanged("VehicleType");
        }

        /// <summary>
        /// Applies the same first-checked-wins rule across Odo, RFID and CAN/OBD2. After the
        /// read-back, UpdateSpeedInputSelection resets the three flags from CurrentInputType, so
        /// the buttons match what Get left in the model rather than what was clicked.
        /// </summary>
        private void OnApplyInputTypeCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }
            if (OdoChecked)
            {
                m_selectedInput.InputTypeToSet = SelectedInputModel.InputType.OdometerInput;
            }
            else if (RfidChecked)
            {
                m_selectedInput.InputTypeToSet = SelectedInputModel.InputType.RfidInput;
            }
            else if (CanObd2Checked)
            {
                m_selectedInput.InputTypeToSet = SelectedInputModel.InputType.Can;
            }

            m_navigationCommService.Set(m_selectedInput);
            m_navigationCommService.Get(m_selectedInput);

            UpdateSpeedInputSelection();
            RaisePropertyChanged("OdoRfidSetting");
        }

        /// <summary>
        /// Input takes priority over GPS. If neither is checked, the previously staged source is
        /// sent, and the radio flags are then rebuilt from the value read back.
        /// </summary>
        private void OnApplySpeedDistInputTypeCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }
            if (SpeedDistInputChecked)
            {
                m_selectedSpeedpulseSource.SourceTypeToSet = SelectedSpeedDistSourceModel.SourceType.Input;
            }
            else if (SpeedDistGpsChecked)
            {
                m_selectedSpeedpulseSource.SourceTypeToSet = SelectedSpeedDistSourceModel.SourceType.Gps;
            }

            m_navigationCommService.Set(m_selectedSpeedpulseSource);
            m_navigationCommService.Get(m_selectedSpeedpulseSource);
            UpdateSpeedpulseSourceSelection();
            RaisePropertyChanged("SpeedDistSourceSetting");
        }

        /// <summary>
        /// Sends the four CAN settings as a group, then reads all four back before raising their
        /// names, so a partial edit still writes every CAN value shown.
        /// </summary>
        private void OnApplyCanConfigCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(CanBaudrateIndex);
            m_navigationCommService.Set(CanUseExtId);
            m_navigationCommService.Set(CanObd2VehSpeedProviderId);
            m_navigationCommService.Set(CanInhibitRxFiltering);

            m_navigationCommService.Get(CanBaudrateIndex);
            m_navigationCommService.Get(CanUseExtId);
            m_navigationCommService.Get(CanObd2VehSpeedProviderId);
            m_navigationCommService.Get(CanInhibitRxFiltering);

            RaisePropertyChanged("CanBaudrateIndex");
            RaisePropertyChanged("CanUseExtId");
            RaisePropertyChanged("CanObd2VehSpeedProviderId");
            RaisePropertyChanged("CanInhibitRxFiltering");
        }

        /// <summary>
        /// Single-model Apply: sends the wheel tick scale factor, reads it back, then notifies.
        /// </summary>
        private void OnApplyWtFactorConfig()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(WheelTickScaleFactor);
            m_navigationCommService.Get(WheelTickScaleFactor);

            RaisePropertyChanged("WheelTickScaleFactor");
        }

        /// <summary>
        /// Single-model Apply for the quantization error value, using the same Set, Get and notify
        /// order.
        /// </summary>
        private void OnApplyQuantErrorConfig()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(QuantError);
            m_navigationCommService.Get(QuantError);

            RaisePropertyChanged("QuantError");
        }

        /// <summary>
        /// EnableAdrChecked alone decides: true sends EnableAdrUdr and false sends Disable. Unlike
        /// the vehicle type handler, a value is always chosen here.
        /// </summary>
        private void OnApplyDeadReckoningTypeCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            if (EnableAdrChecked)
            {
                m_deadReckoningType.DeadReckoningTypeToSet = DeadReckoningTypeModel.DeadReckoningType.EnableAdrUdr;
            }
            else
            {
                m_deadReckoningType.DeadReckoningTypeToSet = DeadReckoningTypeModel.DeadReckoningType.Disable;
            }

            m_navigationCommService.Set(m_deadReckoningType);
            m_navigationCommService.Get(m_deadReckoningType);

            RaisePropertyChanged("DeadReckoningSetting");
        }

        /// <summary>
        /// OdoPowerEnableChecked alone decides. Any state other than checked sends Disabled.
        /// </summary>
        private void OnApplyOdoPowerState()
        {           
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            if (OdoPowerEnableChecked)
            {
                m_odoPowerState.OdoPowerStateToSet = OdoPowerStateModel.OdoPowerState.Enabled;
            }
            else
            {
                m_odoPowerState.OdoPowerStateToSet = OdoPowerStateModel.OdoPowerState.Disabled;
            }

            m_navigationCommService.Set(m_odoPowerState);
            m_navigationCommService.Get(m_odoPowerState);

            RaisePropertyChanged("OdoPowerStateSetting");
        }

        /// <summary>
        /// Sends the staged misalignment, reads it back, and raises the model's name so its fields
        /// rebind.
        /// </summary>
        private void OnApplyImuMountMisalignmentCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            m_navigationCommService.Set(ImuMountMisalignemntModel);
            m_navigationCommService.Get(ImuMountMisalignemntModel);

            RaisePropertyChanged("ImuMountMisalignemntModel");
        }

        /// <summary>
        /// Uses the same read, merge and write scheme as the lever arms, with one section in its
        /// own file named after the model property.
        /// </summary>
        private void OnSaveImuMountMisalignmentData()
        {
            if (!File.Exists("ImuMountMisalignemntModel.ini"))
                File.Create("ImuMountMisalignemntModel.ini").Close();
            var parser = new FileIniDataParser
            {
            };
            var data = parser.ReadFile("ImuMountMisalignemntModel.ini");
            data["ImuMountMisalignemntModel"]["CurrentXyz"] = ImuMountMisalignemntModel.CurrentXyz.ToString();
            parser.WriteFile("ImuMountMisalignemntModel.ini", data);
        }

        /// <summary>
        /// Stages the saved vector into XyzToSet only; ApplyImuMountMisalignment must run to send
        /// it.
        /// </summary>
        private void OnRestoreImuMountMisalignmentData()
        {
            if (!File.Exists("ImuMountMisalignemntModel.ini"))
                return;
            var parser = new FileIniDataParser
            {
            };
            IniData data = parser.ReadFile("ImuMountMisalignemntModel.ini");
            ImuMountMisalignemntModel.XyzToSet.Update(data["ImuMountMisalignemntModel"]["CurrentXyz"]);
        }

        /// <summary>
        /// Reuses the connection handler with true, but only while the service reports a
        /// connection, so a refresh never takes the disconnected path that greys the odometer
        /// fields.
        /// </summary>
        private void OnRefreshAllCommand()
        {
            if (!m_navigationCommService.IsConnected)
            {
                return;
            }

            OnConnectionStateChange(true);
        }

        /// <summary>
        /// On connect it reads every model, recolours the odometer fields, rebuilds the vehicle
        /// type flags and raises their names. On disconnect it only greys the odometer fields.
        /// Either way it then raises every display string, model and bit property and resyncs the
        /// input and speed/distance source radio buttons. After a disconnect, the view therefore
        /// redraws from the last values read.
        /// </summary>
        private void OnConnectionStateChange(bool isConnected)
        {
            m_isConnected = isConnected;

            if (isConnected)
            {
                // The colours and radio flags below are computed only after all of these Gets,
                // because they read values the Gets fill in.
                m_navigationCommService.Get(m_selectedInput);
                m_navigationCommService.Get(m_selectedSpeedpulseSource);
                m_navigationCommService.Get(m_vehicleType);
                m_navigationCommService.Get(m_deadReckoningType);
                m_navigationCommService.Get(m_odoPowerState);
                m_navigationCommService.Get(LeverArmsAccelModel);
                m_navigationCommService.Get(LeverArmsAntennaModel);
                m_navigationCommService.Get(LeverArmsImuToAntennaModel);
                m_navigationCommService.Get(LeverArmsImuToVrpModel);
                m_navigationCommService.Get(LeverArmsImuToCrpModel);
                m_navigationCommService.Get(ImuMountMisalignemntModel);

                m_navigationCommService.Get(OdoHysteresisCorrection);
                m_navigationCommService.Get(OdoHysteresis);
                m_navigationCommService.Get(OdoGain);
                m_navigationCommService.Get(OdoOffset);
                m_navigationCommService.Get(OdoInputSurgeAction);
                m_navigationCommService.Get(OdoInputSurgeThresholdKph);
                m_navigationCommService.Get(OdoInputSurgeThresholdTicks);
                m_navigationCommService.Get(NavInstrumentationEnabled);

                m_navigationCommService.Get(CanBaudrateIndex);
                m_navigationCommService.Get(CanUseExtId);
                m_navigationCommService.Get(CanObd2VehSpeedProviderId);
                m_navigationCommService.Get(CanInhibitRxFiltering);

                m_navigationCommService.Get(WheelTickScaleFactor);
                m_navigationCommService.Get(QuantError);

                // Each colour turns on only when its model reports a known current value. For
                // example, if OdoGain's value is not known, its field stays grey while others may
                // switch to normal text.
                OdoHysteresisFgcolor = OdoHysteresis.CurrentValueKnown ? FGCOLOR_ON : FGCOLOR_OFF;
                OdoGainFgcolor = OdoGain.CurrentValueKnown ? FGCOLOR_ON : FGCOLOR_OFF;
                OdoOffsetFgcolor = OdoOffset.CurrentValueKnown ? FGCOLOR_ON : FGCOLOR_OFF;
                OdoHysteresisCorrFgcolor = OdoHysteresisCorrection.CurrentValueKnown ? FGCOLOR_ON : FGCOLOR_OFF;

                // All three flags are cleared first so at most one is set. A vehicle type not
                // listed in the switch leaves none checked.
                AutomobileChecked = ScooterChecked = LowSpeedChecked = false;
                switch (m_vehicleType.CurrentVehicleType)
                {
                    case VehicleTypeModel.VehicleType.Automobile:
                        {
                            AutomobileChecked = true;
                            break;
                        }
                    case VehicleTypeModel.VehicleType.Scooter:
                        {
                            ScooterChecked = true;
                            break;
                        }
                    case VehicleTypeModel.VehicleType.LowSpeed:
                        {
                            LowSpeedChecked = true;
                            break;
                        }
                }
                RaisePropertyChanged("VehicleType");
                RaisePropertyChanged("AutomobileChecked");
                RaisePropertyChanged("ScooterChecked");
                RaisePropertyChanged("LowSpeedChecked");
                RaisePropertyChanged("WheelTickScaleFactor");
                RaisePropertyChanged("QuantError");

            }
            else
            { 
                OdoHysteresisFgcolor = FGCOLOR_OFF;
                OdoGainFgcolor = FGCOLOR_OFF;
                OdoOffsetFgcolor = FGCOLOR_OFF;
                OdoHysteresisCorrFgcolor = FGCOLOR_OFF;
            }

            RaisePropertyChanged("IsConnected");

            RaisePropertyChanged("OdoRfidSetting");
            RaisePropertyChanged("SpeedDistSourceSetting");
            RaisePropertyChanged("VehicleType");
            RaisePropertyChanged("DeadReckoningSetting");
            RaisePropertyChanged("OdoPowerStateSetting");
    
            RaisePropertyChanged("LeverArmsAccelModel");
            RaisePropertyChanged("LeverArmsAntennaModel");
            RaisePropertyChanged("LeverArmsImuToAntennaModel");
            RaisePropertyChanged("LeverArmsImuToVrpModel");
            RaisePropertyChanged("LeverArmsImuToCrpModel");
            RaisePropertyChanged("ImuMountMisalignemntModel");
            RaisePropertyChanged("OdoHysteresisCorrection");
            RaisePropertyChanged("OdoHysteresis");
            RaisePropertyChanged("OdoGain");
            RaisePropertyChanged("OdoOffset");
            RaisePropertyChanged("OdoHysteresisFgcolor");
            RaisePropertyChanged("OdoHysteresisCorrFgcolor");
            RaisePropertyChanged("OdoGainFgcolor");
            RaisePropertyChanged("OdoOffsetFgcolor");
            RaisePropertyChanged("OdoInputSurgeAction");
            RaisePropertyChanged("OdoInputSurgeThresholdKph");
            RaisePropertyChanged("OdoInputSurgeThresholdTicks");
            RaisePropertyChanged("CanBaudrateIndex");
            RaisePropertyChanged("CanUseExtId");
            RaisePropertyChanged("CanObd2VehSpeedProviderId");
            RaisePropertyChanged("CanInhibitRxFiltering");

            RaisePropertyChanged("NavInstrumentationEnabled");
            RaisePropertyChanged("NavInstrumentationEnabled_GPS");
            RaisePropertyChanged("NavInstrumentationEnabled_SpeedPulse");
            RaisePropertyChanged("NavInstrumentationEnabled_PulseOut");
            RaisePropertyChanged("NavInstrumentationEnabled_UIP");
            RaisePropertyChanged("NavInstrumentationEnabled_ODO");
            RaisePropertyChanged("NavInstrumentationEnabled_RESERVED_BIT5");
            RaisePropertyChanged("NavInstrumentationEnabled_ODO_TICKS");
            RaisePropertyChanged("NavInstrumentationEnabled_RESERVED_BIT7");

            UpdateSpeedInputSelection();
            UpdateSpeedpulseSourceSelection();
        }

        private void UdpStreamingClient_UdpPacketReceived(object sender, UdpPacket pkt)
        {
            if (m_httpTranxLogger.LoggingEnabled)
            {
                var uri = GetUriForUdpHnrStream(pkt.RemoteEndPoint);
                var method = UDP_RX_METHOD;
                var statusCode = HttpStatusCode.OK;
                var hex = GetHex(pkt.Buffer, pkt.Length);
                m_httpTranxLogger.LogTransaction(uri, method, statusCode, hex);
            }
        }

        /// <summary>
        /// Lookup table of 256 two-character hex strings indexed by byte value, built on first use
        /// together with _sbGetHex.
        /// </summary>
        private string[] _lutByte2Hex;

        /// <summary>
        /// Converts the first length bytes of buffer to one hex string; for example, bytes 0x0A and
        /// 0xFF with length 2 give "0AFF". Bytes beyond length are ignored, which matters when the
        /// buffer is larger than the data it holds. One StringBuilder is reused across calls, so
        /// calls must not overlap.
        /// </summary>
        private string GetHex(byte[] buffer, int length)
        {
            // Return only valid data.
            if (_lutByte2Hex == null)
            {
                // The "X02" format pads to two uppercase digits, so byte 10 becomes "0A" rather
                // than "A", and every byte contributes exactly two characters.
                _lutByte2Hex = new string[256];
                for (var n = 0; n <= 0xFF; ++n)
                    _lutByte2Hex[n] = ((byte)(n)).ToString("X02");
                // The builder is created inside the same null check, so it exists whenever the
                // table does.
                _sbGetHex = new StringBuilder(1024);
            }
            // Clear keeps the builder's capacity, so later calls reuse a buffer already grown by
            // earlier long packets.
            _sbGetHex.Clear();
            for (var n = 0; n < length; ++n)
            {
                _sbGetHex.Append(_lutByte2Hex[buffer[n]]);
            }
            return _sbGetHex.ToString();
        }

        private StringBuilder _sbGetHex;

        private StringBuilder _sbGetUriForUdpStream;
        private int _lastRemotePort;
        private IPAddress _lastRemoteAddr;
        private string _lastUriForUdpStream;

        private string GetUriForUdpHnrStream(IPEndPoint remoteEndPoint)
        {
            // A null _lastRemoteAddr marks the first call and forces a build before the cache is
            // used.
            if (_lastRemoteAddr == null || !_lastRemoteAddr.Equals(remoteEndPoint.Address) || _lastRemotePort != remoteEndPoint.Port)
            {
                // The endpoint is stored and the string rebuilt in the same block, so the cached
                // string always matches the stored address and port.
                _lastRemoteAddr = remoteEndPoint.Address;
                _lastRemotePort = remoteEndPoint.Port;
                if (_sbGetUriForUdpStream == null)
                {
                    _sbGetUriForUdpStream = new StringBuilder(128);
                }
                _sbGetUriForUdpStream.Clear();
                _sbGetUriForUdpStream.Append("udp://");
                _sbGetUriForUdpStream.Append(remoteEndPoint.Address);
                _sbGetUriForUdpStream.Append(":");
                _sbGetUriForUdpStream.Append(remoteEndPoint.Port);
                _sbGetUriForUdpStream.Append("/v1/hnr");
                _lastUriForUdpStream = _sbGetUriForUdpStream.ToString();
            }
            return _lastUriForUdpStream;
        }

        /// <summary>
        /// Clears all three flags, then sets the one that matches CurrentInputType; an input type
        /// not listed leaves all three cleared. The three notifications are needed because the
        /// flags have no notification of their own.
        /// </summary>
        private void UpdateSpeedInputSelection()
        {
            OdoChecked = false;
            RfidChecked = false;
            CanObd2Checked = false;

            switch (m_selectedInput.CurrentInputType)
            {
                case SelectedInputModel.InputType.OdometerInput:
                    {
                        OdoChecked = true;
                        break;
                    }
                case SelectedInputModel.InputType.RfidInput:
                    {
                        RfidChecked = true;
                        break;
                    }
                case SelectedInputModel.InputType.Can:
                    {
                        CanObd2Checked = true;
                        break;
                    }
            }

            RaisePropertyChanged("OdoChecked");
            RaisePropertyChanged("RfidChecked");
            RaisePropertyChanged("CanObd2Checked");
        }

        /// <summary>
        /// Same reset-then-set scheme for the two speed/distance source flags, driven by
        /// CurrentSourceType.
        /// </summary>
        private void UpdateSpeedpulseSourceSelection()
        {
            SpeedDistInputChecked = false;
            SpeedDistGpsChecked = false;

            switch (m_selectedSpeedpulseSource.CurrentSourceType)
            {
                case SelectedSpeedDistSourceModel.SourceType.Input:
                    {
                        SpeedDistInputChecked = true;
                        break;
                    }
                case SelectedSpeedDistSourceModel.SourceType.Gps:
                    {
                        SpeedDistGpsChecked = true;
                        break;
                    }
                default:
                    break;
            }
            RaisePropertyChanged("SpeedDistInputChecked");
            RaisePropertyChanged("SpeedDistGpsChecked");
        }

        /// <summary>
        /// Sets or clears the given bit in the shared mask model, then sends the whole mask and
        /// reads it back, so toggling one checkbox writes all eight bits at once. Unlike the Apply
        /// handlers, it does not check IsConnected first. Only the toggled property's name is
        /// raised; the other bit properties are re-raised on the next connection event.
        /// </summary>
        private void UpdateNavInstrumentationCategory(bool value, int category, string categoryPropertyName)
        {
            if (value)
            {
                NavInstrumentationEnabled.SetBits(category);
            }
            else
            {
                NavInstrumentationEnabled.ClearBits(category);
            }
            m_navigationCommService.Set(NavInstrumentationEnabled);
            m_navigationCommService.Get(NavInstrumentationEnabled);
            RaisePropertyChanged(categoryPropertyName);
        }
    }
}
