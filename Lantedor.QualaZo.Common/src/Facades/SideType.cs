namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Defines the location of the reader to filter out unwanted reads
    /// </summary>
    public enum SideType
    {
        /// <summary>
        /// Can be as a read from the left or the right
        /// </summary>
        Any = 0,

        /// <summary>
        /// Reader on the right side
        /// </summary>
        Right = 1,

        /// <summary>
        /// Reader on the left side
        /// </summary>
        Left = 2
    }
}
