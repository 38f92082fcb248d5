using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Query interface for searches requests for tire images queries.
    /// </summary>
    public interface ITireImagesQuery : IQuery
    {
        /// <summary>
        /// Vehicle Id
        /// </summary>
        Guid VehicleId { get; }

        /// <summary>
        /// Zone Name
        /// </summary>
        string ZoneName { get; }
    }
}
