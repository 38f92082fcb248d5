/*
 * Drives a leased UDP data stream from a navigation unit. A control thread wakes about once a
 * second. It POSTs a create request, renews the lease at a set share of its time, DELETEs it on
 * disconnect and retries after failures. A second thread receives datagrams on a bound local
 * socket and raises UdpPacketReceived for each one. Every transition goes through SetState, where
 * entering CONNECTING starts the threads and leaving CONNECTED stops the receiver. The sid and
 * token from the create response are kept in _queryResponse and reused by renew and delete, and
 * both threads poll their own volatile Thread field and stop once it is cleared.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// This class implements a client for UDP streaming.
    /// </summary>
	public class UdpStreamingClient
    {
        /// <summary>
        /// Lifecycle of one stream session; once STREAMING_NOT_SUPPORTED is reached, neither
        /// Connect, Disconnect nor the control tick ever leaves it.
        /// </summary>
        public enum ClientState
        {
            IDLE,
            CONNECTING,
            CONNECTED,
            DISCONNECTING,
            /// <summary>
            /// Entered when a create request fails for any reason other than HTTP 501; the control
            /// tick retries after a countdown.
            /// </summary>
            FAILED_TO_CONNECT,
            /// <summary>
            /// Entered only when the unit answers a create request with HTTP 501 Not Implemented.
            /// </summary>
            STREAMING_NOT_SUPPORTED,
        }

        private const string METHOD_POST = "POST";
        private const string METHOD_DELETE = "DELETE";

        private const string QUERY_PARAM_SID = "sid";
        private const string QUERY_PARAM_TOKEN = "token";
        private const string QUERY_PARAM_FREQ = "freq";
        private const string QUERY_PARAM_LEASE_TIME = "lease-time";
        private const string QUERY_PARAM_DST_IP = "dst-ip";
        private const string QUERY_PARAM_DST_PORT = "dst-port";

        private const char QUERY_SEPARATOR = '&';
        private const char CHAR_EQUAL = '=';
        private const char CHAR_SLASH = '/';
        private const char CHAR_QUESTION = '?';
        private const char CHAR_COLON = ':';
        private const string HTTP_PROTOCOL = "http://";

        /// <summary>
        /// Used both as the socket receive timeout and as the control loop's sleep, so each control
        /// cycle and each idle receive poll lasts about a second.
        /// </summary>
        private const int UDP_RX_TIMEOUT_MILLIS = 1000;

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        readonly INavigationCommService _navCommSrv;

        /// <summary>
        /// Read and written from the caller's thread, the control thread and the receive thread,
        /// hence volatile.
        /// </summary>
        volatile ClientState _currentState = ClientState.IDLE;
        /// <summary>
        /// StreamControlTask loops while this is non-null; clearing it ends the loop after the
        /// current cycle.
        /// </summary>
        volatile Thread _controlThread;
        /// <summary>
        /// Key/value pairs from the create response; sid and token must be present before a renew
        /// or delete request is built.
        /// </summary>
        readonly Dictionary<string, string> _queryResponse = new Dictionary<string, string>();

        /// <summary>
        /// Both lease times are set by UpdateLeaseTime after each successful create or renew
        /// request.
        /// </summary>
        DateTime _leaseExpiry;
        DateTime _leaseRenewalTime;
        /// <summary>
        /// Counts control cycles of about one second each before a reconnect from
        /// FAILED_TO_CONNECT.
        /// </summary>
        int _reconnectCountdown;

        /// <summary>
        /// InnerUdpRxTask loops while this is non-null, and StartUdpRxThread opens a socket only
        /// when it is null.
        /// </summary>
        volatile Thread _udpRxThread;
        /// <summary>
        /// Set by InnerUdpRxTask after it closes the socket; StopUdpRxThread waits on it.
        /// </summary>
        volatile bool _udpRxTaskDone;
        Socket _udpSocket;

        /// <summary>
        /// Snapshot of the receive rate, refreshed once per control cycle while CONNECTED and set
        /// to 0 when CONNECTED is left.
        /// </summary>
        float _averageMsgPerSec;
        readonly AverageCalculator _calcAverageMsgPerSec = new AverageCalculator();

        /// <summary>
        /// Gets or sets the lease time in seconds.
        /// </summary>
        public uint LeaseTimeSec { get; set; } = 60;
        /// <summary>
        /// Gets or sets the percentage of the lease time, where renewal should be triggered.
        /// </summary>
        public int LeaseRenewalTriggerPercentage { get; set; } = 50;
        /// <summary>
        /// Gets or sets the time in seconds after failed connect attempt before the next attempt.
        /// </summary>
        public int ReconnectTimeSec { get; set; } = 10; // Reconnect attempts every 10 seconds

        /// <summary>
        /// Gets or sets the local IP address the UDP socket is bound to.
        /// </summary>
        public IPAddress LocalAddress { get; set; }
        /// <summary>
        /// Gets or sets the local UDP port number.
        /// </summary>
        public int LocalUdpPort { get; set; }
        /// <summary>
        /// Gets or sets the URI query string on target.
        /// </summary>
        public string Uri { get; set; }
        /// <summary>
        /// Gets or sets the maximum size in bytes required to hold a received packet.
        /// </summary>
        public uint MaxPacketSize { get; set; } = 1024;
        /// <summary>
        /// Gets or sets the message frequency in Hz.
        /// </summary>
        public uint MsgFrequency { get; set; }
        /// <summary>
        /// Gets or sets whether the UDP socket reuse address flag shall be enabled.
        /// </summary>
        public bool UdpReuseAddress { get; set; }

        /// <summary>
        /// Subscribe to this event to receive UDP packets.
        /// </summary>
        public event EventHandler<UdpPacket> UdpPacketReceived;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public UdpStreamingClient(INavigationCommService navigationCommService)
        {
            _navCommSrv = navigationCommService;
        }

        /// <summary>
        /// Start trying to connect. Asynchronous operation.
        /// </summary>
        public void Connect()
        {
            // Only IDLE starts a session, and FAILED_TO_CONNECT shortens the wait to the next
            // attempt; every other state ignores the call.
            switch (_currentState)
            {
                case ClientState.IDLE:
                    Connect_while_IDLE();
                    break;
                case ClientState.CONNECTING:
                    break;
                case ClientState.CONNECTED:
                    break;
                case ClientState.DISCONNECTING:
                    break;
                case ClientState.FAILED_TO_CONNECT:
                    Connect_while_FAILED_TO_CONNECT();
                    break;
                case ClientState.STREAMING_NOT_SUPPORTED:
                    break;
                default:
                    throw new Exception("Unknown state: " + _currentState);
            }
        }

        /// <summary>
        /// Terminate any connection. Asynchronous operation.
        /// </summary>
        public void Disconnect()
        {
            // Only CONNECTED, which moves on to send a delete request, and FAILED_TO_CONNECT,
            // which goes straight to IDLE, react; other states ignore the call.
            switch (_currentState)
            {
                case ClientState.IDLE:
                    break;
                case ClientState.CONNECTING:
                    break;
                case ClientState.CONNECTED:
                    Disconnect_while_CONNECTED();
                    break;
                case ClientState.DISCONNECTING:
                    break;
                case ClientState.FAILED_TO_CONNECT:
                    Disconnect_while_FAILED_TO_CONNECT();
                    break;
                case ClientState.STREAMING_NOT_SUPPORTED:
                    break;
                default:
                    throw new Exception("Unknown state: " + _currentState);
            }
        }

        /// <summary>
        /// Getter for interface IsUriSupported, see there. Note that the result is an aggregate
        /// of the OPTIONS, POST and DELETE HTTP methods.
        /// </summary>
        public bool? IsUriSupported()
        {
            // null means no create request has been answered yet; false is returned only after an
            // HTTP 501 answer.
            switch (_currentState)
            {
                case ClientState.IDLE:
                case ClientState.CONNECTING:
                    return null;

                case ClientState.STREAMING_NOT_SUPPORTED:
                    return false;

                case ClientState.CONNECTED:
                case ClientState.DISCONNECTING:
                case ClientState.FAILED_TO_CONNECT:
                    return true;

                default:
                    throw new Exception("Unknown state: " + _currentState);
            }
        }

        /// <summary>
        /// Get method for property IsConnected, see there.
        /// </summary>
        public bool IsConnected()
        {
            switch (_currentState) // NOSONAR: Code has identical blocks of code across if and else branches.
            {
                case ClientState.CONNECTED:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Get method for property LeaseTime, see there.
        /// </summary>
        public int GetLeaseTime()
        {
            // Whole seconds left, truncated toward zero: 12.7 s left gives 12. The result can be
            // negative once the expiry passes while the state is still CONNECTED.
            return IsConnected() ? (int)(_leaseExpiry - DateTime.Now).TotalSeconds : 0;
        }

        /// <summary>
        /// Get method for property MessageRate, see there.
        /// </summary>
        public float GetMessageRate()
        {
            return _averageMsgPerSec;
        }

        /// <summary>
        /// The old state's exit action runs first, then the state is assigned, then the new state's
        /// entry action runs. Setting the same state again reruns its entry action.
        /// </summary>
        private void SetState(ClientState newState)
        {
            switch (_currentState)
            {
                case ClientState.STREAMING_NOT_SUPPORTED:
                case ClientState.IDLE:
                case ClientState.CONNECTING:
                case ClientState.DISCONNECTING:
                    _currentState = newState;
                    break;
                case ClientState.CONNECTED:
                    // Stops the receive thread before the new state's entry action can start
                    // another one.
                    OnExit_CONNECTED();
                    _currentState = newState;
                    break;
                case ClientState.FAILED_TO_CONNECT:
                    OnExit_FAILED_TO_CONNECT();
                    _currentState = newState;
                    break;
                default:
                    throw new Exception("Unknown state: " + _currentState);
            }

            switch (_currentState)
            {
                case ClientState.STREAMING_NOT_SUPPORTED:
                    OnEntry_STREAMING_NOT_SUPPORTED();
                    break;
                case ClientState.IDLE:
                    OnEntry_IDLE();
                    break;
                case ClientState.CONNECTING:
                    OnEntry_CONNECTING();
                    break;
                case ClientState.CONNECTED: // NOSONAR: Code has identical blocks of code across if and else branches.
                    break;
                case ClientState.DISCONNECTING: // NOSONAR: Code has identical blocks of code across if and else branches.
                    OnEntry_DISCONNECTING();
                    break;
                case ClientState.FAILED_TO_CONNECT: // NOSONAR: Code has identical blocks of code across if and else branches.
                    break;
                default:
                    throw new Exception("Unknown state: " + _currentState);
            }
        }

        private void OnEntry_STREAMING_NOT_SUPPORTED()
        {
            // Clearing both fields makes the receive loop and the control loop end at their next
            // check.
            _udpRxThread = null;
            _controlThread = null;
        }

        private void OnEntry_IDLE()
        {
            // As on entering STREAMING_NOT_SUPPORTED, both loops stop at their next check.
            _udpRxThread = null;
            _controlThread = null;
        }

        private void OnEntry_CONNECTING()
        {
            // When CONNECTING is entered from FAILED_TO_CONNECT or CONNECTED, the calling control
            // thread is still registered and keeps running. After IDLE, the field has been
            // cleared, so a new thread is started.
            if (_controlThread == null)
            {
                StartControlThread();
            }

            // Opens the socket before the create request is sent; if opening fails, the error is
            // logged and no receive thread runs.
            StartUdpRxThread();
        }

        private void OnEntry_DISCONNECTING()
        {
            // Leaving CONNECTED keeps the control thread, which sends the delete request; as on
            // entering CONNECTING, a new one is started only when none is registered.
            if (_controlThread == null)
            {
                StartControlThread();
            }
        }

        private void OnExit_CONNECTED()
        {
            StopUdpRxThread();
            _averageMsgPerSec = 0;
        }

        private void OnExit_FAILED_TO_CONNECT()
        {
            // Reloaded on leaving, so the countdown holds ReconnectTimeSec the next time
            // FAILED_TO_CONNECT is entered; its initial 0 makes the first failure retry on the
            // next cycle.
            _reconnectCountdown = ReconnectTimeSec;
        }

        private void Connect_while_IDLE()
        {
            LOGGER.Debug("Connect_while_IDLE");
            SetState(ClientState.CONNECTING);
        }

        private void Connect_while_FAILED_TO_CONNECT()
        {
            LOGGER.Debug("Connect_while_FAILED_TO_CONNECT");
            // The next control tick decrements 0 to -1, which is not above 0, so it reconnects at
            // once.
            _reconnectCountdown = 0;
        }

        private void Disconnect_while_CONNECTED()
        {
            LOGGER.Debug("Disconnect_while_CONNECTED");
            SetState(ClientState.DISCONNECTING);
        }

        private void Disconnect_while_FAILED_TO_CONNECT()
        {
            LOGGER.Debug("Disconnect_while_FAILED_TO_CONNECT");
            SetState(ClientState.IDLE);
        }

        private void StartControlThread()
        {
            Thread thread = new Thread(StreamControlTask);
            thread.Name = GetType().Name + " Control: " + Uri;
            thread.IsBackground = true; // Terminate if main program terminates
            _controlThread = thread;
            _controlThread.Start();
        }

        private void StreamControlTask()
        {
            // One pass per cycle handles the current state; any exception is logged so the loop
            // survives it.
            while (_controlThread != null)
            {
                try
                {
                    UdpClientControlTaskRunOnce();
                }
                catch (Exception e)
                {
                    LOGGER.Warn("Unhandled exception", e);
                }

                Thread.Sleep(UDP_RX_TIMEOUT_MILLIS);
            }
        }

        private void UdpClientControlTaskRunOnce()
        {
            switch (_currentState)
            {
                case ClientState.IDLE:
                    break;
                case ClientState.CONNECTING:
                    UdpClientControlTaskRunOnce_while_CONNECTING();
                    break;
                case ClientState.CONNECTED:
                    UdpClientControlTaskRunOnce_while_CONNECTED();
                    break;
                case ClientState.DISCONNECTING:
                    UdpClientControlTaskRunOnce_while_DISCONNECTING();
                    break;
                case ClientState.FAILED_TO_CONNECT:
                    UdpClientControlTaskRunOnce_while_FAILED_TO_CONNECT();
                    break;
                case ClientState.STREAMING_NOT_SUPPORTED:
                    break;
                default:
                    throw new Exception("Unknown state: " + _currentState);
            }
        }

        private void UdpClientControlTaskRunOnce_while_CONNECTING()
        {
            LOGGER.Debug("UdpClientControlTaskRunOnce_while_CONNECTING");

            // Create stream request
            String uri = GetRequestCreateStream(LocalAddress, LocalUdpPort, MsgFrequency, LeaseTimeSec);
            try
            {
                LOGGER.Info("Request to connect: 'POST " + uri + "'");
                // The response body arrives as lines, each expected in the form key:value.
                String[] response = _navCommSrv.ExecuteQuery(uri, METHOD_POST);

                _queryResponse.Clear();
                foreach (String r in response)
                {
                    // Splits at the first colon only, so 'sid:a:b' gives key 'sid' and value
                    // 'a:b'. No trimming is done, and a repeated key keeps its last value.
                    int i = r.IndexOf(CHAR_COLON);
                    if (i < 0)
                    {
                        LOGGER.Warn("Failed to find key:value separator in string '" + r + "'");
                    }
                    else
                    {
                        String key = r.Substring(0, i);
                        String value = r.Substring(i + 1);
                        _queryResponse[key] = value;
                    }
                }
                // Lease timers start when the answer has been parsed, not when the request was
                // sent.
                UpdateLeaseTime();
                SetState(ClientState.CONNECTED);
            }
            catch (WebException we)
            {
                LOGGER.Warn("Request to connect failed!");

                HttpWebResponse webResp = we.Response as HttpWebResponse;
                // Only HTTP 501 marks the service as unsupported; timeouts, refused connections
                // and all other status codes lead to FAILED_TO_CONNECT and a later retry.
                if (we.Status == WebExceptionStatus.ProtocolError
                 && webResp != null
                 && webResp.StatusCode == HttpStatusCode.NotImplemented)
                {
                    LOGGER.Warn("Remote UDP streaming service not implemented");
                    SetState(ClientState.STREAMING_NOT_SUPPORTED);
                }
                else
                {
                    SetState(ClientState.FAILED_TO_CONNECT);
                }
            }
        }

        private void UdpClientControlTaskRunOnce_while_CONNECTED()
        {
            LOGGER.Debug("UdpClientControlTaskRunOnce_while_CONNECTED");

            // Refreshed every cycle, even when no renewal is due.
            _averageMsgPerSec = _calcAverageMsgPerSec.GetAverageEventsPerSec();

            // Renew lease?
            if (DateTime.Now < _leaseRenewalTime)
            {
                // Until _leaseRenewalTime passes, the tick only updates the rate.
                return;
            }

            if (LOGGER.IsInfoEnabled)
            {
                LOGGER.Info("_averageMsgPerSec=" + _averageMsgPerSec.ToString("0.0"));
            }

            // Create renew request
            try
            {
                // A missing sid or token key throws KeyNotFoundException here, which this catch
                // does not take; StreamControlTask logs it.
                String uri = GetRequestRenewStream(_queryResponse[QUERY_PARAM_SID], _queryResponse[QUERY_PARAM_TOKEN], LeaseTimeSec);
                LOGGER.Info("Request to renew lease: 'POST " + uri + "'");
                _navCommSrv.ExecuteQuery(uri, METHOD_POST);

                // A successful renewal restarts both timers from now.
                UpdateLeaseTime();
            }
            catch (WebException we)
            {
                LOGGER.Warn("Request to renew lease failed!");

                HttpWebResponse webResp = we.Response as HttpWebResponse;
                // On HTTP 400 the keys are dropped and the state returns to CONNECTING for a fresh
                // create request. Any other failure keeps CONNECTED with the old renewal time, so
                // the renew is repeated on the next cycle.
                if (we.Status == WebExceptionStatus.ProtocolError
                 && webResp != null
                 && webResp.StatusCode == HttpStatusCode.BadRequest)
                {
                    _queryResponse.Clear();
                    SetState(ClientState.CONNECTING);
                }
            }
        }

        private void UdpClientControlTaskRunOnce_while_DISCONNECTING()
        {
            LOGGER.Debug("UdpClientControlTaskRunOnce_while_DISCONNECTING");

            try
            {
                // Create delete request
                String uri = GetRequestDeleteStream(_queryResponse[QUERY_PARAM_SID], _queryResponse[QUERY_PARAM_TOKEN]);
                LOGGER.Info("Request to disconnect: 'DELETE " + uri + "'");
                _navCommSrv.ExecuteQuery(uri, METHOD_DELETE);
            }
            catch (WebException we)
            {
                LOGGER.Warn("Request to disconnect failed!");

                HttpWebResponse webResp = we.Response as HttpWebResponse;
                // Goes on to IDLE on HTTP 400 or once the lease has expired. Any other failure
                // inside the lease returns here and repeats the delete next cycle.
                if (!(we.Status == WebExceptionStatus.ProtocolError
                 && webResp != null
                 && webResp.StatusCode == HttpStatusCode.BadRequest)
                 && DateTime.Now < _leaseExpiry)
                {
                    // Retry in next cycle while the lease is still valid
                    return;
                }
            }

            // Reached after a successful delete or when retrying is abandoned.
            _queryResponse.Clear();
            SetState(ClientState.IDLE);
        }

        private void UdpClientControlTaskRunOnce_while_FAILED_TO_CONNECT()
        {
            LOGGER.Debug("UdpClientControlTaskRunOnce_while_FAILED_TO_CONNECT");
            // Pre-decrement: starting from 10, the tick returns on 9 down to 1 and reconnects on
            // the tenth cycle, about 10 seconds later.
            if (--_reconnectCountdown > 0)
            {
                return;
            }

            LOGGER.Info("Reconnecting...");
            SetState(ClientState.CONNECTING);
        }

        private void UpdateLeaseTime()
        {
            DateTime now = DateTime.Now;
            _leaseExpiry = now.Add(TimeSpan.FromSeconds(LeaseTimeSec));
            // LeaseTimeSec (uint) times the int percentage is computed as long and divided with
            // truncation: 60 s at 50 % gives 30 s, and 45 s at 50 % gives 22 s.
            _leaseRenewalTime = now.Add(TimeSpan.FromSeconds(LeaseTimeSec * LeaseRenewalTriggerPercentage / 100));
            LOGGER.Info("_leaseExpiry=" + _leaseExpiry + ", _leaseRenewalTime=" + _leaseRenewalTime);
        }

        private String GetRequestCreateStream(IPAddress dstAddr, int dstPort, uint msgFreq, uint leaseTimeSec)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(HTTP_PROTOCOL).Append(_navCommSrv.UnitIpAddress).Append(CHAR_COLON).Append(_navCommSrv.UnitTcpPort);
            // URI absolute?
            if (Uri[0] != CHAR_SLASH)
            {
                sb.Append(CHAR_SLASH);
            }

            sb.Append(Uri);
            sb.Append(CHAR_QUESTION);
            sb.Append(QUERY_PARAM_DST_IP).Append(CHAR_EQUAL).Append(dstAddr);
            sb.Append(QUERY_SEPARATOR);
            sb.Append(QUERY_PARAM_DST_PORT).Append(CHAR_EQUAL).Append(dstPort);
            sb.Append(QUERY_SEPARATOR);
            sb.Append(QUERY_PARAM_FREQ).Append(CHAR_EQUAL).Append(msgFreq);
            sb.Append(QUERY_SEPARATOR);
            sb.Append(QUERY_PARAM_LEASE_TIME).Append(CHAR_EQUAL).Append(leaseTimeSec);
            return sb.ToString();
        }

        /// <summary>
        /// Same prefix as the create request, with sid and token from the create response as the
        /// only query parameters.
        /// </summary>
        private String GetRequestDeleteStream(String sid, String token)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(HTTP_PROTOCOL).Append(_navCommSrv.UnitIpAddress).Append(CHAR_COLON).Append(_navCommSrv.UnitTcpPort);
            // URI absolute?
            if (Uri[0] != CHAR_SLASH)
            {
                sb.Append(CHAR_SLASH);
            }

            sb.Append(Uri);
            sb.Append(CHAR_QUESTION);
            sb.Append(QUERY_PARAM_SID).Append(CHAR_EQUAL).Append(sid);
            sb.Append(QUERY_SEPARATOR);
            sb.Append(QUERY_PARAM_TOKEN).Append(CHAR_EQUAL).Append(token);
            return sb.ToString();
        }

        /// <summary>
        /// Same as the delete request plus lease-time carrying the configured LeaseTimeSec.
        /// </summary>
        private String GetRequestRenewStream(String sid, String token, uint leaseTimeSec)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(HTTP_PROTOCOL).Append(_navCommSrv.UnitIpAddress).Append(CHAR_COLON).Append(_navCommSrv.UnitTcpPort);
            // URI absolute?
            if (Uri[0] != CHAR_SLASH)
            {
                sb.Append(CHAR_SLASH);
            }

            sb.Append(Uri);
            sb.Append(CHAR_QUESTION);
            sb.Append(QUERY_PARAM_SID).Append(CHAR_EQUAL).Append(sid);
            sb.Append(QUERY_SEPARATOR);
            sb.Append(QUERY_PARAM_TOKEN).Append(CHAR_EQUAL).Append(token);
            sb.Append(QUERY_SEPARATOR);
            sb.Append(QUERY_PARAM_LEASE_TIME).Append(CHAR_EQUAL).Append(leaseTimeSec);
            return sb.ToString();
        }

        private void StartUdpRxThread()
        {
            // If a receive thread from an earlier session is still running, it keeps its socket
            // and no new socket is opened.
            if (_udpRxThread == null) // NOSONAR: This is not paranoid check, _udpRxThread could be set to null by another thread
            {
                // Open UDP socket
                try
                {
                    LOGGER.Info("Opening UDP socket: LocalAddress=" + LocalAddress + ", LocalUdpPort=" + LocalUdpPort);

                    // IPv4 only, so LocalAddress must be an IPv4 address.
                    _udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // The 1 s receive timeout makes ReceiveFrom return regularly with TimedOut, so
                    // InnerUdpRxTask can see a stop request.
                    _udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, UDP_RX_TIMEOUT_MILLIS);
                    // Set before Bind, where the option takes effect.
                    _udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, UdpReuseAddress);
                    _udpSocket.Bind(new IPEndPoint(LocalAddress, LocalUdpPort));
                }
                catch (Exception e)
                {
                    LOGGER.Error("Failed to open UDP port", e);
                    _udpSocket?.Close();
                    return;
                }

                Thread thread = new Thread(UdpRxTask);
                thread.Name = GetType().Name + " UDP RX: " + Uri;
                thread.IsBackground = true; // Terminate if main program terminates
                _udpRxThread = thread;
                // Cleared before Start so StopUdpRxThread waits for this run, not a previous one.
                _udpRxTaskDone = false;
                _udpRxThread.Start();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_udpSocket", Justification = "Is closed instread of being disposed")]
        private void StopUdpRxThread()
        {
            if (_udpRxThread == null) // NOSONAR: This is not paranoid check, _udpRxThread could be set to null by another thread
            {
                return;
            }

            // Steal thread
            Thread thread = _udpRxThread;
            // Clearing _udpRxThread ends the receive loop at its next check.
            _udpRxThread = null;

            // Wait for thread to terminate
            for (int n = 0; n < 30 && !_udpRxTaskDone; n++)
            {
                // Waits up to 30 × 100 ms = 3 s; with the 1 s receive timeout, the loop normally
                // notices the stop within about a second.
                Thread.Sleep(100);
            }

            // Interrupt (may not respond, but thread has terminated)
            thread.Interrupt();
        }

        private void UdpRxTask()
        {
            try
            {
                LOGGER.Info("UdpRxTask starting...");
                InnerUdpRxTask();
            }
            catch (Exception e)
            {
                LOGGER.Error("Unhandled exception", e);
                _udpSocket.Close();
                _udpRxTaskDone = true;
            }
            finally
            {
                // Runs however the task ends, so StartUdpRxThread can open a new socket later.
                _udpRxThread = null;
                LOGGER.Info("UdpRxTask DONE!");
            }
        }

        private void InnerUdpRxTask()
        {
            // Allocate receive buffer
            byte[] buffer = new byte[MaxPacketSize];
            // ReceiveFrom overwrites this with each sender's address.
            EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
            // One buffer and one packet object serve every receive; handlers get the same
            // UdpPacket instance each time, with Length and RemoteEndPoint updated.
            UdpPacket udpPacket = new UdpPacket(buffer);
            // Starts the rate average fresh for each session.
            _calcAverageMsgPerSec.Reset();

            while (_udpRxThread != null)
            {
                try
                {
                    // Read packet from the UDP socket
                    int n = _udpSocket.ReceiveFrom(buffer, buffer.Length, SocketFlags.None, ref endPoint);
                    // Zero-length datagrams are neither raised nor counted.
                    if (n > 0)
                    {
                        udpPacket.Length = n;
                        udpPacket.RemoteEndPoint = (IPEndPoint)endPoint;
                        // Handlers run synchronously on this thread, so the next ReceiveFrom waits
                        // until they return.
                        UdpPacketReceived?.Invoke(this, udpPacket);
                        
                        _calcAverageMsgPerSec.SignalEvent();
                    }
                }
                catch (SocketException e)
                {
                    SocketError code = e.SocketErrorCode;
                    // TimedOut comes about once a second when no data arrives; only other errors
                    // are logged, and the loop continues in both cases.
                    if (code != SocketError.TimedOut)
                    {
                        LOGGER.Info("Unhandled socket exception, e.ErrorCode=" + e.ErrorCode + ", e.SocketErrorCode=" + e.SocketErrorCode);
                    }
                }
            }

            // The receive thread closes the socket itself once its loop ends.
            _udpSocket.Close();
            _udpRxTaskDone = true;

            LOGGER.Debug("InnerRxTask terminating");
        }
    }
}
