using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.CurbSense.Client.Generated
{
    /// <summary>
    /// REST gateway of the Curb Sense patroller service ("PATG").
    /// </summary>
    public interface IPatrollerGateway : IDisposable
    {
        /// <summary>
        /// Gets or sets the base URI of the service.
        /// </summary>
        Uri BaseUri { get; set; }

        /// <summary>
        /// Gets the JSON settings used to write the request bodies.
        /// </summary>
        JsonSerializerSettings SerializationSettings { get; }

        /// <summary>
        /// Gets the JSON settings used to read the response bodies.
        /// </summary>
        JsonSerializerSettings DeserializationSettings { get; }

        /// <summary>
        /// Gets the credentials that sign each request.
        /// </summary>
        ServiceClientCredentials Credentials { get; }

        Task<HttpOperationResponse<IList<CityModel>>> GetCitiesWithHttpMessagesAsync(string tenantId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<HitModel>>> GetHitsWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<HitModel>>> GetHitsWithHttpMessagesAsync(string tenantId, string unitId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PatrollerConfigurationModel>> GetPatrollerConfigurationWithHttpMessagesAsync(string tenantId, long cityId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> CompleteImagesUploadWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Guid readId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ErrorModel>> PostReadWithHttpMessagesAsync(string tenantId, long cityId, string unitId, ReadModel read = default(ReadModel), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ErrorModel>> UploadImageWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Guid readId, Stream file = default(Stream), string imageContent = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ErrorModel>> UploadImageWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Guid readId, Stream file, int imageWidth, int imageHeight, string imageType, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ErrorModel>> PushTelemetryWithHttpMessagesAsync(string tenantId, long cityId, string unitId, TelemetryModel telemetry = default(TelemetryModel), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<NoContentResult>> ProvisionWithHttpMessagesAsync(ProvisionTenantModel provisionTenantModel = default(ProvisionTenantModel), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
