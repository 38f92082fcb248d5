/*
 * Declares async, cancellable access to stored reads and the unit. Callers list read ids by a
 * ReadFilter, then use a read's Guid to fetch the read or its evidence images, or to mark either
 * as uploaded.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.CurbSense.ValueObjects.Filters;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    public interface ICurbSenseEntitiesDataProvider
    {
        /// <summary>
        /// Returns city ids as long, the same type the gateway calls take for cityId.
        /// </summary>
        Task<List<long>> GetAllCitiesForReadEvidencesAsync(TimeSpan olderRead, CancellationToken cancellationToken = default);
        Task<Vehicle> GetReadAsync(Guid readId, bool includeImages = false, CancellationToken cancellationToken = default);
        Task<IList<Tuple<CameraImage, string>>> GetReadEvidencesAsync(Guid readId, bool tireImageOnly = false, CancellationToken cancellationToken = default);
        Task<IList<Guid>> GetReadIdsAsync(ReadFilter filter, CancellationToken cancellationToken = default);
        Task<Unit> GetUnitAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// The isUploaded argument lets one method both set and clear the mark.
        /// </summary>
        Task MarkReadAsUploadedAsync(Guid readId, bool isUploaded, CancellationToken cancellationToken = default);
        Task MarkReadEvidencesAsUploadedAsync(Guid readId, bool isUploaded, CancellationToken cancellationToken = default);
    }
}
