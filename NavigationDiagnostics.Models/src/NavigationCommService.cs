/*
 * HTTP client of the navigation unit, shared by every screen. Get reads one field from
 * http://<unit>:<port>/<field URI> and hands the ';'-separated answer to the field; Set sends a
 * field's data with its method; ExecuteQuery runs any request and throws WebException on failure.
 * Every exchange goes to the HttpTransactionLogger. Between Start and Stop a background thread
 * first probes the unit (its version and GPS version, which give the board type), then polls the
 * registered fields once per period and publishes them in a NavigationDataUpdatedEvent. The thread
 * publishes what it learns: connection state, time-out state, the number of failed requests, the
 * board type, and service unavailable when the unit answers 503 (firmware update in progress).
 * Every event is published on the synchronization context of the thread that called Start (the
 * UI thread), where the subscribers do their UI work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using Prism.Events;

namespace NavigationDiagnostics.Models
{
    public class NavigationCommService : INavigationCommService
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string CONFIG_UNIT_TCP_PORT = "NavigationCommService.UnitTcpPort";
        private const string CONFIG_POLLING_PERIOD_MS = "NavigationCommService.PollingPeriodMs";
        private const string CONFIG_REQUEST_TIMEOUT_MS = "NavigationCommService.RequestTimeoutMs";
        private const string CONFIG_FAILED_POLLS_BEFORE_DISCONNECT = "NavigationCommService.FailedPollsBeforeDisconnect";
        private const char FIELD_SEPARATOR = ';';

        private readonly IEventAggregator m_eventAggregator;
        private readonly HttpTransactionLogger m_httpTransactionLogger;
        private readonly List<INavigationField> m_registeredFields = new List<INavigationField>();
        private readonly AutoResetEvent m_wakeUp = new AutoResetEvent(false);
        private readonly NavigationVersion m_navigationVersion = new NavigationVersion();
        private readonly GpsVersionModel m_gpsVersion = new GpsVersionModel();

        private volatile Thread m_pollingThread;
        private volatile SynchronizationContext m_context;
        private volatile bool m_isConnected;
        private bool m_isTimedOut = true;
        private bool m_serviceUnavailablePublished;
        private int m_failedPolls;

        public NavigationCommService(IEventAggregator eventAggregator, HttpTransactionLogger httpTransactionLogger)
        {
            m_eventAggregator = eventAggregator;
            m_httpTransactionLogger = httpTransactionLogger;
        }

        public IPAddress LocalAddress { get; set; }

        public IPAddress UnitIpAddress { get; set; }

        public int UnitTcpPort { get; set; } = ConfigUtil.GetConfig(CONFIG_UNIT_TCP_PORT, 80);

        public int PollingPeriodMs { get; set; } = ConfigUtil.GetConfig(CONFIG_POLLING_PERIOD_MS, 1000);

        public int RequestTimeoutMs { get; set; } = ConfigUtil.GetConfig(CONFIG_REQUEST_TIMEOUT_MS, 2000);

        public int FailedPollsBeforeDisconnect { get; set; } = ConfigUtil.GetConfig(CONFIG_FAILED_POLLS_BEFORE_DISCONNECT, 3);

        public bool IsConnected => m_isConnected;

        public void Get(INavigationField navigationField)
        {
            Read(navigationField);
        }

        public bool Set(IWritableNavigationField diagnostics)
        {
            return Exchange(diagnostics.Uri, diagnostics.Method, diagnostics.DataToWrite) != null;
        }

        public string[] ExecuteQuery(string url, string method)
        {
            HttpStatusCode? status = null;
            string response = null;
            try
            {
                response = Send(url, method, null, out status);
                return response.Split('\n');
            }
            catch (WebException we)
            {
                status = (we.Response as HttpWebResponse)?.StatusCode;
                throw;
            }
            finally
            {
                m_httpTransactionLogger.LogTransaction(url, method, status, response);
            }
        }

        public void Refresh(bool connected)
        {
            // A caller that missed the connection event gets it again, and the next poll runs now.
            if (connected != m_isConnected && m_isConnected)
            {
                Publish(m_eventAggregator.GetEvent<ConnectionStateChangeEvent>(), true);
            }
            m_wakeUp.Set();
        }

        public void Register(INavigationField navigationField)
        {
            lock (m_registeredFields)
            {
                if (!m_registeredFields.Contains(navigationField))
                    m_registeredFields.Add(navigationField);
            }
        }

        public void Unregister(INavigationField navigationField)
        {
            lock (m_registeredFields)
            {
                m_registeredFields.Remove(navigationField);
            }
        }

        public void Start()
        {
            Stop();
            m_failedPolls = 0;
            m_serviceUnavailablePublished = false;
            m_context = SynchronizationContext.Current;
            var thread = new Thread(PollingLoop) { IsBackground = true, Name = "NavigationCommService" };
            m_pollingThread = thread;
            thread.Start();
        }

        public void Stop()
        {
            Thread thread = m_pollingThread;
            if (thread == null)
                return;
            m_pollingThread = null;
            m_wakeUp.Set();
            if (thread != Thread.CurrentThread)
                thread.Join();
            SetConnected(false);
        }

        private void PollingLoop()
        {
            Thread self = Thread.CurrentThread;
            while (m_pollingThread == self)
            {
                if (m_isConnected)
                    Poll();
                else
                    Connect();
                m_wakeUp.WaitOne(PollingPeriodMs);
            }
        }

        /// <summary>
        /// Probes the unit; its version and GPS version give the board type.
        /// </summary>
        private void Connect()
        {
            if (!Read(m_navigationVersion))
                return;
            Read(m_gpsVersion);
            SetConnected(true);
        }

        private void Poll()
        {
            INavigationField[] fields;
            lock (m_registeredFields)
            {
                fields = m_registeredFields.Where(f => f.Enabled).ToArray();
            }
            var updated = new List<INavigationField>();
            int failures = 0;
            foreach (INavigationField field in fields)
            {
                if (Read(field))
                    updated.Add(field);
                else
                    failures++;
            }

            if (failures > 0 && updated.Count == 0)
            {
                if (++m_failedPolls >= FailedPollsBeforeDisconnect)
                    SetConnected(false);
                return;
            }
            m_failedPolls = 0;
            // The telemetry logger records only a concrete List<INavigationField>.
            Publish(m_eventAggregator.GetEvent<NavigationDataUpdatedEvent>(), updated);
        }

        /// <summary>
        /// GETs one field and hands it the answer's fields; false when the request failed.
        /// </summary>
        private bool Read(INavigationField field)
        {
            string response = Exchange(field.Uri, "GET", null);
            if (response == null)
                return false;
            lock (field)
            {
                field.BeforeParse();
                field.Parse(response.TrimEnd('\r', '\n').Split(FIELD_SEPARATOR));
            }
            return true;
        }

        private void SetConnected(bool connected)
        {
            if (m_isConnected == connected)
                return;
            m_isConnected = connected;
            LOGGER.Info("Connected to " + UnitIpAddress + ":" + UnitTcpPort + " = " + connected);
            Publish(m_eventAggregator.GetEvent<ConnectionStateChangeEvent>(), connected);
            Publish(m_eventAggregator.GetEvent<BoardTypeChangedEvent>(), connected
                ? BoardTypeIds.GetId(m_navigationVersion.ModelIsZ3, m_gpsVersion.HwIsRTK)
                : BoardTypeId.NotDetected);
        }

        private void SetTimedOut(bool timedOut)
        {
            if (m_isTimedOut == timedOut)
                return;
            m_isTimedOut = timedOut;
            Publish(m_eventAggregator.GetEvent<ConnTimeoutStateChangeEvent>(), timedOut);
        }

        /// <summary>
        /// One request to the unit, logged; returns the answer, or null after publishing the error.
        /// </summary>
        private string Exchange(string uri, string method, string data)
        {
            string url = "http://" + UnitIpAddress + ":" + UnitTcpPort + "/" + uri;
            HttpStatusCode? status = null;
            string response = null;
            try
            {
                response = Send(url, method, data, out status);
                SetTimedOut(false);
                return response;
            }
            catch (Exception e)
            {
                var we = e as WebException;
                status = (we?.Response as HttpWebResponse)?.StatusCode;
                LOGGER.Warn(method + " " + url + " failed: " + e.Message);
                if (we != null && we.Status == WebExceptionStatus.Timeout)
                    SetTimedOut(true);
                if (status == HttpStatusCode.ServiceUnavailable && !m_serviceUnavailablePublished)
                {
                    m_serviceUnavailablePublished = true;
                    Publish(m_eventAggregator.GetEvent<NavServiceUnavailableEvent>(), true);
                }
                Publish(m_eventAggregator.GetEvent<ConnectionErrorEvent>(), 1);
                return null;
            }
            finally
            {
                m_httpTransactionLogger.LogTransaction(url, method, status, response);
            }
        }

        private void Publish<TPayload>(PubSubEvent<TPayload> e, TPayload payload)
        {
            SynchronizationContext context = m_context;
            if (context == null || context == SynchronizationContext.Current)
                e.Publish(payload);
            else
                context.Post(_ => e.Publish(payload), null);
        }

        private string Send(string url, string method, string data, out HttpStatusCode? status)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = RequestTimeoutMs;
            request.ReadWriteTimeout = RequestTimeoutMs;
            request.Proxy = null;
            if (data != null || method == "POST" || method == "PUT")
            {
                // A POST or PUT without data still says its (empty) length.
                byte[] body = Encoding.ASCII.GetBytes(data ?? "");
                request.ContentType = "text/plain";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                status = response.StatusCode;
                return reader.ReadToEnd();
            }
        }
    }
}
