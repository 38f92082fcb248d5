using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.DataSharing.Services.Contracts;

namespace Lantedor.QualaZo.DataSharing.Services
{
    /// <summary>
    /// <para>The custom Lantedor data sharing service interface with operation contracts.</para>
    /// </summary>
    public interface IDataSharingService : IAuthenticationState, IDisposable
    {
        /// <summary>
        /// Upload the vehicle present in a LPR context or tire context
        /// </summary>
        /// <returns>True, if upload succeed, false otherwise</returns>
        Task<bool> UploadAsync(Vehicle vehicle, bool uploadImages);

        /// <summary>
        /// Upload the tire images present in the LPR tire context.
        /// </summary>
        /// <returns>True, if upload succeed, false otherwise</returns>
        Task<bool> UploadTireImagesAsync(Guid vehicleId, List<CameraImage> tireImages);

        /// <summary>
        /// Downloads the reads matching the given query.
        /// </summary>
        /// <param name="selection">The primary criteria for the query.</param>
        /// <param name="window">The range of dates.</param>
        /// <param name="continuationToken">If not first query, continuation token of last query.</param>
        /// <returns>A task with the list of shared reads.</returns>
        Task<SharedReadsBatch> DownloadReadsAsync(Selection selection, SearchWindow window, string continuationToken);

        /// <summary>
        /// Downloads LPR images from a LPR read.
        /// </summary>
        /// <param name="readId">The read identifier.</param>
        /// <returns>A task with the list of LPR read images.</returns>
        Task<List<ImageInfo>> DownloadContextLprImagesAsync(Guid readId);

        /// <summary>
        /// Downloads tire images from a LPR read.
        /// </summary>
        /// <param name="readId">The read identifier.</param>
        /// <returns>A task with the list of tire read images.</returns>
        Task<List<CameraImage>> DownloadTireImagesAsync(Guid readId);

        void SetDataSharingAsNotActive();

        void SetDataSharingLoginFailed();

        void SetDataSharingNotRegistered();
    }
}
