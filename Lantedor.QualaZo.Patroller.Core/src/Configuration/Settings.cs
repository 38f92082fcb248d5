namespace Lantedor.QualaZo.Patroller.Core.Configuration
{
    /// <summary>
    /// The client-side settings of the patroller, which ConfigurationService holds beside the
    /// server-side SystemConfigurationXml. The values themselves are the [Settings] members that
    /// SettingsInterop loads from the options file.
    /// </summary>
    public class Settings
    {
    }
}
