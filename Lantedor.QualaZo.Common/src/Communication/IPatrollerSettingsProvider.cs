using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes implementing the Patroller Settings Handler.
    /// </summary>
    public interface IPatrollerSettingsProvider : IProvider<IPatrollerSettingsListener>
    {
        /// <summary>
        /// Event raised when patroller settings are downloaded
        /// </summary>
        event ProviderEventArgsDelegate<IPatrollerSettingsProvider, PatrollerSettingsEventArgs>
            PatrollerSettingsDownloaded;
    }
}
