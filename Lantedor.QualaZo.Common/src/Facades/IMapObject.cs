#region using directives

using System;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Represents an object that is rendred on the map.
    /// This interface needs to be implemented by the content type
    /// returned by IMapObjectProvider extensions.
    /// </summary>
    public interface IMapObject
    {
        /// <summary>
        /// Gets the unique id of an object.
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Gets the object type
        /// </summary>
        Guid Type { get; }

        /// <summary>
        /// Gets or sets the latitude of the object.
        /// </summary>
        double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude of the object.
        /// </summary>
        double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the associated content.
        /// </summary>
        string Data { get; set; }

        /// <summary>
        /// Gets a value indicating whether the map object can be clustered or not.
        /// </summary>
        bool IsClusterable { get; }
    }
}
