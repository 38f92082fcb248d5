using System;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Service handling the operations regarding permits and permit list validations.
    /// </summary>
    public interface IPayByPlateService : IService, IDisposable
    {
        /// <summary>
        /// Checks if a permit is available for a given plate.
        /// </summary>
        /// <param name="plateNumber">The plate number</param>
        /// <returns>A value indicating the status of the permit for a given plate</returns>
        PlateStatus GetPlateStatus(string plateNumber);

        /// <summary>
        /// Checks if a permit list has already been selected.
        /// </summary>
        bool IsPayByPlatePermitSelected { get; }

        /// <summary>
        /// Verify if a hit is still valid.
        /// </summary>
        /// <param name="hitId">The id of the hit to verify.</param>
        /// <returns>True if the poi is valid.</returns>
        bool IsValidHit(Guid hitId);
    }
}
