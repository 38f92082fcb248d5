/*
 * Flags word of an ESF measurement message.
 */
using System;

namespace UbxUnit
{
    [Flags]
    public enum MeasFlags : ushort
    {
        /// <summary>
        /// The payload ends with a 4-byte calibration time tag.
        /// </summary>
        CalibTTagValid = 1 << 3
    }
}
