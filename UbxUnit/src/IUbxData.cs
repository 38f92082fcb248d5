/*
 * A UBX message payload handler: UbxByteParser hands each checksum-verified frame whose class/id
 * equals ClassId to Process, and GetMessage frames what GetBytes returns.
 */
using System;

namespace UbxUnit
{
    public interface IUbxData
    {
        ClassIds ClassId { get; }

        event EventHandler DataReceived;

        void Process(byte[] data, int length);

        byte[] GetBytes();
    }
}
