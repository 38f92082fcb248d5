using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Common.Diagnostics
{
    /// <summary>
    /// Categories under which diagnostics are listed.
    /// </summary>
    public static class DiagnosticsCategory
    {
        /// <summary>
        /// Precise position of the plate reads.
        /// </summary>
        public static string PreciseReadPosition => Language.STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_CATEGORY;
    }
}
