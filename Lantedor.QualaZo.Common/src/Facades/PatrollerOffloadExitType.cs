namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// What offload action is required when the application exits, as returned by
    /// IPatroller.OffloadExitAction.
    /// </summary>
    public enum PatrollerOffloadExitType
    {
        /// <summary>
        /// No action should take place.
        /// </summary>
        None = 0,

        /// <summary>
        /// Force or ask the user to perform an offload before exiting.
        /// </summary>
        Exit = 1,

        /// <summary>
        /// Force or ask the user to perform an offload before shutting down.
        /// </summary>
        Shutdown = 2
    }
}
