using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Data.Tests
{
    /// <summary>
    /// An HTTP listener on 127.0.0.1 that answers each request through a handler and keeps what it
    /// received, standing for the cloud services in the tests.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string, Tuple<int, string>> m_handler;

        public LocalServer(Func<HttpListenerRequest, string, Tuple<int, string>> handler)
        {
            m_handler = handler;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            m_listener.Prefixes.Add(Url + "/");
            m_listener.Start();
            Task.Run(Serve);
        }

        public string Url { get; }

        /// <summary>Each request as "METHOD path?query", with its headers and body.</summary>
        public ConcurrentQueue<Tuple<string, WebHeaderCollection, string>> Requests { get; } = new ConcurrentQueue<Tuple<string, WebHeaderCollection, string>>();

        public void Dispose()
        {
            m_listener.Close();
        }

        private async Task Serve()
        {
            try
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context = await m_listener.GetContextAsync().ConfigureAwait(false);
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    Requests.Enqueue(Tuple.Create(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery, (WebHeaderCollection)context.Request.Headers, body));
                    Tuple<int, string> answer = m_handler(context.Request, body);
                    context.Response.StatusCode = answer.Item1;
                    context.Response.ContentType = "application/json";
                    byte[] bytes = Encoding.UTF8.GetBytes(answer.Item2 ?? string.Empty);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // Listener closed.
            }
        }
    }
}
