using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// LP Master LPI
    /// </summary>
    public class Mlpi
    {
        /// <summary>
        /// Gets or sets the locations in this mlpi.
        /// </summary>
        public List<MlpiLocation> Locations { get; set; }

        /// <summary>
        /// The name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Unique Id of the item.
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public Mlpi()
        {
            Name = string.Empty;
            UniqueId = Guid.Empty;
            // Starts with an empty list so callers can add locations without a null check.
            Locations = new List<MlpiLocation>();
        }
    }
}
