// Stand-in for Lantedor.Communication (the maker's WCF security layer): the exception raised when a
// message fails the channel's security checks.
using System;

namespace Lantedor.Communication
{
    public class SecurityMessageException : Exception
    {
        public SecurityMessageException(string message)
            : base(message)
        {
        }

        public SecurityMessageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
