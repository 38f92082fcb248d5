namespace Lantedor.QualaZo.Common.Media
{
    /// <summary>
    /// The priority of a sound.
    /// </summary>
    public enum SoundPriority
    {
        /// <summary>
        /// Ordered from lowest to highest, so the numeric values can be compared.
        /// </summary>
        Low,
        Medium,
        High
    }
}
