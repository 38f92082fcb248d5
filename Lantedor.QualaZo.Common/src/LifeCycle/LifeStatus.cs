namespace Lantedor.QualaZo.Common.LifeCycle
{
    /// <summary>
    /// Represents the life status of an object.
    /// </summary>
    public enum LifeStatus
    {
        /// <summary>
        /// Transient objects can expire; Permanent ones stay alive.
        /// </summary>
        Transient,
        Permanent,
        InOperative,
        Delete
    }
}
