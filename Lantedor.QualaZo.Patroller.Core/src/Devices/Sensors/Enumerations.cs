using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// Alerts reported by the navigation box.
    /// </summary>
    public enum AlertType
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps the numbers each alert is identified
        /// by.
        /// </summary>
        EVENT_CAMERA_HEAT = 0,
        EVENT_CONTROLLER_HEAT = 1,
        EVENT_ERROR = 2,
        EVENT_IGNITION_OFF = 3,
        EVENT_SHUTDOWN = 4,
        EVENT_ODOCAL_END_FILTER = 5,
        EVENT_GYRO_BIAS_UPDATE = 6,
        /// <summary>
        /// None is the last value rather than 0, so default(AlertType) is EVENT_CAMERA_HEAT, not
        /// None.
        /// </summary>
        None = 7,
    }

    /// <summary>
    /// Calibration state of the odometry.
    /// </summary>
    public enum CalibrationState
    {
        /// <summary>
        /// Stages are ordered from no calibration to fine calibration, so a higher value means a
        /// more advanced stage.
        /// </summary>
        NotCalibrated = 0,
        StartCalibration = 1,
        CoarseCalibration = 2,
        FineCalibration = 3,
    }

    /// <summary>
    /// Diagnostic mode of the navigation box.
    /// </summary>
    public enum DiagnosticMode
    {
        /// <summary>
        /// Matches the VerboseDiagnostic option: False maps to Normal (0) and True to Verbose (1).
        /// </summary>
        Normal = 0,
        Verbose = 1,
    }

    /// <summary>
    /// Direction of the vehicle.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// The signs follow the travel direction (-1 back, 1 forward), so a value can multiply a
        /// distance; 0 means the direction is not known.
        /// </summary>
        Reverse = -1,
        Unknown = 0,
        Forward = 1,
    }

    /// <summary>
    /// Messages exchanged with the navigation box.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Message codes are explicit and consecutive from 0. Changing a value changes which
        /// message the box is asked for, so append new codes before None instead of renumbering.
        /// </summary>
        SET_CAMERA_SIDE = 0,
        GET_CAMERA_SIDE = 1,
        GET_CAMERA_TEMP = 2,
        SET_LED_RATE = 3,
        GET_LED_RATE = 4,
        SET_FANS_ON = 5,
        SET_LED_MAX_CURRENT = 6,
        GET_LED_MAX_CURRENT = 7,
        BEGIN_ODOMETER_COUNT = 8,
        END_ODOMETER_COUNT = 9,
        GET_ODOMETER_SCALE = 10,
        SET_ODOMETER_SCALE = 11,
        SET_ODOMETER_SENSITIVITY = 12,
        GET_ODOMETER_SENSITIVITY = 13,
        GET_STOP_TIME = 14,
        SET_STOP_TIME = 15,
        SET_GYRO_SENSITIVITY = 16,
        GET_GYRO_SENSITIVITY = 17,
        SET_GYRO_ZERO = 18,
        GET_GYRO_ZERO = 19,
        SET_GYRO_SCALE = 20,
        GET_GYRO_SCALE = 21,
        SET_INERTIAL_POSITION = 22,
        GET_INERTIAL_POSITION = 23,
        GET_DISTANCE = 24,
        SET_DISTANCE = 25,
        GET_DISTANCE_NOTIFY = 26,
        SET_DISTANCE_NOTIFY = 27,
        GET_VERSION = 28,
        SET_POWER_CONTROL = 29,
        GET_POWER_CONTROL = 30,
        SET_POWER_DELAY = 31,
        GET_POWER_DELAY = 32,
        SHUTDOWN = 33,
        GET_CONTROLLER_TEMP = 34,
        GET_IGNITION_STATUS = 35,
        GET_BACKUP_STATUS = 36,
        GET_GYRO_RAW = 37,
        GET_GYRO_AUTO_ZERO = 38,
        GET_ODOMETER_COUNT = 39,
        SET_ODOMETER_COUNT = 40,
        BEGIN_GYRO_INTEGRATION = 41,
        END_GYRO_INTEGRATION = 42,
        REPORT_GYRO_INTEGRATION = 43,
        GET_W_OFFSET = 44,
        SET_W_OFFSET = 45,
        GET_POSITION_DELTA = 46,
        GET_HEALTH_DATA = 47,
        UPDATE_FIRMWARE = 48,
        GET_RELAY_AB_STATE = 49,
        SET_RELAY_AB_STATE = 50,
        DUMP_VIN_DATA = 51,
        GET_EXPOSURE_LED_RATIOS = 52,
        SET_EXPOSURE_LED_RATIOS = 53,
        GET_PB_SHUTDOWN = 54,
        SET_PB_SHUTDOWN = 55,
        SET_BACKUP_POLARITY = 56,
        GET_ARRAY_AUTODETECT = 57,
        SET_ARRAY_AUTODETECT = 58,
        GET_FLASH_CURRENT = 59,
        SET_FLASH_CURRENT = 60,
        GET_FLASH_DURATION = 61,
        SET_FLASH_DURATION = 62,
        FIRE_FLASH = 63,
        GET_MEASUREMENTS = 64,
        GET_FLASH_AUTO_TRIG = 65,
        SET_FLASH_AUTO_TRIG = 66,
        GET_FLASH_SCOPE = 67,
        GET_MULTIFLASH = 68,
        SET_MULTIFLASH = 69,
        GET_ARRAY_INFO = 70,
        /// <summary>
        /// None follows the last real code, so default(MessageType) is SET_CAMERA_SIDE, not None.
        /// </summary>
        None = 71,
    }

    /// <summary>
    /// The different types of parameters.
    /// </summary>
    [Flags]
    public enum OdometrySignalSource
    {
        /// <summary>
        /// No Input.
        /// </summary>
        NoInput = 0,

        /// <summary>
        /// Input is Rf id ( Obsolete, was not used )
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        Rfid = 1,

        /// <summary>
        /// Input is pulse.
        /// </summary>
        Pulse = 1 << 1,
    }

    /// <summary>
    /// Enumeration of the setup instructions
    /// </summary>
    public enum SetupInstruction
    {
        /// <summary>
        /// Stop instruction.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_INSTRUCTION_STOP")]
        Stop = 0,

        /// <summary>
        /// Drive forward instruction.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_INSTRUCTION_FORWARD")]
        DriveForwardSlow = 1,

        /// <summary>
        /// Reverse instruction.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_INSTRUCTION_BACKWARD")]
        StetInReverse = 2,

        /// <summary>
        /// Drive fast forward instruction.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_INSTRUCTION_FORWARD_FAST")]
        DriveForwardCruise = 3,

        /// <summary>
        /// Drive in eight-figures instruction.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_INSTRUCTION_EIGHT_FIGURES")]
        DriveEightFigures = 4,

        /// <summary>
        /// Drive forward instruction.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_INSTRUCTION_DRIVE")]
        DriveCalib = 5,
    }

    /// <summary>
    /// Enumeration of the setup outcomes
    /// </summary>
    [Flags]
    public enum SetupOutcome
    {
        /// <summary>
        /// No outcome.
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// Setup complete.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_COMPLETED")]
        SetupComplete = 1,

        /// <summary>
        /// Setup aborted.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_ABORTED")]
        SetupAborted = 1 << 1,

        /// <summary>
        /// Rfid is operational (Obsolete, was never commercialized)
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        RfidOperational = 1 << 2,

        /// <summary>
        /// Pulse is operational.
        /// </summary>
        PulseOperational = 1 << 3,

        /// <summary>
        /// Rfid tags are malformed (Obsolete, was never commercialized)
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        TagReadingError = 1 << 4,

        /// <summary>
        /// Rfid was unable to reprogram tag (Obsolete, was never commercialized)
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        RfidMaxRetriesReached = 1 << 5,

        /// <summary>
        /// Duplicate Rfid tags id's (Obsolete, was never commercialized)
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        RfidDuplicateTag01 = 1 << 6,

        /// <summary>
        /// Pulse is not detected.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_PULSE_DETECTION_TIMEOUT")]
        PulseDetectionTimeout = 1 << 7,

        /// <summary>
        /// Reverse signal is not detected.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_PULSE_REVERSE_NOT_DETECTED")]
        PulseReverseSignalNotDetected = 1 << 8,

        /// <summary>
        /// Setup failed.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_FAILED")]
        SetupFailed = 1 << 9,

        /// <summary>
        /// Dead reckoning is not available.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_DR_NOT_AVAILABLE")]
        DeadReckoningUnavailable = 1 << 10,

        /// <summary>
        /// Alignment not properly setup
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_OUTCOME_ALIGNMENT_ERROR")]
        AlignmentError = 1 << 11,
    }

    /// <summary>
    /// Enumeration of the setup state
    /// </summary>
    public enum SetupState
    {
        /// <summary>
        /// No setup done.
        /// </summary>
        NoSetupDone = 0,

        /// <summary>
        /// Rfid setup in progress (Should not be used, was not commercialized)
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        RfidSetupInProgress = -1,

        /// <summary>
        /// Pulse setup in progress.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_STATE_PULSE_PROGRESS")]
        PulseSetupInProgress = 1,

        /// <summary>
        /// Pulse calibration in progress.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_STATE_PULSE_CALIBRATION")]
        PulseCalibrationInProgress = 2,

        /// <summary>
        /// Gps setup in progress.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_STATE_GPS_PROGRESS")]
        GpsSetupInProgress = 3,

        /// <summary>
        /// Gps calibration in progress.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_STATE_GPS_CALIBRATION")]
        GpsCalibrationInProgress = 4,

        /// <summary>
        /// Setup done.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_SETUP_STATE_SETUP_DONE")]
        SetupDone = 99
    }
}
