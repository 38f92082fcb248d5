using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client
{
    /// <summary>
    /// Tracer class to trace rest clients demands, which is useful for debug purpose.
    /// Upon loading registers as a tracing interceptor.
    /// </summary>
    public class RestClientDebugTracer : IServiceClientTracingInterceptor
    {
        /// <summary>
        /// The class constructor to ensure to trace REST clients demands.
        /// </summary>
        static RestClientDebugTracer()
        {
            // Runs once, the first time the type is used, so only that single instance is
            // registered.
            ServiceClientTracing.AddTracingInterceptor(new RestClientDebugTracer());
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RestClientDebugTracer()
        {
        }

        /// <inheritdoc/>
        public void Information(string message)
        {
        }

        /// <inheritdoc/>
        public void TraceError(string invocationId, Exception exception)
        {
        }

        /// <inheritdoc/>
        public void ReceiveResponse(string invocationId, HttpResponseMessage response)
        {
            // The formatted text is built and then discarded. This only has an effect if
            // formatting has side effects.
            _ = response == null ?
                string.Empty :
                response.AsFormattedString();
        }

        /// <inheritdoc/>
        public void SendRequest(string invocationId, HttpRequestMessage request)
        {
            // As with responses, the formatted request text is not kept.
            _ = request == null ?
                string.Empty :
                request.AsFormattedString();
        }

        /// <inheritdoc/>
        public void Configuration(string source, string name, string value)
        {
        }

        /// <inheritdoc/>
        public void EnterMethod(string invocationId, object instance, string method, IDictionary<string, object> parameters)
        {
        }

        /// <inheritdoc/>
        public void ExitMethod(string invocationId, object returnValue)
        {
            // The string form of the return value is computed and thrown away.
            _ = returnValue == null ? string.Empty : returnValue.ToString();
        }
    }
}
