using System.Windows.Media;
using Lantedor.Workspace.Tasks;

namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// Task extension that provides toggling behaviour based on the IsToggled property.
    /// </summary>
    public interface IPatrollerTaskExtension : ITaskExtension
    {
        /// <summary>
        /// Gets whether the task supports toggle or not.
        /// </summary>
        bool IsToggleSupported { get; }

        
        /// <summary>
        /// Gets/sets whether the toggled color is enabled
        /// </summary>
        bool IsToggled { get; set; }

        /// <summary>
        /// After rendering, should this button be colored with specified color which overpasses all other checks on highlighting the button.
        /// </summary>
        Brush ToggledColor { get; }
    }
}
