/*
 * Decodes sensor-fusion status payloads into header fields and a list of per-sensor records, and
 * formats them for logging. Process reads a 16-byte header and takes the sensor count from byte
 * 15. It then reads 4 bytes per sensor starting at offset 16, replaces the previous list and
 * raises DataReceived. ToString turns the stored bit fields into readable fault, calibration and
 * time-status text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UbxUnit.Helpers;

namespace UbxUnit.Messages
{
    public class EsfStatusData : IUbxData
    {
        #region Class-private members fields
        private const int MaxMessageSize = 1024;
        private const int MinMessageSize = 16;
        #endregion

        public ClassIds ClassId => ClassIds.EsfStatus;

        public event EventHandler DataReceived;

        public UInt32 ITOW { get; set; }
        public Int32 FusionMode { get; set; }
        public Int32 NumSensors { get; set; }

        public Byte InitStatus1 { get; set; }
        public Byte InitStatus2 { get; set; }

        public List<SensorStatusData> ListSensorStatus { get; } = new List<SensorStatusData>();

        public void Process(byte[] data, int length)
        {
            // The payload must be 16 to 1024 bytes long; the header alone is enough for a message
            // with zero sensors.
            if (length < MinMessageSize || length > MaxMessageSize)
                throw new Exception("ESF-STSTUS: bad message size");

            if (data.Length < length)
                throw new Exception("ESF-STSTUS: bad data size");

            // The header offsets are time of week at 0 to 3, status bytes at 5 and 6, fusion mode
            // at 12 and the sensor count at 15; no other header byte is read.
            ITOW = BitConverter.ToUInt32(data, 0);
            InitStatus1 = data[5]; 
            InitStatus2 = data[6]; 


            FusionMode = data[12] & 0xFF;  
            NumSensors = data[15] & 0xFF;
            if (length < MinMessageSize + (4 * NumSensors))
                throw new Exception("ESF-STSTUS: bad message size");

            ListSensorStatus.Clear();
            // Sensor n occupies bytes 16+4n to 19+4n, so with 2 sensors they are 16 to 19 and 20
            // to 23.
            for (var sensorIndex = 0; sensorIndex < NumSensors; ++sensorIndex)
            {
                var sensorStatusData = new SensorStatusData();

                // In the first byte, bit 7 means ready, bit 6 means used and bits 5 to 0 give the
                // type, so 0xC5 means ready, used and type 5.
                byte sensorStatus1 = data[MinMessageSize + (4 * sensorIndex)];
                sensorStatusData.IsReady = (sensorStatus1 & 0x80) != 0;
                sensorStatusData.IsUsed = (sensorStatus1 & 0x40) != 0;
                sensorStatusData.Type = (MeasDataType)((byte)(sensorStatus1 & 0x3F));

                // The second byte holds the time status in bits 3 and 2 and the calibration status
                // in bits 1 and 0, so 0x06 gives time status 1 and calibration 2.
                byte sensorStatus2 = data[MinMessageSize + 1 + (4 * sensorIndex)];
                sensorStatusData.TimeStatus = (sensorStatus2 >> 2) & 0x03;
                sensorStatusData.CalibStatus = (sensorStatus2 & 0x03);

                sensorStatusData.Frequency = data[MinMessageSize + 2 + (4 * sensorIndex)] & 0xFF;
                // Only the low 4 bits are kept, and each one is named in ToString.
                sensorStatusData.Faults = data[MinMessageSize + 3 + (4 * sensorIndex)] & 0x0F;

                ListSensorStatus.Add(sensorStatusData);
            }

            OnDataReceived();
        }

        public byte[] GetBytes() => new byte[2] { 1, 2 };

        protected virtual void OnDataReceived()
                           => DataReceived?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Each sensor is placed on its own line, and calibration codes 2 and 3 both print as
        /// calibrated.
        /// </summary>
        public override string ToString()
        {
            var strBuilder = new StringBuilder();

            strBuilder.Append("EsfStatusData {");
            strBuilder.Append("ITOW=");
            strBuilder.Append(ITOW);
            strBuilder.Append(", FusionMode=");
            strBuilder.Append(FusionMode);
            strBuilder.Append(", NumSensors=");
            strBuilder.Append(NumSensors);

            foreach (var sensorStatus in ListSensorStatus)
            {
                strBuilder.AppendLine();

                strBuilder.Append(", {");
                strBuilder.Append("Type=");
                strBuilder.Append(sensorStatus.Type);
                strBuilder.Append(", IsReady=");
                strBuilder.Append(sensorStatus.IsReady);
                strBuilder.Append(", IsUsed=");
                strBuilder.Append(sensorStatus.IsUsed);
                strBuilder.Append(", Frequency=");
                strBuilder.Append(sensorStatus.Frequency);
                strBuilder.Append(", Faults=");
                strBuilder.Append(sensorStatus.Faults);
                strBuilder.Append(" {");
                // faults
                if ((sensorStatus.Faults & 0x08) != 0) strBuilder.Append("'Bad measurement' ");
                if ((sensorStatus.Faults & 0x04) != 0) strBuilder.Append("'Bad measurement time tags' ");
                if ((sensorStatus.Faults & 0x02) != 0) strBuilder.Append("'Missing or time-misaligned measurements' ");
                if ((sensorStatus.Faults & 0x01) != 0) strBuilder.Append("'High noise level' ");
                strBuilder.Append("}");

                strBuilder.Append(", CalibStatus=");
                switch (sensorStatus.CalibStatus)
                {
                    case 0:
                        strBuilder.Append("'Not calibrated'");
                        break;
                    case 1:
                        strBuilder.Append("'Calibrating'");
                        break;
                    case 2:
                    case 3:
                        strBuilder.Append("'Calibrated'");
                        break;
                    // Process masks both status values to two bits, so these branches throw only
                    // for values that Process did not produce.
                    default:
                        throw new Exception("Unexpected sensor calibration status code: " + sensorStatus.CalibStatus);
                }

                strBuilder.Append(", TimeStatus=");
                switch (sensorStatus.TimeStatus)
                {
                    case 0:
                        strBuilder.Append("'No data'");
                        break;
                    case 1:
                        strBuilder.Append("'Time tag at RX first byte'");
                        break;
                    case 2:
                        strBuilder.Append("'Time tag at event input'");
                        break;
                    case 3:
                        strBuilder.Append("'Time tag provided with data'");
                        break;
                    default:
                        throw new Exception("Unexpected sensor time status code: " + sensorStatus.TimeStatus);
                }
                strBuilder.Append("}");                
            }
            strBuilder.Append("}");
            return strBuilder.ToString();
        }
    }
}
