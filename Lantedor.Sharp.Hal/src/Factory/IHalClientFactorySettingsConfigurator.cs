namespace Lantedor.Sharp.Hal.Factory
{
    /// <summary>
    /// Configures the settings of the HalClientFactory.
    /// </summary>
    public interface IHalClientFactorySettingsConfigurator
    {
        /// <summary>
        /// Set a unique IHalClient instance used in all other possible way to create a client.
        /// </summary>
        /// <param name="client">The client</param>
        void SetUniqueClientInstance(IHalClient client);
    }
}
