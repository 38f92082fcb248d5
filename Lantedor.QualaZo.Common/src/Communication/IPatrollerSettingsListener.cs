namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for classes handling the Patroller settings handler raised events.
    /// </summary>
    public interface IPatrollerSettingsListener : IListener
    {
        /// <summary>
        /// Handles the patroller settings downloaded.
        /// </summary>
        /// <param name="pProvider">The p provider.</param>
        /// <param name="pEventArgs">The p event args.</param>
        void HandlePatrollerSettingsDownloaded(IPatrollerSettingsProvider pProvider, PatrollerSettingsEventArgs pEventArgs);
    }
}
