using System;
using System.Runtime.InteropServices;

namespace Lantedor.QualaZo.Common.Win32
{
    /// <summary>
    /// The token privileges belonging to a token
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TOKEN_PRIVILEGES
    {
        /// <summary>
        /// The privilege count of this token
        /// </summary>
        public Int32 PrivilegeCount;

        /// <summary>
        /// Owns this token
        /// </summary>
        public LUID_AND_ATTRIBUTES Privileges;
    }
}
