/*
 * Records two kinds of diagnostics from a navigation unit and keeps test-case property files for a
 * scenario folder. Two toggle commands drive the recordings: HTTP capture runs through an injected
 * transaction logger, and a UDP stream runs from a streaming client into a binary file recorder,
 * each with a one-second dispatcher timer for the display. The scenario folder holds RUNS.txt, an
 * index of property files. Loading it fills two parallel collections: one the view edits, one
 * holding the last saved values; a field turns red whenever the two differ. Stopping a recording
 * reads settings and version details from the unit, moves the file into the selected test case's
 * folder and saves every test case. The analyse command rewrites a batch file and runs it in a
 * console.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;

using Lantedor.Sharp.Hal.UdpCommLite;

using Microsoft.WindowsAPICodePack.Dialogs;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

using log4net.Appender;
using log4net.Repository.Hierarchy;
using log4net;

using NavigationDiagnostics.TelemetryLogger;

namespace NavigationDiagnostics.ViewModels
{
    /// <summary>
    /// Provides data context for the <see cref="TelemetryLoggerView"/>.
    /// </summary>
    public class TelemetryLoggerViewModel : BindableBase
    {
        // Message body strings used in exception dialogs
        private const string MSG_HTTP_WINDOW_TEXT = "Failed to toggle HTTP transaction logging: {0} ({1})";
        private const string MSG_UDP_WINDOW_TEXT = "Failed to toggle UDP transaction logging: {0} ({1})";
        /// <summary>
        /// Also shown when the ScenarioFolderPath setter fails to create a missing folder, not only
        /// when the browse dialog fails.
        /// </summary>
        private const string MSG_WINDOW_BROWSER_TEXT = "Failed to open folder : {0} ({1})";

        // Window title strings used in exception dialogs
        private const string MSG_WINDOW_TITLE = "Error";

        /// <summary>
        /// Index of test cases, one path per line relative to the scenario folder, for example
        /// RUNS_A\RUN\A.properties. It is read on load, appended to on create, and fully rewritten
        /// on delete and save.
        /// </summary>
        private const string ALL_RUNS_FILENAME = "RUNS.txt";
        /// <summary>
        /// Written into the scenario folder when RUNS.txt is first created, and rewritten with
        /// absolute short paths on every analyse run.
        /// </summary>
        private const string ANALYZER_BATCH_FILE = "analyze.bat";
        /// <summary>
        /// Results folder for the analyzer. The batch deletes and recreates it on each run, and
        /// OnStartAnalyse adds the suffix _remote when the saved remote UBX option is true.
        /// </summary>
        private const string ANALYZE_RES_FOLDER_NAME = "analyzedRecords";
        /// <summary>
        /// Expected in the application's base directory. The batch runs it with -o for the output
        /// folder and -i for RUNS.txt.
        /// </summary>
        private const string RECORDING_ANALYZER_APP_NAME = "RecordingAnalyzer.exe";

        /// <summary>
        /// Used for a warning when either recording toggle fails and for an info line each time a
        /// UDP streaming client is built.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ITelemetryLoggerFactory m_telemetryLoggerFactory;
        private ITelemetryLoggerService m_telemetryLogger;

        // Http 
        private readonly HttpTransactionLogger m_httpTransactionLogger;

        /// <summary>
        /// Supplies the connection state, the local and unit addresses, and all settings and
        /// version reads. It is also handed to every new UdpStreamingClient.
        /// </summary>
        private readonly INavigationCommService m_navigationCommService;

        /// <summary>
        /// Backing field for SelectedTestCaseName. Besides mirroring the selection, it holds the
        /// name typed for a new test case, so the create, copy and delete handlers compare
        /// collection names against it.
        /// </summary>
        private string m_selectTcName = "";
        private string m_selectFilePath = "";

        /// <summary>
        /// Null until HTTP recording starts for the first time. On stop, the same string is the
        /// source path of File.Move and the file name placed in the test case folder.
        /// </summary>
        private string m_RecordHttpfileName = null;
        /// <summary>
        /// The command handlers read these flags as the requested state: true means start, false
        /// means stop. UpdateWindowColor reads them as well.
        /// </summary>
        private bool m_isRecordingHttp = false;
        private bool m_isRecordingUdp = false;

        /// <summary>
        /// Empty until a folder is chosen. Every test case path and RUNS.txt path is combined with
        /// it, and RUNS.txt lines are made relative by stripping it.
        /// </summary>
        private string m_ScenarioPath = "";

        // Record time field
        private DispatcherTimer m_recordHttpTimer = null;
        /// <summary>
        /// Ticks once per second while UDP streaming is active, only to refresh the message rate.
        /// The HTTP timer is the one that counts seconds.
        /// </summary>
        private DispatcherTimer m_recordUdpTimer = null;
        /// <summary>
        /// Elapsed HTTP recording time as shown in the view; for example 3725 seconds becomes
        /// 01h:02m:05s.
        /// </summary>
        private string m_currentRecTimeStr = "";

        /// <summary>
        /// Null whenever no stream is active. InitUdpStreamingClient creates it, and the stop
        /// branch of OnRecordUdpClicked sets it back to null so the next start builds a new one.
        /// </summary>
        private UdpStreamingClient m_udpStreamingClient = null;
        /// <summary>
        /// Receives every UDP packet payload. Its RecordingFileName is shown in the view and, on
        /// stop, is moved into the selected test case folder.
        /// </summary>
        private readonly BinaryFileRecorder _udpFileRecorder;

        #region IniFile Handlers

        /// <summary>
        /// These setting objects are passed to m_navigationCommService.Get when HTTP recording
        /// starts, if the unit is connected, and again when it stops. They are created once in the
        /// constructor and reused for every read.
        /// </summary>
        private readonly DeadReckoningTypeModel m_deadReckoningType;
        private readonly SelectedInputModel m_selectedInput;
        private readonly SelectedSpeedDistSourceModel m_selectedSpeedpulseSource;
        private readonly VehicleTypeModel m_vehicleType;

        private readonly CanBaudrateIndexModel m_canbaudrateIndex;
        private readonly CanUseExtIdModel m_canUseExtId;
        private readonly CanObd2VehSpeedProviderIdModel m_canProviderId;
        private readonly CanInhibitRxFilteringModel m_canInhibitRxFilter;

        private readonly WheelTickScaleFactorModel m_wheelTickScaleFactor;
        private readonly QuantErrorModel m_quantizationError;

        private readonly LeverArmAntennaModel m_leverArmAntenna;
        private readonly LeverArmImuToAntennaModel m_leverArmImuToAntenna;
        private readonly LeverArmImuToVrpModel m_leverArmImuToVrp;
        private readonly LeverArmImuToCrpModel m_leverArmImuToCrp;
        private readonly LeverArmAccelModel m_leverArmAccel;

        private readonly ImuMountMisalignemntModel m_imuMountMisalignment;

        private readonly OdoHysteresisModel m_odoHysteresis;
        private readonly OdoHysteresisCorrectionModel m_odoHysteresisCorrection;
        private readonly OdoGainModel m_odoGain;
        private readonly OdoOffsetModel m_odoOffset;

        #endregion

        //eng properties
        PropertyFileItem currentPropItem = null;
        /// <summary>
        /// Counterpart of the selected item in TestCaseCollectionPersist, matched by name. It holds
        /// the last saved values that the edited values are compared with.
        /// </summary>
        PropertyFileItem currentPropItemPersist = null;
        /// <summary>
        /// One brush per colourable field: black when the edited value equals the saved one, red
        /// when it differs. Each stays null until UpdateTextForegroundColor sets it for the first
        /// time.
        /// </summary>
        Brush textBoxCarFgColor;
        Brush textBoxSpeedSensorFgColor;
        Brush textBoxWheelTickFgColor;
        Brush textBoxTrunkUnitFgColor;
        Brush textBoxGpsFwFgColor;
        Brush textBoxNavFwFgColor;
        Brush textBoxScenarioFgColor;
        Brush textBoxCommentFgColor;
        Brush textBoxNoteFgColor;

        Brush textBoxDiagFileFgColor;
        Brush textBoxDiagElapsedFgColor;
        Brush textBoxDiagStartFgColor;
        Brush textBoxDiagDurationFgColor;

        Brush textBoxUbxFileFgColor;
        Brush textBoxUbxRemoteFgColor;
        Brush textBoxUbxElapsedFgColor;
        Brush textBoxUbxStartFgColor;
        Brush textBoxUbxDurationFgColor;

        Brush textBoxUseRemoteUbxFgColor;

        /// <summary>
        /// Accent brush captured at construction, so the title colour can be restored once neither
        /// recording is active.
        /// </summary>
        Brush m_windowOriginalBrush = null;
        /// <summary>
        /// Main window whose WindowTitleColorBrush resource is swapped while recording.
        /// </summary>
        Window m_window = null;
        /// <summary>
        /// Backing field for IsSelectionEnabled. It starts false and turns true once a scenario
        /// folder has been loaded.
        /// </summary>
        private bool _properties_enabled;

        public ICommand RecordHttpCommand { get; private set; }

        public ICommand RecordUdpCommand { get; private set; }

        public ICommand BrowseScenarioFolder { get; private set; }

        public ICommand CreateNewTestCase { get; private set; }

        public ICommand CreateFromCopyTestCase { get; private set; }

        public ICommand DeleteTestCase { get; private set; }

        public ICommand SaveTestCases { get; private set; }

        /// <summary>
        /// Rewrites and runs the analyzer batch for the current scenario folder; see
        /// OnStartAnalyse.
        /// </summary>
        public ICommand StartAnalyse { get; private set; }

        // Record time field
        private int m_currentRecordNbSec = 0;
        
        /// <summary>
        /// The SelProp properties have no backing fields; they read through this item. Setting it
        /// therefore also pairs the item with its saved counterpart by name, copies its name and
        /// path into the name fields, recolours every field, and raises a change notice for each
        /// bound field.
        /// </summary>
        public PropertyFileItem SelectedTestCase
        {
            get { return currentPropItem; }
            set
            {
                currentPropItem = value;

                // Keeps the saved counterpart cleared together with the selection, so no stale
                // pair remains.
                if (value == null)
                {
                    currentPropItemPersist = null;
                }
                else
                {
                    // A linear search by name. Names are treated as unique keys across both
                    // collections, and the first match wins.
                    foreach (var item in TestCaseCollectionPersist)
                    {
                        if (item.Name == currentPropItem.Name)
                        {
                            currentPropItemPersist = item;
                            break;
                        }
                    }
                }

                if (value != null)
                {
                    SelectedTestCaseName = value.Name;
                    SelectedTestCaseFilePath = value.FilePath;

                    // Recolours every key the item holds. Keys with no case in the switch of
                    // UpdateTextForegroundColor, such as nav_board_type=, compute a colour but
                    // change no brush.
                    foreach (var key in currentPropItem.tagDataDic.Keys)
                    {
                        UpdateTextForegroundColor(key);
                    }

                }
                else
                {
                    SelectedTestCaseName = "";
                    SelectedTestCaseFilePath = "";
                }
                // SelectedTestCaseName does not notify on its own, so the notice is raised here
                // after both branches.
                RaisePropertyChanged("SelectedTestCaseName");

                // Each SelProp getter returns an empty string when the selection is null, so these
                // notices blank all bound fields on deselection and refill them on selection.
                RaisePropertyChanged("SelPropCar");
                RaisePropertyChanged("SelPropSpeedSensor");
                RaisePropertyChanged("SelPropWheelTick");
                RaisePropertyChanged("SelPropTrunkUnit");
                RaisePropertyChanged("SelPropGpsFirmware");
                RaisePropertyChanged("SelPropNavFirmware");
                RaisePropertyChanged("SelPropNavBoardType");
                RaisePropertyChanged("SelPropNavBoardId");
                RaisePropertyChanged("SelPropNavAssemblyId");
                RaisePropertyChanged("SelPropNavPcbNumber");
                RaisePropertyChanged("SelPropNavSerialNumber");
                RaisePropertyChanged("SelPropNavSharpName");
                RaisePropertyChanged("SelPropNavMacAddr");
                RaisePropertyChanged("SelPropScenario");
                RaisePropertyChanged("SelPropComments");
                RaisePropertyChanged("SelPropNotes");
                RaisePropertyChanged("SelPropDiagFile");
                RaisePropertyChanged("SelPropDiagElapsedTime");
                RaisePropertyChanged("SelPropDiagStart");
                RaisePropertyChanged("SelPropDiagDuration");
                RaisePropertyChanged("SelPropUbxFile");
                RaisePropertyChanged("SelPropRemoteUbxFile");
                RaisePropertyChanged("SelPropUbxElapsedTime");
                RaisePropertyChanged("SelPropUbxStart");
                RaisePropertyChanged("SelPropUbxDuration");
                RaisePropertyChanged("SelPropUseRemoteUbx");
            }
        }

        /// <summary>
        /// Read-only colours bound to the field text. Only UpdateTextForegroundColor assigns the
        /// backing brushes, and it raises these notices.
        /// </summary>
        public Brush PropCarFgColor { get { return textBoxCarFgColor; } }
        public Brush PropSpeedSensorFgColor { get { return textBoxSpeedSensorFgColor; } }
        public Brush PropWheelTickFgColor { get { return textBoxWheelTickFgColor; } }
        public Brush PropTrunkUnitFgColor { get { return textBoxTrunkUnitFgColor; } }
        public Brush PropGpsFwFgColor { get { return textBoxGpsFwFgColor; } }
        public Brush PropNavFwFgColor { get { return textBoxNavFwFgColor; } }
        public Brush PropScenarioFgColor { get { return textBoxScenarioFgColor; } }
        public Brush PropCommentFgColor { get { return textBoxCommentFgColor; } }
        public Brush PropNoteFgColor { get { return textBoxNoteFgColor; } }

        public Brush PropDiagFileFgColor { get { return textBoxDiagFileFgColor; } }
        public Brush PropDiagElapsedFgColor { get { return textBoxDiagElapsedFgColor; } }
        public Brush PropDiagStartFgColor { get { return textBoxDiagStartFgColor; } }
        public Brush PropDiagDurationFgColor { get { return textBoxDiagDurationFgColor; } }

        public Brush PropUbxFileFgColor { get { return textBoxUbxFileFgColor; } }
        public Brush PropUbxRemoteFgColor { get { return textBoxUbxRemoteFgColor; } }
        public Brush PropUbxElapsedFgColor { get { return textBoxUbxElapsedFgColor; } }
        public Brush PropUbxStartFgColor { get { return textBoxUbxStartFgColor; } }
        public Brush PropUbxDurationFgColor { get { return textBoxUbxDurationFgColor; } }

        public Brush PropUseRemoteUbxFgColor { get { return textBoxUseRemoteUbxFgColor; } }

        /// <summary>
        /// Enables the test case controls. The constructor sets it to false, and the
        /// ScenarioFolderPath setter sets it to true after a folder has been loaded.
        /// </summary>
        public bool IsSelectionEnabled
        {
            get { return _properties_enabled; }
            set
            {
                _properties_enabled = value;
                RaisePropertyChanged(nameof(IsSelectionEnabled));
            }
        }

        /// <summary>
        /// Plain property with no change notice; callers raise SelectedTestCaseName themselves when
        /// they change it.
        /// </summary>
        public string SelectedTestCaseName
        {
            get { return m_selectTcName; }
            set { m_selectTcName = value; }
        }

        /// <summary>
        /// Set from the selected item's FilePath. The image dump handlers build the Dumps folders
        /// from this path rather than from the item.
        /// </summary>
        public string SelectedTestCaseFilePath
        {
            get { return m_selectFilePath; }
            set { m_selectFilePath = value; }
        }

        /// <summary>
        /// Reads and writes the car= entry of the selected item's dictionary directly. An edit
        /// changes the in-memory item at once and reaches disk only on save. The getter returns an
        /// empty string with no selection, but the setter requires a selected test case and its
        /// saved counterpart, because UpdateTextForegroundColor reads both.
        /// </summary>
        public string SelPropCar
        {
            get 
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["car="];
            }
            set
            {
                SelectedTestCase.tagDataDic["car="] = value;
                UpdateTextForegroundColor("car=");
            }
        }

        /// <summary>
        /// Same pattern as SelPropCar, for the speed_sensor= key; an edit turns the field red until
        /// it matches the saved value again.
        /// </summary>
        public string SelPropSpeedSensor
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["speed_sensor="];
            }
            set
            {
                SelectedTestCase.tagDataDic["speed_sensor="] = value;
                UpdateTextForegroundColor("speed_sensor=");
            }
        }

        public string SelPropWheelTick
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["wheel_tick_magnet_count="];
            }
            set
            {
                SelectedTestCase.tagDataDic["wheel_tick_magnet_count="] = value;
                UpdateTextForegroundColor("wheel_tick_magnet_count=");
            }
        }

        public string SelPropTrunkUnit
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["trunk_unit="];
            }
            set
            {
                SelectedTestCase.tagDataDic["trunk_unit="] = value;
                UpdateTextForegroundColor("trunk_unit=");
            }
        }

        /// <summary>
        /// Filled automatically when HTTP recording stops, from the AdrVersion reported by the
        /// unit's GPS version model.
        /// </summary>
        public string SelPropGpsFirmware
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["gps_fw="];
            }
            set
            {
                SelectedTestCase.tagDataDic["gps_fw="] = value;
                UpdateTextForegroundColor("gps_fw=");
            }
        }

        /// <summary>
        /// Filled automatically when HTTP recording stops, from the FirmwareVersion of the unit's
        /// navigation version model.
        /// </summary>
        public string SelPropNavFirmware
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_fw="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_fw="] = value;
                UpdateTextForegroundColor("nav_fw=");
            }
        }

        /// <summary>
        /// Filled when HTTP recording stops from BoardTypeIds.GetName, using the unit's Z3 and RTK
        /// flags. No brush exists for this key, so the setter's recolour call changes nothing
        /// visible.
        /// </summary>
        public string SelPropNavBoardType
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_board_type="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_board_type="] = value;
                UpdateTextForegroundColor("nav_board_type=");
            }
        }

        /// <summary>
        /// Like the other nav_ version fields below, this has no case in the colour switch, so
        /// edits to it never turn red.
        /// </summary>
        public string SelPropNavBoardId
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_board_id="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_board_id="] = value;
                UpdateTextForegroundColor("nav_board_id=");
            }
        }

        public string SelPropNavAssemblyId
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_assembly_id="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_assembly_id="] = value;
                UpdateTextForegroundColor("nav_assembly_id=");
            }
        }

        public string SelPropNavPcbNumber
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_pcb_number="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_pcb_number="] = value;
                UpdateTextForegroundColor("nav_pcb_number=");
            }
        }

        public string SelPropNavSerialNumber
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_serial_number="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_serial_number="] = value;
                UpdateTextForegroundColor("nav_serial_number=");
            }
        }

        public string SelPropNavSharpName
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_sharp_name="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_sharp_name="] = value;
                UpdateTextForegroundColor("nav_sharp_name=");
            }
        }

        public string SelPropNavMacAddr
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["nav_mac_addr="];
            }
            set
            {
                SelectedTestCase.tagDataDic["nav_mac_addr="] = value;
                UpdateTextForegroundColor("nav_mac_addr=");
            }
        }

        public string SelPropScenario
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["scenario="];
            }
            set
            {
                SelectedTestCase.tagDataDic["scenario="] = value;
                UpdateTextForegroundColor("scenario=");
            }
        }

        public string SelPropComments
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["comments="];
            }
            set
            {
                SelectedTestCase.tagDataDic["comments="] = value;
                UpdateTextForegroundColor("comments=");
            }
        }

        /// <summary>
        /// The key is capitalised as Notes=, unlike every other key. The same spelling must be used
        /// in the switch of UpdateTextForegroundColor, or the field loses its colour.
        /// </summary>
        public string SelPropNotes
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["Notes="];
            }
            set
            {
                SelectedTestCase.tagDataDic["Notes="] = value;
                UpdateTextForegroundColor("Notes=");
            }
        }


        /// <summary>
        /// Receives the HTTP log file name when HTTP recording stops with a test case selected.
        /// </summary>
        public string SelPropDiagFile
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.nav_diag.files="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.nav_diag.files="] = value;
                UpdateTextForegroundColor("recording.nav_diag.files=");
            }
        }

        public string SelPropDiagElapsedTime
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.nav_diag.elapsed_time_offset_sec="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.nav_diag.elapsed_time_offset_sec="] = value;
                UpdateTextForegroundColor("recording.nav_diag.elapsed_time_offset_sec=");
            }
        }

        public string SelPropDiagStart
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.nav_diag.time_start_sec="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.nav_diag.time_start_sec="] = value;
                UpdateTextForegroundColor("recording.nav_diag.time_start_sec=");
            }
        }

        public string SelPropDiagDuration
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.nav_diag.time_duration_sec="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.nav_diag.time_duration_sec="] = value;
                UpdateTextForegroundColor("recording.nav_diag.time_duration_sec=");
            }
        }


        /// <summary>
        /// Receives the UDP recording file name when UDP recording stops with a test case selected.
        /// </summary>
        public string SelPropUbxFile
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.ubx.files="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.ubx.files="] = value;
                UpdateTextForegroundColor("recording.ubx.files=");
            }
        }

        public string SelPropRemoteUbxFile
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.remoteUbx.files="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.remoteUbx.files="] = value;
                UpdateTextForegroundColor("recording.remoteUbx.files=");
            }
        }

        public string SelPropUbxElapsedTime
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.ubx.elapsed_time_offset_sec="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.ubx.elapsed_time_offset_sec="] = value;
                UpdateTextForegroundColor("recording.ubx.elapsed_time_offset_sec=");
            }
        }

        public string SelPropUbxStart
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.ubx.time_start_sec="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.ubx.time_start_sec="] = value;
                UpdateTextForegroundColor("recording.ubx.time_start_sec=");
            }
        }

        public string SelPropUbxDuration
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.ubx.time_duration_sec="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.ubx.time_duration_sec="] = value;
                UpdateTextForegroundColor("recording.ubx.time_duration_sec=");
            }
        }

        /// <summary>
        /// OnStartAnalyse compares this value with the exact string true, so True or yes selects
        /// the default output folder.
        /// </summary>
        public string SelPropUseRemoteUbx
        {
            get
            {
                if (SelectedTestCase == null)
                {
                    return "";
                }
                return SelectedTestCase.tagDataDic["recording.ubx.files.useRemote="];
            }
            set
            {
                SelectedTestCase.tagDataDic["recording.ubx.files.useRemote="] = value;
                UpdateTextForegroundColor("recording.ubx.files.useRemote=");
            }
        }
        
        #region Public Properties

        /// <summary>
        /// Items edited through the view. The SelProp setters modify these instances in place.
        /// </summary>
        public ObservableCollection<PropertyFileItem> TestCaseCollection { get; } = new ObservableCollection<PropertyFileItem>();

        /// <summary>
        /// Separate instances holding the values last loaded or saved. The colour comparison and
        /// the remote UBX check in OnStartAnalyse rely on these differing from TestCaseCollection
        /// only by unsaved edits.
        /// </summary>
        public ObservableCollection<PropertyFileItem> TestCaseCollectionPersist { get; } = new ObservableCollection<PropertyFileItem>();

        /// <summary>
        /// Blank values and values equal to the current path are ignored. Otherwise an existing
        /// folder is taken as it is, while a missing folder is created first. In both cases the
        /// test cases are reloaded and selection is enabled.
        /// </summary>
        public string ScenarioFolderPath
        {
            get { return m_ScenarioPath; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    if (m_ScenarioPath != value)
                    {
                        if (Directory.Exists(value))
                        {
                            m_ScenarioPath = value;
                            RaisePropertyChanged("ScenarioFolderPath");
                        }
                        else
                        {
                            try
                            {
                                // If creation throws, a dialog is shown and the old path and
                                // loaded test cases stay in place.
                                Directory.CreateDirectory(value);
                            }
                            catch (Exception e)
                            {
                                string msg = String.Format(MSG_WINDOW_BROWSER_TEXT, e.Message, e.GetType().Name);
                                MessageBox.Show(Application.Current.MainWindow, msg, MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            m_ScenarioPath = value;
                        }
                        // Reloading clears both collections before RUNS.txt is read, so leftovers
                        // from the previous folder are dropped.
                        LoadTestCasesFromScenarioFolder();
                        IsSelectionEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Bound to the HTTP toggle. The catch block of OnRecordHttpClicked also resets it from the
        /// logger's actual state.
        /// </summary>
        public bool IsRecordingHttp
        {
            get { return m_isRecordingHttp; }
            set
            {
                m_isRecordingHttp = value;
                RaisePropertyChanged(nameof(IsRecordingHttp));
            }
        }

        public bool IsRecordingUdp
        {
            get { return m_isRecordingUdp; }
            set
            {
                m_isRecordingUdp = value;
                RaisePropertyChanged(nameof(IsRecordingUdp));
            }
        }

        /// <summary>
        /// The setter stores the value without a notice. The timer handler assigns the field
        /// directly and raises RecordTime itself.
        /// </summary>
        public string RecordTime
        {
            get { return m_currentRecTimeStr; }
            set { m_currentRecTimeStr = value; }
        }

        /// <summary>
        /// Null until HTTP recording has started at least once.
        /// </summary>
        public string RecordHttpfileName { get { return m_RecordHttpfileName; } }

        /// <summary>
        /// Null-conditional access, so the value is null when no navigation service was supplied.
        /// </summary>
        public IPAddress UdpStreamingLocalAddress => m_navigationCommService?.LocalAddress;

        /// <summary>
        /// Local UDP port given to the streaming client; read from configuration, with 9998 used
        /// when no value is configured.
        /// </summary>
        public int UdpStreamingLocalPort { get; set; } = ConfigUtil.GetConfig("TelemetryLoggerViewModel.UdpStreamingLocalPort", 9998);

        /// <summary>
        /// Lease time given to each new streaming client; read from configuration, with 60 used
        /// when no value is configured.
        /// </summary>
        public uint UdpStreamingLeaseTimeSec { get; set; } = ConfigUtil.GetConfig("TelemetryLoggerViewModel.UdpStreamingLeaseTimeSec", (uint)60);

        public string UdpStreamingFileName => _udpFileRecorder.RecordingFileName;

        /// <summary>
        /// Formatted with one decimal, so a rate of 12.34 shows as 12.3. The value is 0 whenever no
        /// client exists.
        /// </summary>
        public string UdpStreamingAverageMsgPerSec => m_udpStreamingClient == null ? "0" : m_udpStreamingClient.GetMessageRate().ToString("0.0");

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryLoggerViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The <see cref="IEventAggregator"/> service, which is used to subscribe events of window.</param>
        /// <param name="telemetryLoggerFactory">The telemetryLoggerFactory instance, which creates telemetry loggers.</param>
        /// <param name="httpTransactionLogger">The <see cref="HttpTransactionLogger"/> instance, which controls logging of http transaction responses</param>
        /// <param name="navigationCommService">The <see cref="INavigationCommService"/> service, which is used to communicate with the navigation unit.</param>
        public TelemetryLoggerViewModel(IEventAggregator eventAggregator, ITelemetryLoggerFactory telemetryLoggerFactory, HttpTransactionLogger httpTransactionLogger, INavigationCommService navigationCommService)
        {
            // Stores the services first, because the logger's current state decides the initial
            // HTTP toggle and timer state further down.
            m_telemetryLoggerFactory = telemetryLoggerFactory;
            m_httpTransactionLogger = httpTransactionLogger;
            m_navigationCommService = navigationCommService;

            m_deadReckoningType = new DeadReckoningTypeModel();
            m_selectedInput = new SelectedInputModel();
            m_selectedSpeedpulseSource = new SelectedSpeedDistSourceModel();
            m_vehicleType = new VehicleTypeModel();
            m_canbaudrateIndex = new CanBaudrateIndexModel();
            m_canUseExtId = new CanUseExtIdModel();
            m_canProviderId = new CanObd2VehSpeedProviderIdModel();
            m_canInhibitRxFilter = new CanInhibitRxFilteringModel();
            m_wheelTickScaleFactor = new WheelTickScaleFactorModel();
            m_quantizationError = new QuantErrorModel();
            m_leverArmAntenna = new LeverArmAntennaModel();
            m_leverArmImuToAntenna = new LeverArmImuToAntennaModel();
            m_leverArmImuToVrp = new LeverArmImuToVrpModel();
            m_leverArmImuToCrp = new LeverArmImuToCrpModel();
            m_leverArmAccel = new LeverArmAccelModel();
            m_imuMountMisalignment = new ImuMountMisalignemntModel();
            m_odoHysteresis = new OdoHysteresisModel();
            m_odoHysteresisCorrection = new OdoHysteresisCorrectionModel();
            m_odoGain = new OdoGainModel();
            m_odoOffset = new OdoOffsetModel();

            IsSelectionEnabled = false;
            // If the logger is already enabled when the view model is built, the view starts in
            // the recording state, and the timer counts from zero.
            IsRecordingHttp = m_httpTransactionLogger.LoggingEnabled;

            m_currentRecordNbSec = 0;

            m_recordHttpTimer = new DispatcherTimer();
            m_recordHttpTimer.Interval = TimeSpan.FromSeconds(1);
            m_recordHttpTimer.Tick += OnRecordHttpTimeTask;

            if (IsRecordingHttp == true)
            {
                m_RecordHttpfileName = m_httpTransactionLogger.LogFileName;
                m_recordHttpTimer.Start();
            }
            else
            {
                m_recordHttpTimer.Stop();
            }

            m_recordUdpTimer = new DispatcherTimer();
            m_recordUdpTimer.Interval = TimeSpan.FromSeconds(1);
            m_recordUdpTimer.Tick += OnRecordUdpTimeTask;

            // Recording file names follow this format, so every UDP recording ends in
            // _ubx-streaming.ubx.
            _udpFileRecorder = new BinaryFileRecorder { FileNameFormat = "{0}_ubx-streaming.ubx" };

            // A connection change rebuilds or disconnects the UDP client. Application closing
            // stops the recorder and the client.
            eventAggregator.GetEvent<ConnectionStateChangeEvent>().Subscribe(OnConnectionStateChange);
            eventAggregator.GetEvent<ApplicationClosingEvent>().Subscribe(OnApplicationClosing);

            RecordHttpCommand = new DelegateCommand(OnRecordHttpClicked);
            RecordUdpCommand = new DelegateCommand(OnRecordUdpClicked);

            BrowseScenarioFolder = new DelegateCommand(OnBrowseFolder);
            CreateNewTestCase = new DelegateCommand(OnCreateNewTestCase);
            CreateFromCopyTestCase = new DelegateCommand(OnCreateFromCopyTestCase);
            DeleteTestCase = new DelegateCommand(OnDeleteTestCase);
            SaveTestCases = new DelegateCommand(OnSaveTestCases);
            StartAnalyse = new DelegateCommand(OnStartAnalyse);

            // Goes through the SelectedTestCase setter with null. This clears the saved
            // counterpart and raises notices, so every field starts empty.
            SelectedTestCase = null;
            SelectedTestCaseName = "";
            SelectedTestCaseFilePath = "";

            // Static events raised by other view models. The handlers move dumped images into the
            // selected test case's Dumps folder.
            SatellitesViewModel.ImageDumped += OnSatelliteImageDump;
            OdometerDiagnosticsViewModel.ImageDumped += OnOdoDiagImageDump;

            // Read once here, so Application.Current.MainWindow must already exist when this view
            // model is created.
            m_window = Application.Current.MainWindow;
            // Kept so UpdateWindowColor can restore the title colour after recording ends.
            m_windowOriginalBrush = (Brush)Application.Current.Resources["AccentColorBrush"];
        }
        #endregion

        #region Timer Handlers

        /// <summary>
        /// Timer Tick function to update Secs field.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args.</param>
        private void OnRecordHttpTimeTask(object sender, EventArgs e)
        {
            // The counter restarts at zero when a recording starts. TimeSpan.Hours wraps every 24
            // hours, so 90000 seconds shows as 01h:00m:00s.
            m_currentRecordNbSec++;

            TimeSpan t = TimeSpan.FromSeconds(m_currentRecordNbSec);
            m_currentRecTimeStr = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", t.Hours, t.Minutes, t.Seconds);
            RaisePropertyChanged("RecordTime");
        }

        private void OnRecordUdpTimeTask(object sender, EventArgs e)
        {
            // Only raises a notice. The rate itself is computed by the client when the binding
            // reads UdpStreamingAverageMsgPerSec.
            RaisePropertyChanged("UdpStreamingAverageMsgPerSec");
        }

        #endregion

        #region Public Handlers

        /// <summary>
        /// Folder selection event handler.
        /// </summary>
        private void OnBrowseFolder()
        {
            // Assigning ScenarioFolderPath does all the work: it creates the folder if needed and
            // reloads the test cases. Cancelling the dialog changes nothing.
            try
            {
                var dialog = new CommonOpenFileDialog {
                    InitialDirectory = ScenarioFolderPath,
                    IsFolderPicker = true
                };

                if (dialog.ShowDialog() == CommonFileDialogResult.Ok) {
                    ScenarioFolderPath = dialog.FileName;
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(MSG_WINDOW_BROWSER_TEXT, e.Message, e.GetType().Name);
                MessageBox.Show(Application.Current.MainWindow, msg, MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Fills both collections from RUNS.txt. If the index is missing, the folder is treated as
        /// new and gets an empty index, a UBX subfolder and a first analyze.bat; the collections
        /// then stay empty.
        /// </summary>
        private void LoadTestCasesFromScenarioFolder()
        {
            TestCaseCollection.Clear();
            TestCaseCollectionPersist.Clear();

            string runsFile = Path.Combine(m_ScenarioPath, ALL_RUNS_FILENAME);

            if (!File.Exists(runsFile))
            {
                // create RUNS.txt as an empty file
                File.Create(runsFile).Close();

                // create an empty subfolder named UBX
                DirectoryInfo di = Directory.CreateDirectory(Path.Combine(m_ScenarioPath, "UBX"));

                // create an analysis a batch file
                string analyzerFile = Path.Combine(m_ScenarioPath, ANALYZER_BATCH_FILE);

                // This first batch names the output folder relative to the working directory,
                // unlike the absolute short paths OnStartAnalyse writes later.
                string analyzerContent = "rmdir /S /Q " + ANALYZE_RES_FOLDER_NAME + Environment.NewLine;
                analyzerContent = analyzerContent + "mkdir " + ANALYZE_RES_FOLDER_NAME + Environment.NewLine;
                analyzerContent = analyzerContent + "\"" + AppDomain.CurrentDomain.BaseDirectory + RECORDING_ANALYZER_APP_NAME + "\"";
                analyzerContent += " -o " + ANALYZE_RES_FOLDER_NAME;
                analyzerContent = analyzerContent + " -i \"" + runsFile + "\"";
                analyzerContent += Environment.NewLine;
                // AppendAllText creates analyze.bat when it does not exist yet.
                File.AppendAllText(analyzerFile, analyzerContent);
            }
            else
            {           
                // Each line is a path relative to the scenario folder. Lines whose file does not
                // exist are skipped without notice.
                string[] lines = File.ReadAllLines(runsFile);
                foreach (string line in lines)
                {
                    string filename = Path.Combine(m_ScenarioPath, line);
                    if (File.Exists(filename))
                    {
                        // The name is the text between the last backslash and .properties:
                        // RUNS_A\RUN\A.properties gives A. Paths with no .properties part are
                        // skipped.
                        Regex regex = new Regex(@"([^\\]+)\.properties");
                        var match = regex.Match(filename);
                        if (match.Success)
                        {
                            // Two instances built from the same name and path keep later edits
                            // apart from the saved copy.
                            TestCaseCollection.Add(new PropertyFileItem(match.Groups[1].Value, filename));
                            TestCaseCollectionPersist.Add(new PropertyFileItem(match.Groups[1].Value, filename));
                        }
                    }
                }
            }

            // The collections already report item changes. This notice refreshes bindings that
            // read the property itself.
            RaisePropertyChanged("TestCaseCollection");
        }

        /// <summary>
        /// Uses the typed name as the new test case's name. Empty names and names already listed
        /// are rejected with a dialog. Otherwise a property file is written under
        /// RUNS_&lt;name&gt;\RUN, listed in RUNS.txt and selected.
        /// </summary>
        private void OnCreateNewTestCase()
        {
            if (String.IsNullOrEmpty(SelectedTestCaseName))
            {
                MessageBox.Show(Application.Current.MainWindow, 
                     "Test case name is empty.\nPlease enter a test case name before creating a new test case.",
                     MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            PropertyFileItem foundTestCase = null;
            foreach(var item in TestCaseCollection)
            {
                if (item.Name == m_selectTcName)
                {
                    foundTestCase = item;
                    break;
                }
            }

            if (foundTestCase == null)
            {
                // For the name A the relative path is RUNS_A\RUN\A.properties. It is combined with
                // the scenario folder for the file and stored relative in RUNS.txt.
                string filename = "RUNS_" + SelectedTestCaseName + "\\RUN\\" + SelectedTestCaseName + ".properties";
                PropertyFileItem newItem = new PropertyFileItem(m_selectTcName, Path.Combine(m_ScenarioPath, filename));
                // The file is written before anything is listed. If writing throws, the
                // collections and RUNS.txt stay unchanged.
                newItem.WriteToFile();

                TestCaseCollection.Add(newItem);
                // The saved counterpart is built from the same name and path, so a new case starts
                // equal to its saved state.
                TestCaseCollectionPersist.Add(new PropertyFileItem(m_selectTcName, Path.Combine(m_ScenarioPath, filename)));
                RaisePropertyChanged("TestCaseCollection");

                // Appended rather than rewritten, so the new line sits at the end of RUNS.txt,
                // matching the item's place at the end of TestCaseCollection.
                File.AppendAllText(Path.Combine(m_ScenarioPath, ALL_RUNS_FILENAME), filename + Environment.NewLine);

                // make the new test case as currently selected test case
                SelectedTestCase = TestCaseCollection.Last();
                // The setter already raised the field notices. This one updates the bound list
                // selection.
                RaisePropertyChanged("SelectedTestCase");
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, "Test Case " + SelectedTestCaseName + " already exists", 
                    MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Copies the selected case into a new one named by the text in the name field. Selecting a
        /// case copies its name into that field, so the name must be edited first; otherwise it
        /// matches the selected case and the copy is rejected as existing.
        /// </summary>
        private void OnCreateFromCopyTestCase()
        {
            if (SelectedTestCase == null)
            {
                MessageBox.Show(Application.Current.MainWindow, "Select an existing test case first",
                     MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            PropertyFileItem foundTestCase = null;
            foreach (var item in TestCaseCollection)
            {
                if (item.Name == m_selectTcName)
                {
                    foundTestCase = item;
                    break;
                }
            }

            if (foundTestCase == null)
            {
                string filename = "RUNS_" + SelectedTestCaseName + "\\RUN\\" + SelectedTestCaseName + ".properties";
                PropertyFileItem newItem = new PropertyFileItem(m_selectTcName, Path.Combine(m_ScenarioPath, filename));
                // Copies the current edited values, so unsaved changes of the source case end up
                // in the new file.
                newItem.CopyProperties(SelectedTestCase);
                newItem.WriteToFile();

                TestCaseCollection.Add(newItem);

                PropertyFileItem newItemPersist = new PropertyFileItem(m_selectTcName, Path.Combine(m_ScenarioPath, filename));
                // The saved counterpart copies from the new item, so both start equal and no field
                // shows red.
                newItemPersist.CopyProperties(newItem);
                TestCaseCollectionPersist.Add(newItemPersist);

                RaisePropertyChanged("TestCaseCollection");

                File.AppendAllText(Path.Combine(m_ScenarioPath, ALL_RUNS_FILENAME), filename + Environment.NewLine);

                // make the new test case as currently selected test case
                SelectedTestCase = TestCaseCollection.Last();
                RaisePropertyChanged("SelectedTestCase");
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow, "Test Case " + SelectedTestCaseName + " already exists", 
                                        MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Removes the case named in the name field from both collections and rewrites RUNS.txt
        /// from the remaining items. The property file and its folder stay on disk.
        /// </summary>
        private void OnDeleteTestCase()
        {
            PropertyFileItem foundTestCase = null;
            foreach (var item in TestCaseCollection)
            {
                if (item.Name == SelectedTestCaseName)
                {
                    foundTestCase = item;
                    break;
                }
            }

            // special case at startup: currentlty selected is null but empty test case is there - don't remove it from list
            if (foundTestCase == null)
            {
                // When the name matches no listed case, nothing in memory or on disk changes.
                return;
            }

            // The selection is cleared first, which blanks every bound field before the item
            // leaves the list.
            SelectedTestCase = null;
            SelectedTestCaseName = "";
            TestCaseCollection.Remove(foundTestCase);

            // Finds the saved counterpart by the removed item's name.
            foreach (var item in TestCaseCollectionPersist)
            {
                if (item.Name == foundTestCase.Name)
                {
                    foundTestCase = item;
                    break;
                }
            }

            // have to make a separate if since above has already removed the element from TestCaseCollection
            if (foundTestCase != null)
            {
                TestCaseCollectionPersist.Remove(foundTestCase);
            }
            RaisePropertyChanged("TestCaseCollection");
            RaisePropertyChanged("SelectedTestCaseName");

            // re-write runs file
            string runsFile = Path.Combine(m_ScenarioPath, ALL_RUNS_FILENAME);
            // Built from TestCaseCollection after the removal, so the remaining lines keep the
            // collection order.
            string runsFileContent = "";
            foreach (var item in TestCaseCollection)
            {
                // Strips the folder prefix: with the folder C:\S, the path
                // C:\S\RUNS_A\RUN\A.properties becomes RUNS_A\RUN\A.properties.
                runsFileContent = runsFileContent + item.FilePath.Replace(m_ScenarioPath + "\\", "") + Environment.NewLine;
            }
            // Only the index is rewritten here. Unsaved field edits of other cases are not written
            // to their property files.
            File.WriteAllText(runsFile, runsFileContent);
        }

        /// <summary>
        /// Compares the edited and saved values for one key, stores black if they are equal and red
        /// if not, and raises the matching brush property. Both the selected item and its saved
        /// counterpart must be set, and both dictionaries must contain the key.
        /// </summary>
        private void UpdateTextForegroundColor(string key)
        {
            // The values are strings, so == compares text. A saved wheel_tick_magnet_count= of 4
            // and an edited 5 give red, and editing it back to 4 gives black again.
            Brush color = currentPropItemPersist.tagDataDic[key] == currentPropItem.tagDataDic[key] ? Brushes.Black : Brushes.Red;
    
            switch (key)
            {
                case "car=":
                    textBoxCarFgColor = color;
                    RaisePropertyChanged("PropCarFgColor");
                    break;
                case "speed_sensor=":
                    textBoxSpeedSensorFgColor = color;
                    RaisePropertyChanged("PropSpeedSensorFgColor");
                    break;
                case "wheel_tick_magnet_count=":
                    textBoxWheelTickFgColor = color;
                    RaisePropertyChanged("PropWheelTickFgColor");
                    break;
                case "trunk_unit=":
                    textBoxTrunkUnitFgColor = color;
                    RaisePropertyChanged("PropTrunkUnitFgColor");
                    break;
                case "gps_fw=":
                    textBoxGpsFwFgColor = color;
                    RaisePropertyChanged("PropGpsFwFgColor");
                    break;
                case "nav_fw=":
                    textBoxNavFwFgColor = color;
                    RaisePropertyChanged("PropNavFwFgColor");
                    break;
                case "scenario=":
                    textBoxScenarioFgColor = color;
                    RaisePropertyChanged("PropScenarioFgColor");
                    break;
                case "comments=":
                    textBoxCommentFgColor = color;
                    RaisePropertyChanged("PropCommentFgColor");
                    break;
                case "Notes=":
                    textBoxNoteFgColor= color;
                    RaisePropertyChanged("PropNoteFgColor");
                    break;

                case "recording.nav_diag.files=":
                    textBoxDiagFileFgColor = color;
                    RaisePropertyChanged("PropDiagFileFgColor");
                    break;
                case "recording.nav_diag.elapsed_time_offset_sec=":
                    textBoxDiagElapsedFgColor = color;
                    RaisePropertyChanged("PropDiagElapsedFgColor");
                    break;
                case "recording.nav_diag.time_start_sec=":
                    textBoxDiagStartFgColor = color;
                    RaisePropertyChanged("PropDiagStartFgColor");
                    break;
                case "recording.nav_diag.time_duration_sec=":
                    textBoxDiagDurationFgColor = color;
                    RaisePropertyChanged("PropDiagDurationFgColor");
                    break;
                case "recording.ubx.files=":
                    textBoxUbxFileFgColor = color;
                    RaisePropertyChanged("PropUbxFileFgColor");
                    break;
                case "recording.remoteUbx.files=":
                    textBoxUbxRemoteFgColor = color;
                    RaisePropertyChanged("PropUbxRemoteFgColor");
                    break;
                case "recording.ubx.elapsed_time_offset_sec=":
                    textBoxUbxElapsedFgColor = color;
                    RaisePropertyChanged("PropUbxElapsedFgColor");
                    break;
                case "recording.ubx.time_start_sec=":
                    textBoxUbxStartFgColor = color;
                    RaisePropertyChanged("PropUbxStartFgColor");
                    break;
                case "recording.ubx.time_duration_sec=":
                    textBoxUbxDurationFgColor = color;
                    RaisePropertyChanged("PropUbxDurationFgColor");
                    break;
                case "recording.ubx.files.useRemote=":
                    textBoxUseRemoteUbxFgColor = color;
                    RaisePropertyChanged("PropUseRemoteUbxFgColor");
                    break;
    }
        }

        /// <summary>
        /// Writes every test case file, rebuilds RUNS.txt in collection order and refills the saved
        /// collection with fresh copies of the current values. It then updates the selected case's
        /// counterpart and recolours its fields.
        /// </summary>
        void OnSaveTestCases()
        {
            // re-write runs file
            string runsFile = Path.Combine(m_ScenarioPath, ALL_RUNS_FILENAME);
            string runsFileContent = "";

            // After this clear, currentPropItemPersist still refers to an instance no longer in
            // the collection. The loop at the end updates that instance directly, so the colours
            // still compare against the newly saved values.
            TestCaseCollectionPersist.Clear();

            foreach (var item in TestCaseCollection)
            {
                item.WriteToFile();

                // The same prefix stripping as in OnDeleteTestCase, so each line is stored
                // relative to the scenario folder.
                runsFileContent = runsFileContent + item.FilePath.Replace(m_ScenarioPath + "\\", "") + Environment.NewLine;

                // make persisting collection separate instance from TestCaseCollection
                var copy = new PropertyFileItem(item.Name, item.FilePath);
                // Entries are copied one by one into the copy's own dictionary, so later edits to
                // the item do not reach the saved copy.
                foreach (var entry in item.tagDataDic)
                {
                    copy.tagDataDic[entry.Key] = entry.Value;
                }
                TestCaseCollectionPersist.Add(copy);
            }
            // Written once, after the loop. If any WriteToFile throws first, RUNS.txt keeps its
            // previous content.
            File.WriteAllText(runsFile, runsFileContent);

            // The selected case's counterpart takes every edited value, so each of its fields
            // recolours to black.
            if (SelectedTestCase != null)
            {
                foreach (var entry in currentPropItem.tagDataDic)
                {
                    currentPropItemPersist.tagDataDic[entry.Key] = entry.Value;
                    this.UpdateTextForegroundColor(entry.Key);
                }
            }
        }

        /// <summary>
        /// Rewrites analyze.bat with absolute short paths and runs it through cmd in a visible
        /// console. The calling thread is blocked while it polls once per second until the process
        /// exits or about 31 seconds pass; the process is left running after that.
        /// </summary>
        void OnStartAnalyse()
        {
            // Short form of the scenario folder for the batch commands; short 8.3 names normally
            // contain no spaces.
            string scenarioFolderShortPath = GetShortPath(m_ScenarioPath);
            if (String.IsNullOrEmpty(scenarioFolderShortPath))
            {
                return;
            }

            // The _remote folder is used only when the selected case's useRemote value is exactly
            // true and matches its saved value, which a black brush signals. An unsaved change to
            // true still writes to analyzedRecords.
            var analyzeResFolder = SelPropUseRemoteUbx == "true" &&
                                    PropUseRemoteUbxFgColor == Brushes.Black ?
                                    ANALYZE_RES_FOLDER_NAME + "_remote" : 
                                    ANALYZE_RES_FOLDER_NAME;

            string runsFile = Path.Combine(scenarioFolderShortPath, ALL_RUNS_FILENAME);

            string analyzerFile = Path.Combine(scenarioFolderShortPath, ANALYZER_BATCH_FILE);

            // rmdir /S /Q deletes earlier results without prompting, and the next line recreates
            // the empty folder.
            string analyzerContent = "rmdir /S /Q \"" + scenarioFolderShortPath + "\\" + analyzeResFolder + "\"" + Environment.NewLine;
            analyzerContent = analyzerContent + "mkdir \"" + scenarioFolderShortPath + "\\" + analyzeResFolder + "\"" + Environment.NewLine;
            analyzerContent = analyzerContent + "\"" + AppDomain.CurrentDomain.BaseDirectory + RECORDING_ANALYZER_APP_NAME + "\"";
            analyzerContent = analyzerContent + " -o \"" + scenarioFolderShortPath + "\\" + analyzeResFolder + "\"";
            analyzerContent = analyzerContent + " -i \"" + runsFile + "\"";
            analyzerContent += Environment.NewLine;

            // Overwrites the whole batch file, replacing the relative version written when the
            // folder was first set up.
            File.WriteAllText(analyzerFile, analyzerContent);
            File.SetAttributes(analyzerFile, FileAttributes.Normal);

            Process proc = new Process();
            proc.StartInfo.FileName = "cmd";
            proc.StartInfo.WorkingDirectory = scenarioFolderShortPath;
            // /c makes cmd exit when the batch ends, which is what the wait loop below detects.
            proc.StartInfo.Arguments = "/c \"" + analyzerFile + "\"";

            proc.StartInfo.RedirectStandardInput = false;
            proc.StartInfo.RedirectStandardOutput = false;
            proc.StartInfo.CreateNoWindow = false;
            // Runs cmd directly without the shell, and CreateNoWindow false keeps its console
            // visible for the user.
            proc.StartInfo.UseShellExecute = false;
            proc.Start();

            // wait for exit for 30 sec or ctrl-C
            bool exited;
            // Starting at 30 with a post-decrement test gives 31 waits of up to one second each.
            uint i = 30;
            do
            {
                exited = proc.WaitForExit(1000);
                if (exited)
                {
                    break;
                }
            } while (i-- > 0);
            proc.Dispose();
        }

        /// <summary>
        /// Buffer capacity in characters, used both for the StringBuilder and as the length passed
        /// to GetShortPathName.
        /// </summary>
        const int MAX_PATH = 255;
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)]
            string path,
            [MarshalAs(UnmanagedType.LPTStr)]
            StringBuilder shortPath,
            int shortPathLength
        );

        /// <summary>
        /// Returns whatever GetShortPathName wrote into the buffer, as a string.
        /// </summary>
        static string GetShortPath(string path)
        {
            StringBuilder shortPath = new StringBuilder(MAX_PATH);
            GetShortPathName(path, shortPath, MAX_PATH);
            return shortPath.ToString();
        }

        #endregion

        #region Private Handlers

        /// <summary>
        /// Record/Stop Http button event handler.
        /// </summary>
        private void OnRecordHttpClicked()
        {
            // On start, enables the logger, records its file name, restarts the timer and reads
            // the settings if the unit is connected. On stop, reads the settings again, disables
            // logging, fills the version fields of the selected case, moves the log and a copy of
            // the application log into its folder, and saves every case.
            try
            {
                // Runs before the branch, so the title colour already reflects the toggled flags.
                UpdateWindowColor();

                if (IsRecordingHttp)
                {
                    m_httpTransactionLogger.LoggingEnabled = IsRecordingHttp;
                    m_RecordHttpfileName = m_httpTransactionLogger.LogFileName;
                    m_telemetryLogger = m_telemetryLoggerFactory.Create(m_RecordHttpfileName.Replace("_http_log", "_telemetry_log"));
                    m_telemetryLogger.Start();

                    // Update Time on screen every second
                    m_currentRecordNbSec = 0;
                    RaisePropertyChanged("RecordTime");

                    // start timer
                    m_recordHttpTimer.Start();

                    RaisePropertyChanged("RecordHttpfileName");

                    // Start reads the settings only when the unit is connected. The stop branch
                    // below reads them without this check.
                    if (m_navigationCommService.IsConnected)
                    {
                        m_navigationCommService.Get(m_deadReckoningType);
                        m_navigationCommService.Get(m_selectedInput);
                        m_navigationCommService.Get(m_selectedSpeedpulseSource);
                        m_navigationCommService.Get(m_vehicleType);
                        m_navigationCommService.Get(m_canbaudrateIndex);
                        m_navigationCommService.Get(m_canUseExtId);
                        m_navigationCommService.Get(m_canProviderId);
                        m_navigationCommService.Get(m_canInhibitRxFilter);
                        m_navigationCommService.Get(m_wheelTickScaleFactor);
                        m_navigationCommService.Get(m_quantizationError);
                        m_navigationCommService.Get(m_leverArmAntenna);
                        m_navigationCommService.Get(m_leverArmImuToAntenna);
                        m_navigationCommService.Get(m_leverArmImuToVrp);
                        m_navigationCommService.Get(m_leverArmImuToCrp);
                        m_navigationCommService.Get(m_leverArmAccel);
                        m_navigationCommService.Get(m_imuMountMisalignment);
                        m_navigationCommService.Get(m_odoHysteresis);
                        m_navigationCommService.Get(m_odoHysteresisCorrection);
                        m_navigationCommService.Get(m_odoGain);
                        m_navigationCommService.Get(m_odoOffset);
                    }

                }
                else
                {
                    // read service option When RECORD Stop pressed
                    m_navigationCommService.Get(m_deadReckoningType);
                    m_navigationCommService.Get(m_selectedInput);
                    m_navigationCommService.Get(m_selectedSpeedpulseSource);
                    m_navigationCommService.Get(m_vehicleType);
                    m_navigationCommService.Get(m_canbaudrateIndex);
                    m_navigationCommService.Get(m_canUseExtId);
                    m_navigationCommService.Get(m_canProviderId);
                    m_navigationCommService.Get(m_canInhibitRxFilter);
                    m_navigationCommService.Get(m_wheelTickScaleFactor);
                    m_navigationCommService.Get(m_quantizationError);
                    m_navigationCommService.Get(m_leverArmAntenna);
                    m_navigationCommService.Get(m_leverArmImuToAntenna);
                    m_navigationCommService.Get(m_leverArmImuToVrp);
                    m_navigationCommService.Get(m_leverArmImuToCrp);
                    m_navigationCommService.Get(m_leverArmAccel);
                    m_navigationCommService.Get(m_imuMountMisalignment);
                    m_navigationCommService.Get(m_odoHysteresis);
                    m_navigationCommService.Get(m_odoHysteresisCorrection);
                    m_navigationCommService.Get(m_odoGain);
                    m_navigationCommService.Get(m_odoOffset);

                    m_httpTransactionLogger.LoggingEnabled = IsRecordingHttp;
                    m_telemetryLogger?.Stop();
                    // stop timer
                    m_recordHttpTimer.Stop();

                    // Device details and file moves need a test case folder. Without a selection,
                    // the HTTP log stays where the logger wrote it.
                    if (SelectedTestCase != null)
                    {
                        UdpCommLite udpCommLite = new UdpCommLite();
                        udpCommLite.LocalEp = new IPEndPoint(m_navigationCommService.LocalAddress, 0);
                        // The helper binds to the local address with port 0, so the system picks a
                        // free port. The host name that GetSbcHostnameForNavIp returns for the
                        // unit's IP becomes the trunk_unit value.
                        udpCommLite.DiscoveryActiveTime = 2;

                        // update truck unit
                        SelPropTrunkUnit = udpCommLite.GetSbcHostnameForNavIp(m_navigationCommService.UnitIpAddress);
                        RaisePropertyChanged(nameof(SelPropTrunkUnit));

                        // update nav info
                        var navVerModel = new NavigationVersion();
                        m_navigationCommService?.Get(navVerModel);
                        // Each SelProp setter also recolours its field, and the explicit notices
                        // refresh the bound text. This is why a selection is required in this
                        // block.
                        SelPropNavFirmware = navVerModel.FirmwareVersion;
                        RaisePropertyChanged(nameof(SelPropNavFirmware));
                        SelPropNavBoardId = navVerModel.BoardId;
                        RaisePropertyChanged(nameof(SelPropNavBoardId));
                        SelPropNavAssemblyId = navVerModel.AssemblyId;
                        RaisePropertyChanged(nameof(SelPropNavAssemblyId));
                        SelPropNavPcbNumber = navVerModel.PcbNumber;
                        RaisePropertyChanged(nameof(SelPropNavPcbNumber));
                        SelPropNavSerialNumber = navVerModel.SerialNumber;
                        RaisePropertyChanged(nameof(SelPropNavSerialNumber));
                        SelPropNavSharpName = navVerModel.SharpName;
                        RaisePropertyChanged(nameof(SelPropNavSharpName));
                        SelPropNavMacAddr = navVerModel.MacAddr;
                        RaisePropertyChanged(nameof(SelPropNavMacAddr));        

                        // adr version
                        var gpsVerModel = new GpsVersionModel();
                        m_navigationCommService?.Get(gpsVerModel);
                        // The GPS firmware field takes AdrVersion, read from the unit through a
                        // separate version model.
                        SelPropGpsFirmware = gpsVerModel.AdrVersion;    
                        RaisePropertyChanged(nameof(SelPropGpsFirmware));

                        // update board info ==> Nav Board Id = Z1/Z3 NGEN2/NGEN3/Dr/Rt
                        SelPropNavBoardType = BoardTypeIds.GetName(navVerModel.ModelIsZ3, gpsVerModel.HwIsRTK);
                        RaisePropertyChanged(nameof(SelPropNavBoardType));
                        
                        // update Diag 
                        string logDir = Path.GetDirectoryName(SelectedTestCase.FilePath);
                        // Path.Combine returns its second part unchanged when that part is rooted.
                        // On .NET Framework, File.Move throws IOException if the target already
                        // exists, and the catch below then handles it.
                        string destFile = Path.Combine(logDir, m_RecordHttpfileName);
                        File.Move(m_RecordHttpfileName, destFile);
                        SelPropDiagFile = m_RecordHttpfileName;
                        RaisePropertyChanged(nameof(SelPropDiagFile));

                        // save a copy of log file
                        FileAppender logFileAppender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().FirstOrDefault();
                        // Copies the current file of the first file appender beside the recording,
                        // overwriting any earlier copy of the same name.
                        if (logFileAppender != null && logFileAppender.File != string.Empty)
                        {
                            string logFileName = Path.Combine(logDir, Path.GetFileName(logFileAppender.File));
                            File.Copy(logFileAppender.File, logFileName, true);
                        }
                    }

                    // Saving covers every case, so unsaved edits in cases other than the selected
                    // one are written too.
                    if (!String.IsNullOrEmpty(ScenarioFolderPath))
                    {
                        OnSaveTestCases();
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Warn("Failed to toggle HTTP transaction logging", ex);
                // Resets the toggle from the logger, so after a failure the button shows whether
                // logging is actually on.
                IsRecordingHttp = m_httpTransactionLogger.LoggingEnabled;
                string msg = String.Format(MSG_HTTP_WINDOW_TEXT, ex.Message, ex.GetType().Name);
                MessageBox.Show(Application.Current.MainWindow, msg, MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Record/Stop UDP button event handler.
        /// </summary>
        private void OnRecordUdpClicked()
        {
            // Start only acts when the unit is connected and no client exists: it builds a client,
            // opens the recorder, connects and starts the rate timer. Stop halts the timer,
            // recorder and client, moves the file into the selected case folder and saves all
            // cases. A failure shows a dialog without resetting IsRecordingUdp.
            try
            {
                UpdateWindowColor();

                if (IsRecordingUdp)
                {
                    if (m_navigationCommService.IsConnected && m_udpStreamingClient == null)
                    {
                        InitUdpStreamingClient();
                        // The recorder starts before Connect, so packets raised from the first one
                        // onward are written to an open file.
                        _udpFileRecorder.Start();
                        m_udpStreamingClient.Connect();

                        m_recordUdpTimer.Start();

                        RaisePropertyChanged("UdpStreamingFileName");
                    }
                }
                else
                {
                    bool wasStreaming = m_udpStreamingClient != null;
                    m_recordUdpTimer.Stop();
                    _udpFileRecorder.Stop();
                    m_udpStreamingClient?.Disconnect();
                    // Clearing the client lets the next start build a new one and makes the
                    // displayed rate read 0.
                    m_udpStreamingClient = null;
                    RaisePropertyChanged(nameof(UdpStreamingAverageMsgPerSec));

                    if (SelectedTestCase != null && wasStreaming)
                    {
                        string logDir = Path.GetDirectoryName(SelectedTestCase.FilePath);
                        string destFile = Path.Combine(logDir, _udpFileRecorder.RecordingFileName);
                        // The recorder's file name is both the source of the move and the file
                        // name inside the test case folder.
                        File.Move(_udpFileRecorder.RecordingFileName, destFile);
                        SelPropUbxFile = _udpFileRecorder.RecordingFileName;
                        RaisePropertyChanged(nameof(SelPropUbxFile));
                    }

                    if (!String.IsNullOrEmpty(ScenarioFolderPath))
                    {
                        // Stopping UDP recording saves every test case, the same as stopping HTTP
                        // recording.
                        OnSaveTestCases();
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.Warn("Failed to toggle UDP transaction logging", ex);
                string msg = String.Format(MSG_UDP_WINDOW_TEXT, ex.Message, ex.GetType().Name);
                MessageBox.Show(Application.Current.MainWindow, msg, MSG_WINDOW_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);

            }
        }

        /// <summary>
        /// Change window title color to red during recording.
        /// </summary>
        private void UpdateWindowColor()
        {
            // The title stays red while either recording flag is set, and returns to the saved
            // accent brush only when both are false.
            if (m_isRecordingHttp == true || m_isRecordingUdp == true)
            {
                m_window.Resources["WindowTitleColorBrush"] = Brushes.Red;
            }
            else
            {
                m_window.Resources["WindowTitleColorBrush"] = m_windowOriginalBrush;
            }

        }


        /// <summary>
        /// Moves a dumped image into Dumps\Sat, two levels above the property file:
        /// S\RUNS_A\RUN\A.properties gives S\RUNS_A\Dumps\Sat. Without a selection, the image stays
        /// where it was written.
        /// </summary>
        private void OnSatelliteImageDump(object sender, SatelliteImageDumpEventArgs e)
        {
            if (SelectedTestCase != null)
            {
                string dumpDir = Path.Combine(Directory.GetParent(Directory.GetParent(SelectedTestCaseFilePath).FullName).FullName, "Dumps\\Sat");
                // CreateDirectory does nothing when the folder already exists, so repeated dumps
                // share one folder.
                Directory.CreateDirectory(dumpDir);
                string destFile = Path.Combine(dumpDir, e.FileName);
                File.Move(e.FileName, destFile);
            }
        }

        /// <summary>
        /// Same folder logic as the satellite handler, but the images go to Dumps\WT.
        /// </summary>
        private void OnOdoDiagImageDump(object sender, OdoDiagImageDumpEventArgs e)
        {
            if (SelectedTestCase != null)
            {
                string dumpDir = Path.Combine(Directory.GetParent(Directory.GetParent(SelectedTestCaseFilePath).FullName).FullName, "Dumps\\WT");
                Directory.CreateDirectory(dumpDir);
                string destFile = Path.Combine(dumpDir, e.FileName);
                File.Move(e.FileName, destFile);
            }
        }

        /// <summary>
        /// Builds a fresh client for the fixed ubx-stream URI with the configured port and lease
        /// time, but does not connect it. Every received packet goes straight to the file recorder.
        /// </summary>
        private void InitUdpStreamingClient()
        {
            if (m_udpStreamingClient != null)
            {
                m_udpStreamingClient.Disconnect();
            }

            var localAddress = m_navigationCommService.LocalAddress;
            int localPort = UdpStreamingLocalPort;
            string uri = "/v1/diagnostic/ubx-stream";
            uint msgFrequency = 0;
            uint leaseTimeSec = UdpStreamingLeaseTimeSec;

            // Logs all parameters, so a failed stream setup can be traced back to its address,
            // port and lease time.
            LOGGER.Info($"Init UdpStreamingClient: localAddr={localAddress}, localPort={localPort}, uri={uri}, msgFrequency={msgFrequency}, leaseTimeSec={leaseTimeSec}");

            m_udpStreamingClient = new UdpStreamingClient(m_navigationCommService);
            m_udpStreamingClient.LocalAddress = localAddress;
            m_udpStreamingClient.LocalUdpPort = localPort;
            m_udpStreamingClient.Uri = uri;
            m_udpStreamingClient.MsgFrequency = msgFrequency;
            m_udpStreamingClient.LeaseTimeSec = leaseTimeSec;
            m_udpStreamingClient.UdpPacketReceived += UdpStreamingClient_UdpPacketReceived;
        }

        /// <summary>
        /// While UDP recording is on, a reconnect replaces the client, connects it and restarts the
        /// rate timer; a disconnect only disconnects the client. The recorder is neither stopped
        /// nor restarted in either case.
        /// </summary>
        private void OnConnectionStateChange(bool isConnected)
        {
            if (isConnected)
            {
                if (IsRecordingUdp)
                {
                    if (m_udpStreamingClient != null)
                    {
                        m_udpStreamingClient.Disconnect();
                    }
                    InitUdpStreamingClient();
                    m_udpStreamingClient.Connect();

                    m_recordUdpTimer.Start();

                    RaisePropertyChanged("UdpStreamingFileName"); // new filename generated
                }
            }
            else
            {
                if (m_udpStreamingClient != null)
                {
                    m_udpStreamingClient.Disconnect();
                }
            }
        }

        private void UdpStreamingClient_UdpPacketReceived(object sender, UdpPacket pkt)
        {
            // Writes only the first pkt.Length bytes of the packet buffer.
            _udpFileRecorder.Write(pkt.Buffer, pkt.Length);
        }

        private void OnApplicationClosing(bool _)
        {
            // Stops the recorder even when no UDP recording is active, and disconnects the client
            // only if one exists. HTTP logging is left as it is.
            _udpFileRecorder.Stop();
            m_udpStreamingClient?.Disconnect();
        }

        #endregion
    }
}
