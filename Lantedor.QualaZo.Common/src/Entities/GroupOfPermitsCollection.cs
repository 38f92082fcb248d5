using System.Collections.ObjectModel;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// The groups of permits defined.
    /// </summary>
    public sealed class GroupOfPermitsCollection : Collection<GroupOfPermits>
    {
        /// <summary>
        /// Get a group by its name.
        /// </summary>
        /// <returns>The group or null</returns>
        public GroupOfPermits TryGet(string pName)
        {
            return this.FirstOrDefault(group => group != null && group.Name == pName);
        }
    }
}
