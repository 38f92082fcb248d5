namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Describes the outcome of a creation operation.
    /// </summary>
    public enum CreationResult
    {
        /// <summary>
        /// Creation succeeded
        /// </summary>
        Succeeded,

        /// <summary>
        /// Creation partially succeeded
        /// </summary>
        PartiallySucceeded,

        /// <summary>
        /// Creation failed
        /// </summary>
        Failed
    }
}
