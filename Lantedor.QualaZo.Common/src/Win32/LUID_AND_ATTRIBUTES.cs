using System;
using System.Runtime.InteropServices;

namespace Lantedor.QualaZo.Common.Win32
{
    /// <summary>
    /// LUID and Attributes - Owns privilege value and the attributes of that privilege.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LUID_AND_ATTRIBUTES
    {
        /// <summary>
        /// The local unique ID to the authentication privilege token
        /// </summary>
        public LUID pLuid;

        /// <summary>
        /// The attributes contained withing this token
        /// </summary>
        public Int32 Attributes;
    }
}
