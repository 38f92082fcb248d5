using System;

namespace Lantedor.QualaZo.Common.Networking
{
    /// <summary>
    /// EventArgs object for handling received UDP packet.
    /// </summary>
    public class UdpPacketReceivedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// IAsyncResult associated to received data
        /// </summary>
        public IAsyncResult Result { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Object Constructor
        /// </summary>
        public UdpPacketReceivedEventArgs(IAsyncResult result)
        {
            // The result is kept so a handler can complete the pending receive it belongs to.
            Result = result;
        }

        #endregion
    }
}
