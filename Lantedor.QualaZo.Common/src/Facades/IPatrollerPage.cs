using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A workspace page that is bound to a patroller and can be shown modally.
    /// </summary>
    public interface IPatrollerPage : IPage
    {
        /// <summary>
        /// Gets a boolean indicating whether it should be modal.
        /// </summary>
        bool IsModal { get; }

        /// <summary>
        /// The patroller this page works with.
        /// </summary>
        IPatroller Patroller { get; }
    }
}
