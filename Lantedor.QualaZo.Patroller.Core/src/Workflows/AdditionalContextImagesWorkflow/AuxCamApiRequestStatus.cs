/*
 * Outcomes of an auxiliary camera API request.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    public enum AuxCamApiRequestStatus
    {
        /// <summary>
        /// Listed first, so it has the value 0 and is the enum's default.
        /// </summary>
        UnknownFailure,
        Unauthorized,
        Success
    }
}
