using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// A portion of a task extension representing its state.
    /// </summary>
    public interface ISubTaskExtension
    {
        /// <summary>
        /// Gets the name of the extension.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the icon of the extension.
        /// </summary>
        ImageSource Icon { get; }

        /// <summary>
        /// Gets the tag of the extension.
        /// </summary>
        object Tag { get; }
    }
}
