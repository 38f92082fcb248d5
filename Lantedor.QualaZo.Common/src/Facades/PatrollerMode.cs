using Lantedor.Workspace;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Selectable modes for Lantedor Patroller
    /// </summary>
    public enum PatrollerMode
    {
        /// <summary>
        /// Reads mode
        /// </summary>
        Reads = 0,

        /// <summary>
        /// Hits mode
        /// </summary>
        Hits = 1,
    }
}
