using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.Reports
{
    /// <summary>
    ///  The available report types to print.
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Report hit.
        /// </summary>
        ReportHit,

        /// <summary>
        /// Report parking permit.
        /// </summary>
        ReportHitPermit,

        /// <summary>
        /// Report shared parking permit.
        /// </summary>
        ReportHitPermitSharing,

        /// <summary>
        /// Report overtime hit.
        /// </summary>
        ReportHitOvertime,

        /// <summary>
        /// Report overtime tire hit.
        /// </summary>
        ReportHitOvertimeTire,

        /// <summary>
        /// Report readable plates.
        /// </summary>
        ReportRead
    }
}
