using System;
using Lantedor.QualaZo.Patroller.Common.Controls;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Service in charge of displaying diagnostic window in the application.
    /// </summary>
    public interface IDiagnosticService : IService, IDisposable
    {
        /// <summary>
        /// Registers the diagnostic control. 
        /// </summary>
        /// <param name="ctl">Control to register.</param>
        void RegisterControl(IDiagnosticControl ctl);

        /// <summary>
        /// Unregisters the diagnostic component.
        /// </summary>
        /// <param name="ctl">Control to unregister.</param>
        void UnregisterControl(IDiagnosticControl ctl);
    }
}
