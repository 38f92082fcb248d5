namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    ///  Initialization Exception Class
    /// </summary>
    public class InitializationException : Exception
    {
        /// <summary>
        /// Initialization Exception Constructor
        /// </summary>
        public InitializationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
