/*
 * Names each message code an event can carry, numbered 0 through 42 with no gaps. The explicit
 * values tie every name to a fixed code, so existing members must keep their numbers.
 */
namespace NavigationDiagnostics.Models
{
    /// <summary>
    /// Casting a raw code above 42 to this type gives an unnamed value rather than an error, and
    /// its ToString yields just the number.
    /// </summary>
    public enum BlobEventMessage
    {
        /// <summary>
        /// Setup puts success at 0 and failure at 1, but coordinates put invalid at 6 before valid
        /// at 7, so member order says nothing about outcome.
        /// </summary>
        EVT_MSG_SETUP_COMPLETE = 0,
        EVT_MSG_SETUP_NOT_COMPLETED = 1,
        EVT_MSG_RFID_FIFO_BUFFER_ERROR = 2,
        EVT_MSG_CANT_GET_RFID_CALIBRATION_DATA = 3,
        EVT_MSG_CANT_GET_ODO_CALIBRATION_DATA = 4,
        EVT_MSG_NO_INPUT_SELECTED = 5,
        EVT_MSG_INVALID_COORDINATES = 6,
        EVT_MSG_VALID_COORDINATES = 7,
        EVT_MSG_GPS_NOT_RESPONDING = 8,
        EVT_MSG_FORCING_FACTORY_DEFAULT_VALUES = 9,
        EVT_MSG_FORCING_USER_DEFAULT_VALUES = 10,
        EVT_MSG_ERROR_WRITING_FACTORY_TO_EEPROM = 11,
        EVT_MSG_ERROR_WRITING_USER_TO_EEPROM = 12,
        EVT_MSG_INITIALIZATION_NOT_COMPLETE = 13,
        EVT_MSG_BAD_PAGE_SIZE = 14,
        EVT_MSG_CANT_WRITE_OUTSIDE_CFG_U_SECTION = 15,
        EVT_MSG_CANT_WRITE_ACROSS_PAGES = 16,
        EVT_MSG_ERROR_READING_FROM_EEPROM = 17,
        EVT_MSG_WRONG_MAGIC_VALUE = 18,
        EVT_MSG_UNSUPPORTED_LAYOUT = 19,
        EVT_MSG_BAD_FACTORY_CRC = 20,
        EVT_MSG_CANT_CREATE_CFG_R_MUTEX = 21,
        EVT_MSG_CANT_CREATE_CFG_WRITE_QUEUE = 22,
        EVT_MSG_CFG_TASK_WRITE_ERROR = 23,
        EVT_MSG_GPS_MSG = 24,
        EVT_MSG_UNKNOWN_NMEA_MESSAGE = 25,
        EVT_MSG_UNKNOWN_UBX_MESSAGE = 26,
        EVT_MSG_USER_WRITE_TO_EEPROM = 27,
        EVT_MSG_SPUL_TASK_NOT_RESPONDING = 28,
        EVT_MSG_GPS_TASK_NOT_RESPONDING = 29,
        EVT_MSG_RECOVERED_FROM_CRASH = 30,
        EVT_MSG_SPUL_SOURCE_DISABLED = 31,
        EVT_MSG_SETUP_ALREADY_CALIBRATED = 32,
        EVT_MSG_ODO_REV_TIMEOUT_ABORT = 33,
        EVT_MSG_ODO_NOREV_TIMEOUT_ABORT = 34,
        EVT_MSG_ODO_STAT_CALIB_TIMEOUT_ABORT = 35,
        EVT_MSG_ODO_NOM_CALIB_TIMEOUT_ABORT = 36,
        EVT_MSG_ODO_INPUT_UNCONNECTED_ERROR = 37,
        EVT_MSG_RFID_FOUND_FIRST_TAG = 38,
        EVT_MSG_RFID_WROTE_TAG = 39,
        EVT_MSG_RFID_VERIFIED_TAG = 40,
        EVT_MSG_UNSUPPORTED_VERSION = 41,
        /// <summary>
        /// This is the highest defined code; giving a new member a number already in use would make
        /// that code's name ambiguous.
        /// </summary>
        EVT_MSG_CAN_INPUT_UNCONNECTED_ERROR = 42
    }
}
