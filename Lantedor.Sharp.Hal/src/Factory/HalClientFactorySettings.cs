namespace Lantedor.Sharp.Hal.Factory
{
    /// <summary>
    /// HalClientFactorySettings
    /// </summary>
    internal class HalClientFactorySettings
    {
        /// <summary>
        /// Client
        /// </summary>
        public IHalClient Client { get; set; }
    }
}
