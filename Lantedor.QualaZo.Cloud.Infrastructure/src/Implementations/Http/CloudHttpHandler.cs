using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Implementations.Http
{
    /// <summary>
    /// Http handler for all cloud requests, used to alter the request or the result of the request 
    /// </summary>
    public class CloudHttpHandler : HttpClientHandler
    {
        public CloudHttpHandler()
        {
            // Limits concurrent connections to each server to 15.
            MaxConnectionsPerServer = 15;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return await base.SendAsync(request, cancellationToken);
            }
            catch (TaskCanceledException e) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException("HTTP operation timed out.", e);
            }
        }
    }
}
