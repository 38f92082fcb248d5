/*
 * Posts configuration and password-change requests to an auxiliary camera's camset CGI endpoint
 * over HTTP with Digest credentials. The constructor validates the DTO, builds the endpoint URI
 * from its IP address and creates one HttpClient whose handler carries the credentials. Both
 * request methods post form-encoded name/value pairs to that URI and read a JSON reply mapping
 * each setting name to a list whose first entry is a status. ChangePassword turns failures into a
 * result object, while SetSettings logs them and rethrows. Dispose releases the shared client, so
 * requests made after it reach a disposed client.
 */
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.Extension;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// API manager for <see cref="AdditionalCameraModel.MessoaC251A"/> camera model.
    /// </summary>
    public class MessoaC251AApiManager : IAuxCamApiManager, IDisposable
    {
        /// <summary>
        /// Built once in the constructor and also used as the key for the credential lookup.
        /// </summary>
        private readonly string m_camSetApiUri;
        private readonly AuxCamDto m_dto;
        private readonly HttpClient m_httpClient;
        /// <summary>
        /// Ensures the client is disposed only once, even if Dispose is called repeatedly.
        /// </summary>
        private bool m_isDisposed;

        public MessoaC251AApiManager(AuxCamDto auxCamDto)
        {
            // A null DTO, or a null-valued IpAddress, UserName or Password from NullIfEmpty, stops
            // construction before any client exists.
            if (auxCamDto == null)
            {
                throw new ArgumentNullException(nameof(auxCamDto));
            }

            if (auxCamDto.IpAddress.NullIfEmpty() == null)
            {
                throw new ArgumentException(nameof(auxCamDto.IpAddress));
            }

            if (auxCamDto.UserName.NullIfEmpty() == null)
            {
                throw new ArgumentException(nameof(auxCamDto.UserName));
            }

            if (auxCamDto.Password.NullIfEmpty() == null)
            {
                throw new ArgumentException(nameof(auxCamDto.Password));
            }

            m_dto = auxCamDto;
            m_camSetApiUri = $"http://{m_dto.IpAddress}/cgi-bin/camset";

            var credentialCache = new CredentialCache();
            // The credentials are registered only for this URI, and the handler sends them when
            // the camera answers with a Digest challenge.
            credentialCache.Add(new Uri(m_camSetApiUri), "Digest", new NetworkCredential(m_dto.UserName, m_dto.Password));

            var httpClientHandler = new HttpClientHandler { Credentials = credentialCache };

            // A timeout surfaces as an OperationCanceledException while the caller's token is not
            // cancelled, so the filtered catch clauses below let it fall to the general handler.
            m_httpClient = new HttpClient(httpClientHandler) { Timeout = TimeSpan.FromSeconds(15) };
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is false, the managed client is left untouched and only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                m_httpClient.Dispose();
            }

            m_isDisposed = true;
        }

        /// <inheritdoc/>
        public async Task<AuxCamSetSettingsResult> ChangePassword(string newPassword, CancellationToken token)
        {
            if (newPassword.NullIfEmpty() == null)
            {
                throw new ArgumentException(nameof(newPassword));
            }

            AuxCamSetSettingsResult result = new AuxCamSetSettingsResult();

            try
            {
                var camPwSettingName = "ipcam.account.admin.password";
                var changePasswordRequest = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string,string>(camPwSettingName, newPassword),
                };

                var request = new HttpRequestMessage(HttpMethod.Post, m_camSetApiUri) { Content = new FormUrlEncodedContent(changePasswordRequest) };

                var response = await m_httpClient.SendAsync(request, token);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var data = await response.Content.ReadAsStringAsync();
                    // ReadAsStringAsync takes no token, so cancellation is checked after the read
                    // finishes.
                    token.ThrowIfCancellationRequested();

                    var settingResults = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(data);
                    // For a reply such as {"ipcam.account.admin.password":["OK"]}, the first entry
                    // matches "ok" ignoring case and counts as success. A reply without this key
                    // throws in the indexer and ends in the catch below as UnknownFailure. Any
                    // other status leaves the result at its defaults with nothing logged.
                    var isChangePassSuccessful = settingResults[camPwSettingName] != null && settingResults[camPwSettingName].Count > 0 && settingResults[camPwSettingName][0].Equals("ok", StringComparison.InvariantCultureIgnoreCase);

                    if (isChangePassSuccessful)
                    {
                        result.RequestStatus = AuxCamApiRequestStatus.Success;
                        MessageManager.This.PostInfo(nameof(MessoaC251AApiManager), $"Successfully changed Messoa CAM `{m_dto.IpAddress}` password.");
                    }
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 after the handler's Digest exchange means the stored credentials were
                    // rejected, and it is returned rather than thrown.
                    result.RequestStatus = AuxCamApiRequestStatus.Unauthorized;
                    result.ErrorMessage = "Invalid current credentials.";
                }
                else
                {
                    // Other statuses are thrown here so that the general catch turns them into
                    // UnknownFailure carrying this message.
                    throw new Exception($"Unhandled status code `{response.StatusCode}`");
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                result.RequestStatus = AuxCamApiRequestStatus.UnknownFailure;
                result.ErrorMessage = ex.Message;
                MessageManager.This.PostWarning(nameof(MessoaC251AApiManager), $"Error changing Messoa CAM `{m_dto.IpAddress}` password.", ex);
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<AuxCamSetSettingsResult> SetSettings(IDictionary<string, string> settings, CancellationToken token)
        {
            // Only null is rejected, so an empty dictionary still sends a request with an empty
            // form.
            if (settings == null)
            {
                throw new ArgumentException(nameof(settings));
            }

            AuxCamSetSettingsResult result = new AuxCamSetSettingsResult();

            try
            {
                // FormUrlEncodedContent takes a sequence of key/value pairs, which the dictionary
                // copy supplies.
                var setSettingsRequest = settings.ToList();
                var request = new HttpRequestMessage(HttpMethod.Post, m_camSetApiUri) { Content = new FormUrlEncodedContent(setSettingsRequest) };

                var response = await m_httpClient.SendAsync(request, token);

                // The body is read before the status is checked, so it is consumed for every
                // status code.
                var responseContent = await response.Content.ReadAsStringAsync();
                token.ThrowIfCancellationRequested();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var settingResults = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(responseContent);

                    MessageManager.This.PostDebugInfo("AdditionalContextImages", $"SET CAMERA settings result for Aux Camera `{m_dto.IpAddress}`: {responseContent}");

                    // Every entry in the reply must report "ok". The first entry that does not
                    // throws with its status and value; for example ["error","x"] gives status
                    // error and value x, and an empty list gives status "", which also fails.
                    foreach (var cameraSetting in settingResults)
                    {
                        var settingName = cameraSetting.Key;
                        (string status, string value) settingResult;
                        settingResult.status = cameraSetting.Value.Count > 0 ? cameraSetting.Value[0] : "";
                        settingResult.value = cameraSetting.Value.Count > 1 ? cameraSetting.Value[1] : "";

                        if (!settingResult.status.Equals("ok", StringComparison.InvariantCultureIgnoreCase))
                        {
                            throw new Exception($"Unable to SET SETTINGS for Messoa CAM with IP: `{m_dto.IpAddress}`, setting name: `{settingName}`, SET status: `{settingResult.status}`, value: `{settingResult.value}`");
                        }
                    }

                    // Reached only when every returned entry passed, including when the reply
                    // object has no entries.
                    result.RequestStatus = AuxCamApiRequestStatus.Success;
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    result.RequestStatus = AuxCamApiRequestStatus.Unauthorized;
                    result.ErrorMessage = "Invalid current credentials.";
                }
                else
                {
                    throw new Exception($"Unhandled status code `{response.StatusCode}`");
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unlike ChangePassword, errors are logged and then rethrown, so failed settings
                // and unhandled status codes reach the caller as exceptions.
                MessageManager.This.PostWarning(nameof(MessoaC251AApiManager), $"Error setting Aux Camera `{m_dto.IpAddress}` settings.", ex);
                throw;
            }

            // Reached only with Success or Unauthorized, because every other path throws.
            return result;
        }
    }
}
