/*
 * Sends an HTTP GET to the given URL and returns the response body as a string. The stored culture
 * goes out as the Accept-Language header, and a non-empty function key goes out as the
 * x-functions-key header. Any status other than 200 OK returns an empty string.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.CurbSense.Implementations
{
    public class LocalizedHttpCall
    {
        private readonly string m_clientCulture;

        public LocalizedHttpCall(string culture)
        {
            // Set client language to be able to localize back-end data.

            m_clientCulture = culture;
        }

        public async Task<string> GetJsonAsync(string url, string functionKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            var jsonContent = string.Empty;

            // A relative or malformed url throws UriFormatException here.
            var uri = new Uri(url);

            using (var httpClient = new HttpClient { BaseAddress = new Uri(uri.Scheme + "://" + uri.Authority) })
            {
                if (!string.IsNullOrEmpty(m_clientCulture))
                {
                    httpClient.DefaultRequestHeaders.AcceptLanguage.Clear();
                    httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(m_clientCulture));
                }

                if (!string.IsNullOrEmpty(functionKey))
                {
                    httpClient.DefaultRequestHeaders.Add("x-functions-key", functionKey);
                }

                var response = await httpClient.GetAsync(uri.PathAndQuery, cancellationToken).ConfigureAwait(false);
                // Other success codes such as 204 also give an empty string; network errors and
                // cancellation propagate as exceptions.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    jsonContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }

            return jsonContent;
        }
    }
}
