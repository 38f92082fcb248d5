namespace Lantedor.Synergis.Common.Config.Enumerations
{
    /// <summary>
    /// An enumeration describing the different types of data that can be offloaded.
    /// Those are usually messages emitted by the patroller.
    /// </summary>
    public enum LprOffloadDataType
    {
        /// <summary>
        /// Undefined data.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Reads LPR data ready to be processed.
        /// </summary>
        Reads = 1,
        /// <summary>
        /// Hits LPR data ready to be processed.
        /// </summary>
        Hits = 2,
        /// <summary>
        /// Patroller position data ready to be processed.
        /// </summary>
        Positions = 3,
        /// <summary>
        /// Events LPR data ready to be processed.
        /// </summary>
        Events = 4
    }
}
