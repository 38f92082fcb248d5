namespace Lantedor.QualaZo.Matching.Enumerations
{
    /// <summary>
    /// Defines the possible search types when searching for plates.
    /// </summary>
    public enum SearchType
    {
        /// <summary>
        /// The search is done in exact mode. The plate number has to match exactly.
        /// </summary>
        Exact = 0,

        /// <summary>
        /// The search is done in fuzzy mode.
        /// </summary>
        Fuzzy = 1,

        /// <summary>
        /// The search is done in partial mode.
        /// </summary>
        Partial = 2
    }
}
