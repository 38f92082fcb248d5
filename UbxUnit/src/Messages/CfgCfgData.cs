/*
 * Send-only payload for the configuration clear, save and load command. GetBytes packs the three
 * section masks and the device mask into 13 bytes, ready for UbxByteParser.GetMessage to frame.
 * Process throws, so if this object is registered with the parser, a matching incoming frame
 * throws inside ParseByte.
 */
using System;
using System.IO;

namespace UbxUnit.Messages
{
    /// <summary>
    /// Data structure used in the CFG class.
    ///
    /// CFG-CFG
    /// </summary>
    public class CfgCfgData : IUbxData
    {
        private const int MessageSize = 13;

        public ClassIds ClassId => ClassIds.CfgCfg;

        public event EventHandler DataReceived;

        public SubSectionMaskType ClearMask { get; set; }
        public SubSectionMaskType SaveMask { get; set; }
        public SubSectionMaskType LoadMask { get; set; }
        public DeviceMaskType DeviceMask { get; set; }

        [Flags]
        public enum SubSectionMaskType : uint
        {
            IoPort = 1,
            MsgConf = 2,
            InfMsg = 4,
            NavConf = 8
        }

        [Flags]
        public enum DeviceMaskType : byte
        {
            DevBBR = 0x1,
            DevFlash = 0x2,
            DevEEPROM = 0x4,
            DevSpiFlash = 0x8
        }


        public void Process(byte[] data, int length) => throw new NotSupportedException();

        /// <summary>
        /// BinaryWriter writes little-endian, so a SaveMask of IoPort and NavConf, which is 9,
        /// lands at bytes 4 to 7 as 09 00 00 00. The MemoryStream wraps a fixed 13-byte array, so
        /// adding a field without raising MessageSize makes the write throw.
        /// </summary>
        public byte[] GetBytes()
        {
            var bytesData = new byte[MessageSize];

            using (var memoryStream = new MemoryStream(bytesData, 0, MessageSize))
            {
                var bw = new BinaryWriter(memoryStream);

                bw.Write((UInt32)ClearMask);
                bw.Write((UInt32)SaveMask);
                bw.Write((UInt32)LoadMask);
                bw.Write((Byte)DeviceMask);
            }
            return bytesData;
        }

        protected virtual void OnDataReceived()
                           => DataReceived?.Invoke(this, EventArgs.Empty);
    }
}
