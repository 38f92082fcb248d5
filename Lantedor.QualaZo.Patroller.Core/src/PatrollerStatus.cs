using Lantedor.QualaZo.Common.Identity;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Status of the running patroller held by the status service.
    /// </summary>
    public sealed class PatrollerStatus
    {
        /// <summary>
        /// The user login of the current session, set when the engine has started.
        /// </summary>
        public UserLogin UserSession { get; set; }
    }
}
