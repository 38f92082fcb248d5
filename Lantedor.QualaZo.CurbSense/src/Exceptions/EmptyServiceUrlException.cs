using System;

namespace Lantedor.QualaZo.CurbSense.Exceptions
{
    /// <summary>
    /// The PARM's service URL is empty.
    /// </summary>
    [Serializable]
    public class EmptyServiceUrlException : InvalidOperationException
    {
        /// <inheritdoc />
        public EmptyServiceUrlException()
        {
        }

        /// <inheritdoc />
        public EmptyServiceUrlException(string message)
            : base(message)
        {
        }

        /// <inheritdoc />
        public EmptyServiceUrlException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
