using System;

namespace Lantedor.Sharp.Hal.Factory
{
    /// <summary>
    /// HalClientFactory 
    /// </summary>
    public static class HalClientFactory
    {
        /// <summary>
        /// One settings object for the whole process, shared by every Configure and Create call;
        /// nothing here locks it.
        /// </summary>
        private static readonly HalClientFactorySettings Settings = new HalClientFactorySettings();

        /// <summary>
        /// Configure methods, such as setting a unique HalClient instance.
        /// </summary>
        public static void Configure(Action<IHalClientFactorySettingsConfigurator> configure)
        {
            IHalClientFactorySettingsConfigurator settingsConfigurator = new HalClientFactorySettingsConfigurator(Settings);
            // The callback runs at once, before Configure returns, and its changes apply to every
            // later Create.
            configure(settingsConfigurator);
        }

        /// <summary>
        /// Create a IHalClient based on some inputted arguments.
        /// </summary>
        public static IHalClient Create()
        {           
            // With no shared client set, each call returns a new Hal.Client that the caller owns
            // and should dispose. With one set, every call returns that same instance.
            return Settings.Client ?? new Hal.Client();
        }
    }
}
