using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Interface describing a set of services to interact with the API of an additional camera.
    /// Interface to manage the change of parameters by datacontract set/getset/getsetdone api.
    /// </summary>
    public interface IAuxCamApiManager : IDisposable
    {
        /// <summary>
        /// Request to change camera password to newPassword.
        /// </summary>
        /// <param name="newPassword">New password.</param>
        /// <param name="token">Cancellation token in case the parameter change failed.</param>
        /// <returns> Status of parameter change.</returns>
        Task<AuxCamSetSettingsResult> ChangePassword(string newPassword, CancellationToken token);

        /// <summary>
        /// Set settings using the configured credentials in a dictionary.
        /// </summary>
        /// <param name="settings">Dictionary containing the settings to apply.</param>
        /// <param name="token"> Cancellation token in case the parameters have access issues.</param>
        /// <returns> Status of parameter change.</returns>
        Task<AuxCamSetSettingsResult> SetSettings(IDictionary<string, string> settings, CancellationToken token);
    }
}
