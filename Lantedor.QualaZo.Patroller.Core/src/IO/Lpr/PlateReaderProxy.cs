/*
 * Keeps one WCF duplex channel open to a plate reader service and forwards nearly every service
 * operation over it. A background thread builds the channel factory and channel, registers this
 * machine as a client and confirms that registration. It then checks the reader's serial number,
 * starts the keep-alive timer and ends. The timer, a channel fault or a failed check sends control
 * back to that thread through InitializeConnectionThread. Connection state is a volatile field
 * written by all these threads, while status changes are deduplicated and queued so that
 * ConnectionChanged is raised off the caller's thread. Events from the callback object are relayed
 * to this class's own subscribers.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Constants;
using Lantedor.QualaZo.Common.ServiceModel.Bindings;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Threading;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;

using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;

using PlateReaderInterface = Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using QualaZo.Common.Objects.PlateReader.Service.Interface;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    /// <summary>
    /// Handles connection and communication with the plateReaderWCF service.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class PlateReaderProxy : PlateReaderServiceExtended, PlateReaderInterface.PlateReaderService, IDisposable
    {
        #region Constants
        /// <summary>
        /// Source name passed to every MessageManager post made by the Log helpers below.
        /// </summary>
        private const string LogName = "PlateReaderProxy";
        private const string PlateReaderWcfAddressFormat = "net.tcp://{0}:{1}/PlateReader/";
        #endregion

        #region Fields
        /// <summary>
        /// Random per-instance id, passed as extra info in the constructor and Dispose debug logs
        /// so that the lines of different proxy instances can be told apart.
        /// </summary>
        public Guid ObjectId = Guid.NewGuid();

        /// <summary>
        /// Sent as the Application of the client registered in InitializeConnection. It also
        /// decides whether the connection thread enables every LPR camera or disables the ones that
        /// have no orientation.
        /// </summary>
        private readonly ApplicationType m_applicationType;
        /// <summary>
        /// Queue that carries ConnectionChangedAsyncObj items from ChangeStateAsync to
        /// DynamicInvokeSetConnectionStatus, so ConnectionChanged subscribers never run on the
        /// timer, fault or connection thread that noticed the change.
        /// </summary>
        private readonly AsyncProcess m_asyncProcess;
        /// <summary>
        /// Built once in the constructor and reused for every channel factory created on reconnect.
        /// It also appears in every log line through GetContextDescription.
        /// </summary>
        private readonly EndpointAddress m_endPointRemoteAddress;
        /// <summary>
        /// Camera name to orientation, filled once from the settings. InitializeConnection uses it
        /// to pick the orientation sent in the registration. The connection thread uses it to
        /// decide which cameras stay enabled, and GetCameraOrientation uses it for lookups. Keys
        /// are stored exactly as given.
        /// </summary>
        private readonly Dictionary<string, PlateReaderInterface.CameraOrientationType> m_cameraOrientationMap = new Dictionary<string, PlateReaderInterface.CameraOrientationType>();
        private readonly string m_plateReaderName;
        /// <summary>
        /// Guards only the PlateReaderService property, so reads and writes of the channel
        /// reference are atomic across the connection thread, the timer thread and callers.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Serializes ChangeStateAsync, so that comparing and storing m_connectionStatus and
        /// queuing the change happen as one step.
        /// </summary>
        private readonly object m_statusLock = new object();
        /// <summary>
        /// Serializes starting the connection thread against Dispose, so a new thread cannot be
        /// started while Dispose is signalling and joining the old one.
        /// </summary>
        private readonly object m_threadLock = new object();
        /// <summary>
        /// Starts set. InitializeConnectionThread resets it before each thread start, so the
        /// 5-second Wait in the retry loop really pauses; Dispose sets it again so that Wait
        /// returns at once.
        /// </summary>
        private readonly ManualResetEventSlim m_stopEvent = new ManualResetEventSlim(true);

        private DuplexChannelFactory<PlateReaderInterface.PlateReaderService> m_channelFactory;
        /// <summary>
        /// Written without a lock by the connection thread, the keep-alive timer, ChannelFaulted
        /// and InitializeConnection. It is volatile so that every forwarding method reads the
        /// latest value through GetConnectedState.
        /// </summary>
        private volatile ConnectionState m_connectionState;
        /// <summary>
        /// Last status queued for notification. It is read and written only under m_statusLock in
        /// ChangeStateAsync, which skips a status equal to it.
        /// </summary>
        private ConnectionStatus m_connectionStatus;
        private Thread m_connectionThread;
        private volatile bool m_disposed;
        /// <summary>
        /// Created disabled in the constructor. InitKeepAliveTimer arms it, StopKeepAliveTimer
        /// disarms it, and each tick calls TestConnection on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer m_keepAliveTimer;
        /// <summary>
        /// Created on the first connection attempt and kept for later reconnects, so its event
        /// subscriptions are made only once. It is released only in Dispose.
        /// </summary>
        private PlateReaderCallback m_plateReaderCallback;
        /// <summary>
        /// Backing field of PlateReaderService. Read and write it only through that property so
        /// that m_lock is held.
        /// </summary>
        private PlateReaderInterface.PlateReaderService m_plateReaderService;
        /// <summary>
        /// Serial number recorded on the first successful connection. Later connections compare
        /// against it, and it is sent with every ConnectionChanged notification.
        /// </summary>
        private string m_serialNumber;

        /// <summary>
        /// Set after a null channel has been logged and cleared on the next good channel, so the
        /// 5-second retry loop logs that condition only once per outage.
        /// </summary>
        private bool m_reportedNullChannel;
        #endregion

        #region Events
        /// <summary>
        /// Raised with the callback's own sender and arguments whenever the service reports a best
        /// plate service change.
        /// </summary>
        public event EventHandler<LicensePlateReaderServiceChangedEventArgs> BestPlateServiceChanged;
        public event EventHandler<ClientAddedEventArgs> ClientAdded;
        public event EventHandler<ClientRemovedEventArgs> ClientRemoved;
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
        /// <summary>
        /// Asked through IsTireImageNeeded with the image time and this reader's host address. Any
        /// subscriber returning true makes the answer true.
        /// </summary>
        public event Func<DateTime, string, bool> IsTireImageNeededDelegate;
        /// <summary>
        /// Raised for each tire image from the callback, after SourceUrl has been overwritten with
        /// this reader's host address.
        /// </summary>
        public event EventHandler<TireImageEventArgs> NewTireImageReceived;
        #endregion

        #region Properties

        public ConnectionState ConnectionState
        {
            get
            {
                return m_connectionState;
            }
        }

        public string PlateReaderName
        {
            get
            {
                return m_plateReaderName;
            }
        }

        /// <summary>
        /// Current channel, or null while disconnected or between attempts. Callers should copy it
        /// into a local once, as TestConnection and ConnectToPlateReaderRun do, because another
        /// thread may set it to null between two reads.
        /// </summary>
        private PlateReaderInterface.PlateReaderService PlateReaderService
        {
            get
            {
                lock (m_lock)
                {
                    return m_plateReaderService;
                }
            }

            set
            {
                lock (m_lock)
                {
                    m_plateReaderService = value;
                }
            }
        }
        #endregion

        #region CTOR - DTOR
        public PlateReaderProxy(string hostAddress, IEnumerable<OrientationPerCameraSettings> orientationPerCameraSetting, ApplicationType applicationType)
        {
            // Logs the raw host string before it is parsed, so a malformed address that makes the
            // constructor throw still leaves a trace.
            LogDebug(String.Format("Ctor('{0}')", hostAddress), ObjectId.ToString());
            // The status queue is created first because DynamicInvokeSetConnectionStatus must be
            // in place before any state change can be queued.
            m_asyncProcess = new AsyncProcess(10, DynamicInvokeSetConnectionStatus, false, 1000);
            // The raw host string, possibly with ":port", stays the reader's name. It is used as
            // the SourceUrl and as the name in connection events.
            m_plateReaderName = hostAddress;
            m_applicationType = applicationType;

            if (orientationPerCameraSetting != null)
            {
                foreach (OrientationPerCameraSettings setting in orientationPerCameraSetting)
                {
                    // Dictionary.Add throws ArgumentException if two settings share the same
                    // camera name, and that exception leaves the constructor. Orientations are
                    // converted to the service's enum here, once.
                    m_cameraOrientationMap.Add(setting.LprCameraName, setting.CameraOrientation.ConvertEnum());
                }
            }

            // Check for port. Use hardcoded peer port if not found in input string...
            string scPlateReaderEndpoint;
            if (hostAddress.Contains(":"))
            {
                var scAddress = hostAddress.Split(':');
                scPlateReaderEndpoint = string.Format(CultureInfo.InvariantCulture, PlateReaderWcfAddressFormat, scAddress[0], int.Parse(scAddress[1]));
            }
            else //...generate full WCF url
            {
                scPlateReaderEndpoint = string.Format(CultureInfo.InvariantCulture, PlateReaderWcfAddressFormat, hostAddress, Constants.PlateReaderDefaultConnectionPort);
            }
            // Add endpoint...
            m_endPointRemoteAddress = new EndpointAddress(scPlateReaderEndpoint);

            // Initialize the keep alive timer
            m_keepAliveTimer = new System.Threading.Timer(TestConnection, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Standard dispose pattern. Dispose(true) does the work, and the finalizer is suppressed
        /// because no unmanaged state remains afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call returns here, so threads, timers and the channel are torn down only
            // once.
            if (m_disposed)
            {
                return;
            }

            LogDebug(string.Format("Dispose(bool disposing={0})", disposing), ObjectId.ToString());
            // Set before anything else so that the retry loop, TestConnection and
            // InitializeConnectionThread all see it and stop doing work while teardown runs.
            m_disposed = true;

            if (disposing)
            {
                try
                {
                    lock (m_threadLock)
                    {
                        //Signal the connection thread that we are closing and close it.
                        m_stopEvent.Set();
                        if (m_connectionThread != null)
                        {
                            // The thread gets 500 ms to leave its 5-second wait after the stop
                            // event is set. If it is stuck inside a blocking WCF call, it is
                            // aborted; the retry loop catches ThreadAbortException and logs the
                            // cancellation. A further join of up to 5 seconds then follows.
                            if (!m_connectionThread.Join(500))
                            {
                                m_connectionThread.Abort();
                                m_connectionThread.Join(5000);
                                m_connectionThread = null;
                            }
                        }
                    }

                    // Disposed only after the connection thread has been joined or aborted, so
                    // that thread is not left waiting on a disposed event.
                    m_stopEvent.Dispose();

                    if ((m_keepAliveTimer != null))
                    {
                        m_keepAliveTimer.Dispose();
                        m_keepAliveTimer = null;
                    }

                    #region Unsubscribe from event
                    // Handlers are removed before the callback is disposed, so late server
                    // callbacks arriving during teardown do not reach this object's subscribers.
                    if (m_plateReaderCallback != null)
                    {
                        m_plateReaderCallback.BestPlateServiceChanged -= HandleBestPlateServiceChanged;
                        m_plateReaderCallback.NewTireImageReceived -= HandleNewTireImage;
                        m_plateReaderCallback.IsTireImageNeededDelegate -= IsTireImageNeeded;
                        m_plateReaderCallback.Dispose();
                        m_plateReaderCallback = null;
                    }

                    // Runs last, while m_connectionState may still read Connected, so the client
                    // registration is removed and the factory closed rather than aborted.
                    UnallocateConnectionMembers();

                    #endregion
                }
                catch (Exception ex)
                {
                    // Any failure during teardown is logged and swallowed, so Dispose never throws
                    // to its caller.
                    LogWarning("Faulted exception in Dispose", ex);
                }

                LogInfo("PlateReader proxy disposed");
            }
        }

        #endregion

        #region Public methods

        public void AddClient(PlateReaderClient client)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.AddClient(new PlateReaderClient
                    {
                        ClientName = client.ClientName,
                        Version = Product.Version.ToString(2),
                        CameraOrientation = client.CameraOrientation,
                        Application = ApplicationType.Patroller,
                        SourceUrl = client.SourceUrl,
                        PatrollerSntpPort = SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort
                    });
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in AddClient (" + client.SourceUrl + ")", ex);
            }
        }

        /// <summary>
        /// Callback target of m_asyncProcess. Items that are not ConnectionChangedAsyncObj are
        /// ignored.
        /// </summary>
        public void DynamicInvokeSetConnectionStatus(IAsyncObj obj)
        {
            var cs = obj as ConnectionChangedAsyncObj;
            if (cs != null)
            {
                ConnectionStatus connectionStatus = cs.ConnectionStatus;
                SetConnectionStatus(connectionStatus);
            }
        }

        /// <summary>
        /// The pattern used by most forwards follows: the call is made only while the cached state
        /// is Connected and a channel exists. A disconnected state, a missing channel or any
        /// exception gives false, and exceptions are logged rather than thrown.
        /// </summary>
        public bool EndRecording(string cameraName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.EndRecording(cameraName) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in EndRecording", ex);
                return false;
            }
        }

        public bool EndSavingPlateInfo(string cameraName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.EndSavingPlateInfo(cameraName) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in EndSavingPlateInfo", ex);
                return false;
            }
        }

        public bool ExistsClient(string clientName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.ExistsClient(clientName) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in ExistsClient", ex);
                return false;
            }
        }

        public bool ExistsMoreRecentImage(string cameraName, DateTime timestamp)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.ExistsMoreRecentImage(cameraName, timestamp) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in ExistsMoreRecentImage", ex);
                return false;
            }
        }

        public string GetAssociatedCameraName(string lprCameraName, LprAssociatedType lprAssociated)
        {
            try
            {
                // Reference-returning forwards use the same pattern with null as the neutral
                // result, so callers must handle null both when disconnected and after a failed
                // call.
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetAssociatedCameraName(lprCameraName, lprAssociated) : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetAssociatedCameraName", ex);
                return null;
            }
        }

        public bool GetCameraEnabled(string cameraName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.GetCameraEnabled(cameraName) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetCameraEnabled", ex);
                return false;
            }
        }

        public PlateReaderServiceCameraInfo GetCameraInfo(string cameraName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetCameraInfo(cameraName) : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetCameraInfo", ex);
                return null;
            }
        }

        public Dictionary<string, PlateReaderServiceCameraInfo> GetCameraInfos(bool lprOnly)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetCameraInfos(lprOnly) : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetCameraInfos", ex);
                return null;
            }
        }

        public string[] GetCameraNames()
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetCameraNames() : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetCameraNames", ex);
                return null;
            }
        }

        /// <summary>
        /// Lookup that needs no connection, made by a linear scan comparing upper-cased names. For
        /// example, "front" matches a setting named "FRONT". It returns None when nothing
        /// matches; a null clientName throws from ToUpper and is not caught.
        /// </summary>
        public CameraOrientationType GetCameraOrientation(string clientName)
        {
            foreach (var value in m_cameraOrientationMap)
            {
                if (value.Key.ToUpper().Equals(clientName.ToUpper()))
                {
                    return value.Value;
                }
            }
            return CameraOrientationType.None;
        }

        public Dictionary<string, PlateReaderServiceCameraInfo> GetCamerasFromName()
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetCamerasFromName() : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetCamerasFromName", ex);
                return null;
            }
        }

        public PlateReaderClient[] GetClients()
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetClients() : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetClients", ex);
                return null;
            }
        }

        /// <summary>
        /// Unlike most forwards, this does not check the cached state, so it asks the service
        /// directly whenever a channel object exists and returns false without one.
        /// </summary>
        public bool GetConnected()
        {
            try
            {
                //if connected add timeout in backgroundworker
                return PlateReaderService?.GetConnected() ?? false;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetConnectedToPlateReader", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the cached state written by the connection, timer and fault paths. It reflects
        /// the last check, not a live round-trip.
        /// </summary>
        public ConnectionState GetConnectedState()
        {
            return m_connectionState;
        }

        public string[] GetContextCameraNames()
        {
            try
            {
                // Needs only a channel, not a confirmed connection. A missing channel or a failed
                // call gives an empty array instead of null, so callers can iterate the result
                // directly.
                return PlateReaderService?.GetContextCameraNames().ToArray() ?? new List<string>().ToArray();
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetContextCameraNames", ex);
                return new List<string>().ToArray();
            }
        }

        /// <summary>
        /// Gets the exposure in usec
        /// </summary>
        /// <param name="cameraName"> </param>
        public int GetExposure(string cameraName)
        {
            try
            {
                // The ternary binds last, so a missing channel and a disconnected state both give
                // -1. That is the neutral result callers must test for, since 0 could be a real
                // exposure.
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetExposure(cameraName) ?? -1 : -1;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetExposure", ex);
                return -1;
            }
        }

        public string GetFirmwareVersion()
        {
            try
            {
                // Answered whenever a channel exists, even before the connection check confirms
                // it. An empty string stands for "unknown" in both the no-channel and the failure
                // cases.
                return PlateReaderService?.GetFirmwareVersion() ?? string.Empty;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetFirmwareVersion", ex);
                return string.Empty;
            }
        }

        public ComponentFirmwareVersion[] GetComponentFirmwareVersions()
        {
            try
            {
                // With no channel the null-conditional gives null. The empty array is returned
                // only when the call throws.
                return PlateReaderService?.GetComponentFirmwareVersions();
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetFirmwareVersions", ex);
            }

            return new ComponentFirmwareVersion[0];
        }

        public double GetGain(string cameraName)
        {
            try
            {
                // 0 is the neutral result here when disconnected, without a channel or after an
                // exception.
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetGain(cameraName) ?? 0 : 0;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in SetExposure", ex);
                return 0;
            }
        }

        public PlateReaderServiceRawImage GetLastImage(string cameraName, bool getLpr)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetLastImage(cameraName, getLpr) : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetLastImage", ex);
            }

            return null;
        }

        public PlateReaderServiceRawImage GetLastImageAndResize2(string cameraName, ImageResizeParameters resizeParams, bool getLpr)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetLastImageAndResize2(cameraName, resizeParams, getLpr) : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetLastImageAndResize", ex);
            }

            return null;
        }

        /// <summary>
        /// The ref image is left untouched when disconnected. It is set to null only when the
        /// service call throws, so callers should not treat an unchanged image as fresh.
        /// </summary>
        public void GetLastImageAndResize(string cameraName, ref PlateReaderServiceRawImage image, bool resize, bool getLpr)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.GetLastImageAndResize(cameraName, ref image, resize, getLpr);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetLastImageAndResize", ex);
                image = null;
            }
        }

        public PlateReaderServiceLicensePlate GetLastPlate(string cameraName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetLastPlate(cameraName) : null;
            }
            catch (Exception ex)
            {
                LogWarning("exception in GetLastPlate", ex);
                return null;
            }
        }

        public object GetLoadedExtension()
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetLoadedExtension() : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetLoadedExtension", ex);
                return null;
            }
        }

        public string[] GetLprCameraNames()
        {
            try
            {
                return PlateReaderService?.GetLprCameraNames().ToArray() ?? new List<string>().ToArray();
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetLprCameraNames", ex);
                return new List<string>().ToArray();
            }
        }

        public bool GetLprPaused()
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.GetLprPaused() ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetLprPaused", ex);
                return false;
            }
        }

        public string GetMachineName()
        {
            return m_plateReaderName;
        }

        /// <summary>
        /// Always returns -1 without calling the service, whatever the arguments.
        /// </summary>
        public int GetMaxHorizontalGradient(string cameraName, int width, int height, byte[] pixels)
        {
            // We do not pre-calculate the horizontal gradient on the server when resizing is off
            // anyways and it slows the overall process way too much to warrant its existence
            return -1;
        }

        public PlateReaderServiceRawImage GetNewLastImage2(string cameraName, DateTime timestamp)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetNewLastImage2(cameraName, timestamp) : null;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetNewLastImage", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns true only when connected and the service reports a newer image. After an
        /// exception the ref image is cleared to null and false is returned.
        /// </summary>
        public bool GetNewLastImage(string cameraName, ref PlateReaderServiceRawImage image, DateTime timestamp)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.GetNewLastImage(cameraName, ref image, timestamp) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetNewLastImage", ex);
                image = null;
            }
            return false;
        }

        /// <summary>
        /// Forwarded without the connected check. On failure index becomes -1 and null is returned,
        /// which callers can use to stop stepping through wheel images.
        /// </summary>
        public PlateReaderServiceRawImage GetNextWheelImage(string cameraName, ref int index)
        {
            try
            {
                return PlateReaderService?.GetNextWheelImage(cameraName, ref index);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetNextWheelImage", ex);
                index = -1;
            }
            return null;
        }

        public double GetPixelAverage(string cameraName, PixelAverageType pixelAverage)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetPixelAverage(cameraName, pixelAverage) ?? 0 : 0;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetPixelAverage", ex);
                return 0;
            }
        }

        public double GetRate(string cameraName, PlateReaderInterface.RateType rate)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected ? PlateReaderService?.GetRate(cameraName, rate) ?? 0 : 0;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetRate", ex);
                return 0;
            }
        }

        public string GetSerialNumber()
        {
            try
            {
                // Reads the property twice, so the channel can change between the null test and
                // the call. A resulting exception is caught and gives an empty string.
                return PlateReaderService == null ? string.Empty : PlateReaderService.GetSerialNumber();
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetSerialNumber", ex);
                return string.Empty;
            }
        }

        public string GetSoftwareVersion()
        {
            try
            {
                return PlateReaderService?.GetSoftwareVersion() ?? string.Empty;
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetSoftwareVersion", ex);
                return string.Empty;
            }
        }

        public string[] GetTireCameraNames()
        {
            try
            {
                return PlateReaderService?.GetTireCameraNames().ToArray() ?? new List<string>().ToArray();
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetTireCameraNames", ex);
                return new List<string>().ToArray();
            }
        }

        public bool GetUseAutoExposure()
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.GetUseAutoExposure() ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in GetUseAutoExposure", ex);
                return false;
            }
        }

        public void Initialize()
        {
            //does nothing
        }

        /// <summary>
        /// The single entry point for (re)connecting, used by the timer, by channel faults and by
        /// the connection thread itself. When called from the running connection thread, the
        /// IsAlive check makes it return at once, so a failing check inside InitializeConnection
        /// never starts a second thread.
        /// </summary>
        public void InitializeConnectionThread()
        {
            lock (m_threadLock)
            {
                if (m_disposed) return; //Don't bother.

                if (m_connectionThread != null && m_connectionThread.IsAlive)
                {
                    return; // Already connecting!
                }

                // Keep-alive ticks are stopped while reconnecting, so TestConnection does not
                // probe a channel that is being torn down and rebuilt. The connection thread arms
                // the timer again only after it succeeds.
                StopKeepAliveTimer();

                // Start a new thread to try to connect...
                m_connectionThread = new Thread(ConnectToPlateReaderRun)
                {
                    Name = "ConnectToPlateReader",
                    IsBackground = true // Don't keep the process open if the main thread is closed.
                };

                // Reset must come before Start. Otherwise the new thread's first 5-second Wait
                // could return immediately on an event still set from construction or a previous
                // run.
                m_stopEvent.Reset();
                m_connectionThread.Start();
            }
        }

        /// <summary>
        /// Forwarded whenever a channel exists. A missing channel or a failed call gives null.
        /// </summary>
        public string ReadAllText(string path)
        {
            try
            {
                return PlateReaderService?.ReadAllText(path);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in ReadAllText", ex);
                return null;
            }
        }

        public void RemoveClient(string clientName)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.RemoveClient(clientName);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in RemoveClient", ex);
            }
        }

        /// <summary>
        /// Unlike the other forwards, nothing here is caught and there is no null check, so a
        /// missing channel or a failed call reaches the caller as an exception.
        /// </summary>
        public void SaveFile(string path, string contents)
        {
            PlateReaderService.SaveFile(path, contents);
        }

        public void SetCameraEnabled(string cameraName, bool enabled)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.SetCameraEnabled(cameraName, enabled);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in SetCameraEnabled", ex);
            }
        }

        /// <summary>
        /// Sets the exposure in usec
        /// </summary>
        /// <returns>false if none succeeded</returns>
        public bool SetExposure(string cameraName, int exposure)
        {
            try
            {
                // True only when connected and the service reports success. Disconnection and
                // exceptions both give false.
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.SetExposure(cameraName, exposure) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in SetExposure", ex);
                return false;
            }
        }

        public void SetGain(string cameraName, double gain)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.SetGain(cameraName, gain);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in SetExposure", ex);
            }
        }

        public void SetLprPaused(bool enabled)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.SetLprPaused(enabled);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in SetLprPaused", ex);
            }
        }

        [Obsolete("Disabled since SharpOS 10 see #2478556")]
        public void SetShutterSpeed(int shutterSpeed)
        {
            // do nothing since this is not supported anymore but we must keep the method 'cause other wcf consumer still use it
        }

        [Obsolete("Disabled since SharpOS 10 see #2478556")]
        public void SetShutterSpeedToAuto()
        {
            // do nothing since this is not supported anymore but we must keep the method 'cause other wcf consumer still use it
        }

        public void SetUseAutoExposure(bool enabled)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.SetUseAutoExposure(enabled);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in SetUseAutoExposure", ex);
            }
        }

        /// <summary>
        /// Forwarded without the connected check. Failures are logged only, so callers get no sign
        /// of whether synchronization started.
        /// </summary>
        public void StartDateTimeSynchronization()
        {
            try
            {
                PlateReaderService?.StartDateTimeSynchronization();
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in StartDateTimeSynchronization", ex);
            }
        }

        public void StartGrabbingTireImages(string cameraName, DateTime timestamp, int interval)
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.StartGrabbingTireImages(cameraName, timestamp, interval);
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in StartGrabbingTireImages", ex);
            }
        }

        public bool StartRecording(string cameraName, string movieName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.StartRecording(cameraName, movieName) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in StartRecording", ex);
                return false;
            }
        }

        public bool StartSavingPlateInfo(string cameraName, string folderName)
        {
            try
            {
                return GetConnectedState() == ConnectionState.Connected && (PlateReaderService?.StartSavingPlateInfo(cameraName, folderName) ?? false);
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in StartSavingPlateInfo", ex);
                return false;
            }
        }

        public void StopGrabbingTireImages()
        {
            try
            {
                if (GetConnectedState() == ConnectionState.Connected)
                {
                    PlateReaderService?.StopGrabbingTireImages();
                }
            }
            catch (Exception ex)
            {
                LogWarning("Faulted exception in StopGrabbingTireImages", ex);
            }
        }

        /// <summary>
        /// Called periodically to test the connection. Triggers a connection event when connection fails.
        /// The state object is required because of the TimerCallback delegate.
        /// </summary>
        public void TestConnection(object state)
        {
            try
            {
                // Timer ticks can still fire during Dispose; this check turns them into no-ops.
                if (m_disposed)
                {
                    return;
                }

                // Copied once into a local so that a concurrent UnallocateConnectionMembers
                // setting the property to null cannot change the reference partway through this
                // check.
                var service = PlateReaderService;
                if (service == null)
                {
                    return; // We're still connecting on a different thread.
                }
                // This can throw a null reference exception if the link to the service
                // was suddenly dropped...

                service.TestConnection(state);

                // The connection counts as healthy only if the server still lists a client named
                // after this machine, which is the name InitializeConnection registers. A server
                // that dropped the registration is treated like a lost link and triggers a full
                // reconnect.
                if (!service.ExistsClient(Environment.MachineName))
                {
                    m_connectionState = ConnectionState.NotConnected;
                    ChangeStateAsync(ConnectionStatus.NotConnectedConnectionLost);

                    InitializeConnectionThread(); // new connection needed!
                }
                else
                {
                    // This branch is what first marks the state Connected during
                    // InitializeConnection, and the connection thread depends on that to go on to
                    // the serial number check.
                    m_connectionState = ConnectionState.Connected;
                    ChangeStateAsync(ConnectionStatus.Connected);
                }
            }
            catch (Exception ex)
            {
                // A throwing remote call is treated like a lost registration. The state is marked
                // disconnected, a status change is queued and a reconnect thread is requested.
                LogWarning("Faulted exception in TestConnection: " + ex.Message);

                m_connectionState = ConnectionState.NotConnected;
                ChangeStateAsync(ConnectionStatus.NotConnectedConnectionLost);

                InitializeConnectionThread(); // new connection needed!
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only real transitions are queued. For example, repeated NotConnectedConnectionLost
        /// reports from the timer and from the 5-second retry loop produce one ConnectionChanged
        /// event, not one per attempt.
        /// </summary>
        private void ChangeStateAsync(ConnectionStatus newStatus)
        {
            lock (m_statusLock)
            {
                if (m_connectionStatus != newStatus)
                {
                    m_connectionStatus = newStatus;
                    m_asyncProcess.AddProcessData(new ConnectionChangedAsyncObj { ConnectionStatus = m_connectionStatus });
                }
            }
        }

        /// <summary>
        /// Raised by WCF when the channel faults. The state becomes disconnected and a reconnect
        /// thread is requested, which does nothing if one is already running.
        /// </summary>
        private void ChannelFaulted(object sender, EventArgs e)
        {
            LogWarning("Channel Faulted.");

            m_connectionState = ConnectionState.NotConnected;
            ChangeStateAsync(ConnectionStatus.NotConnectedConnectionLost);

            InitializeConnectionThread();
        }

        /// <summary>
        /// Retry loop run on the connection thread. Each pass rebuilds the channel, and if the
        /// state reads Connected it checks the serial number, sets camera enablement, arms the
        /// keep-alive timer and ends the thread. Otherwise it waits 5 seconds, or less if the stop
        /// event is set, and tries again until disposal.
        /// </summary>
        private void ConnectToPlateReaderRun()
        {
            // One flag per failure kind, so each kind of failure is logged once per thread run
            // instead of every 5 seconds.
            bool displayNotReadyForConnection = true;
            bool displayNotConnected = true;
            bool displayNoResponse = true;
            bool firstRun = true;

            while (!m_disposed)
            {
                // Avoid breaking SharpWin shutdown
                try
                {
                    InitializeConnection();

                    // keep windows to shutdown...
                    if (m_disposed)
                    {
                        break;
                    }

                    // Connected here means TestConnection inside InitializeConnection found this
                    // machine registered on the server.
                    var service = PlateReaderService;
                    if (service != null && m_connectionState == ConnectionState.Connected)
                    {
                        // An empty stored serial means no connection has succeeded yet, so
                        // whatever the reader reports becomes the reference value for later
                        // reconnects.
                        if (string.IsNullOrEmpty(m_serialNumber))
                        {
                            m_serialNumber = service.GetSerialNumber();
                            LogDebug($"Successfully connected to PlateReader having initial serial number '{m_serialNumber}'.", null);
                        }
                        else
                        {
                            // Check if the serial number has changed.
                            var latestSerialNumber = service.GetSerialNumber();
                            // An empty serial from the reader is not counted as a mismatch. Only a
                            // non-empty, different value stops the loop.
                            if (!string.IsNullOrEmpty(latestSerialNumber) && !latestSerialNumber.Equals(m_serialNumber))
                            {
                                LogWarning($"Successfully connected to PlateReader having serial number '{latestSerialNumber}'. " +
                                           $"Mismatch previous s/n: '{m_serialNumber}'.");

                                // Ask the user to restart the Lpr Patroller.
                                if (firstRun)
                                {
                                    LogFatalError(Resource.Strings.Language.STE_ERROR_CAMERA_IP);
                                    firstRun = false;
                                }

                                // On a mismatch the channel is torn down and the thread ends
                                // without arming the keep-alive timer, so no reconnect is
                                // scheduled from this path.
                                UnallocateConnectionMembers();
                                break;
                            }

                            // Same serial number, we have successfully reconnected
                            LogDebug($"Successfully connected to PlateReader having the same serial number '{latestSerialNumber}' as before.", null);
                        }

                        // Camera enablement is applied after every successful connection. AutoDB
                        // enables every LPR camera. Other applications disable each camera whose
                        // name has no exact-case key in the orientation map and leave mapped
                        // cameras as they are.
                        var cameraNames = service.GetLprCameraNames();
                        foreach (string cameraName in cameraNames)
                        {
                            if (m_applicationType == ApplicationType.AutoDB)
                            {
                                //For now only disable the cameras by default if we are Autodb plateReader component
                                service.SetCameraEnabled(cameraName, true); // The application will decide if it's an LPR or not camera
                            }
                            else if (!m_cameraOrientationMap.ContainsKey(cameraName))
                            {
                                // If there's no specific orientation setting then this is not an LPR camera
                                service.SetCameraEnabled(cameraName, false);
                            }
                        }

                        ChangeStateAsync(ConnectionStatus.Connected);

                        LogInfo("Connected with PlateReader");

                        // The timer is armed only after the camera setup above has finished, so
                        // the first keep-alive tick comes 20 seconds after a fully set-up
                        // connection.
                        InitKeepAliveTimer();

                        break;
                    }
                    else
                    {
                        if (displayNotReadyForConnection)
                        {
                            LogWarning("PlateReaderProxy could not be initialized. Connection to service could not be done");
                            displayNotReadyForConnection = false;
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Reached when Dispose aborts a thread blocked in a WCF call. The loop ends
                    // quietly instead of logging a failure.
                    LogDebug("Connection with PlateReader cancelled", "-"); //App is closing
                    break;
                }
                catch (EndpointNotFoundException e)
                {
                    // The endpoint-not-found failure is logged once per thread run, since it
                    // repeats every 5 seconds while the reader is unreachable.
                    if (displayNotConnected)
                    {
                        LogDebug("Could not reconnect to PlateReader", e.Message);
                        displayNotConnected = false;
                    }
                }
                catch (Exception e)
                {
                    if (displayNoResponse)
                    {
                        LogDebug("Could not reconnect", e.Message);
                        displayNoResponse = false;
                    }
                }

                // Skipping the wait after disposal lets the loop end at once instead of touching a
                // stop event that Dispose is about to release.
                if (!m_disposed)
                {
                    m_stopEvent.Wait(5000);
                }
            }
        }

        private string GetContextDescription()
        {
            if (string.IsNullOrEmpty(m_plateReaderName))
            {
                return string.Empty;
            }

            return string.Format(" [from {0} to '{1}' at '{2}']", m_applicationType, m_plateReaderName, m_endPointRemoteAddress);
        }

        private void HandleBestPlateServiceChanged(object sender, LicensePlateReaderServiceChangedEventArgs e)
        {
            BestPlateServiceChanged?.Invoke(sender, e);
        }

        private void HandleNewTireImage(object sender, TireImageEventArgs e)
        {
            // Overwritten so that receivers can tell which reader produced the image, whatever the
            // server put there.
            e.SourceUrl = m_plateReaderName; // The address the read come from
            if (NewTireImageReceived != null)
            {
                NewTireImageReceived(sender, e);
            }
        }

        /// <summary>
        /// One connection attempt: tear down any old channel, make sure the callback exists, build
        /// a duplex factory and channel, register this machine, hook the fault event and run
        /// TestConnection to set the state. Exceptions never leave this method; they mark the state
        /// disconnected.
        /// </summary>
        private void InitializeConnection()
        {
            try
            {
                // Unallocate first allow us to reconnect properly
                UnallocateConnectionMembers();

                // The callback survives reconnects, so its handlers are attached only the first
                // time, avoiding duplicate event delivery after each reconnect.
                if (m_plateReaderCallback == null)
                {
                    m_plateReaderCallback = new PlateReaderCallback(true);
                    m_plateReaderCallback.BestPlateServiceChanged += HandleBestPlateServiceChanged;
                    m_plateReaderCallback.NewTireImageReceived += HandleNewTireImage;
                    m_plateReaderCallback.IsTireImageNeededDelegate += IsTireImageNeeded;
                }

                // The InstanceContext wraps the callback so the server can call back into it over
                // the duplex channel. With an entry assembly the named endpoint configuration
                // "PlateReaderService" is used; otherwise the binding comes from
                // BindingsHelpers.GetNetTcpBinding.
                m_channelFactory =
                    UseAppSettings()
                        ? new DuplexChannelFactory<PlateReaderInterface.PlateReaderService>(new InstanceContext(m_plateReaderCallback), "PlateReaderService", m_endPointRemoteAddress)
                        : new DuplexChannelFactory<PlateReaderInterface.PlateReaderService>(new InstanceContext(m_plateReaderCallback), BindingsHelpers.GetNetTcpBinding(),
                            m_endPointRemoteAddress);

                var service = m_channelFactory.CreateChannel();
                if (service == null)
                {
                    if (!m_reportedNullChannel)
                    {
                        m_reportedNullChannel = true;
                        LogInfo("CreateChannel returned null, aborting connection.");
                    }

                    return;
                }

                m_reportedNullChannel = false;
                // Published only after a non-null channel was obtained, so forwarding methods
                // never see a half-built channel from this attempt.
                PlateReaderService = service;

                // One mapped camera gives its orientation to the registration. Zero or several
                // give None. For example, a single "Cam1" mapped to Front sends Front, while
                // two entries send None.
                var cameraOrientation = m_cameraOrientationMap.Count == 1
                    ? m_cameraOrientationMap.Values.FirstOrDefault()
                    : CameraOrientationType.None;

                service.AddClient(new PlateReaderClient
                {
                    ClientName = Environment.MachineName,
                    Version = Product.Version.ToString(2),
                    CameraOrientation = cameraOrientation,
                    Application = m_applicationType, // this client is a patroller
                    SourceUrl = m_plateReaderName, // The address of the server in order for the server to know who is calling. This is needed
                                                   // to register the callback. Since it's a tcpEndpoint, the calling address has a new port.

                    PatrollerSntpPort = SettingsManager.SettingSynchSharpTimeOnPatrollerTimePort
                });

                // The fault handler is hooked after registration, so a failure while registering
                // goes to the catch below rather than to ChannelFaulted.
                IClientChannel channel = service as IClientChannel;
                channel.Faulted += ChannelFaulted;

                // Called inline so that the state is settled before ConnectToPlateReaderRun reads
                // it. If this check fails, its reconnect request is ignored because the connection
                // thread is the one already running.
                TestConnection(null);
            }
            catch (Exception ex)
            {
                // Warns only on the first failure after a non-disconnected state, so the 5-second
                // retries while the reader stays down do not flood the log.
                if (m_connectionState != ConnectionState.NotConnected)
                {
                    LogWarning("Error during PlateReader connection initialization: ", ex);
                }
                m_connectionState = ConnectionState.NotConnected;
                ChangeStateAsync(ConnectionStatus.NotConnectedConnectionLost);
            }
        }

        /// <summary>
        /// Initialize the keep alive timer.
        /// </summary>
        private void InitKeepAliveTimer()
        {
            try
            {
                // First tick after 20 seconds, then every 20 seconds. This does nothing if Dispose
                // has already released the timer.
                m_keepAliveTimer?.Change(TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(20));
            }
            catch (Exception ex)
            {
                LogWarning("Exception in Initialize KeepAliveTimer", ex);
            }
        }

        /// <summary>
        /// Invokes the ClientAdded event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        private void InvokeClientAdded(ClientAddedEventArgs e)
        {
            if (ClientAdded != null)
            {
                ClientAdded(this, e);
            }
        }

        /// <summary>
        /// Invokes the ClientRemoved event.
        /// </summary>
        /// <param name="e">The arguments of the event.</param>
        private void InvokeClientRemoved(ClientRemovedEventArgs e)
        {
            if (ClientRemoved != null)
            {
                ClientRemoved(this, e);
            }
        }

        /// <summary>
        /// Asks each subscriber in turn and stops at the first that answers true, so later
        /// subscribers are not asked. With no subscribers the answer is false.
        /// </summary>
        private bool IsTireImageNeeded(DateTime imageTime)
        {
            if (IsTireImageNeededDelegate != null)
            {
                foreach (var @delegate in IsTireImageNeededDelegate.GetInvocationList())
                {
                    Func<DateTime, string, bool> func = @delegate as Func<DateTime, string, bool>;
                    if (func.Invoke(imageTime, m_plateReaderName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the message to the log with the description of the current context appended to the end of the message.
        /// </summary>
        /// <param name="msg">A message.</param>
        /// <param name="extraInfo"></param>
        private void LogDebug(string msg, string extraInfo)
        {
            // extraInfo is written in parentheses inside the message and also passed separately; a
            // null value prints as "()".
            MessageManager.This.PostDebugInfo(LogName, msg + " (" + extraInfo + ")" + GetContextDescription(), extraInfo);
        }

        /// <summary>
        /// Writes the message to the log with the description of the current context appended to the end of the message.
        /// </summary>
        /// <param name="msg">A message.</param>
        private void LogError(string msg)
        {
            MessageManager.This.PostError(LogName, msg + GetContextDescription());
        }

        /// <summary>
        /// Writes the message to the log with the description of the current context appended to the end of the message.
        /// </summary>
        /// <param name="msg">A message.</param>
        private void LogFatalError(string msg)
        {
            MessageManager.This.PostFatalError(LogName, msg + GetContextDescription());
        }

        /// <summary>
        /// Writes the message to the log with the description of the current context appended to the end of the message.
        /// </summary>
        /// <param name="msg">A message.</param>
        private void LogInfo(string msg)
        {
            MessageManager.This.PostInfo(LogName, msg + GetContextDescription());
        }

        /// <summary>
        /// Writes the message to the log with the description of the current context appended to the end of the message.
        /// </summary>
        /// <param name="msg">A message.</param>
        /// <param name="ex">An exception</param>
        private void LogWarning(string msg, Exception ex = null)
        {
            MessageManager.This.PostWarning(LogName, msg + GetContextDescription(), ex);
        }

        /// <summary>
        /// Sets the connection status to the given status.
        /// </summary>
        /// <param name="connectionStatus">The new connection status.</param>
        private void SetConnectionStatus(ConnectionStatus connectionStatus)
        {
            // Nothing is built or logged when no one listens to ConnectionChanged.
            if (ConnectionChanged != null)
            {
                ConnectionChangedEventArgs connectionChanged;

                // Only Connected reports a live link. Startup and every failure report false, and
                // only the lost and timeout statuses also set NotConnectedReason; other statuses
                // leave the reason unset.
                if (connectionStatus == ConnectionStatus.Connected)
                {
                    connectionChanged = new ConnectionChangedEventArgs(m_plateReaderName, true, m_serialNumber);
                    LogInfo("PlateReader connection status = CONNECTED.");
                }
                else if (connectionStatus == ConnectionStatus.Startup)
                {
                    connectionChanged = new ConnectionChangedEventArgs(m_plateReaderName, false, m_serialNumber);
                    LogInfo("PlateReader connection status = STARTUP");
                }
                else
                {
                    connectionChanged = new ConnectionChangedEventArgs(m_plateReaderName, false, m_serialNumber);
                    switch (connectionStatus)
                    {
                        case ConnectionStatus.NotConnectedConnectionLost:
                            LogError("PlateReader connection status = CONNECTION LOST");
                            connectionChanged.NotConnectedReason = NotConnectedReason.ConnectionLost;
                            break;
                        case ConnectionStatus.NotConnectedTimeout:
                            LogError("PlateReader connection status = TIMEOUT");
                            connectionChanged.NotConnectedReason = NotConnectedReason.InitialTimeout;
                            break;
                        default:
                            LogError("Unable to connect to PlateReader (connection status = " + connectionStatus + ")");
                            break;
                    }
                }
                ConnectionChanged?.Invoke(this, connectionChanged);
            }
        }

        /// <summary>
        /// Stop the keep alive timer.
        /// </summary>
        private void StopKeepAliveTimer()
        {
            m_keepAliveTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Tears down the current channel and factory. The fault handler is removed first so the
        /// teardown itself does not trigger another reconnect. The server registration is removed
        /// only while the state still reads Connected, and the property is cleared in finally even
        /// if these steps throw.
        /// </summary>
        private void UnallocateConnectionMembers()
        {
            if (PlateReaderService != null)
            {
                try
                {
                    IClientChannel channel = PlateReaderService as IClientChannel;
                    channel.Faulted -= ChannelFaulted;

                    if (m_channelFactory != null && m_connectionState == ConnectionState.Connected)
                    {
                        RemoveClient(Environment.MachineName);
                    }
                }
                finally
                {
                    PlateReaderService = null;
                }
            }

            if (m_channelFactory != null)
            {
                // True once Close succeeds, so Abort is skipped. A disconnected state or a failed
                // Close leaves it false, and the factory is aborted instead.
                bool aborted = false;
                try
                {
                    //Close the channel
                    if (m_connectionState == ConnectionState.Connected)
                    {
                        m_channelFactory.Close();
                        aborted = true;
                    }
                }
                catch (Exception ex)
                {
                    LogWarning("UnallocateConnectionMembers()", ex);
                }
                finally
                {
                    if (!aborted)
                    {
                        m_channelFactory.Abort();
                    }

                    // Cleared in every case, so the next InitializeConnection always builds a
                    // fresh factory.
                    m_channelFactory = null;
                }
            }
        }

        /// <summary>
        /// Returns true whenever an entry assembly exists, which selects the named endpoint
        /// configuration. A null entry assembly or an exception selects the binding built in code.
        /// </summary>
        private static bool UseAppSettings()
        {
            try
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                return entryAssembly != null; // not hosted, running under unit test maybe
            }
            catch (Exception)
            {
                return false; // assume console client usage
            }
        }
        #endregion
    }
}
