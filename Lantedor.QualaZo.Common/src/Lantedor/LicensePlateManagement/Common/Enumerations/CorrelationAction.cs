namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Action applied to a correlated message.
    /// </summary>
    public enum CorrelationAction
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Replace the message.
        /// </summary>
        ReplaceMessage = 1,

        /// <summary>
        /// Encrypt the message.
        /// </summary>
        EncryptMessage = 2
    }
}
