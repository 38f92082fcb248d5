using Lantedor.QualaZo.Resource.Images;
using Lantedor.Workspace.Commands;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    /// <summary>
    /// Describes a group applied to command creating a context menu.
    /// </summary>
    public class CommandInfoGroup : ICommandInfoGroup
    {
        /// <summary>
        /// Gets the icon associated with the command group
        /// </summary>
        public ImageSource Icon { get; private set; }

        /// <summary>
        /// Get the display name of the command group.
        /// </summary>
        public int Name { get; private set; }

        /// <summary>
        /// Gets the priority of the command group.
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// Gets the small image associated with this commandgroup
        /// </summary>
        public SmallImage SmallImage { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">String describing the group</param>
        /// <param name="icon">Small Image associated with this group</param>
        /// <param name="priority">Relative priority for this group.</param>
        public CommandInfoGroup(int name, SmallImage icon, int priority)
        {
            // Name is an int, not text, so ToString prints the number.
            Name = name;
            Priority = priority;
            // Only SmallImage is set here, and Icon stays null for every instance this constructor
            // builds.
            SmallImage = icon;
        }

        /// <summary>
        /// Compares the current instance with another instance with the same type
        /// </summary>
        /// <param name="other">An object to compare with this instance</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the comparand.</returns>
        public int CompareTo(ICommandInfoGroup other)
        {
            // A null group compares as equal rather than throwing, so it does not sort before or
            // after other groups.
            if (other != null)
            {
                // Ordering uses only Priority, so two groups with different names but the same
                // priority compare as equal. For example, 1 against 3 gives a negative value.
                return Priority.CompareTo(other.Priority);
            }
            return 0;
        }

        /// <summary>
        /// Returns a string that represents the current command group.
        /// </summary>
        /// <returns>A string that represents the current command group.</returns>
        public override string ToString()
        {
            var t = GetType();
            return string.Format("{0} : {1} ({2})", t.Name, Name, Priority);
        }

        /// <summary>
        /// Compares the current instance with another .
        /// </summary>
        /// <param name="obj">An object to compare with this instance</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the comparand.</returns>
        int System.IComparable.CompareTo(object obj)
        {
            // Any object that is not an ICommandInfoGroup, null included, compares as equal (0).
            int iResult = 0;
            if (obj is ICommandInfoGroup)
            {
                var other = (ICommandInfoGroup)obj;
                iResult = Priority.CompareTo(other.Priority);
            }
            return iResult;
        }
    }
}
