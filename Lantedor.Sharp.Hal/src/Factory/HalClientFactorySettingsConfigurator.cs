namespace Lantedor.Sharp.Hal.Factory
{
    /// <summary>
    /// HalClientFactorySettingsConfigurator
    /// </summary>
    internal class HalClientFactorySettingsConfigurator : IHalClientFactorySettingsConfigurator
    {
        private readonly HalClientFactorySettings m_baseSettings;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baseSettings">The settings.</param>
        public HalClientFactorySettingsConfigurator(HalClientFactorySettings baseSettings)
        {
            // Keeps a reference to the factory's settings, not a copy, so the setter below changes
            // what Create returns.
            m_baseSettings = baseSettings;
        }

        /// <summary>
        /// Set a unique IHalClient instance used in all other possible way to create a client.
        /// </summary>
        /// <param name="client">The client</param>
        public void SetUniqueClientInstance(IHalClient client)
        {
            // A later call replaces an earlier one, and null clears it, so Create goes back to
            // returning new instances.
            m_baseSettings.Client = client;
        }
    }
}
