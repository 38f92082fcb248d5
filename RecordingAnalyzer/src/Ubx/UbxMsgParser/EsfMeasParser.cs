/*
 * Parses a sensor measurement message into an EsfMeasData, reading straight from the buffer with
 * BitConverter. An 8-byte header holds time tag, flags and provider ID, followed by 4-byte
 * measurement words. In each word the top byte selects the sensor type and the low 24 bits hold
 * the value, which is sign-extended for motion, temperature and speed types. Values are collected
 * in a dictionary keyed by type.
 */
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;
using log4net;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class EsfMeasParser : IUbxMsgParser
    {
        private const ushort UBX_MSG_TYPE = 0x1002;

        private const int MaxMessageSize = 1024;
        private const int MinMessageSize = 8;

        private static readonly ILog LOGGER = LogManager.GetLogger
            (MethodInfo.GetCurrentMethod().DeclaringType);

        public EsfMeasParser()
        {
        }

        public ushort GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            if (length < MinMessageSize || length > MaxMessageSize)
            {
                LOGGER.Warn("Bad message size: length=" + length);
                return null;
            }

            if (buffer.Length - offset < length)
            {
                LOGGER.Warn("Bad data size");
                return null;
            }

            EsfMeasData msg = new EsfMeasData();

            msg.TimeTag = BitConverter.ToUInt32(buffer, offset);
            msg.Flags = (EsfMeasData.MeasFlags)BitConverter.ToUInt16(buffer, offset + 4);
            msg.ProviderId = BitConverter.ToUInt16(buffer, offset + 6);

            // With CalibTTagValid set, the last 4 bytes are left out of the count. For example,
            // length 20 becomes 16, giving (16 - 8) / 4 = 2 measurements.
            if ((msg.Flags & EsfMeasData.MeasFlags.CalibTTagValid)
                  == EsfMeasData.MeasFlags.CalibTTagValid)
            {
                length -= 4;
            }

            // Integer division drops any partial trailing word.
            int numMeasurements = (length - MinMessageSize) / 4;

            for (int i = 0; i < numMeasurements; ++i)
            {
                // Word i starts after the 8-byte header, at offset + 8 + 4*i.
                UInt32 data = BitConverter.ToUInt32(buffer, offset +i * 4 + MinMessageSize);

                SensorDataType type = (SensorDataType)(data >> 24);
                int rawValue = (int) (data & 0x00FFFFFF);

                switch (type)
                {
                    case SensorDataType.ACCEL_X:
                    case SensorDataType.ACCEL_Y:
                    case SensorDataType.ACCEL_Z:
                    case SensorDataType.GYRO_X:
                    case SensorDataType.GYRO_Y:
                    case SensorDataType.GYRO_Z:
                    case SensorDataType.GYRO_TEMP:
                    case SensorDataType.SPEED:
                        // Raw 0x00FFFFFE has bit 23 set, so OR-ing in 0xFF000000 gives -2, while
                        // raw 0x00000005 stays 5. Types not listed keep the unsigned 24-bit value.
                        if ((rawValue & 0x00800000) != 0)// Negative?
                        {
                            rawValue |= unchecked((int)0xFF000000);// Extend sign bit
                        }
                        break;
                }

                // The indexer overwrites, so if a type repeats within one message, only its last
                // value is kept.
                msg.Data[type] = rawValue;
            }

            return msg;
        }

    }
}
