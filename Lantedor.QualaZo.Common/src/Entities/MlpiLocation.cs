using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// LocationEditor Details
    /// </summary>
    [Serializable]
    public class MlpiLocation : ICloneable
    {
        private int m_spaceCount;

        /// <summary>
        /// The location delimiter.
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// A reference to the Mlpi file where this Item is stored.
        /// </summary>
        public Mlpi MlpiParent { get; set; }

        /// <summary>
        /// The name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the number of spaces defined in this location.
        /// </summary>
        /// <remarks>Only applicable to parking lot locations.</remarks>
        public int SpaceCount
        {
            get { return m_spaceCount; }
            set
            {
                // Negative values are silently ignored and the previous count is kept.
                if (value >= 0)
                {
                    m_spaceCount = value;
                }
            }
        }

        /// <summary>
        /// Unique Id of the item.
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public MlpiLocation()
        {
            Name = string.Empty;
            UniqueId = Guid.Empty;
            Delimiter = "/";
            SpaceCount = 0;
        }

        /// <summary>
        /// Clone with shallow copy
        /// </summary>
        public object Clone()
        {
            // Delimiter is copied, so the clone splits its name the same way as the source.
            return new MlpiLocation
            {
                Delimiter = Delimiter,
                UniqueId = UniqueId,
                MlpiParent = MlpiParent,
                Name = Name,
                SpaceCount = SpaceCount
            };
        }

        /// <summary>
        /// Retrieve the children nodes. 
        /// </summary>
        public List<string> GetChildren()
        {
            // Empty segments are dropped, e.g. "A//B/" gives ["A", "B"]; a null Name or Delimiter
            // throws.
            return Name.Split(new[] { Delimiter }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
