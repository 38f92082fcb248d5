using System;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// This exception is meant to be used in setter of property,
    /// so that we can know the name of the invalid parameter.
    /// </summary>
    public class ConfigurationException : Exception
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="message">The messag ethat will be printed</param>
        public ConfigurationException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Will print the inner exception as an explanation
        /// </summary>
        /// <param name="message">The message of the exception</param>
        /// <param name="innerException">A possible inner exception</param>
        public ConfigurationException(string message, Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
