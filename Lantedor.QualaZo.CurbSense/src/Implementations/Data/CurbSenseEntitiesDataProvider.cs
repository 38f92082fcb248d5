/*
 * Gives callers an awaitable API over the synchronous database provider: each method logs a
 * Verbose trace, then runs the matching store call on the thread pool with Task.Run. Vehicle
 * searches are limited to the patroller ID given at construction. GetReadEvidencesAsync reads
 * stored images for a read one after another and splits the overview image into separate tire
 * images with the image stitcher. The logger, store and authentication state must be non-null, or
 * the constructor throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.ValueObjects.Filters;

namespace Lantedor.QualaZo.CurbSense.Implementations.Data
{
    /// <summary>
    /// Entities data provide CURD support for License Plate Recognition module entities.
    /// </summary>
    public class CurbSenseEntitiesDataProvider : ICurbSenseEntitiesDataProvider
    {
        #region Private members

        /// <summary>
        /// Only GetReadEvidencesAsync uses this, to split a stored overview image back into its
        /// separate tire images.
        /// </summary>
        private readonly IImageStitcher m_imageStitcher;

        #endregion

        #region Public properties

        public IAuthenticationState AuthenticationState { get; }

        public TraceSource Logger { get; }

        /// <summary>
        /// GetReadIdsAsync passes this ID to every vehicle search, so it returns only reads
        /// recorded by this patroller.
        /// </summary>
        public Guid PatrollerId { get; }

        public IDatabaseProvider Store { get; }

        #endregion

        #region Construction

        /// <summary>
        /// Create a new <see cref="CurbSenseEntitiesDataProvider"/> instance.
        /// </summary>
        /// <param name="logger">Logger for errors</param>
        /// <param name="store">Provide database access.</param>
        /// <param name="authenticationState">Allows access to the current authentication state.</param>
        /// <param name="patrollerId">The ID to use for this patroller.</param>
        public CurbSenseEntitiesDataProvider(TraceSource logger, IDatabaseProvider store, IAuthenticationState authenticationState, Guid patrollerId, IImageStitcher imageStitcher)
        {
            // The logger, store and authentication state are required; patrollerId and
            // imageStitcher are stored as given.
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Store = store ?? throw new ArgumentNullException(nameof(store));
            AuthenticationState = authenticationState ?? throw new ArgumentNullException(nameof(authenticationState));
            PatrollerId = patrollerId;
            m_imageStitcher = imageStitcher;
        }

        #endregion

        #region Implementation of ICurbSenseEntitiesDataProvider

        /// <inheritdoc />
        public Task<List<long>> GetAllCitiesForReadEvidencesAsync(TimeSpan olderRead, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Method {nameof(CurbSenseEntitiesDataProvider)}.{nameof(GetAllCitiesForReadEvidencesAsync)} called. timeSpan='{olderRead}'");
            // Cancellation is checked here before the work is scheduled; the token passed to
            // Task.Run only keeps the work from starting and does not stop a store call that is
            // already running.
            cancellationToken.ThrowIfCancellationRequested();
            return Task.Run(() => Store.GetAllCitiesForReadEvidences(olderRead), cancellationToken);
        }

        /// <inheritdoc />
        public Task<Vehicle> GetReadAsync(Guid readId, bool includeImages = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, "Method {0}.{1} called. id='{2}', includeImages={3}", nameof(CurbSenseEntitiesDataProvider), nameof(GetReadAsync), readId, includeImages);
            cancellationToken.ThrowIfCancellationRequested();
            // includeImages is passed straight to the store, and the two further flags are always
            // false here.
            return Task.Run(() => Store.ReadVehicleWithImagesAndHits(readId, includeImages, false, false), cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IList<Tuple<CameraImage, string>>> GetReadEvidencesAsync(Guid readId, bool tireImageOnly = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, "Method {0}.{1} called. id='{2}', tireImageOnly={3}", nameof(CurbSenseEntitiesDataProvider), nameof(GetReadEvidencesAsync), readId, tireImageOnly);
            // The result order is Lpr, then Context, then one "Overview" entry per tire image. For
            // example, with tireImageOnly false and an overview that splits into 4 tires, the list
            // holds 6 entries.
            var images = new List<Tuple<CameraImage, string>>(30);
            CameraImage overviewImage = null;
            cancellationToken.ThrowIfCancellationRequested();
            // When tireImageOnly is true the Lpr and Context images are skipped, so only the tire
            // images split from the overview image are returned.
            if (!tireImageOnly)
            {
                // These reads are awaited one after another, so only one task adds to the list at
                // a time. A null image from the store still adds a tuple with a null image.
                await Task.Run(() => images.Add(new Tuple<CameraImage, string>(Store.ReadVehicleImage(readId, ImagePurposeType.LPR), "Lpr")), cancellationToken).ConfigureAwait(false);
                await Task.Run(() => images.Add(new Tuple<CameraImage, string>(Store.ReadVehicleImage(readId, ImagePurposeType.Context), "Context")), cancellationToken).ConfigureAwait(false);
            }
            // The lambda assigns overviewImage, and the await finishes before the null check below
            // reads it.
            await Task.Run(() => overviewImage = Store.ReadVehicleImage(readId, ImagePurposeType.Overview), cancellationToken).ConfigureAwait(false);
            // When there is no overview image, the list holds only the Lpr and Context entries, or
            // nothing at all when tireImageOnly is true.
            if (overviewImage != null)
            {
                List<CameraImage> tires = m_imageStitcher.UnStitchImages(overviewImage);
                foreach (CameraImage tire in tires)
                {
                    images.Add(new Tuple<CameraImage, string>(tire, "Overview"));
                }
            }

            return images;
        }

        /// <inheritdoc />
        public async Task<IList<Guid>> GetReadIdsAsync(ReadFilter filter, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, $"Method {nameof(CurbSenseEntitiesDataProvider)}.{nameof(GetReadIdsAsync)} called.");
            // A null filter throws here, before any store work is scheduled.
            Guard.ArgumentNotNull(filter, nameof(filter));

            List<Guid> ids = await Task.Run(() =>
                Store.SearchVehicles(PatrollerId, true, filter.MinimumDateTime, filter.MaximumDateTime, filter.Uploaded, filter.EvidencesUploaded), cancellationToken).ConfigureAwait(false);

            // A null result from the store becomes an empty list, so callers can always enumerate
            // the result.
            return ids ?? new List<Guid>();
        }

        /// <inheritdoc />
        public Task<Unit> GetUnitAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, "Method {0}.{1} called.", nameof(CurbSenseEntitiesDataProvider), nameof(GetUnitAsync));
            // Here there is no early cancellation check; a token that is already cancelled makes
            // the returned task cancelled without calling the store.
            return Task.Run(() => Store.GetUnit(), cancellationToken);
        }

        /// <inheritdoc />
        public Task MarkReadAsUploadedAsync(Guid readId, bool isCompleted, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, "Method {0}.{1} called. ReadId='{2}', isCompleted={3}", nameof(CurbSenseEntitiesDataProvider), nameof(MarkReadAsUploadedAsync), readId, isCompleted);
            return Task.Run(() => Store.MarkReadAsUploadedToCloud(readId, isCompleted), cancellationToken);
        }

        /// <inheritdoc />
        public Task MarkReadEvidencesAsUploadedAsync(Guid readId, bool isCompleted, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, "Method {0}.{1} called. ReadId='{2}', isCompleted={3}", nameof(CurbSenseEntitiesDataProvider), nameof(MarkReadEvidencesAsUploadedAsync), readId, isCompleted);
            // This sets a separate upload flag from MarkReadAsUploadedAsync: it marks the read's
            // tire images, and isCompleted is passed through unchanged.
            return Task.Run(() => Store.MarkTireImagesAsUploadedToCloud(readId, isCompleted), cancellationToken);
        }

        #endregion
    }
}
