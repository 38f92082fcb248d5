using System;

namespace Lantedor.QualaZo.Common.Win32
{
    /// <summary>
    /// Errors while setting privileges.
    /// </summary>
    public class PrivilegeException : Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        public PrivilegeException()
        {

        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="pMessage"></param>
        public PrivilegeException(string pMessage)
            : base(pMessage)
        {

        }
    }
}
