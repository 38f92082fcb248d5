using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// An enforcement zone as shown to the user interface.
    /// </summary>
    public sealed class Zone
    {
        public Zone(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Guid UniqueId { get; set; }

        public int ColorArgb { get; set; }

        public bool IsActive { get; set; }

        public bool IsOvertime { get; set; }

        public double DistanceFromPatroller { get; set; }

        public int LongTermOvertimeInDays { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
