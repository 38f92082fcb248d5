namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Operating modes for <see cref="IPatroller.RematchAsync"/>.
    /// </summary>
    public enum PastReadMatchingMode
    {
        /// <summary>
        /// Run on due past reads when update to a hotlist is complete.
        /// </summary>
        OnUpdate,

        /// <summary>
        /// Run on all past reads when new-wanted hotlist is modified (create/delete NewWanted)
        /// </summary>
        NewWanted,

        /// <summary>
        /// Run on all past reads when unsuspending.
        /// </summary>
        OnDemand
    }
}
