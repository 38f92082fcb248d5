/*
 * Exception whose message names a module that was not registered to the service registry.
 */
using System;

namespace Lantedor.QualaZo.Common.Infrastructure.Exceptions
{
    [Serializable]
    public class ServiceProviderException : Exception
    {
        public ServiceProviderException(string missingModule)
            : base($"Module '{missingModule ?? "<?>"}' was not registered to the Service Registry.")
        {
        }

        /// <summary>
        /// Chains to the other constructor with null, so the message shows &lt;?&gt; in place of
        /// the module name.
        /// </summary>
        public ServiceProviderException() : this(null)
        {
        }
    }
}
