#region Using Directives

using Lantedor.Workspace.Services;
using System;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Service responsible for publishing official zone entered/exited event.
    /// </summary>
    public interface IAutoSelectZoneInfoService : IService
    {
        /// <summary>
        /// A GPS-detected zone has been entered.
        /// </summary>
        event Action<ZoneKind, string> ZoneEntered;

        /// <summary>
        /// A GPS-detected zone has been exited.
        /// </summary>
        event Action<ZoneKind> ZoneExited;

        /// <summary>
        /// Service cannot determine which zone is currently entered
        /// </summary>
        event Action<ZoneKind> ZoneAmbiguous;
    }
}
