using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for objects supporting location.
    /// </summary>
    public interface ISupportLocation
    {
        /// <summary>
        /// Gets the location.
        /// </summary>
        Coordinate? Location { get; }
    }
}
