using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A hotlist as shown to the user interface; IsMutable is false for the special hotlists the
    /// user cannot mute.
    /// </summary>
    public sealed class Hotlist
    {
        public Guid UniqueId { get; set; }

        public string Name { get; set; }

        public int ColorArgb { get; set; }

        public bool IsMuted { get; set; }

        public bool IsMutable { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
