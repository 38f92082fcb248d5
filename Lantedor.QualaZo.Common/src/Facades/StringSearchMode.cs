namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Enumerate the different type of string search.
    /// </summary>
    public enum StringSearchMode
    {
        /// <summary>
        /// The four positive modes come first. Their negations follow in the same order, so each
        /// negation is its positive mode plus 4; for example, Contains is 2 and DoesNotContain is
        /// 6.
        /// </summary>
        StartsWith,
        EndsWith,
        Contains,
        Is,
        DoesNotStartWith,
        DoesNotEndWith,
        DoesNotContain,
        IsNot,
        /// <summary>
        /// The text must match exactly.
        /// </summary>
        Exact
    }
}
