/*
 * The offload options of the Patroller options module: whether records are deleted after a
 * successful offload.
 */
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Configuration;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public sealed class OffloadOptionsExtension : SettingsOptionsExtension
    {
        public OffloadOptionsExtension()
            : base(OptionExtensionNames.Offload)
        {
            Add(OptionNames.Offload.DeleteRecordsAfterSuccessOffload, "Offload.DeleteRecordsOnSuccessfulOffload", () => SettingsManager.SettingDeleteRecordsOnSuccessfulOffload);
        }
    }
}
