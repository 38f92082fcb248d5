/*
 * Converts sensor-measurement payloads to and from objects. Process reads an 8-byte header of time
 * tag, flags and id, then one 32-bit word per measurement, and MeasData splits each word into an
 * id, a type and a signed 24-bit value. GetBytes writes the same layout in reverse. The
 * measurement list is cleared on every Process call, so it holds only the latest message, and
 * DataReceived fires after the list is filled.
 */
using System;
using System.Collections.Generic;
using UbxUnit.Helpers;

namespace UbxUnit.Messages
{
    class EsfMeasData : IUbxData
    {
        #region Class-private members fields
        private const int MaxMessageSize = 1024;
        private const int MinMessageSize = 8;
        #endregion

        public ClassIds ClassId => ClassIds.EsfMeas;

        public event EventHandler DataReceived;

        public ushort Id { get; set; }

        public uint TimeTag { get; set; }

        public MeasFlags Flags { get; set; }

        public List<MeasData> MeasData { get; } = new List<MeasData>();

        public void Process(byte[] data, int length)
        {
            if (length < MinMessageSize || length > MaxMessageSize)
                throw new Exception($"ESF-MEAS: bad message size: length={length}");

            if (data.Length < length)
                throw new Exception("ESF-MEAS: bad data size");

            TimeTag = BitConverter.ToUInt32(data, 0);

            Flags = (MeasFlags)BitConverter.ToUInt16(data, 4);

            Id = BitConverter.ToUInt16(data, 6);

            // When this flag is set, the last 4 bytes are a calibration tag, and they are kept out
            // of the measurement count.
            if ((Flags & MeasFlags.CalibTTagValid) == MeasFlags.CalibTTagValid)
            { // reduce the message length by the calibration tag field's size
                length -= 4;
            }

            MeasData.Clear();

            // A length of 20 with the calibration flag becomes 16, which gives (16-8)/4 = 2
            // measurements at offsets 8 and 12; any leftover bytes short of 4 are dropped by the
            // integer division.
            var messageCount = (length - MinMessageSize) / 4;
            for (var measurementIndex = 0; measurementIndex < messageCount; ++measurementIndex)
            {
                uint dataField = BitConverter.ToUInt32(data, (measurementIndex*4) + MinMessageSize);
                MeasData.Add(new MeasData(dataField));
            }

            OnDataReceived();
        }

        /// <summary>
        /// Writes the header and the measurements but never a calibration tag, even when Flags
        /// marks one as present.
        /// </summary>
        public byte[] GetBytes()
        {
            var bytesData = new byte[MinMessageSize + (4 * MeasData.Count)];  // minMessageSize bytes header + 4 bytes per measurement

            bytesData.Add(TimeTag, 0);
            bytesData.Add((ushort)Flags, 4);
            bytesData.Add(Id, 6);

            var measDataIndex = MinMessageSize;
            foreach (var measData in MeasData)
            {
                bytesData.Add(measData.GetDataField(), measDataIndex);
                measDataIndex += 4;
            }

            return bytesData;
        }

        protected virtual void OnDataReceived()
                           => DataReceived?.Invoke(this, EventArgs.Empty);

        public void Add(MeasData measData)
        {
            MeasData.Add(measData);
        }
    }
    /// <summary>
    /// One measurement word: bits 31 and 30 hold DataId, bits 29 to 24 the type, and bits 23 to 0 a
    /// two's-complement 24-bit value.
    /// </summary>
    public class MeasData
    {
        #region Constants
        private const int MASK_DATA_ID = 0x03;
        internal const int MASK_TYPE = 0x3F;
        private const int MASK_DATA = 0x00_FF_FF_FF;
        #endregion

        #region Class properties
        public MeasDataType Type { get;  }
        public int Data { get; set; }
        public int DataId { get; set; }
        #endregion

        public MeasData(MeasDataType type, int data, int dataId)
        {
            Type = type;
            Data = data;
            DataId = dataId;
        }

        public MeasData(MeasDataType type, int data)
            :this(type, data, 0)
        {
        }

        public MeasData(uint dataField)
        {   // top 2 bits are DataId
            DataId = ((int)dataField >> 30) & MASK_DATA_ID;
            Type = (MeasDataType)((dataField >> 24) & MASK_TYPE);

            var dataFieldRaw = dataField & MASK_DATA;
            // The word 0x00FFFFFE has the raw part 0xFFFFFE with bit 23 set, so it becomes
            // 0xFFFFFFFE, which is -2.
            if ((dataFieldRaw & 0x00_80_00_00) == 0x00_80_00_00)
            {   // the 24-bit sign bit is set, so extend the sign bits to the MSB
                dataFieldRaw = dataFieldRaw | 0xFF_00_00_00;
            }

            Data = (int)dataFieldRaw;       
        }

        /// <summary>
        /// Updates DataId and Data from a raw word but leaves Type as the constructor set it, since
        /// Type has no setter.
        /// </summary>
        public void SetWithRawData(uint rawData)
        {
            DataId = ((int)rawData >> 30) & MASK_DATA_ID;

            var dataFieldRaw = rawData & MASK_DATA;
            if ((dataFieldRaw & 0x00_80_00_00) == 0x00_80_00_00)
            {   // the 24-bit sign bit is set, so extend the sign bits to the MSB
                dataFieldRaw = dataFieldRaw | 0xFF_00_00_00;
            }

            Data = (int)dataFieldRaw;
        }


        /// <summary>
        /// Data is cut to its low 24 bits, so -2 becomes 0xFFFFFE and values outside -8388608 to
        /// 8388607 wrap; DataId keeps only its low 2 bits.
        /// </summary>
        public uint GetDataField()
        {
            return (uint)(((DataId & MASK_DATA_ID) << 30)
                       | (((byte)Type & MASK_TYPE) << 24)
                       | ((uint)Data & MASK_DATA));
        }
    }
}
