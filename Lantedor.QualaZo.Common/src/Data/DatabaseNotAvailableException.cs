using System;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// The database cannot be used; DatabaseState tells why when it is known.
    /// </summary>
    [Serializable]
    public class DatabaseNotAvailableException : Exception
    {
        public DatabaseNotAvailableException(Exception innerException)
            : base(innerException != null ? innerException.Message : "The database is not available.", innerException)
        {
        }

        public DatabaseState DatabaseState { get; set; }
    }
}
