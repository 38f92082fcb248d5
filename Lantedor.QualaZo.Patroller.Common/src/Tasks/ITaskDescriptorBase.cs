using System;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// Base type for <see cref="ITaskDescriptor"/>, allowing addition of codeless tasks without writing more code. This is only to be inherited by tests and extensions.
    /// </summary>
    public interface ITaskDescriptorBase
    {
        /// <summary>
        /// Gets the category in the which a task group is to be added.
        /// </summary>
        Guid Category { get; }
        
        /// <summary>
        /// Gets the icon of the task.
        /// </summary>
        ImageSource Icon { get; }

        /// <summary>
        /// Get the thumbnail the the task (doesnt have to be the same as icon)
        /// </summary>
        ImageSource Thumbnail { get; }

        /// <summary>
        /// Gets the identifier of the task.
        /// </summary>
        Guid Identifier { get; }
        
        /// <summary>
        /// Gets whether the information present in this instance is valid.
        /// </summary>
        bool IsValid { get; }
        
        /// <summary>
        /// Get visiblity status 
        /// </summary>
        /// <remarks>
        /// Indicate if descriptor should not be visible to user.
        /// If false, descriptors will not be shown in: Main Menu, Map menu, Video Menu, List of tasks for Shortcut, etc.
        /// </remarks>
        bool IsVisible { get; }

        /// <summary>
        /// Gets the name of the task.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description of the task.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the order of the descriptor in its category or group.
        /// </summary>
        int Order { get; }
        
        /// <summary>
        /// Gets the type of the view associated with this task.
        /// </summary>
        /// <remarks>This is null if the task doesn't have a specific view.</remarks>
        Type Type { get; }
    }
}
