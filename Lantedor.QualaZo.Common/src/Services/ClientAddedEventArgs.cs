using System;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Class containing event arguments from the network server manager "Client Added" event. 
    /// </summary>
    public class ClientAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the newly added client.
        /// </summary>
        /// <value>
        /// The new client.
        /// </value>
        public PlateReaderClient NewClient { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientAddedEventArgs"/> class.
        /// </summary>
        /// <param name="newClient">The new client.</param>
        public ClientAddedEventArgs(PlateReaderClient newClient)
        {
            // The client is stored as given with no null check, so handlers should not assume
            // NewClient is set. The setter is private, so the value is fixed once the event is
            // raised.
            NewClient = newClient;
        }
    }
}
