/*
 * The user-settings options of the Patroller options module, as far as this tool reads them: the
 * licence, that is the installation type the settings give, whose flags tell which features
 * (CurbSense among them) the installation may use.
 */
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public sealed class UserSettingsOptionsExtension
    {
        /// <summary>
        /// Gets the licensed installation type.
        /// </summary>
        public PatrollerInstallationType License => SettingsManager.InstallationType;
    }
}
