using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Communication;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.DataSharing.Implementations;
using Lantedor.QualaZo.DataSharing.Mappings;
using Lantedor.QualaZo.DataSharing.Services.Contracts;
using Lantedor.QualaZo.Resource.Strings;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.DataSharing.Services
{
    /// <summary>
    /// REST/JSON client of the Plate Link service, signed with the cloud identity's access token.
    /// Routes, under the service end point: POST reads (a <see cref="ReadEvent"/>), POST
    /// reads/{id}/images (<see cref="ImageInfo"/> list), POST reads/{id}/tireimages
    /// (<see cref="TireImagesInfo"/>), GET reads?ruleId|zoneId=..&amp;from=..&amp;to=..&amp;continuationToken=..
    /// (<see cref="QueryReadsResult"/>), GET reads/{id}/images and GET reads/{id}/tireimages.
    /// The connection state is kept by the cloud <see cref="AuthenticationState"/>.
    /// </summary>
    public sealed class DataSharingService : IDataSharingService
    {
        private readonly AuthenticationState m_state;
        private readonly HttpClient m_httpClient;
        private bool m_disposed;

        public DataSharingService(DataSharingContext dataSharingContext, string endpoint)
        {
            Guard.ArgumentNotNull(dataSharingContext, nameof(dataSharingContext));
            Guard.ArgumentNotNullOrEmptyString(endpoint, nameof(endpoint));

            m_state = new AuthenticationState(Logger.PlateLink, new AuthenticationStateDiagnosticProvider(new AuthenticationStateMessages()));
            m_httpClient = new HttpClient { BaseAddress = new Uri(endpoint.EndsWith("/") ? endpoint : endpoint + "/") };
        }

        #region IAuthenticationState

        public ConnectionState ConnectionState => m_state.ConnectionState;

        public string ErrorMessage => m_state.ErrorMessage;

        public IdentityInfo Identity => m_state.Identity;

        public AuthenticationInfo State => m_state.State;

        public string TenantId => m_state.TenantId;

        public UserAuthenticationStatus UserAuthenticationStatus => m_state.UserAuthenticationStatus;

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged
        {
            add { m_state.ConnectionStateChanged += value; }
            remove { m_state.ConnectionStateChanged -= value; }
        }

        public event EventHandler<AuthenticationStateChangedEventArgs> StateChanged
        {
            add { m_state.StateChanged += value; }
            remove { m_state.StateChanged -= value; }
        }

        public event EventHandler<UserAuthenticationStatusChangedEventArgs> UserAuthenticationStatusChanged
        {
            add { m_state.UserAuthenticationStatusChanged += value; }
            remove { m_state.UserAuthenticationStatusChanged -= value; }
        }

        public void SetConnectionState(ConnectionState connectionState, string errorMessage)
        {
            m_state.SetConnectionState(connectionState, errorMessage);
        }

        public void SetIdentityInfo(IdentityInfo identityInfo, string errorMessage)
        {
            m_state.SetIdentityInfo(identityInfo, errorMessage);
        }

        #endregion

        public void SetDataSharingAsNotActive()
        {
            m_state.SetIdentityInfo(null, string.Empty);
        }

        public void SetDataSharingLoginFailed()
        {
            m_state.SetConnectionState(ConnectionState.Error, Language.STE_LABEL_PLATELINK);
        }

        public void SetDataSharingNotRegistered()
        {
            m_state.SetConnectionState(ConnectionState.Error, Language.STE_MSG_PLATELINK_NOT_REGISTERED);
        }

        public async Task<bool> UploadAsync(Vehicle vehicle, bool uploadImages)
        {
            Guard.ArgumentNotNull(vehicle, nameof(vehicle));

            ReadEvent readEvent = VehicleConverter.ToReadEvent(vehicle);
            if (!await SendAsync(HttpMethod.Post, "reads", readEvent).ConfigureAwait(false))
                return false;

            if (!uploadImages)
                return true;

            List<ImageInfo> images = new[] { ImageInfo.Build(ImagePurposeType.LPR, vehicle.LprImage), ImageInfo.Build(ImagePurposeType.Context, vehicle.ContextImage) }
                .Where(image => image != null)
                .ToList();
            return images.Count == 0 || await SendAsync(HttpMethod.Post, $"reads/{vehicle.VehicleId}/images", images).ConfigureAwait(false);
        }

        public Task<bool> UploadTireImagesAsync(Guid vehicleId, List<CameraImage> tireImages)
        {
            return SendAsync(HttpMethod.Post, $"reads/{vehicleId}/tireimages", TireImagesInfo.Build(tireImages));
        }

        public async Task<SharedReadsBatch> DownloadReadsAsync(Selection selection, SearchWindow window, string continuationToken)
        {
            Guard.ArgumentNotNull(selection, nameof(selection));
            Guard.ArgumentNotNull(window, nameof(window));

            var query = new StringBuilder("reads?");
            foreach (string filter in SelectionFilters(selection))
            {
                query.Append(filter).Append('&');
            }
            query.Append("from=").Append(Uri.EscapeDataString(window.FromUtc.ToString("o", CultureInfo.InvariantCulture)));
            query.Append("&to=").Append(Uri.EscapeDataString(window.ToUtc.ToString("o", CultureInfo.InvariantCulture)));
            if (!string.IsNullOrEmpty(continuationToken))
            {
                query.Append("&continuationToken=").Append(Uri.EscapeDataString(continuationToken));
            }

            QueryReadsResult result = await GetAsync<QueryReadsResult>(query.ToString()).ConfigureAwait(false);
            List<ReadEvent> readEvents = result?.Results?.ToList() ?? new List<ReadEvent>();
            List<Vehicle> vehicles = readEvents.Select(VehicleConverter.ToVehicle).ToList();
            DateTime lastModified = readEvents.Count == 0
                ? DateTime.MinValue.ToUniversalTime()
                : DateTime.SpecifyKind(readEvents.Max(r => r.ModifiedTimestamp), DateTimeKind.Utc);
            return new SharedReadsBatch(vehicles, result?.ContinuationToken ?? string.Empty, DateTime.SpecifyKind(lastModified, DateTimeKind.Utc));
        }

        public async Task<List<ImageInfo>> DownloadContextLprImagesAsync(Guid readId)
        {
            return await GetAsync<List<ImageInfo>>($"reads/{readId}/images").ConfigureAwait(false) ?? new List<ImageInfo>();
        }

        public async Task<List<CameraImage>> DownloadTireImagesAsync(Guid readId)
        {
            TireImagesInfo tireImages = await GetAsync<TireImagesInfo>($"reads/{readId}/tireimages").ConfigureAwait(false);
            return tireImages?.ToCameraImages() ?? new List<CameraImage>();
        }

        public void Dispose()
        {
            if (m_disposed)
                return;

            m_httpClient.Dispose();
            m_state.Dispose();
            m_disposed = true;
        }

        /// <summary>
        /// The query filters of a selection: its rule, its zone, or both rules of a combined selection.
        /// </summary>
        private static IEnumerable<string> SelectionFilters(Selection selection)
        {
            switch (selection)
            {
                case RuleSelection rule:
                    return new[] { "ruleId=" + rule.RuleId };
                case ZoneSelection zone:
                    return new[] { "zoneId=" + zone.ZoneId };
                case OvertimeAndPermitRuleSelection both:
                    return new[] { "ruleId=" + both.OvertimeRule.RuleId, "ruleId=" + both.PermitRule.RuleId };
                default:
                    throw new ArgumentException("Unknown selection " + selection, nameof(selection));
            }
        }

        private HttpRequestMessage NewRequest(HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, path);
            string accessToken = m_state.Identity?.AccessToken;
            if (!string.IsNullOrEmpty(accessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }
            return request;
        }

        private async Task<bool> SendAsync(HttpMethod method, string path, object body)
        {
            using (HttpRequestMessage request = NewRequest(method, path))
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                using (HttpResponseMessage response = await m_httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    ReportStatus(response);
                    return response.IsSuccessStatusCode;
                }
            }
        }

        private async Task<T> GetAsync<T>(string path) where T : class
        {
            using (HttpRequestMessage request = NewRequest(HttpMethod.Get, path))
            using (HttpResponseMessage response = await m_httpClient.SendAsync(request).ConfigureAwait(false))
            {
                ReportStatus(response);
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return null;

                response.EnsureSuccessStatusCode();
                string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<T>(json);
            }
        }

        /// <summary>
        /// An authorization failure means the token is no longer accepted: the state goes to Expired.
        /// </summary>
        private void ReportStatus(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized && m_state.ConnectionState == ConnectionState.Connected)
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Warning, 0, "Plate Link refused the access token ({0}).", response.RequestMessage?.RequestUri);
                m_state.SetConnectionState(ConnectionState.Expired, string.Empty);
            }
        }
    }
}
