namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Enumeration of the different reasons of not connected reasons (or ways)
    /// </summary>
    public enum NotConnectedReason
    {
        /// <summary>
        /// None.
        /// </summary>
        None,

        /// <summary>
        /// The connection was lost.
        /// </summary>
        ConnectionLost,

        /// <summary>
        /// Initial timeout.
        /// </summary>
        InitialTimeout
    }
}
