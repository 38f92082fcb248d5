using System;

namespace Lantedor.QualaZo.Common
{
    /// <summary> Represents data download related errors that occur during data download operations.</summary>
    public sealed class DataDownloadException : Exception
    {
        /// <summary> Initializes a new instance of the DataDownloadException class with a specified error message and a reference to the inner exception that is the cause of this exception.</summary>
        /// <param name="msg">The error message that explains the reason for the exception.</param>
        /// <param name="ex">The exception that is the cause of the current exception. If the inner parameter is not null, the current exception is raised in a catch block that handles the inner exception.</param>
        public DataDownloadException(string msg, Exception ex = null) : base(msg, ex)
        {
        }
    }
}
