using System;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Class containing event arguments from the network server manager "Client Removed" event. 
    /// </summary>
    public class ClientRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the newly removed client.
        /// </summary>
        /// <value>
        /// The removed client.
        /// </value>
        public PlateReaderClient RemovedClient { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientRemovedEventArgs"/> class.
        /// </summary>
        /// <param name="removedClient">The removed client.</param>
        public ClientRemovedEventArgs(PlateReaderClient removedClient)
        {
            // The client is stored as given without a null check, and the private setter keeps
            // RemovedClient fixed once the event is raised. Handlers should not assume it is
            // non-null.
            RemovedClient = removedClient;
        }
    }
}
