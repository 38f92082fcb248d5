/*
 * The 6-bit sensor data type of an ESF measurement word and of an ESF status entry.
 */
namespace UbxUnit
{
    public enum MeasDataType : byte
    {
        NO_DATA = 0,
        GYRO_Z = 5,
        SPEED_TICK = 10,
        SPEED = 11,
        GYRO_TEMP = 12,
        GYRO_Y = 13,
        GYRO_X = 14,
        ACCEL_X = 16,
        ACCEL_Y = 17,
        ACCEL_Z = 18,
    }
}
