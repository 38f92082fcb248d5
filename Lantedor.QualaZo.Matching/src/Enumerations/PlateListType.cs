namespace Lantedor.QualaZo.Matching.Enumerations
{
    /// <summary>
    /// Identifies the type of a plate list.
    /// </summary>
    public enum PlateListType
    {
        /// <summary>
        /// Explicit values keep each type stable if members are reordered.
        /// </summary>
        HotList = 0,
        PermitList = 1,
        SearchList = 2,
        SharedPermitSearchList = 3
    }
}
