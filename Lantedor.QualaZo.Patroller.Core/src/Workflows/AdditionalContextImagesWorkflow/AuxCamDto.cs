namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Distant camera options.
    /// </summary>
    public class AuxCamDto
    {
        /// <summary>
        /// Camera IP address.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// New password to set the camera with.
        /// </summary>
        public string NewPassword { get; set; }

        /// <summary>
        /// Camera password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// camera username.
        /// </summary>
        public string UserName { get; set; }
    }
}
