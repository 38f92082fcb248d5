/*
 * Sends one-line text commands such as GetVoltage(...) to a local service over the SharpService
 * named pipe and turns each one-line reply into a typed value. Every public getter, setter and
 * property goes through SafeWriteToPipe. SafeWriteToPipe takes a non-blocking lock, connects on
 * demand with the timeout last given to Connect, writes one line and reads one line. It raises
 * BadReplyException when the reply starts with "Error:", and on any other failure it discards the
 * pipe, builds a new one and sends the same command again. Replies are parsed by CommandManager
 * helpers, by IPAddress.TryParse, or by splitting on '|' and ','. After Dispose, every entry point
 * throws ObjectDisposedException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;

using Lantedor.Sharp.Hal;
using Lantedor.Sharp.Hal.Gpio;

namespace Lantedor.Sharp.Hal
{
    public class Client : IHalClient, IDisposable
    {
        /// <summary>
        /// Replaced with a new, unconnected instance each time SafeWriteToPipe recovers from a
        /// failed exchange; the reader and writer below wrap whichever instance connected last.
        /// </summary>
        private NamedPipeClientStream m_clientPipe;
        /// <summary>
        /// The reader and writer are created by Connect only after a successful connection, so they
        /// stay null until then, and they are rebuilt on every reconnection.
        /// </summary>
        private StreamReader m_clientPipeReader;
        private StreamWriter m_clientPipeWriter;
        /// <summary>
        /// Guards the single request/reply exchange. SafeWriteToPipe takes it with TryEnter, so a
        /// second thread gets "Resource busy." instead of waiting its turn.
        /// </summary>
        private readonly object m_clientLock;
        
        /// <summary>
        /// Timeout in milliseconds that SafeWriteToPipe passes to Connect when it has to connect on
        /// its own. It keeps the value given to the last Connect call before any doubling. It stays
        /// -1 if Connect was never called, and NamedPipeClientStream.Connect treats -1 as waiting
        /// with no limit.
        /// </summary>
        private int m_connectionTimeout = -1;
        /// <summary>
        /// True only while SafeWriteToPipe retries a command on a freshly built pipe. Connect reads
        /// it to decide whether an ObjectDisposedException is passed on as is or turned into an
        /// IOException.
        /// </summary>
        private bool m_reconnecting;
        
        /// <summary>
        /// Number of camera slots GetCameraSerialNumbers queries, indices 0 to 3, the same range
        /// that GetPeerIpByCam and StartCameraLocate accept.
        /// </summary>
        private const int MaxNumberOfCameras = 4;

        // Firmware info format 1
        public const char FirmwareSeparator = '|';
        // Firmware info format 2
        public const char FirmwareNewLine = ',';

        /// <summary>
        /// Names used in the first version of GetFirmwareVersions.
        /// </summary>
        public sealed class FirmwareUnitNames
        {
            public const String Sbc = "SBC";
            public const String Camera = "Camera";
        }

        /// <summary>
        /// Raised by SafeWriteToPipe when the lock is already held, and by ValidateLine for replies
        /// starting with "Error:", in which case the message is the text after that prefix.
        /// </summary>
        [Serializable()]
        public class BadReplyException : Exception
        {
            public BadReplyException() { }
            public BadReplyException(string message) : base(message) { }
            public BadReplyException(string message, Exception inner) : base(message, inner) { }
            /// <summary>
            /// Serialization constructor that lets the [Serializable] exception be rebuilt from a
            /// SerializationInfo.
            /// </summary>
            protected BadReplyException(
                System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
                : base(info, context) { }
        }

        /// <summary>
        /// Set once by Dispose; every entry point checks it first and throws
        /// ObjectDisposedException when it is set.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Only creates the pipe object; nothing connects until Connect or the first command is
        /// sent.
        /// </summary>
        public Client()
        {
            // Targets a pipe named SharpService on the local machine; SafeWriteToPipe rebuilds the
            // stream with the same name after a failure.
            m_clientPipe = new NamedPipeClientStream("SharpService");
            m_clientLock = new object();
            m_disposed = false;
        }

        /// <summary>
        /// Each property access is a full round trip to the service. Reading it twice sends two
        /// commands, and any access may throw BadReplyException or TimeoutException like a direct
        /// call.
        /// </summary>
        public CommandManager.BlinkMode StatusLedBlinkMode
        {
            get { return GetStatusLedBlinkMode(); }
            set { SetStatusLedBlinkMode(value); }
        }

        /// <summary>
        /// Index 0 selects the first LED setting; StatusLedCovertMode2 below passes 1.
        /// </summary>
        public Boolean StatusLedCovertMode
        {
            get { return GetStatusLedCovertMode(0); }
            set { SetStatusLedCovertMode(0, value); }
        }

        public Boolean StatusLedCovertMode2
        {
            get { return GetStatusLedCovertMode(1); }
            set { SetStatusLedCovertMode(1, value); }
        }

        public CommandManager.IllumIDType IllumId
        {
            get { return GetIllumId(); }
        }

        public int IllumCtrlRev
        {
            get { return GetIllumCtrlRev(); }
        }

        public int IllumCtrlAssy
        {
            get { return GetIllumCtrlAssy(); }
        }

        public CommandManager.IllumCtrlModeType IllumCtrlMode
        {
            get { return GetIllumCtrlMode(); }
        }

        public int VideologyShutterMode
        {
            get { return GetVideologyShutterMode(); }
            set { SetVideologyShutterMode(value); }
        }

        /// <summary>
        /// Uses index 0 here and 1 in CameraSerialNumber2. The setter ignores any other index, see
        /// SetCameraSerialNumber.
        /// </summary>
        public string CameraSerialNumber
        {
            get { return GetCameraSerialNumber(0); }
            set { SetCameraSerialNumber(value, 0); }
        }

        public string CameraSerialNumber2
        {
            get { return GetCameraSerialNumber(1); }
            set { SetCameraSerialNumber(value, 1); }
        }

        /// <summary>
        /// The getter decodes the reply into a CalibrationData struct. The setter encodes the bytes
        /// with that struct's TypeConverter, see SetCalibrationData.
        /// </summary>
        public byte[] CalibrationData
        {
            get { return GetCalibrationData(0); }
            set { SetCalibrationData(value, 0); }
        }

        public byte[] CalibrationData2
        {
            get { return GetCalibrationData(1); }
            set { SetCalibrationData(value, 1); }
        }

        /// <summary>
        /// Aux inputs are numbered from 1, unlike the 0-based camera indices.
        /// </summary>
        public Boolean AuxInput1State
        {
            get { return GetAuxInputState(1); }
        }

        public Boolean AuxInput2State
        {
            get { return GetAuxInputState(2); }
        }

        /// <summary>
        /// If the reply is not a valid address, the getter yields IPAddress.None rather than
        /// throwing.
        /// </summary>
        public IPAddress SharpXBaseIpAddress
        {
            get { return GetSharpXBaseIpAddress(); }
            set { SetSharpXBaseIpAddress(value); }
        }

        public IPAddress SharpXSubnetMask
        {
            get { return GetSharpXSubnetMask(); }
            set { SetSharpXSubnetMask(value); }
        }

        public IPAddress SharpXGatewayIpAddress
        {
            get { return GetSharpXGatewayIpAddress(); }
            set { SetSharpXGatewayIpAddress(value); }
        }

        public Boolean SharpXInternalDhcpEnabled
        {
            get { return GetSharpXInternalDhcpEnabled(); }
            set { SetSharpXInternalDhcpEnabled(value); }
        }

        /// <summary>
        /// Unlike the other address getters, an unparsable reply yields IPAddress.Any here.
        /// </summary>
        public IPAddress SharpXDnsServerIpAddress
        {
            get { return GetSharpXDnsServerIpAddress(); }
            set { SetSharpXDnsServerIpAddress(value); }
        }

        /// <summary>
        /// Maps the service's location text to a board number: "Sbc1" gives 1, "Sbc2" gives 2, and
        /// anything else, null included, gives -1. The comparison is case-sensitive.
        /// </summary>
        public int CurrentSbc
        {
            get
            {
                string location = GetOwnLocation();
                if (location == "Sbc1")
                {
                    return 1;
                }
                if (location == "Sbc2")
                {
                    return 2;
                }
                return -1;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once because of m_disposed. The reader and writer are disposed only while the
        /// pipe is still connected, and then the pipe itself is closed. With disposing false, only
        /// the references are dropped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                m_disposed = true;
                if (disposing)
                {
                    if (m_clientPipe.IsConnected)
                    {
                        if (m_clientPipeWriter != null)
                        {
                            m_clientPipeWriter.Dispose();
                        }
                        if (m_clientPipeReader != null)
                        {
                            m_clientPipeReader.Dispose();
                        }
                    }
                    m_clientPipe.Close();
                }

                m_clientPipe = null;
                m_clientPipeReader = null;
                m_clientPipeWriter = null;
            }
        }

        /// <summary>
        /// Connect to the hal service. May fail after 3 attempts.
        /// 
        /// Timeout may be increased exponentialy on internal attempts.
        /// The initial timeout is kept for later reconnections.
        /// </summary>
        /// <param name="timeout">Timeout time (in Ms).</param>
        public void Connect(int timeout)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Resource was disposed.");
            }

            // Does nothing when the pipe is already connected, so a second Connect call neither
            // changes the stored timeout nor rebuilds the reader and writer.
            if (m_clientPipe.IsConnected == false)
            {
                // Stored before any doubling, so later automatic reconnects start again from this
                // value.
                m_connectionTimeout = timeout;
                int i;
                // Makes up to three tries. A TimeoutException or IOException doubles the wait for
                // the next try, e.g. 500 ms, then 1000, then 2000. Any other exception, except
                // ObjectDisposedException, retries with the same wait.
                for (i = 0; i < 3; i++)
                {
                    try
                    {
                        // NamedPipeClientStream.Connect with a timeout throws TimeoutException
                        // when the server does not accept in time.
                        m_clientPipe.Connect(timeout);                       
                    }
                    catch (Exception e)
                    {
                        if ((e is TimeoutException) || (e is IOException))
                        {
                            timeout *= 2;
                        }
                        else if (e is ObjectDisposedException)
                        {
                            // Outside a retry, a disposed pipe is reported as IOException, which
                            // SafeWriteToPipe's general handler answers by building a new pipe.
                            // During a retry the original exception is rethrown, and
                            // SafeWriteToPipe passes that type straight to the caller, so the
                            // retry is not repeated.
                            if (m_reconnecting == false)
                            {
                                throw new IOException();
                            }
                            throw;
                        }

                        continue;
                    }
                    break;
                }

                // Reached when all three tries failed without a fatal exception.
                if (m_clientPipe.IsConnected == false)
                {
                    throw new TimeoutException("Client was not able to connect to server after 3 attempts");
                }

                m_clientPipeReader = new StreamReader(m_clientPipe);
                // AutoFlush sends each command line at once; without it, the following ReadLine
                // would wait for a reply to text still sitting in the writer's buffer.
                m_clientPipeWriter = new StreamWriter(m_clientPipe)
                {
                    AutoFlush = true
                };
            }
        }

        /// <summary>
        /// Return the peer camera serial number.
        /// </summary>
        public string[] GetCameraSerialNumbers()
        {
            bool badValue = false;

            if (m_disposed)
            {
                throw new ObjectDisposedException("Resource was disposed.");
            }

            // Each slot keeps the last value read. A slot whose request fails with any other
            // BadReplyException keeps its earlier value, which on the first pass is null.
            string[] serialNumbers = new string[MaxNumberOfCameras];

            // Perform the verification as many times as it requires to get all the camera id
            for (uint j = 0; j < 3; j++)
            {
                // Get the serial numbers
                for (uint i = 0; i < MaxNumberOfCameras; i++)
                {
                    try
                    {
                        serialNumbers[i] = GetCameraSerialNumber(i);
                    }
                    catch (BadReplyException e)
                    {
                        // ValidateLine strips the "Error:" prefix, so a reply of "Error:camera not
                        // connected" arrives here as "camera not connected". It marks the slot
                        // empty instead of aborting the whole scan.
                        if (e.Message.Contains("camera not connected"))
                        {
                            serialNumbers[i] = string.Empty;
                        }
                    }
                }

                // Verify that no two cameras report the same serial number
                for (uint i = 0; i < serialNumbers.Length; i++)
                {
                    for (uint k = 0; k < i; k++)
                    {
                        // Empty slots never count as duplicates, but two slots that are both still
                        // null compare equal and do cause another pass. Example:
                        // {"A1","B2","A1",""} flags slots 0 and 2, so the scan repeats, at most
                        // three passes in all.
                        if (serialNumbers[i] == serialNumbers[k] && serialNumbers[i] != string.Empty && i != k)
                        {
                            badValue = true;
                        }
                    }
                }

                //Exit loop if there is no problems
                if (badValue == false)
                {
                    break;
                }
                // Reset so each pass is judged only on its own readings. After the third pass the
                // array is returned even if duplicates remain.
                badValue = false;
            }

            return serialNumbers;
        }

        public double GetVoltage(CommandManager.VoltagePoint voltagePoint)
        {
            // string.Format writes the enum member's name into the command text, for example
            // GetVoltage followed by the member name in parentheses.
            string reply = SafeWriteToPipe("GetVoltage({0})", voltagePoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public double GetIllumVoltage(CommandManager.VoltagePoint voltagePoint)
        {
            string reply = SafeWriteToPipe("GetIllumVoltage({0})", voltagePoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public double GetCurrent(CommandManager.CurrentPoint currentPoint)
        {
            // ToString gives the same member name that the format would produce for the bare enum
            // in the sibling methods.
            string reply = SafeWriteToPipe("GetCurrent({0})", currentPoint.ToString());
            return CommandManager.ConvertReply<double>(reply);
        }

        public double GetIllumCurrent(CommandManager.CurrentPoint currentPoint)
        {
            string reply = SafeWriteToPipe("GetIllumCurrent({0})", currentPoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public double GetTemperature(CommandManager.TemperaturePoint temperaturePoint)
        {
            string reply = SafeWriteToPipe("GetTemperature({0})", temperaturePoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public Boolean TestIoExpander(CommandManager.IoExpanderDevice ioExpanderDevice)
        {
            string reply = SafeWriteToPipe("TestIoExpander({0})", ioExpanderDevice);
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        public Boolean TestReset5V()
        {
            // The command text uses a lowercase v, unlike the method name.
            string reply = SafeWriteToPipe("TestReset5v()");
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        /// <summary>
        /// These string getters return the reply unparsed. The result is null when ReadLine reached
        /// the end of the pipe.
        /// </summary>
        public String GetMpuIp()
        {
            return SafeWriteToPipe("GetMpuIp()");
        }

        public String GetPeerIp()
        {
            return SafeWriteToPipe("GetPeerIp()");
        }

        public String GetPeerIp2()
        {
            return SafeWriteToPipe("GetPeerIp2()");
        }

        /// <summary>
        /// Sends the same GetPeerIp2 command as above, but with a camera index argument. Indices
        /// outside 0 to 3 are rejected before anything is sent.
        /// </summary>
        public String GetPeerIpByCam(int cameraNumber)
        {
            if (cameraNumber < 0 || cameraNumber > 3)
            {
                throw new ArgumentOutOfRangeException("GetPeerIpByCam: cameraNumber must be 0 to 3");
            }
            return SafeWriteToPipe("GetPeerIp2({0})", cameraNumber);
        }

        public String StartCameraLocate(int cameraNumber, int locateTime)
        {
            if (cameraNumber < 0 || cameraNumber > 3)
            {
                throw new ArgumentOutOfRangeException("StartCameraLocate: cameraNumber must be 0 to 3");
            }

            // locateTime is clamped to 0..65000 rather than rejected: 70000 is sent as 65000, and
            // -5 as 0.
            if (locateTime > 65000)
            {
                locateTime = 65000;
            }
            if (locateTime < 0)
            {
                locateTime = 0;
            }
            return SafeWriteToPipe("StartCameraLocate({0},{1})", cameraNumber, locateTime);
        }

        public string GetOwnLocation()
        {
            return SafeWriteToPipe("GetOwnLocation()");
        }

        /// <summary>
        /// The service command is named GetVersion, not GetHalServiceVersion.
        /// </summary>
        public String GetHalServiceVersion()
        {
            return SafeWriteToPipe("GetVersion()");
        }

        public String GetGpioVersion()
        {
            return SafeWriteToPipe("GetGpioVersion()");
        }

        public Boolean GetAuxInputState(int inputNumber)
        {
            if (inputNumber < 1 || inputNumber > 4)
            {
                throw new ArgumentOutOfRangeException("GetAuxInputState: inputNumber must be 1 to 4");
            }
            String reply = SafeWriteToPipe("GetAuxInputState({0})", inputNumber);
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        public Int32 GetAuxMaxInputs()
        {
            string reply = SafeWriteToPipe("GetAuxMaxInputs()");
            return CommandManager.ConvertReply<Int32>(reply);
        }

        public Boolean[] GetAuxInputStates()
        {
            string reply = SafeWriteToPipe("GetAuxInputStates()");
            // A null or empty reply gives null, not an empty array.
            if (string.IsNullOrEmpty(reply))
            {
                return null;
            }
            //some aux inputs may or may not be present, make sure the array is the right size
            var auxInputCount = reply.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Length;
            // Sized from the count of non-empty '|'-separated fields. "True|False|True" gives
            // three entries, and "True||False" gives two, because the empty field is dropped and
            // the later inputs shift down.
            var auxInputs = new Boolean[auxInputCount];

            // Element i-1 holds field i. The reply is split again on each pass with the same
            // options, so the indices line up with the count above.
            for (int i = 1; i <= auxInputCount; i++)
            {
                //keep x in 1 based index because firmware is 1 based
                auxInputs[i - 1] = CommandManager.ConvertReply<Boolean>(reply.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)[i - 1]);
            }
            return auxInputs;
        }

        /// <summary>
        /// For these commands the reply line is read and checked for "Error:" but is otherwise
        /// discarded.
        /// </summary>
        public void ResetMpu()
        {
            SafeWriteToPipe("ResetMpu()");
        }

        public void Shutdown()
        {
            SafeWriteToPipe("Shutdown()");
        }

        public void IpReload()
        {
            SafeWriteToPipe("IpReload()");
        }

        public IPAddress GetSbcIp(int sbc)
        {
            string reply = SafeWriteToPipe("GetSbcIp({0})", sbc);
            if (reply == null)
            {
                throw new Exception("GetSbcIp: pipe returned null (server stopped?)");
            }

            IPAddress ip;
            if (IPAddress.TryParse(reply, out ip))
            {
                return ip;
            }
            return IPAddress.None;
        }

        public Boolean IsCameraConnected(int camera)
        {
            string reply = SafeWriteToPipe("IsCameraConnected({0})", camera);
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        public string GetCameraSerialNumber(uint camera)
        {
            // The camera index goes out as its number, e.g. GetCameraSerialNumber(1). A "camera
            // not connected" error surfaces as BadReplyException, which GetCameraSerialNumbers
            // relies on.
            var reply = SafeWriteToPipe("GetCameraSerialNumber({0})", camera);
            return CommandManager.ConvertReply<String>(reply);
        }

        public void SetStatusLedCovertMode(uint camera, Boolean covertMode)
        {
            SafeWriteToPipe("SetStatusLedCovertMode({0},{1})", camera, covertMode);
        }

        public String[] GetFirmwareVersions(int formatNumber)
        {
            // Starts empty, so a null reply yields a zero-length array. Otherwise the reply is
            // split on ',' with empty entries kept, e.g. "a,b," gives three entries.
            String[] versionArray = new String[0];
            String reply = SafeWriteToPipe("GetFirmwareVersions({0})", formatNumber);
            if (reply != null) versionArray = reply.Split(FirmwareNewLine);
            return versionArray;
        }

        public String[] GetIllumData(int formatNumber)
        {
            // Parsed exactly like GetFirmwareVersions.
            String[] illumArray = new String[0];
            String reply = SafeWriteToPipe("GetIllumData({0})", formatNumber);
            if (reply != null)
                illumArray = reply.Split(FirmwareNewLine);

            return illumArray;
        }

        public byte[] GetCalibrationData(uint camera)
        {
            var reply = SafeWriteToPipe("GetCalibrationData({0})", camera);
            // The struct's Data bytes are returned exactly as the converter produced them.
            var CalDataStruct = CommandManager.ConvertReply<CommandManager.CalibrationData>(reply);
            return CalDataStruct.Data;
        }

        /// <summary>
        /// Sends a command through the communication pipe with the server.
        /// </summary>
        /// <param name="command">Command to send to the server.</param>
        /// <param name="arguments">Optionnal arguments.</param>
        /// <returns>Returns the response to the specified command.</returns>
        /// <exception cref="BadReplyException">When the server replies with an error or is busy.</exception>
        /// <exception cref="ObjectDisposedException">()</exception>
        /// <exception cref="TimeoutException">()</exception>
        private string SafeWriteToPipe(string command, params object[] arguments)
        {
            // Checked before taking the lock, so a disposed client throws even while another
            // thread holds the lock.
            if (m_disposed)
            {
                throw new ObjectDisposedException("Resource was disposed.");
            }

            string reply = null;
            // TryEnter does not wait, so a concurrent caller gets BadReplyException at once. The
            // lock is re-entrant, which lets the retry below call this method again while still
            // holding it.
            if (Monitor.TryEnter(m_clientLock) == false)
            {
                throw new BadReplyException("Resource busy.");
            }

            try
            {
                // Connects lazily with the stored timeout. Connect throws if it cannot connect, so
                // reaching the next check after it returns means the pipe is up.
                if (m_clientPipe.IsConnected == false)
                {
                    Connect(m_connectionTimeout);
                }

                if (m_clientPipe.IsConnected)
                {
                    // WriteLine treats command as a composite format string, so each argument's
                    // ToString text replaces {0}, {1} and so on. One line out is paired with
                    // exactly one line in; a reply left unread would be read as the answer to the
                    // next command.
                    m_clientPipeWriter.WriteLine(command, arguments);
                    reply = m_clientPipeReader.ReadLine();
                    // Runs before the reply is returned, so error replies never reach the parsers
                    // in the calling methods.
                    ValidateLine(reply);
                }
            }
            catch (BadReplyException)
            {
                // These three exception types go to the caller unchanged. Only other failures,
                // such as an IOException from a broken pipe, lead to the rebuild below.
                throw;
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (ObjectDisposedException)
            {
                throw;
            }
            catch (Exception)
            {
                // A failure during the retry itself goes to the caller instead of retrying again.
                if (m_reconnecting)
                {
                    throw;
                }
                //restart the pipe connection and retry the command
                if (m_disposed == false)
                {
                    // The reader and writer are released only on a still-connected pipe, as in
                    // Dispose. The old pipe is then closed and replaced, so the retry's Connect
                    // starts from an unconnected instance.
                    if (m_clientPipe.IsConnected)
                    {
                        if (m_clientPipeWriter != null)
                        {
                            m_clientPipeWriter.Dispose();
                        }
                        if (m_clientPipeReader != null)
                        {
                            m_clientPipeReader.Dispose();
                        }
                    }
                    m_clientPipe.Close();
                    m_clientPipe.Dispose();
                    m_clientPipe = new NamedPipeClientStream("SharpService");

                    // m_reconnecting makes Connect pass an ObjectDisposedException through
                    // unchanged during this retry. The retried reply is what this call returns. If
                    // the client was disposed meanwhile, nothing is retried and the method returns
                    // null.
                    m_reconnecting = true;
                    reply = SafeWriteToPipe(command, arguments);
                }
            }
            finally
            {
                // Runs for the inner call and again for the outer one. Each Monitor.Exit balances
                // one TryEnter, so the lock is free again once the outermost call returns.
                m_reconnecting = false;
                Monitor.Exit(m_clientLock);
            }
            return reply;
        }

        private CommandManager.BlinkMode GetStatusLedBlinkMode()
        {
            string reply = SafeWriteToPipe("GetStatusLedBlinkMode()");
            return CommandManager.ConvertReply<CommandManager.BlinkMode>(reply);
        }

        private void SetStatusLedBlinkMode(CommandManager.BlinkMode blinkMode)
        {
            SafeWriteToPipe("SetStatusLedBlinkMode({0})", blinkMode);
        }

        public Boolean GetStatusLedCovertMode(uint camera)
        {
            string reply = SafeWriteToPipe("GetStatusLedCovertMode({0})", camera);
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        private CommandManager.IllumIDType GetIllumId()
        {
            string reply = SafeWriteToPipe("GetIllumID()");
            return CommandManager.ConvertReply<CommandManager.IllumIDType>(reply);
        }

        private int GetIllumCtrlRev()
        {
            string reply = SafeWriteToPipe("GetIllumCtrlRev()");
            return CommandManager.ConvertReply<int>(reply);
        }
        private int GetIllumCtrlAssy()
        {
            string reply = SafeWriteToPipe("GetIllumCtrlAssy()");
            return CommandManager.ConvertReply<int>(reply);
        }
        private CommandManager.IllumCtrlModeType GetIllumCtrlMode()
        {
            string reply = SafeWriteToPipe("GetIllumCtrlMode()");
            return CommandManager.ConvertReply<CommandManager.IllumCtrlModeType>(reply);
        }

        private void SetVideologyShutterMode(int shutterMode)
        {
            SafeWriteToPipe("SetVideologyShutterMode({0})", shutterMode);
        }

        private int GetVideologyShutterMode()
        {
            string reply = SafeWriteToPipe("GetVideologyShutterMode()");
            return CommandManager.ConvertReply<int>(reply);
        }

        /// <summary>
        /// Only indices 0 and 1 map to a command name; any other index returns without sending
        /// anything. The name and the value are both format arguments, e.g.
        /// SetCameraSerialNumber2(X) for camera 1.
        /// </summary>
        private void SetCameraSerialNumber(string serialNumber, uint camera)
        {
            String action;
            switch (camera)
            {
                case 0:
                    action = "SetCameraSerialNumber";
                    break;
                case 1:
                    action = "SetCameraSerialNumber2";
                    break;
                default:
                    return;
            }
            SafeWriteToPipe("{0}({1})", action, serialNumber);
        }

        /// <summary>
        /// Follows the same index rule as SetCameraSerialNumber: indices other than 0 and 1 send
        /// nothing.
        /// </summary>
        private void SetCalibrationData(byte[] calibrationData, uint camera)
        {
            String action;
            switch (camera)
            {
                case 0:
                    action = "SetCalibrationData";
                    break;
                case 1:
                    action = "SetCalibrationData2";
                    break;
                default:
                    return;
            }

            // Encapsulate data in a stuct in command sent to the server
            var structData = new CommandManager.CalibrationData(calibrationData);
            
            // Format data
            var calDataConvertor = TypeDescriptor.GetConverter(typeof(CommandManager.CalibrationData));
            if (calDataConvertor == null)
            {
                throw new Exception("SetCalibrationData: can't get converter");
            }

            // The converter turns the struct into the single text argument. GetCalibrationData
            // reads replies back into the same struct type.
            SafeWriteToPipe("{0}({1})", action, calDataConvertor.ConvertToString(structData));
        }


        private IPAddress GetSharpXBaseIpAddress()
        {
            string reply = SafeWriteToPipe("GetSharpXBaseIPAddress()");
            // Same null and parse handling as GetSbcIp.
            if (reply == null)
            {
                throw new Exception("GetSharpXBaseIPAddress: pipe returned null (server stopped?)");
            }

            IPAddress ip;
            if (IPAddress.TryParse(reply, out ip))
            {
                return ip;
            }
            return IPAddress.None;
        }

        private void SetSharpXBaseIpAddress(IPAddress ipAddress)
        {
            // The address is written into the command through its ToString text.
            SafeWriteToPipe("SetSharpXBaseIPAddress({0})", ipAddress);
        }

        private IPAddress GetSharpXSubnetMask()
        {
            string reply = SafeWriteToPipe("GetSharpXSubnetMask()");
            if (reply == null)
            {
                throw new Exception("GetSharpXSubnetMask: pipe returned null (server stopped?)");
            }

            IPAddress ip;
            if (IPAddress.TryParse(reply, out ip))
            {
                return ip;
            }
            return IPAddress.None;
        }

        private void SetSharpXSubnetMask(IPAddress ipAddress)
        {
            SafeWriteToPipe("SetSharpXSubnetMask({0})", ipAddress);
        }
        private IPAddress GetSharpXGatewayIpAddress()
        {
            string reply = SafeWriteToPipe("GetSharpXGatewayIPAddress()");
            if (reply == null)
            {
                throw new Exception("GetSharpXGatewayIPAddress: pipe returned null (server stopped?)");
            }

            IPAddress ip;
            if (IPAddress.TryParse(reply, out ip))
            {
                return ip;
            }
            return IPAddress.None;
        }

        private void SetSharpXGatewayIpAddress(IPAddress ipAddress)
        {
            SafeWriteToPipe("SetSharpXGatewayIPAddress({0})", ipAddress);
        }

        private Boolean GetSharpXInternalDhcpEnabled()
        {
            string reply = SafeWriteToPipe("GetSharpXInternalDhcpEnabled()");
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        private void SetSharpXInternalDhcpEnabled(Boolean enabled)
        {
            SafeWriteToPipe("SetSharpXInternalDhcpEnabled({0})", enabled);
        }

        private void SetSharpXDnsServerIpAddress(IPAddress ipAddress)
        {
            SafeWriteToPipe("SetSharpXDnsServerIPAddress({0})", ipAddress);
        }

        private IPAddress GetSharpXDnsServerIpAddress()
        {
            string reply = SafeWriteToPipe("GetSharpXDnsServerIPAddress()");
            if (reply == null)
            {
                throw new Exception("GetSharpXDnsServerIpAddress: pipe returned null (server stopped?)");
            }

            IPAddress ip;
            if (IPAddress.TryParse(reply, out ip))
            {
                return ip;
            }
            
            return IPAddress.Any;
        }

        public void SetSharpXAccumType(string type)
        {
            SafeWriteToPipe("SetSharpXAccumType({0})", type);
        }

        public void SnapshotSharpXPeriodic(string source)
        {
            SafeWriteToPipe("SnapshotSharpXPeriodic({0})", source);
        }

        public DateTime GetSharpXLogTime()
        {
            string reply = SafeWriteToPipe("GetSharpXLogTime()");
            return CommandManager.ConvertReply<DateTime>(reply);
        }

        public DateTime GetSharpXHwTime()
        {
            string reply = SafeWriteToPipe("GetSharpXHwTime()");
            return CommandManager.ConvertReply<DateTime>(reply);
        }

        public double GetSharpXVoltage(string vPoint)
        {
            // The point name is sent exactly as given, with no local check.
            string reply = SafeWriteToPipe("GetSharpXVoltage({0})", vPoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public double GetSharpXCurrent(string iPoint)
        {
            string reply = SafeWriteToPipe("GetSharpXCurrent({0})", iPoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public double GetSharpXTemperature(string tPoint)
        {
            string reply = SafeWriteToPipe("GetSharpXTemperature({0})", tPoint);
            return CommandManager.ConvertReply<double>(reply);
        }

        public bool GetRelay(uint relay)
        {
            string reply = SafeWriteToPipe("GetRelay({0})", relay);
            return CommandManager.ConvertReply<bool>(reply);
        }

        public void SetRelay(uint relay, bool state)
        {
            // bool.ToString gives "True" or "False", the same text the format produces for a bare
            // bool in the other setters.
            SafeWriteToPipe("SetRelay({0},{1})", relay, state.ToString());
        }

        public double GetThresholdVoltage()
        {
            string reply = SafeWriteToPipe("GetThresholdVoltage()");
            return CommandManager.ConvertReply<double>(reply);
        }

        public void SetThresholdVoltage(double voltage)
        {
            // The double is formatted with the invariant culture, so its decimal separator is
            // always a dot.
            SafeWriteToPipe("SetThresholdVoltage({0})", voltage.ToString(CultureInfo.InvariantCulture));
        }

        public bool IsMotoScanModeOn()
        {
            string reply = SafeWriteToPipe("IsMotoScanModeOn()");
            return CommandManager.ConvertReply<bool>(reply);
        }

        public void SetMezzIoExpanderPin(uint pin, bool state)
        {
            SafeWriteToPipe("SetMezzIoExpanderPin({0},{1})", pin, state.ToString());
        }

        public bool GetMezzIoExpanderPin(uint pin)
        {
            var reply = SafeWriteToPipe("GetMezzIoExpanderPin({0})", pin);
            return CommandManager.ConvertReply<bool>(reply);
        }

        public void ToggleRelay(uint relay, uint duration, bool state)
        {
            // Arguments are sent in the order relay, duration, then state.
            SafeWriteToPipe("ToggleRelay({0},{1},{2})", relay, duration, state.ToString());
        }

        public Boolean SetModemConfig(Lantedor.Sharp.Hal.Gpio.CommandManager.ModemConfig modemConfig)
        {

            // The struct is flattened into one text argument using '|' and ','. GetModemConfig
            // reads it back with the same pair of characters.
            var parameter = Lantedor.Sharp.Hal.Gpio.CommandManager.ConvertFromStructToString(modemConfig, FirmwareSeparator, FirmwareNewLine);
            String reply = SafeWriteToPipe("SetModemConfig({0})", parameter );
            return CommandManager.ConvertReply<Boolean>(reply);
        }

        public CommandManager.ModemConfig GetModemConfig()
        {
            var reply = SafeWriteToPipe("GetModemConfig()");
            // The struct starts at its default values before the reply, null included, is handed
            // to ConvertFromStringToStruct.
            CommandManager.ModemConfig modemConfig = new CommandManager.ModemConfig();
            Lantedor.Sharp.Hal.Gpio.CommandManager.ConvertFromStringToStruct(reply, ref modemConfig, FirmwareSeparator, FirmwareNewLine);
            return modemConfig;
        }

        public CommandManager.ModemStatusType SetModemMode(Lantedor.Sharp.Hal.Gpio.CommandManager.ModemModeType modemMode)
        {
            // Stays 0 when the reply is null; otherwise ConvertFromStringToEnum sets it from the
            // reply text.
            CommandManager.ModemStatusType status = 0;
            String reply = SafeWriteToPipe("SetModemMode({0})", modemMode);
            if(reply != null)
            {
                Lantedor.Sharp.Hal.Gpio.CommandManager.ConvertFromStringToEnum(reply, out status);
            }
            return status;
        }

        public CommandManager.ModemStatusType GetModemStatus()
        {
            CommandManager.ModemStatusType status = 0;
            String reply = SafeWriteToPipe("GetModemStatus()");
            if (reply != null)
            {
                Lantedor.Sharp.Hal.Gpio.CommandManager.ConvertFromStringToEnum(reply, out status);
            }
            return status;
        }

        public CommandManager.ModemMetrics GetModemMetrics()
        {
            var reply = SafeWriteToPipe("GetModemMetrics()");
            CommandManager.ModemMetrics modemMetrics = new CommandManager.ModemMetrics();
            Lantedor.Sharp.Hal.Gpio.CommandManager.ConvertFromStringToStruct(reply, ref modemMetrics, FirmwareSeparator, FirmwareNewLine);
            return modemMetrics;
        }

        public Boolean SendModemCommand(String commandText, Int32 timeout, out String parameter)
        {
            // Format the command for it to be sent as a string
            commandText = commandText.Replace("\r\n", "");
            // Line breaks are removed and commas become '|', so the only comma left separates the
            // modem text from the timeout. For example, "AT+A=1,2\r\n" with 5000 is sent as
            // SendModemCommand(AT+A=1|2,5000).
            commandText = commandText.Replace(","  , FirmwareSeparator.ToString());

            // Server call
            parameter = SafeWriteToPipe("SendModemCommand({0},{1})",commandText, timeout);
            if (parameter != null)
            {
                // The reply is mapped back in the other direction: ',' becomes CRLF first, then
                // '|' becomes ','.
                parameter = parameter.Replace(FirmwareNewLine.ToString(), "\r\n");
                parameter = parameter.Replace(FirmwareSeparator.ToString(), ",");
                // Success is judged only by "OK" appearing anywhere in the reply. A null reply
                // gives false and leaves parameter null.
                return parameter.Contains("OK");
            }

            return false;
        }

        public void SetLprSystemStatus(Boolean state)
        {
           SafeWriteToPipe("SetLprSystemStatus({0})", state);
        }

        public void SetServerConnectivityStatus(Boolean state)
        {
            SafeWriteToPipe("SetServerConnectivityStatus({0})", state);
        }

        public void PlateRead(CommandManager.CameraOrientationType camera)
        {
            // The orientation enum is sent by its member name.
            SafeWriteToPipe("PlateRead({0})", camera);
        }

        /// <summary>
        /// A null line passes without a check. For "Error:timeout" the exception message is
        /// "timeout", with the six prefix characters removed.
        /// </summary>
        private void ValidateLine(String line)
        {
            if (line != null && line.StartsWith("Error:"))
            {
                throw new BadReplyException(line.Substring(6));
            }
        }
    }
}
