using System;
using System.Runtime.InteropServices;

namespace Lantedor.QualaZo.Common.Win32
{
    /// <summary>
    /// The Local Unique Identifier Contains unique ID to an exiting privilege token
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LUID
    {
        /// <summary>
        /// The low part is the first 4 bytes of the token
        /// </summary>
        public Int32 LowPart;

        /// <summary>
        /// The high part is the last 4 bytes
        /// </summary>
        public Int32 HighPart;
    }
}
