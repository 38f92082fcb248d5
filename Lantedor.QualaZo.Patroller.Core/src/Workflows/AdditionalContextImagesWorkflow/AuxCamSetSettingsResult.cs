namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Distant camera answers after trying to set its settings.
    /// </summary>
    public class AuxCamSetSettingsResult
    {
        /// <summary>
        /// Status of the operation.
        /// </summary>
        public AuxCamApiRequestStatus RequestStatus { get; set; }

        /// <summary>
        /// Error message linked to the operation.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
