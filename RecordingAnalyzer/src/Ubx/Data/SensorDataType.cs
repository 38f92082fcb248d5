namespace RecordingAnalyzer.Ubx.Data
{
    /// <summary>
    /// Data type of the sensor data
    /// </summary>
    internal enum SensorDataType : byte
    {
        /// <summary>
        /// Z-axix sensor data
        /// </summary>
        GYRO_Z = 5,

        /// <summary>
        /// Increase or decrease based on vehicle speed
        /// </summary>
        SPEED_TICK = 10,

        /// <summary>
        /// Vehicle speed converted based on speed tick
        /// </summary>
        SPEED = 11,

        /// <summary>
        /// Temperature of the gyro sensor
        /// </summary>
        GYRO_TEMP = 12,

        /// <summary>
        /// Y-axix sensor data
        /// </summary>
        GYRO_Y = 13,

        /// <summary>
        /// X-axix sensor data
        /// </summary>
        GYRO_X = 14,

        /// <summary>
        /// X-axix sensor data
        /// </summary>
        ACCEL_X = 16,

        /// <summary>
        /// Y-axix sensor data
        /// </summary>
        ACCEL_Y = 17,

        /// <summary>
        /// Z-axix sensor data
        /// </summary>
        ACCEL_Z = 18,

        /// <summary>
        /// No data, used when there is no data value at a certain record type
        /// </summary>
        NO_DATA = 0
    }
}
