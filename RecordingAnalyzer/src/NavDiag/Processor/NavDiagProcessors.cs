/*
 * Turns the stream of parsed navigation-diagnostic records into results for a whole recording.
 * Four reporter classes each collect the records of one settings type, and on Close they write a
 * readable label for the first and last such record into the metadata properties. Three graph
 * classes instead append one tab-separated row per record, or per event item, to their own data
 * file. Every processor gets the same shared context and inspects its ParsedRecord on each Process
 * call, skipping records of other types through an as-cast. The expected order is Initialize, then
 * Process once per record, then Close, and every graph row starts with the context's elapsed time.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System.Collections.Generic;
using System.Reflection;

namespace RecordingAnalyzer.NavDiag.Processor
{
    /// <summary>
    /// Keeps every CanExtId settings record and reports whether the unit used standard or extended
    /// CAN identifiers at the start and at the end of the recording.
    /// </summary>
    public class CanIdTypeReporter : BaseNavDiagProcessor
    {
        /// <summary>
        /// The begin key receives the label of the first CanExtId record, and the end key below
        /// receives the label of the last one.
        /// </summary>
        private const string PROP_KEY_CANIDTYPE_BEGIN = "settings.canIdType.begin";
        private const string PROP_KEY_CANIDTYPE_END = "settings.canIdType.end";

        /// <summary>
        /// Maps the raw useExtId value to its label. Only 0 and 1 are known, and Close writes
        /// "Unkown" for any other value, for example useExtId 2.
        /// </summary>
        private Dictionary<uint, string> canIdDico = new Dictionary<uint, string>()
        {{ 0, "use standard ID" }, { 1, "use extended ID" } };

        /// <summary>
        /// Holds the CanExtId records in arrival order, so index 0 gives the start value and the
        /// last index gives the end value.
        /// </summary>
        private List<CanExtId> msgList = new List<CanExtId>();

        public CanIdTypeReporter() : base() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Replaces the list after the base setup so that an instance reused for another
            // recording starts empty, because the field initializer runs only once, at
            // construction.
            msgList = new List<CanExtId>();
        }

        public override void Process()
        {
            // The as-cast yields null for a record of any other type, so those records are skipped
            // and only CanExtId records are kept.
            CanExtId rec = _procCtxt.ParsedRecord as CanExtId;
            if (rec == null) return;
            // Duplicates are kept, so two identical records still count as two.
            msgList.Add(rec);
        }

        public override void Close()
        {

            // Both keys are written on every Close, so the metadata always holds a begin and an
            // end entry, even when no CanExtId record arrived.
            if (msgList.Count > 0)
            {
                // Example: a first record with useExtId 1 yields "use extended ID", and a value
                // that is not in the dictionary yields "Unkown".
                string idChoice = canIdDico.ContainsKey(msgList[0].useExtId.Value) ? canIdDico[msgList[0].useExtId.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_CANIDTYPE_BEGIN, idChoice);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_CANIDTYPE_BEGIN, "Unkown");
            }

            // The end value is taken from the last record. With exactly one record, the begin
            // and end keys get the same label.
            if (msgList.Count > 0)
            {
                string idChoice = canIdDico.ContainsKey(msgList[msgList.Count - 1].useExtId.Value) ? canIdDico[msgList[msgList.Count - 1].useExtId.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_CANIDTYPE_END, idChoice);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_CANIDTYPE_END, "Unkown");
            }

            base.Close();
        }

    }

    /// <summary>
    /// Follows the same collect-then-report pattern as the CAN ID reporter, but writes the provider
    /// ID as its plain number with no lookup table.
    /// </summary>
    public class CanProviderIdReporter : BaseNavDiagProcessor
    {
        private const string PROP_KEY_CANPROVID_BEGIN = "settings.canProviderId.begin";
        private const string PROP_KEY_CANPROVID_END = "settings.canProviderId.end";

        /// <summary>
        /// Holds the CanProvId records in arrival order, and its first and last entries become the
        /// begin and end values.
        /// </summary>
        private List<CanProvId> msgList = new List<CanProvId>();

        public CanProviderIdReporter() : base() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // A fresh list on each Initialize keeps records from a previous recording out of this
            // one.
            msgList = new List<CanProvId>();
        }

        public override void Process()
        {
            // Records of other types cast to null and are skipped.
            CanProvId rec = _procCtxt.ParsedRecord as CanProvId;
            if (rec == null) return;
            msgList.Add(rec);
        }

        public override void Close()
        {
            // Example: provider IDs 7, 7, 12 give begin "7" and end "12". With no records, both
            // keys get "Unkown".
            _metadata.PutProperty(PROP_KEY_CANPROVID_BEGIN, (msgList.Count > 0 ? msgList[0].providerId.ToString() : "Unkown"));
            // The end key takes the last record, so a lone record with ID 7 sets both to "7".
            _metadata.PutProperty(PROP_KEY_CANPROVID_END, (msgList.Count > 0 ? msgList[msgList.Count - 1].providerId.ToString() : "Unkown"));

            base.Close();
        }

    }

    /// <summary>
    /// Reports the CAN rate index of the first and last CanBaudrate record as a readable bus rate.
    /// </summary>
    public class CanBaudrateReporter : BaseNavDiagProcessor
    {
        private const string PROP_KEY_CANBAUDRATE_BEGIN = "settings.canBaudrate.begin";
        private const string PROP_KEY_CANBAUDRATE_END = "settings.canBaudrate.end";

        /// <summary>
        /// Index 0 means 500 kbps and index 1 means 250 kbps, and any other index is reported as
        /// "Unkown".
        /// </summary>
        private Dictionary<uint, string> canBaudrateDico = new Dictionary<uint, string>()
        {{ 0, "500 kbps" }, { 1, "250 kbps" } };

        /// <summary>
        /// Holds the CanBaudrate records in arrival order, and it is reset on each Initialize.
        /// </summary>
        private List<CanBaudrate> msgList = new List<CanBaudrate>();

        public CanBaudrateReporter() : base() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            msgList = new List<CanBaudrate>();
        }

        public override void Process()
        {
            // Only CanBaudrate records pass the as-cast, and all other records return early.
            CanBaudrate rec = _procCtxt.ParsedRecord as CanBaudrate;
            if (rec == null) return;
            msgList.Add(rec);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // Example: a first record with baudrateIdx 0 gives a begin value of "500 kbps".
                string rateChoice = canBaudrateDico.ContainsKey(msgList[0].baudrateIdx.Value) ? canBaudrateDico[msgList[0].baudrateIdx.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_CANBAUDRATE_BEGIN, rateChoice);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_CANBAUDRATE_BEGIN, "Unkown");
            }

            // As in the other reporters, a single CanBaudrate record gives the end value too.
            if (msgList.Count > 0)
            {
                string rateChoice = canBaudrateDico.ContainsKey(msgList[msgList.Count - 1].baudrateIdx.Value) ? canBaudrateDico[msgList[msgList.Count - 1].baudrateIdx.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_CANBAUDRATE_END, rateChoice);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_CANBAUDRATE_END, "Unkown");
            }

            base.Close();
        }

    }

    /// <summary>
    /// Reports the vehicle type named by the first and last VehicleType record.
    /// </summary>
    public class VehicleTypeReporter : BaseNavDiagProcessor
    {
        private const string PROP_KEY_VEHICLETYPE_BEGIN = "settings.vehicleType.begin";
        private const string PROP_KEY_VEHICLETYPE_END = "settings.vehicleType.end";

        /// <summary>
        /// Three types are known, 0 to 2. For example, vehicleType 1 becomes "Scooter" and 3
        /// becomes "Unkown".
        /// </summary>
        private Dictionary<uint, string> vehiculeDico = new Dictionary<uint, string>()
        {{ 0, "Automobile" }, { 1, "Scooter" }, { 2, "Low speed" } };

        private List<VehicleType> msgList = new List<VehicleType>();

        public VehicleTypeReporter() : base() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Resets the collected records so each recording is reported on its own.
            msgList = new List<VehicleType>();
        }

        public override void Process()
        {
            VehicleType rec = _procCtxt.ParsedRecord as VehicleType;
            if (rec == null) return;
            msgList.Add(rec);
        }

        public override void Close()
        {
            if (msgList.Count > 0)
            {
                // The first record decides the begin label, with the same dictionary lookup and
                // fallback as the other reporters.
                string vehicleTypeChoice = vehiculeDico.ContainsKey(msgList[0].vehicleType.Value) ? vehiculeDico[msgList[0].vehicleType.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_VEHICLETYPE_BEGIN, vehicleTypeChoice);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_VEHICLETYPE_BEGIN, "Unkown");
            }

            // The last record gives the end label, so one VehicleType record gives both labels.
            if (msgList.Count > 0)
            {
                string vehicleTypeChoice = vehiculeDico.ContainsKey(msgList[msgList.Count - 1].vehicleType.Value) ? vehiculeDico[msgList[msgList.Count - 1].vehicleType.Value] : "Unkown";
                _metadata.PutProperty(PROP_KEY_VEHICLETYPE_END, vehicleTypeChoice);
            }
            else
            {
                _metadata.PutProperty(PROP_KEY_VEHICLETYPE_END, "Unkown");
            }

            base.Close();
        }

    }

    /// <summary>
    /// Appends one row per CanObd2Stats record to its own TSV file, with eleven columns led by the
    /// elapsed time.
    /// </summary>
    class GraphCanObd2Stats : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Each graph processor hands its own file name to the base constructor, so every table
        /// lands in a separate file.
        /// </summary>
        private const string DATA_FILE_NAME = "nav-diag_can-obd2_stats.tsv";

        public GraphCanObd2Stats() : base(DATA_FILE_NAME) { }
        public override void Process()
        {
            CanObd2Stats rec = _procCtxt.ParsedRecord as CanObd2Stats;
            if (rec == null) return;
            // _hasData is set only after a matching record has passed the type check, so a
            // recording without these records never sets it here.
            _hasData = true;
            // Requires the context to be a NavDiagProcessContext, because any other context type
            // makes this explicit cast throw InvalidCastException.
            WriteField(((NavDiagProcessContext)_procCtxt).ElapsedTimeInSec);
            // The field order must match WriteHeaders column for column, so adding a value means
            // adding its header name at the same position.
            WriteField(rec.can_total_tx_count);
            WriteField(rec.can_total_rx_count);
            WriteField(rec.can_discarded_rx_count);
            WriteField(rec.avg_obd2_query_response_time);
            WriteField(rec.last_obd2_speed_kph);
            WriteField(rec.last_gps_speed_kph);
            WriteField(rec.warnings);
            WriteField(rec.status);
            WriteField(rec.min_obd2_query_response_time);
            WriteField(rec.max_obd2_query_response_time);
            WriteLine();
        }

        /// <summary>
        /// Writes the header line with the same eleven names, in the same order in which Process
        /// writes the values.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("can_total_tx_count");
            WriteField("can_total_rx_count");
            WriteField("can_discarded_rx_count");
            WriteField("avg_obd2_query_response_time");
            WriteField("last_obd2_speed_kph");
            WriteField("last_gps_speed_kph");
            WriteField("warnings");
            WriteField("status");
            WriteField("min_obd2_query_response_time");
            WriteField("max_obd2_query_response_time");
            WriteLine();
        }
    }

    /// <summary>
    /// Appends one row per MonitorData record: the elapsed time, twelve voltage readings and two
    /// temperatures.
    /// </summary>
    class GraphMonitorData : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string DATA_FILE_NAME = "nav-diag_monitor-data.tsv";

        public GraphMonitorData() : base(DATA_FILE_NAME) { }
        public override void Process()
        {
            MonitorData rec = _procCtxt.ParsedRecord as MonitorData;
            if (rec == null) return;
            _hasData = true;
            // Uses the same NavDiagProcessContext cast as the other tables, so rows from every
            // file share one time base.
            WriteField(((NavDiagProcessContext)_procCtxt).ElapsedTimeInSec);
            WriteField(rec.analog_vbat_3v3_volts);
            WriteField(rec.analog_vbat_volts);
            WriteField(rec.analog_tvdd_volt);
            WriteField(rec.analog_v_class_e_volts);
            WriteField(rec.analog_5v0_volts);
            WriteField(rec.analog_p12v0_volts);
            WriteField(rec.analog_m12v0_volts);
            WriteField(rec.analog_cmp_dac_volts);
            WriteField(rec.analog_inamp_vocm_volts);
            WriteField(rec.analog_rf_amp_volts);
            WriteField(rec.analog_odo_sig_offset_volts);
            WriteField(rec.analog_odo_sig_amp_volts);
            // The last two columns are temperatures in degrees C, and every column between the
            // time and these two holds volts.
            WriteField(rec.i2c1_slv_board_ts_degrees_c);
            WriteField(rec.analog_cpu_tj_degrees_c);
            WriteLine();
        }

        /// <summary>
        /// These fifteen header names must stay aligned with the fifteen fields written in Process.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("analog_vbat_3v3_volts");
            WriteField("analog_vbat_volts");
            WriteField("analog_tvdd_volt");
            WriteField("analog_v_class_e_volts");
            WriteField("analog_5v0_volts");
            WriteField("analog_p12v0_volts");
            WriteField("analog_m12v0_volts");
            WriteField("analog_cmp_dac_volts");
            WriteField("analog_inamp_vocm_volts");
            WriteField("analog_rf_amp_volts");
            WriteField("analog_odo_sig_offset_volts");
            WriteField("analog_odo_sig_amp_volts");
            WriteField("i2c1_slv_board_ts_degrees_c");
            WriteField("analog_cpu_tj_degrees_c");
            WriteLine();
        }
    }

    /// <summary>
    /// Expands each BlobData record into one table row per event item, splitting each packed event
    /// ID into readable level, source and message names.
    /// </summary>
    class GraphDiagBlobs : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string DATA_FILE_NAME = "nav-diag_blobs.tsv";

        /// <summary>
        /// Members are numbered from 0 in order, so each position equals a 2-bit level code from 0
        /// to 3, and all four codes have a member.
        /// </summary>
        private enum BlobEventLevel
        {
            EVT_LVL_CRITICAL = 0,
            EVT_LVL_ERROR,
            EVT_LVL_WARNING,
            EVT_LVL_INFO
        }

        /// <summary>
        /// Source codes run from 0 to 9, but the 5-bit device field can hold 0 to 31, and values
        /// without a member are written as plain numbers.
        /// </summary>
        private enum BlobEventSource
        {
            EVT_SRC_ODOMETER = 0,
            EVT_SRC_RFID,
            EVT_SRC_SPEEDPULSE,
            EVT_SRC_GPS,
            EVT_SRC_CFG_WRITE,
            EVT_SRC_CFG_READ,
            EVT_SRC_CFG_SETUP,
            EVT_SRC_MONITOR,
            EVT_SRC_MAIN,
            EVT_SRC_CAN
        }

        /// <summary>
        /// Message codes run from 0 to 42 in declaration order while the 9-bit field reaches 511.
        /// Inserting or reordering members would change the name shown for existing codes.
        /// </summary>
        private enum BlobEventMessage
        {
            EVT_MSG_SETUP_COMPLETE = 0,
            EVT_MSG_SETUP_NOT_COMPLETED,
            EVT_MSG_RFID_FIFO_BUFFER_ERROR,
            EVT_MSG_CANT_GET_RFID_CALIBRATION_DATA,
            EVT_MSG_CANT_GET_ODO_CALIBRATION_DATA,
            EVT_MSG_NO_INPUT_SELECTED,
            EVT_MSG_INVALID_COORDINATES,
            EVT_MSG_VALID_COORDINATES,
            EVT_MSG_GPS_NOT_RESPONDING,
            EVT_MSG_FORCING_FACTORY_DEFAULT_VALUES,
            EVT_MSG_FORCING_USER_DEFAULT_VALUES,
            EVT_MSG_ERROR_WRITING_FACTORY_TO_EEPROM,
            EVT_MSG_ERROR_WRITING_USER_TO_EEPROM,
            EVT_MSG_INITIALIZATION_NOT_COMPLETE,
            EVT_MSG_BAD_PAGE_SIZE,
            EVT_MSG_CANT_WRITE_OUTSIDE_CFG_U_SECTION,
            EVT_MSG_CANT_WRITE_ACROSS_PAGES,
            EVT_MSG_ERROR_READING_FROM_EEPROM,
            EVT_MSG_WRONG_MAGIC_VALUE,
            EVT_MSG_UNSUPPORTED_LAYOUT,
            EVT_MSG_BAD_FACTORY_CRC,
            EVT_MSG_CANT_CREATE_CFG_R_MUTEX,
            EVT_MSG_CANT_CREATE_CFG_WRITE_QUEUE,
            EVT_MSG_CFG_TASK_WRITE_ERROR,
            EVT_MSG_GPS_MSG,
            EVT_MSG_UNKNOWN_NMEA_MESSAGE,
            EVT_MSG_UNKNOWN_UBX_MESSAGE,
            EVT_MSG_USER_WRITE_TO_EEPROM,
            EVT_MSG_SPUL_TASK_NOT_RESPONDING,
            EVT_MSG_GPS_TASK_NOT_RESPONDING,
            EVT_MSG_RECOVERED_FROM_CRASH,
            EVT_MSG_SPUL_SOURCE_DISABLED,
            EVT_MSG_SETUP_ALREADY_CALIBRATED,
            EVT_MSG_ODO_REV_TIMEOUT_ABORT,
            EVT_MSG_ODO_NOREV_TIMEOUT_ABORT,
            EVT_MSG_ODO_STAT_CALIB_TIMEOUT_ABORT,
            EVT_MSG_ODO_NOM_CALIB_TIMEOUT_ABORT,
            EVT_MSG_ODO_INPUT_UNCONNECTED_ERROR,
            EVT_MSG_RFID_FOUND_FIRST_TAG,
            EVT_MSG_RFID_WROTE_TAG,
            EVT_MSG_RFID_VERIFIED_TAG,
            EVT_MSG_UNSUPPORTED_VERSION,
            EVT_MSG_CAN_INPUT_UNCONNECTED_ERROR
        }

        /// <summary>
        /// Process uses this enum-to-text table, and when a key is missing it writes the numeric
        /// value instead.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<BlobEventLevel, string> m_dictBlobEventLevel = new Dictionary<BlobEventLevel, string>()
                                                                                      {{ BlobEventLevel.EVT_LVL_CRITICAL, "EVT_LVL_CRITICAL"},
                                                                                       { BlobEventLevel.EVT_LVL_ERROR, "EVT_LVL_ERROR"},
                                                                                       { BlobEventLevel.EVT_LVL_WARNING, "EVT_LVL_WARNING"},
                                                                                       { BlobEventLevel.EVT_LVL_INFO, "EVT_LVL_INFO"}};

        /// <summary>
        /// Each text is the source member's name, so the table shows a name rather than the device
        /// code.
        /// </summary>
        private readonly Dictionary<BlobEventSource, string> m_dictBlobEventSource = new Dictionary<BlobEventSource, string>()
                                                                                      {{ BlobEventSource.EVT_SRC_ODOMETER, "EVT_SRC_ODOMETER"}, 
                                                                                       { BlobEventSource.EVT_SRC_RFID, "EVT_SRC_RFID"},
                                                                                       { BlobEventSource.EVT_SRC_SPEEDPULSE, "EVT_SRC_SPEEDPULSE"},
                                                                                       { BlobEventSource.EVT_SRC_GPS, "EVT_SRC_GPS"},
                                                                                       { BlobEventSource.EVT_SRC_CFG_WRITE, "EVT_SRC_CFG_WRITE"},
                                                                                       { BlobEventSource.EVT_SRC_CFG_READ, "EVT_SRC_CFG_READ"},
                                                                                       { BlobEventSource.EVT_SRC_CFG_SETUP, "EVT_SRC_CFG_SETUP"},
                                                                                       { BlobEventSource.EVT_SRC_MONITOR, "EVT_SRC_MONITOR"},
                                                                                       { BlobEventSource.EVT_SRC_MAIN, "EVT_SRC_MAIN"},
                                                                                       { BlobEventSource.EVT_SRC_CAN, "EVT_SRC_CAN"}};

        /// <summary>
        /// Each text is the message name for its code, and codes with no entry are shown as
        /// numbers.
        /// </summary>
        private readonly Dictionary<BlobEventMessage, string> m_dictBlobEventMessage = new Dictionary<BlobEventMessage, string>()
                                                                                      {{ BlobEventMessage.EVT_MSG_SETUP_COMPLETE, "EVT_MSG_SETUP_COMPLETE"},
                                                                                       { BlobEventMessage.EVT_MSG_SETUP_NOT_COMPLETED, "EVT_MSG_SETUP_NOT_COMPLETED"},
                                                                                       { BlobEventMessage.EVT_MSG_RFID_FIFO_BUFFER_ERROR, "EVT_MSG_RFID_FIFO_BUFFER_ERROR"},
                                                                                       { BlobEventMessage.EVT_MSG_CANT_GET_RFID_CALIBRATION_DATA, "EVT_MSG_CANT_GET_RFID_CALIBRATION_DATA"},
                                                                                       { BlobEventMessage.EVT_MSG_CANT_GET_ODO_CALIBRATION_DATA, "EVT_MSG_CANT_GET_ODO_CALIBRATION_DATA"},
                                                                                       { BlobEventMessage.EVT_MSG_NO_INPUT_SELECTED, "EVT_MSG_NO_INPUT_SELECTED"},
                                                                                       { BlobEventMessage.EVT_MSG_INVALID_COORDINATES, "EVT_MSG_INVALID_COORDINATES"},
                                                                                       { BlobEventMessage.EVT_MSG_VALID_COORDINATES, "EVT_MSG_VALID_COORDINATES"},
                                                                                       { BlobEventMessage.EVT_MSG_GPS_NOT_RESPONDING, "EVT_MSG_GPS_NOT_RESPONDING"},
                                                                                       { BlobEventMessage.EVT_MSG_FORCING_FACTORY_DEFAULT_VALUES, "EVT_MSG_FORCING_FACTORY_DEFAULT_VALUES"},
                                                                                       { BlobEventMessage.EVT_MSG_FORCING_USER_DEFAULT_VALUES, "EVT_MSG_FORCING_USER_DEFAULT_VALUES"},
                                                                                       { BlobEventMessage.EVT_MSG_ERROR_WRITING_FACTORY_TO_EEPROM, "EVT_MSG_ERROR_WRITING_FACTORY_TO_EEPROM"},
                                                                                       { BlobEventMessage.EVT_MSG_ERROR_WRITING_USER_TO_EEPROM, "EVT_MSG_ERROR_WRITING_USER_TO_EEPROM"},
                                                                                       { BlobEventMessage.EVT_MSG_INITIALIZATION_NOT_COMPLETE, "EVT_MSG_INITIALIZATION_NOT_COMPLETE"},
                                                                                       { BlobEventMessage.EVT_MSG_BAD_PAGE_SIZE, "EVT_MSG_BAD_PAGE_SIZE"},
                                                                                       { BlobEventMessage.EVT_MSG_CANT_WRITE_OUTSIDE_CFG_U_SECTION, "EVT_MSG_CANT_WRITE_OUTSIDE_CFG_U_SECTION"},
                                                                                       { BlobEventMessage.EVT_MSG_CANT_WRITE_ACROSS_PAGES, "EVT_MSG_CANT_WRITE_ACROSS_PAGES"},
                                                                                       { BlobEventMessage.EVT_MSG_ERROR_READING_FROM_EEPROM, "EVT_MSG_ERROR_READING_FROM_EEPROM"},
                                                                                       { BlobEventMessage.EVT_MSG_WRONG_MAGIC_VALUE, "EVT_MSG_WRONG_MAGIC_VALUE"},
                                                                                       { BlobEventMessage.EVT_MSG_UNSUPPORTED_LAYOUT, "EVT_MSG_UNSUPPORTED_LAYOUT"},
                                                                                       { BlobEventMessage.EVT_MSG_BAD_FACTORY_CRC, "EVT_MSG_BAD_FACTORY_CRC"},
                                                                                       { BlobEventMessage.EVT_MSG_CANT_CREATE_CFG_R_MUTEX, "EVT_MSG_CANT_CREATE_CFG_R_MUTEX"},
                                                                                       { BlobEventMessage.EVT_MSG_CANT_CREATE_CFG_WRITE_QUEUE, "EVT_MSG_CANT_CREATE_CFG_WRITE_QUEUE"},
                                                                                       { BlobEventMessage.EVT_MSG_CFG_TASK_WRITE_ERROR, "EVT_MSG_CFG_TASK_WRITE_ERROR"},
                                                                                       { BlobEventMessage.EVT_MSG_GPS_MSG, "EVT_MSG_GPS_MSG"},
                                                                                       { BlobEventMessage.EVT_MSG_UNKNOWN_NMEA_MESSAGE, "EVT_MSG_UNKNOWN_NMEA_MESSAGE"},
                                                                                       { BlobEventMessage.EVT_MSG_UNKNOWN_UBX_MESSAGE, "EVT_MSG_UNKNOWN_UBX_MESSAGE"},
                                                                                       { BlobEventMessage.EVT_MSG_USER_WRITE_TO_EEPROM, "EVT_MSG_USER_WRITE_TO_EEPROM"},
                                                                                       { BlobEventMessage.EVT_MSG_SPUL_TASK_NOT_RESPONDING, "EVT_MSG_SPUL_TASK_NOT_RESPONDING"},
                                                                                       { BlobEventMessage.EVT_MSG_GPS_TASK_NOT_RESPONDING, "EVT_MSG_GPS_TASK_NOT_RESPONDING"},
                                                                                       { BlobEventMessage.EVT_MSG_RECOVERED_FROM_CRASH, "EVT_MSG_RECOVERED_FROM_CRASH"},
                                                                                       { BlobEventMessage.EVT_MSG_SPUL_SOURCE_DISABLED, "EVT_MSG_SPUL_SOURCE_DISABLED"},
                                                                                       { BlobEventMessage.EVT_MSG_SETUP_ALREADY_CALIBRATED, "EVT_MSG_SETUP_ALREADY_CALIBRATED"},
                                                                                       { BlobEventMessage.EVT_MSG_ODO_REV_TIMEOUT_ABORT, "EVT_MSG_ODO_REV_TIMEOUT_ABORT"},
                                                                                       { BlobEventMessage.EVT_MSG_ODO_NOREV_TIMEOUT_ABORT, "EVT_MSG_ODO_NOREV_TIMEOUT_ABORT"},
                                                                                       { BlobEventMessage.EVT_MSG_ODO_STAT_CALIB_TIMEOUT_ABORT, "EVT_MSG_ODO_STAT_CALIB_TIMEOUT_ABORT"},
                                                                                       { BlobEventMessage.EVT_MSG_ODO_NOM_CALIB_TIMEOUT_ABORT, "EVT_MSG_ODO_NOM_CALIB_TIMEOUT_ABORT"},
                                                                                       { BlobEventMessage.EVT_MSG_ODO_INPUT_UNCONNECTED_ERROR, "EVT_MSG_ODO_INPUT_UNCONNECTED_ERROR"},
                                                                                       { BlobEventMessage.EVT_MSG_RFID_FOUND_FIRST_TAG, "EVT_MSG_RFID_FOUND_FIRST_TAG"},
                                                                                       { BlobEventMessage.EVT_MSG_RFID_WROTE_TAG, "EVT_MSG_RFID_WROTE_TAG"},
                                                                                       { BlobEventMessage.EVT_MSG_RFID_VERIFIED_TAG, "EVT_MSG_RFID_VERIFIED_TAG"},
                                                                                       { BlobEventMessage.EVT_MSG_UNSUPPORTED_VERSION, "EVT_MSG_UNSUPPORTED_VERSION"},
                                                                                       { BlobEventMessage.EVT_MSG_CAN_INPUT_UNCONNECTED_ERROR, "CAN_INPUT_UNCONNECTED_ERROR"}};

        public GraphDiagBlobs() : base(DATA_FILE_NAME) { }

        public override void Process()
        {
            BlobData rec = _procCtxt.ParsedRecord as BlobData;
            // Records that are not BlobData, or that carry an empty BlobList, produce no rows and
            // leave _hasData untouched.
            if (rec == null) return;
            List<BlobItem> blobList = rec.BlobList;
            if (blobList.Count == 0) return;
            _hasData = true;

            foreach (var blob in blobList)
            {
                //Codec:
                //[ Event level    ] [ Device ID     ] [ Event code    ]
                //[ 2 bits @ 15-14 ] [ 5 bits @ 13-9 ] [ 9 bits @ 8-0  ]
                uint? eventId = blob.eventId;
                // Example: eventId 0x8A05 gives level 2 (EVT_LVL_WARNING), device (0x8A05 >> 9) &
                // 0x1F = 5 (EVT_SRC_CFG_READ), and code 0x8A05 & 0x1FF = 5
                // (EVT_MSG_NO_INPUT_SELECTED).
                int eventLevel = (!eventId.HasValue) ? (-1) : ((int)(eventId.Value >> 14) & 0x03); // We want 2 bits from 15-14
                // A null eventId makes all three parts -1, which matches no dictionary key, so the
                // row shows "-1" in the level, source and message columns.
                int deviceId = (!eventId.HasValue) ? (-1) : ((int)(eventId.Value >> 9) & 0x01F); // We want 5 bits from 13-9
                int eventCode = (!eventId.HasValue) ? (-1) : ((int)(eventId.Value & 0x1FF)); // We want 9 bits from 8-0

                // Every item row starts with its record's elapsed time, so all items from one
                // BlobData share the same time value, followed by the item's own date and time.
                WriteField(((NavDiagProcessContext)_procCtxt).ElapsedTimeInSec);
                WriteField(blob.date);
                WriteField(blob.time);

                string level;
                // C# allows casting an out-of-range int to an enum. The lookup then fails, and the
                // raw number is written instead.
                if (m_dictBlobEventLevel.TryGetValue((BlobEventLevel)eventLevel, out level)) WriteField(level);
                else WriteField(eventLevel.ToString());

                string device;
                // Device codes 10 to 31 have no name and are written as numbers.
                if (m_dictBlobEventSource.TryGetValue((BlobEventSource)deviceId, out device)) WriteField(device);
                else WriteField(deviceId.ToString());

                string code;
                // Message codes above 42 fall back to their number in the same way.
                if (m_dictBlobEventMessage.TryGetValue((BlobEventMessage)eventCode, out code)) WriteField(code);
                else WriteField(eventCode.ToString());

                // The context is written as received, after the three decoded columns, which makes
                // seven fields per row.
                WriteField(blob.context);
                WriteLine();
            }
        }

        protected override void WriteHeaders()
        {
            // Reads the current ParsedRecord the same way Process does, and writes nothing unless
            // it is a BlobData with at least one item.
            BlobData rec = _procCtxt.ParsedRecord as BlobData;
            if (rec == null) return;
            List<BlobItem> blobList = rec.BlobList;
            if (blobList.Count == 0) return;

            // Writes a single seven-column header line, which matches the seven fields Process
            // writes per item.
            WriteField("ElapsedTimeInSec");
            WriteField("BLOB date");
            WriteField("BLOB time");
            WriteField("Event level");
            WriteField("Event source");
            WriteField("Event message");
            WriteField("Event context");
            WriteLine();
        }
    }
}
