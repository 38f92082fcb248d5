// Stand-in for the navigation unit (GPS/ADR board) and its HTTP service: an HTTP listener on
// 127.0.0.1 that answers the v1/... routes from a table made for the run. GET answers the route's
// text (404 for an unknown route); POST and PUT store the request body as the route's new text, so
// a setting written is read back; DELETE answers 200. A text starting with '!' followed by a
// number answers that HTTP status instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace NavigationUnit
{
    public class NavigationUnitServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly Dictionary<string, string> m_routes = new Dictionary<string, string>();
        private readonly Thread m_thread;

        public NavigationUnitServer(int port, IDictionary<string, string> routes)
        {
            Port = port;
            foreach (KeyValuePair<string, string> route in routes)
                m_routes[route.Key.Trim('/')] = route.Value;
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true, Name = "NavigationUnit" };
            m_thread.Start();
        }

        public int Port { get; }

        /// <summary>
        /// Reads a route table: one "route&lt;TAB&gt;text" per line; empty lines and lines starting
        /// with '#' are skipped.
        /// </summary>
        public static Dictionary<string, string> LoadRoutes(string path)
        {
            var routes = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Length == 0 || line[0] == '#')
                    continue;
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    routes[line.Substring(0, tab).Trim('/')] = line.Substring(tab + 1);
            }
            return routes;
        }

        public string this[string route]
        {
            get { lock (m_routes) { string text; return m_routes.TryGetValue(route, out text) ? text : null; } }
            set { lock (m_routes) { m_routes[route] = value; } }
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client went away; the next request is served as usual.
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string route = context.Request.Url.AbsolutePath.Trim('/');
            string method = context.Request.HttpMethod;
            string text;
            int status = 200;
            lock (m_routes)
            {
                m_routes.TryGetValue(route, out text);
            }
            if (text != null && text.StartsWith("!"))
            {
                status = int.Parse(text.Substring(1));
                text = "";
            }
            else if (method == "POST" || method == "PUT")
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.ASCII))
                    body = reader.ReadToEnd();
                if (body.Length > 0)
                    this[route] = body;
                text = "";
            }
            else if (method == "DELETE")
            {
                text = "";
            }
            else if (text == null)
            {
                status = 404;
                text = "";
            }
            byte[] answer = Encoding.ASCII.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain";
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
