using Lantedor.Obfuscation;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Member names are kept exactly as written. Each member maps to a display string through its
    /// ResourceId.
    /// </summary>
    [DontRenameEnumerationMembers]
    public enum WatermarkState
    {
        /// <summary>
        /// UNKNOWN Watermark state.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_WATERMARK_UNKNOWN")]
        Unknown = 0,
        /// <summary>
        /// TAMPERED Watermark state.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_WATERMARK_TAMPERED")]
        Tampered = 1,
        /// <summary>
        /// VALID Watermark state.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_WATERMARK_GOOD")]
        Valid = 2,
        /// <summary>
        /// INCONCLUSIVE Watermark state.
        /// </summary>
        [Enumeration(ResourceId = "STE_LABEL_WATERMARK_INCONCLUSIVE")]
        Inconclusive = 3,
    }
}
