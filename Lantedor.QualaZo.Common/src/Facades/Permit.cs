using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A permit list as shown to the user interface.
    /// </summary>
    public sealed class Permit
    {
        public Guid UniqueId { get; set; }

        public string Name { get; set; }

        public int ColorArgb { get; set; }

        public double DistanceFromPatroller { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
