using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Microsoft.Rest;
using System;
using System.Collections;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Constants;

namespace Lantedor.QualaZo.CurbSense.Client.Generated
{
    /// <summary>
    /// Extension methods for PatrollerGateway.
    /// </summary>
    public static class PatrollerGatewayExtensions
    {
        /// <summary>
        /// Shared by every call in this class, so each request carries the app's file version in an
        /// X-App-Version header. The dictionary and its lists are mutable and static; changing them
        /// affects all calls.
        /// </summary>
        static readonly Dictionary<string, List<string>> CustomHeaders = new Dictionary<string, List<string>>
        {
            {"X-App-Version", new List<string>() { Common.Constants.Constants.PatrollerVersion.FileVersion }},
        };

        /// <summary>
        /// Gets list of cities for the tenant.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static IList<CityModel> GetCities(this IPatrollerGateway operations, string tenantId)
        {
            // Blocks the calling thread until the async call finishes. The awaited call uses
            // ConfigureAwait(false), so a UI thread waiting here does not need to resume it.
            return operations.GetCitiesAsync(tenantId).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets list of cities for the tenant.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<CityModel>> GetCitiesAsync(this IPatrollerGateway operations, string tenantId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Disposing the response frees the HTTP message. The deserialized body is returned
            // before disposal and stays usable.
            using (var _result = await operations.GetCitiesWithHttpMessagesAsync(tenantId,  customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Gets hits detected for unit in city.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static IList<HitModel> GetHits(this IPatrollerGateway operations, string tenantId, long cityId, string unitId)
        {
            // Synchronous wrapper that blocks until the hits come back. There is no synchronous
            // form of the overload without a city.
            return operations.GetHitsAsync(tenantId, cityId, unitId).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets hits detected for unit in city.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<HitModel>> GetHitsAsync(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The city is given explicitly here. The overload below leaves it out and asks for the
            // unit's last city.
            using (var _result = await operations.GetHitsWithHttpMessagesAsync(tenantId, cityId, unitId, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Gets hits detected for unit in its last city.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<HitModel>> GetHitsAsync(this IPatrollerGateway operations, string tenantId, string unitId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same endpoint family without a cityId, so the server picks the city the unit last
            // reported in.
            using (var _result = await operations.GetHitsWithHttpMessagesAsync(tenantId, unitId, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Gets patroller configuration in the city.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static PatrollerConfigurationModel GetPatrollerConfiguration(this IPatrollerGateway operations, string tenantId, long cityId)
        {
            // Blocks the caller. Exceptions from the async call come out unwrapped through
            // GetResult rather than as an AggregateException.
            return operations.GetPatrollerConfigurationAsync(tenantId, cityId).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets patroller configuration in the city.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<PatrollerConfigurationModel> GetPatrollerConfigurationAsync(this IPatrollerGateway operations, string tenantId, long cityId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Body may be null when the server returns no content; callers should check before
            // reading settings.
            using (var _result = await operations.GetPatrollerConfigurationWithHttpMessagesAsync(tenantId, cityId, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Completes image upload for a read.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static void CompleteImagesUpload(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, System.Guid readId)
        {
            // The returned response is disposed unread, so only exceptions tell the
            // caller about failure.
            using (operations.CompleteImagesUploadAsync(tenantId, cityId, unitId, readId).GetAwaiter().GetResult())
            {
            }
        }

        /// <summary>
        /// Completes image upload for a read.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<HttpOperationResponse> CompleteImagesUploadAsync(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, System.Guid readId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response is returned undisposed, so the caller owns it and must dispose it.
            var _result = await operations.CompleteImagesUploadWithHttpMessagesAsync(tenantId, cityId, unitId, readId, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false);
            return _result;
        }

        /// <summary>
        /// Pushes read data to CurbSense.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static ErrorModel PostRead(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, ReadModel read = default(ReadModel))
        {
            // Runs synchronously and returns only the ErrorModel body. The status code and headers
            // are lost once the response is disposed.
            using (var _result = operations.PostReadWithHttpMessagesAsync(tenantId, cityId, unitId, read, customHeaders: CustomHeaders).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Pushes read data to CurbSense.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<HttpOperationResponse<ErrorModel>> PostReadAsync(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, ReadModel read = default(ReadModel), CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the full response so the caller can check the status as well as the
            // ErrorModel. The caller must dispose it.
            var _result = await operations.PostReadWithHttpMessagesAsync(tenantId, cityId, unitId, read, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false);
            return _result;
        }

        /// <summary>
        /// Uploads read file or content.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static ErrorModel UploadImage(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, System.Guid readId, Stream file = default(Stream), string imageContent = default(string))
        {
            // Either a stream or text content is passed; both default to null. The stream is not
            // disposed here.
            using (var _result = operations.UploadImageWithHttpMessagesAsync(tenantId, cityId, unitId, readId, file, imageContent, customHeaders: CustomHeaders).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Uploads read file or content.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<HttpOperationResponse<ErrorModel>> UploadImageAsync(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, System.Guid readId, Stream file = default(Stream), string imageContent = default(string), CancellationToken cancellationToken = default(CancellationToken))
        {
            // The caller owns the returned response and the file stream, and must dispose both.
            var _result = await operations.UploadImageWithHttpMessagesAsync(tenantId, cityId, unitId, readId, file, imageContent, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false);
            return _result;
        }

        /// <summary>
        /// Uploads a read image with its size and camera type.
        /// </summary>
        public static async Task<HttpOperationResponse<ErrorModel>> UploadImageAsync(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, System.Guid readId, Stream file, int imageWidth, int imageHeight, string imageType, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await operations.UploadImageWithHttpMessagesAsync(tenantId, cityId, unitId, readId, file, imageWidth, imageHeight, imageType, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Pushes timestamped location and lpr units in the patroller.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static ErrorModel PushTelemetry(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, TelemetryModel telemetry = default(TelemetryModel))
        {
            // Blocks until the telemetry is accepted; only the ErrorModel body survives disposal.
            using (var _result = operations.PushTelemetryWithHttpMessagesAsync(tenantId, cityId, unitId, telemetry, customHeaders: CustomHeaders).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Pushes timestamped location and lpr units in the patroller.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<HttpOperationResponse<ErrorModel>> PushTelemetryAsync(this IPatrollerGateway operations, string tenantId, long cityId, string unitId, TelemetryModel telemetry = default(TelemetryModel), CancellationToken cancellationToken = default(CancellationToken))
        {
            // The caller owns and must dispose the returned response.
            var _result = await operations.PushTelemetryWithHttpMessagesAsync(tenantId, cityId, unitId, telemetry, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false);
            return _result;
        }

        /// <summary>
        /// Creates database for a tenant.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static NoContentResult Provision(this IPatrollerGateway operations, ProvisionTenantModel provisionTenantModel = default(ProvisionTenantModel))
        {
            // Unlike the other calls, this takes no tenant or city path parameters; everything
            // goes in the model.
            using (var _result = operations.ProvisionWithHttpMessagesAsync(provisionTenantModel, customHeaders: CustomHeaders).ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Creates database for a tenant.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<HttpOperationResponse<NoContentResult>> ProvisionAsync(this IPatrollerGateway operations, ProvisionTenantModel provisionTenantModel = default(ProvisionTenantModel), CancellationToken cancellationToken = default(CancellationToken))
        {
            // The caller must dispose the returned response.
            var _result = await operations.ProvisionWithHttpMessagesAsync(provisionTenantModel, customHeaders: CustomHeaders, cancellationToken: cancellationToken).ConfigureAwait(false);
            return _result;
        }
    }
}
