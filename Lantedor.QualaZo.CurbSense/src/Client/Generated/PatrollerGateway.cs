using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Microsoft.Rest;
using Microsoft.Rest.Serialization;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.CurbSense.Client.Generated
{
    /// <summary>
    /// REST client of the Curb Sense patroller gateway. Every route is under
    /// api/v1/tenants/{tenantId}; a status other than 2xx raises an <see cref="HttpOperationException"/>,
    /// except for the calls that return an <see cref="ErrorModel"/>, whose 4xx response (other than
    /// 401) is handed back so the caller can read the status.
    /// </summary>
    public class PatrollerGateway : ServiceClient<PatrollerGateway>, IPatrollerGateway
    {
        public PatrollerGateway(Uri baseUri, ServiceClientCredentials credentials, HttpClientHandler rootHandler, params DelegatingHandler[] handlers)
            : base(rootHandler, handlers)
        {
            BaseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            Credentials.InitializeServiceClient(this);
            SerializationSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };
            DeserializationSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };
        }

        public Uri BaseUri { get; set; }

        public JsonSerializerSettings SerializationSettings { get; }

        public JsonSerializerSettings DeserializationSettings { get; }

        public ServiceClientCredentials Credentials { get; }

        public Task<HttpOperationResponse<IList<CityModel>>> GetCitiesWithHttpMessagesAsync(string tenantId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<IList<CityModel>>(HttpMethod.Get, Route(tenantId, "cities"), null, customHeaders, true, cancellationToken);
        }

        public Task<HttpOperationResponse<IList<HitModel>>> GetHitsWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<IList<HitModel>>(HttpMethod.Get, Route(tenantId, "cities", cityId, "units", unitId, "hits"), null, customHeaders, true, cancellationToken);
        }

        public Task<HttpOperationResponse<IList<HitModel>>> GetHitsWithHttpMessagesAsync(string tenantId, string unitId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<IList<HitModel>>(HttpMethod.Get, Route(tenantId, "units", unitId, "hits"), null, customHeaders, true, cancellationToken);
        }

        public Task<HttpOperationResponse<PatrollerConfigurationModel>> GetPatrollerConfigurationWithHttpMessagesAsync(string tenantId, long cityId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<PatrollerConfigurationModel>(HttpMethod.Get, Route(tenantId, "cities", cityId, "configuration"), null, customHeaders, true, cancellationToken);
        }

        public async Task<HttpOperationResponse> CompleteImagesUploadWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Guid readId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            HttpOperationResponse<object> response = await SendAsync<object>(HttpMethod.Post, Route(tenantId, "cities", cityId, "units", unitId, "reads", readId, "images", "complete"), null, customHeaders, false, cancellationToken).ConfigureAwait(false);
            return new HttpOperationResponse { Request = response.Request, Response = response.Response };
        }

        public Task<HttpOperationResponse<ErrorModel>> PostReadWithHttpMessagesAsync(string tenantId, long cityId, string unitId, ReadModel read = default(ReadModel), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<ErrorModel>(HttpMethod.Post, Route(tenantId, "cities", cityId, "units", unitId, "reads"), JsonContent(read), customHeaders, false, cancellationToken);
        }

        public Task<HttpOperationResponse<ErrorModel>> UploadImageWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Guid readId, Stream file = default(Stream), string imageContent = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var content = new MultipartFormDataContent();
            if (file != null)
            {
                content.Add(FileContent(file), "file", "file");
            }
            if (imageContent != null)
            {
                content.Add(new StringContent(imageContent, Encoding.UTF8), "imageContent");
            }
            return SendAsync<ErrorModel>(HttpMethod.Post, Route(tenantId, "cities", cityId, "units", unitId, "reads", readId, "images"), content, customHeaders, false, cancellationToken);
        }

        public Task<HttpOperationResponse<ErrorModel>> UploadImageWithHttpMessagesAsync(string tenantId, long cityId, string unitId, Guid readId, Stream file, int imageWidth, int imageHeight, string imageType, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (file == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "file");
            }
            var content = new MultipartFormDataContent
            {
                { FileContent(file), "file", "file" },
                { new StringContent(imageWidth.ToString(CultureInfo.InvariantCulture)), "width" },
                { new StringContent(imageHeight.ToString(CultureInfo.InvariantCulture)), "height" },
                { new StringContent(imageType ?? string.Empty, Encoding.UTF8), "type" }
            };
            return SendAsync<ErrorModel>(HttpMethod.Post, Route(tenantId, "cities", cityId, "units", unitId, "reads", readId, "images"), content, customHeaders, false, cancellationToken);
        }

        public Task<HttpOperationResponse<ErrorModel>> PushTelemetryWithHttpMessagesAsync(string tenantId, long cityId, string unitId, TelemetryModel telemetry = default(TelemetryModel), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<ErrorModel>(HttpMethod.Post, Route(tenantId, "cities", cityId, "units", unitId, "telemetry"), JsonContent(telemetry), customHeaders, false, cancellationToken);
        }

        public Task<HttpOperationResponse<NoContentResult>> ProvisionWithHttpMessagesAsync(ProvisionTenantModel provisionTenantModel = default(ProvisionTenantModel), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync<NoContentResult>(HttpMethod.Post, new Uri(BaseUri, "api/v1/tenants/provision"), JsonContent(provisionTenantModel), customHeaders, true, cancellationToken);
        }

        private Uri Route(string tenantId, params object[] segments)
        {
            if (string.IsNullOrEmpty(tenantId))
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "tenantId");
            }
            var path = new StringBuilder("api/v1/tenants/").Append(Uri.EscapeDataString(tenantId));
            foreach (object segment in segments)
            {
                if (segment == null)
                {
                    throw new ValidationException(ValidationRules.CannotBeNull, "route");
                }
                path.Append('/').Append(Uri.EscapeDataString(Convert.ToString(segment, CultureInfo.InvariantCulture)));
            }
            string baseUrl = BaseUri.AbsoluteUri;
            return new Uri(new Uri(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/"), path.ToString());
        }

        private HttpContent JsonContent(object body)
        {
            if (body == null)
            {
                return null;
            }
            return new StringContent(SafeJsonConvert.SerializeObject(body, SerializationSettings), Encoding.UTF8, "application/json");
        }

        private static HttpContent FileContent(Stream file)
        {
            var content = new StreamContent(file);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return content;
        }

        /// <summary>
        /// Sends one request. A status other than 2xx raises an <see cref="HttpOperationException"/>
        /// when <paramref name="throwOnError"/> is set, otherwise only for 401 and 5xx; the response
        /// comes back with its body read as <typeparamref name="T"/> when it is JSON.
        /// </summary>
        private async Task<HttpOperationResponse<T>> SendAsync<T>(HttpMethod method, Uri uri, HttpContent content, Dictionary<string, List<string>> customHeaders, bool throwOnError, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, uri) { Content = content };
            if (customHeaders != null)
            {
                foreach (KeyValuePair<string, List<string>> header in customHeaders)
                {
                    request.Headers.Remove(header.Key);
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            cancellationToken.ThrowIfCancellationRequested();
            await Credentials.ProcessHttpRequestAsync(request, cancellationToken).ConfigureAwait(false);

            HttpResponseMessage response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            string responseContent = response.Content != null ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : null;

            // The calls that answer an ErrorModel hand back the server's refusals (4xx); an
            // authorization failure or a server error is raised so that the caller retries.
            if (!response.IsSuccessStatusCode &&
                (throwOnError || response.StatusCode == HttpStatusCode.Unauthorized || (int)response.StatusCode >= 500))
            {
                var exception = new HttpOperationException(string.Format(CultureInfo.InvariantCulture, "Operation returned an invalid status code '{0}'", response.StatusCode))
                {
                    Request = new HttpRequestMessageWrapper(request, null),
                    Response = new HttpResponseMessageWrapper(response, responseContent)
                };
                request.Dispose();
                response.Dispose();
                throw exception;
            }

            var result = new HttpOperationResponse<T> { Request = request, Response = response };
            if (!string.IsNullOrWhiteSpace(responseContent) && response.StatusCode != HttpStatusCode.NoContent &&
                response.Content.Headers.ContentType?.MediaType?.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                try
                {
                    result.Body = SafeJsonConvert.DeserializeObject<T>(responseContent, DeserializationSettings);
                }
                catch (JsonException ex)
                {
                    request.Dispose();
                    response.Dispose();
                    throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
                }
            }
            return result;
        }
    }
}
