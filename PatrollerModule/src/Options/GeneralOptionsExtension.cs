/*
 * The general options of the Patroller options module: the login type, kept in the login setting
 * (whose own rules make it NoLogin where the installation may not choose one).
 */
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Configuration;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public sealed class GeneralOptionsExtension : SettingsOptionsExtension
    {
        public GeneralOptionsExtension()
            : base(OptionExtensionNames.General)
        {
            Add(OptionNames.General.LoginType, "Mobile.Database.Login", () => SettingsManager.SettingLogin);
        }
    }
}
