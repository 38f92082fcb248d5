/*
 * Writes values into a frame buffer at a given offset, little-endian as UBX sends them.
 */
using System;

namespace UbxUnit.Helpers
{
    public static class ByteArrayExtensions
    {
        public static void Add(this byte[] bytes, byte value, int offset)
        {
            bytes[offset] = value;
        }

        public static void Add(this byte[] bytes, ushort value, int offset)
        {
            bytes[offset] = (byte)value;
            bytes[offset + 1] = (byte)(value >> 8);
        }

        public static void Add(this byte[] bytes, short value, int offset)
        {
            bytes.Add((ushort)value, offset);
        }

        public static void Add(this byte[] bytes, uint value, int offset)
        {
            bytes[offset] = (byte)value;
            bytes[offset + 1] = (byte)(value >> 8);
            bytes[offset + 2] = (byte)(value >> 16);
            bytes[offset + 3] = (byte)(value >> 24);
        }

        public static void Add(this byte[] bytes, byte[] values, int offset)
        {
            Array.Copy(values, 0, bytes, offset, values.Length);
        }
    }
}
