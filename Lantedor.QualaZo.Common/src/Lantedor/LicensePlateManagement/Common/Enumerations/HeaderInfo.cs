using System;
namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// These flags describe the state of the current message that is about to be sent on the network.
    /// </summary>
    [Flags]
    public enum HeaderInfo : byte
    {
        /// <summary>
        /// No flags - Not used.
        /// </summary>
        None = 0x00000000,
        
        /// <summary>
        /// Encrypted - Used when encryption is used to encode the message data.
        /// </summary>
        Encrypted = 0x00000001,

        /// <summary>
        /// Compressed - Used when a message length is too big and is compressed.
        /// </summary>
        Compressed = 0x00000002
    }
}
