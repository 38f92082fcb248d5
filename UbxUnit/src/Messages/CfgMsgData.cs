/*
 * Send-only payload that sets a message's output rate. GetBytes writes the target's class byte, id
 * byte and rate into 3 bytes for UbxByteParser.GetMessage to frame, and Process throws.
 */
using System;
using UbxUnit.Helpers;

namespace UbxUnit.Messages
{
    public class CfgMsgData : IUbxData
    {
        private const int MessageSize = 3;

        public ClassIds ClassId => ClassIds.CfgMsg;

        public event EventHandler DataReceived;
        public bool IsPollRequest { get; set; }
        public ClassIds ClassIdToSet { get; set; }
        public byte Rate { get; set; }

        public void Process(byte[] data, int length) => throw new NotSupportedException();

        public byte[] GetBytes()
        {
            var bytesData = new byte[MessageSize];

             //the Msg class ID               
            bytesData.Add((byte)(((ushort)ClassIdToSet & 0xFF00) >> 8), 0);
            bytesData.Add((byte)(((ushort)ClassIdToSet & 0x00FF) >> 0), 1);

            // For a poll request the rate byte stays 0, but the array is still 3 bytes long.
            if(!IsPollRequest) bytesData[2] = Rate;

            return bytesData;
        }
        protected virtual void OnDataReceived()
                           => DataReceived?.Invoke(this, EventArgs.Empty);
    }

}
