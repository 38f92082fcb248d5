/*
 * The message that IPatroller.MessageChanged hands to the user interface: the diagnostic message
 * turned into its facade form (Facades.Message). Within the Facades namespace this name is the
 * one IPatroller's event takes, ahead of Diagnostics.MessageChangedEventArgs.
 */
using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Provides the new message of the patroller's MessageChanged event.
    /// </summary>
    public sealed class MessageChangedEventArgs : EventArgs
    {
        public MessageChangedEventArgs(Message message)
        {
            Message = message;
        }

        /// <summary>
        /// Gets the new message.
        /// </summary>
        public Message Message { get; private set; }
    }
}
