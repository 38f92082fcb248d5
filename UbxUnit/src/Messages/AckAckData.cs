/*
 * Receive-only handlers for the two acknowledgement messages, which share one layout: a 2-byte
 * payload naming the class and id of the command that was accepted or rejected. The parser calls
 * Process with a checksum-verified payload. Process stores both bytes and raises DataReceived, so
 * a listener can compare ClsID and MsgID with the command it sent.
 */
using System;

namespace UbxUnit.Messages
{
    public class AckNakData : IUbxData
    {
        private const int MessageSize = 2;

        public ClassIds ClassId => ClassIds.AckNak;

        public event EventHandler DataReceived;

        public uint ClsID { get; set; }

        public uint MsgID { get; set; }

        public void Process(byte[] data, int length)
        {
            // Any length other than 2 throws, and the exception leaves the parser's ParseByte
            // call.
            if (length != MessageSize) throw new Exception("ACK-NAK: bad message size");

            if (data.Length < length) throw new Exception("ACK-NAK: bad data size");

            // The mask only widens the byte to uint, so each value stays within 0 to 255.
            ClsID = (data[0] & (uint)0x000000FF);
            MsgID = (data[1] & (uint)0x000000FF);

            DataReceived?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// These objects only receive messages, so they cannot be framed with
        /// UbxByteParser.GetMessage.
        /// </summary>
        public byte[] GetBytes() => throw new NotSupportedException();

        protected virtual void OnDataReceived()
                           => DataReceived?.Invoke(this, EventArgs.Empty);
    }
    public class AckAckData : IUbxData
    {
        private const int MessageSize = 2;

        public ClassIds ClassId => ClassIds.AckAck;

        public event EventHandler DataReceived;

        public uint ClsID { get; set; }

        public uint MsgID { get; set; }

        public void Process(byte[] data, int length)
        {
            if (length != MessageSize) throw new Exception("ACK-ACK: bad message size");

            if (data.Length < length) throw new Exception("ACK-ACK: bad data size");

            ClsID = (data[0] & (uint)0x000000FF);
            MsgID = (data[1] & (uint)0x000000FF);

            DataReceived?.Invoke(this, EventArgs.Empty);
        }

        public byte[] GetBytes() => throw new NotSupportedException();

        protected virtual void OnDataReceived()
                           => DataReceived?.Invoke(this, EventArgs.Empty);
    }
}
