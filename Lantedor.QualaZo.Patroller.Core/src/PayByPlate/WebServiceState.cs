namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// An enum to describe the current connection state
    /// </summary>
    public enum WebServiceState
    {
        /// <summary>
        /// Currently connecting
        /// </summary>
        Connecting,

        /// <summary>
        /// Currently connected
        /// </summary>
        Connected,

        /// <summary>
        /// Currently disconnected
        /// </summary>
        Disconnected,
    }
}
