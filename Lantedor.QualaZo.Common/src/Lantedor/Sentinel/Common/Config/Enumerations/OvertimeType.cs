namespace Lantedor.Sentinel.Common.Config.Enumerations
{
    /// <summary>
    /// Defines types of overtime configurable by a user.
    /// This enum maps to the overtimeType attribute of the Overtime element in XML file.
    /// </summary>
    public enum OvertimeType : byte
    {
        /// <summary>
        /// None, used by default in overtime definition.
        /// </summary>
        None,

        /// <summary>
        /// Short term overtime used by current LPM technology.
        /// </summary>
        ShortTerm,

        /// <summary>
        /// Long term overtime deployed for universities and cities (new technology).
        /// </summary>
        LongTerm,
    }
}
