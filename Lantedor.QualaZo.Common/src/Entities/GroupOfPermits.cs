using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// A named group of permits: a permit restriction naming the group names every permit in it.
    /// </summary>
    public class GroupOfPermits
    {
        public GroupOfPermits(string name)
            : this(name, Enumerable.Empty<string>())
        {
        }

        public GroupOfPermits(string name, IEnumerable<string> permits)
        {
            Name = name;
            Permits = new List<string>(permits);
        }

        public string Name { get; set; }

        /// <summary>
        /// Names of the permits in the group.
        /// </summary>
        public List<string> Permits { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
