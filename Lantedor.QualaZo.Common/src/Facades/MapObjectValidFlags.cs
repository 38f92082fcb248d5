using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Flags enumeration to define which MapObject properties are valid.
    /// </summary>
    [Flags]
    public enum MapObjectValidFlags
    {
        /// <summary>
        /// No property is to be considered as valid.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// The coordinates of the MapObject is valid.
        /// </summary>
        Position = 0x01,

        /// <summary>
        /// The size of the MapObject is valid.
        /// </summary>
        Size = 0x02,

        /// <summary>
        /// The file of the MapObject is valid.
        /// </summary>
        File = 0x04,

        /// <summary>
        /// The link of the MapObject is valid.
        /// </summary>
        Link = 0x08,

        /// <summary>
        /// The custom field of the MapObject is valid.
        /// </summary>
        Custom = 0x10,

        /// <summary>
        /// All the fields are to be considered as valid.
        /// </summary>
        All = int.MaxValue,
    }
}
