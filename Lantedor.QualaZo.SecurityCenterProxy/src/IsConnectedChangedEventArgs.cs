/*
 * Event data for a change in connection state, carrying the endpoint and the new connected flag.
 */
using System;
using System.ServiceModel;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    public class IsConnectedChangedEventArgs : EventArgs
    {
        public EndpointAddress EndpointAddress { get; private set; }

        public bool NewValue { get; private set; }

        /// <summary>
        /// Stores both arguments without checks, so a null endpoint stays null.
        /// </summary>
        public IsConnectedChangedEventArgs(bool newValue, EndpointAddress endpointAddress)
        {
            this.NewValue = newValue;
            this.EndpointAddress = endpointAddress;
        }
    }
}
