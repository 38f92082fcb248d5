namespace Lantedor.QualaZo.Matching.Enumerations
{
    /// <summary>
    /// Defines the possible scope associated to a plate list update.
    /// </summary>
    internal enum UpdateScope
    {
        /// <summary>
        /// The whole plate list is re downloaded when updated.
        /// </summary>
        Full,

        /// <summary>
        /// Only the new records are downloaded when updated.
        /// </summary>
        Partial
    }
}
