/*
 * The user-interface options of the Patroller options module: whether reviewing is disabled, kept
 * in the setting that hides the review options.
 */
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Configuration;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public sealed class UserInterfaceOptionsExtension : SettingsOptionsExtension
    {
        public UserInterfaceOptionsExtension()
            : base(OptionExtensionNames.UserInterface)
        {
            Add(OptionNames.UserInterface.IsReviewDisabled, "Mobile.Patroller.UserInterface.HideReviewOptions", () => SettingsManager.SettingHideReviewOptions);
        }
    }
}
