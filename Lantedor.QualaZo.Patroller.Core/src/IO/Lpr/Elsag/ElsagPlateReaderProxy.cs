/*
 * Presents an Elsag plate reader unit through the plate reader service interface. The constructor
 * takes the unit IP from the host name, maps configured camera names to orientations and builds a
 * listener over those names. InitializeConnection starts the local MWP Windows service, runs one
 * health check at once and then one every 10 seconds. Each check combines the service state with a
 * ping of the unit, and when the combined result flips it switches the listener and raises
 * ConnectionChanged. Pausing and per-camera enabling are handed to the listener, while most
 * service members return empty or zero values, and Dispose releases the listener and timer and
 * stops the service.
 */
using QualaZo.Common.Objects.PlateReader.Service.Interface;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Timers;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr.Elsag
{
    public class ElsagPlateReaderProxy : PlateReaderServiceExtended, IDisposable
    {
        #region Fields

        /// <summary>
        /// Re-raised from the listener with the listener's own sender and arguments.
        /// </summary>
        public event EventHandler<LicensePlateReaderServiceChangedEventArgs> BestPlateServiceChanged;

        public event EventHandler<ClientAddedEventArgs> ClientAdded;

        public event EventHandler<ClientRemovedEventArgs> ClientRemoved;

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Used when the host name has no ":" part; a "host:ip" host name overrides it.
        /// </summary>
        [Settings("IO.Services.Elsag.DefaultUnitIpAddress", Comment = "IP address of the Elsag unit when the plate reader host name has no ':ip' part.")]
        public static string SettingDefaultUnitIpAddress = "127.0.0.1";
        /// <summary>
        /// Name of the Windows service on this machine that the proxy starts, stops and polls.
        /// </summary>
        private const string ElsagMwpServiceName = "MWP";
        /// <summary>
        /// Ping timeout in milliseconds.
        /// </summary>
        private const int PingTimeOut = 120;
        /// <summary>
        /// Keys are the configured LPR camera names; the same key collection is handed to the
        /// listener.
        /// </summary>
        private readonly Dictionary<string, CameraOrientationType> m_cameraOrientationMap = new Dictionary<string, CameraOrientationType>();
        /// <summary>
        /// Fires every 10000 ms once InitializeConnection has attached the handler; Elapsed runs on
        /// a thread-pool thread, hence the lock around the health check.
        /// </summary>
        private readonly System.Timers.Timer m_connectionTimer = new System.Timers.Timer(10000);
        private readonly ElsagSystemListener m_elsagSystemListener;
        /// <summary>
        /// Guards m_isConnected and m_pingFailedCpt between timer callbacks and GetConnected.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly string m_hostName;
        private readonly string m_unitIpAddress;
        private bool m_isConnected;
        /// <summary>
        /// Count of consecutive failed pings, reset to 0 by any successful ping.
        /// </summary>
        private long m_pingFailedCpt;
        /// <summary>
        /// Set to null when starting or stopping the service fails with a non-timeout error; after
        /// that, health checks and stopping do nothing.
        /// </summary>
        private ServiceController m_serviceController;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ElsagPlateReaderProxy(string hostName, IEnumerable<OrientationPerCameraSettings> orientationPerCameraSetting)
        {
            m_hostName = hostName;
            // Only the text between the first and any second colon is used, so "name:addr" gives
            // "addr", while m_hostName keeps the whole string for GetMachineName.
            m_unitIpAddress = m_hostName.Contains(":") ? m_hostName.Split(':')[1] : SettingDefaultUnitIpAddress;

            if (orientationPerCameraSetting != null)
            {
                foreach (var orientationCamera in orientationPerCameraSetting)
                {
                    // Dictionary.Add throws on a repeated camera name, so duplicate names in the
                    // settings make the constructor fail.
                    m_cameraOrientationMap.Add(orientationCamera.LprCameraName, orientationCamera.CameraOrientation.ConvertEnum());
                }
            }

            // The listener is created not listening as far as this class is concerned; IsListening
            // is first set by a health check or SetLprPaused.
            m_elsagSystemListener = new ElsagSystemListener(m_cameraOrientationMap.Keys);
            m_elsagSystemListener.BestPlateServiceChanged += OnBestPlateServiceChanged;

            m_serviceController = new ServiceController(ElsagMwpServiceName);
        }

        #endregion Constructors

        #region Methods

        private void OnBestPlateServiceChanged(object sender, LicensePlateReaderServiceChangedEventArgs e)
        {
            if (BestPlateServiceChanged != null)
            {
                BestPlateServiceChanged(sender, e);
            }
        }

        /// <summary>
        /// The listener is released first, then the timer, then the MWP service is asked to stop.
        /// </summary>
        public void Dispose()
        {
            m_elsagSystemListener.Dispose();

            m_connectionTimer.Dispose();

            SafelyStopMwpService();
        }

        /// <summary>
        /// Runs once directly from InitializeConnection, with null event arguments, and then on
        /// every timer tick.
        /// </summary>
        private void OnConnectionTimerElasped(object sender, ElapsedEventArgs e)
        {
            // Once the controller has been dropped, connection state is frozen at its last value
            // and no more ConnectionChanged events are raised.
            if (m_serviceController == null)
            {
                return;
            }

            lock (m_lock)
            {
                m_serviceController.Refresh();
                var isServiceRunning = m_serviceController.Status == ServiceControllerStatus.Running;

                var ping = new Ping();
                // Ping.Send waits at most PingTimeOut ms.
                var pingReply = ping.Send(m_unitIpAddress, PingTimeOut);

                var isPingSucceeded = pingReply != null &&
                                      pingReply.Status == IPStatus.Success;

                // One lost ping is tolerated: results success, fail, fail give counts 0, 1, 2, so
                // the unit counts as reachable, reachable, then unreachable.
                m_pingFailedCpt = isPingSucceeded ? 0 : ++m_pingFailedCpt;
                var isCameraUnitPingable = m_pingFailedCpt < 2;

                // Connected needs both the unit reachable and the MWP service running.
                var isConnected = isCameraUnitPingable && isServiceRunning;
                // State changes only on a transition, so the listener and subscribers are touched
                // once per change, not every tick.
                if (isConnected != m_isConnected)
                {
                    m_isConnected = isConnected;
                    // This overrides any earlier SetLprPaused call: going connected resumes
                    // listening and going disconnected pauses it.
                    m_elsagSystemListener.IsListening = m_isConnected;
                    // The event carries the full host name and the serial number, which is always
                    // empty here.
                    ConnectionChanged(this, new ConnectionChangedEventArgs(GetMachineName(), m_isConnected, GetSerialNumber()));
                }
            }
        }

        public bool GetCameraEnabled(string cameraName)
        {
            return m_elsagSystemListener.GetCameraEnabled(cameraName);
        }

        public string[] GetCameraNames()
        {
            return GetLprCameraNames();
        }

        /// <summary>
        /// Matching ignores case by upper-casing both names, unlike the map's own case-sensitive
        /// keys; an unknown name gives None.
        /// </summary>
        public CameraOrientationType GetCameraOrientation(string clientName)
        {
            foreach (var entry in m_cameraOrientationMap)
            {
                if (entry.Key.ToUpper().Equals(clientName.ToUpper()))
                {
                    return entry.Value;
                }
            }

            return CameraOrientationType.None;
        }

        /// <summary>
        /// Read under the lock so the value agrees with the last completed health check.
        /// </summary>
        public bool GetConnected()
        {
            lock (m_lock)
            {
                return m_isConnected;
            }
        }

        public ConnectionState GetConnectedState()
        {
            return GetConnected() ? ConnectionState.Connected : ConnectionState.NotConnected;
        }

        public string[] GetLprCameraNames()
        {
            // ToArray returns a snapshot, so callers cannot change the map through it.
            return m_cameraOrientationMap.Keys.ToArray();
        }

        /// <summary>
        /// Paused is simply the inverse of the listener's IsListening flag.
        /// </summary>
        public bool GetLprPaused()
        {
            return !m_elsagSystemListener.IsListening;
        }

        public string GetMachineName()
        {
            return m_hostName;
        }

        /// <summary>
        /// The service is started before the first check so that check can already see it running,
        /// and that first check runs synchronously so the connection state is set when this
        /// returns.
        /// </summary>
        public void InitializeConnection()
        {
            SafelyStartMwpService();

            m_connectionTimer.Elapsed += OnConnectionTimerElasped;
            OnConnectionTimerElasped(this, null);
            m_connectionTimer.Start();
        }

        public void SetCameraEnabled(string cameraName, bool enabled)
        {
            m_elsagSystemListener.SetCameraEnabled(cameraName, enabled);
        }

        public void SetLprPaused(bool enabled)
        {
            // enabled true means paused, so listening is turned off.
            m_elsagSystemListener.IsListening = !enabled;
        }

        /// <summary>
        /// Does nothing if the service is already starting or running.
        /// </summary>
        private void SafelyStartMwpService()
        {
            if (m_serviceController == null)
            {
                return;
            }

            try
            {
                m_serviceController.Refresh();
                if (m_serviceController.Status != ServiceControllerStatus.StartPending &&
                    m_serviceController.Status != ServiceControllerStatus.Running)
                {
                    if (m_serviceController.Status == ServiceControllerStatus.StopPending)
                    {
                        // A stop in progress is given up to one minute to finish before Start is
                        // called.
                        m_serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                    }

                    m_serviceController.Start();
                    // Waits up to 10 seconds for Running; a timeout lands in the first catch and
                    // keeps the controller, so health checks go on.
                    m_serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                }
            }
            catch (System.ServiceProcess.TimeoutException e)
            {
                MessageManager.This.PostWarning("Elsag proxy", "MWP service 'WaitForStatus' time out", e);
            }
            catch (Exception e)
            {
                // Any other failure, for example a service that does not exist, posts a warning
                // and drops the controller, which turns off health checks and stopping.
                MessageManager.This.PostWarning("Elsag proxy", "MWP service is not starting, verify if the service exists", e);
                m_serviceController = null;
            }
        }

        /// <summary>
        /// Does nothing if the service is already stopped or stopping.
        /// </summary>
        private void SafelyStopMwpService()
        {
            if (m_serviceController == null)
            {
                return;
            }

            try
            {
                m_serviceController.Refresh();
                if (m_serviceController.Status != ServiceControllerStatus.Stopped &&
                    m_serviceController.Status != ServiceControllerStatus.StopPending)
                {
                    if (m_serviceController.Status == ServiceControllerStatus.StartPending)
                    {
                        // A start in progress is given up to one minute to reach Running before
                        // Stop is called.
                        m_serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
                    }

                    // Stop is only requested; the method does not wait for the service to reach
                    // Stopped.
                    m_serviceController.Stop();
                }
            }
            catch (System.ServiceProcess.TimeoutException e)
            {
                MessageManager.This.PostWarning("Elsag proxy", "MWP service 'WaitForStatus' time out", e);
            }
            catch (Exception e)
            {
                MessageManager.This.PostWarning("Elsag proxy", "MWP service is not stopping, verify if the service exists", e);
                // As on start, dropping the controller turns off later health checks and stop
                // attempts.
                m_serviceController = null;
            }
        }

        #endregion

        #region Plate Reader Service Stuff

        /// <summary>
        /// Members from here on ignore their arguments and either do nothing or return false, zero,
        /// an empty string, an empty collection or a new empty object.
        /// </summary>
        public void AddClient(PlateReaderClient client)
        {
            // Not implemented.
        }

        public bool EndRecording(string cameraName)
        {
            // Not implemented.
            return false;
        }

        public bool EndSavingPlateInfo(string cameraName)
        {
            // Not implemented.
            return false;
        }

        public bool ExistsClient(string clientName)
        {
            //No Elsag specific implementation, clients are managed in Patroller.
            return true;
        }

        public bool ExistsMoreRecentImage(string cameraName, DateTime timestamp)
        {
            // Not implemented.
            return false;
        }

        public string GetAssociatedCameraName(string lprCameraName, LprAssociatedType lprAssociated)
        {
            // Not implemented.
            return string.Empty;
        }

        public Dictionary<string, PlateReaderServiceCameraInfo> GetCamerasFromName()
        {
            // Not implemented.
            return new Dictionary<string, PlateReaderServiceCameraInfo>();
        }

        public PlateReaderClient[] GetClients()
        {
            // Not implemented.
            return new PlateReaderClient[0];
        }

        public ComponentFirmwareVersion[] GetComponentFirmwareVersions()
        {
            // Not implemented.
            return new ComponentFirmwareVersion[0];
        }

        public PlateReaderServiceCameraInfo GetCameraInfo(string cameraName)
        {
            // Not implemented.
            return new PlateReaderServiceCameraInfo();
        }

        public Dictionary<string, PlateReaderServiceCameraInfo> GetCameraInfos(bool lprOnly)
        {
            // Not implemented.
            return new Dictionary<string, PlateReaderServiceCameraInfo>();
        }

        public string[] GetContextCameraNames()
        {
            // Not implemented.
            return new string[0];
        }

        public int GetExposure(string cameraName)
        {
            // Not implemented.
            return 0;
        }

        public string GetFirmwareVersion()
        {
            // Not used.
            return string.Empty;
        }

        public double GetGain(string cameraName)
        {
            // Not implemented.
            return 0;
        }

        public PlateReaderServiceRawImage GetLastImage(string cameraName, bool getLpr)
        {
            // Not used.
            return new PlateReaderServiceRawImage();
        }

        /// <summary>
        /// The ref image is left as the caller passed it.
        /// </summary>
        public void GetLastImageAndResize(string cameraName, ref PlateReaderServiceRawImage image, bool resize, bool getLpr)
        {
            //Not used
        }

        public PlateReaderServiceRawImage GetLastImageAndResize2(string cameraName, ImageResizeParameters resizeParams, bool getLpr)
        {
            // Not implemented.
            return new PlateReaderServiceRawImage();
        }

        public PlateReaderServiceLicensePlate GetLastPlate(string cameraName)
        {
            // Not implemented.
            return new PlateReaderServiceLicensePlate();
        }

        public object GetLoadedExtension()
        {
            // Not implemented.
            return null;
        }

        /// <summary>
        /// Returns false and leaves the ref image unchanged.
        /// </summary>
        public bool GetNewLastImage(string cameraName, ref PlateReaderServiceRawImage image, DateTime timestamp)
        {
            // Not implemented.
            return false;
        }

        public PlateReaderServiceRawImage GetNewLastImage2(string cameraName, DateTime timestamp)
        {
            // Not implemented.
            return new PlateReaderServiceRawImage();
        }

        /// <summary>
        /// The ref index is left unchanged.
        /// </summary>
        public PlateReaderServiceRawImage GetNextWheelImage(string cameraName, ref int index)
        {
            // Not implemented.
            return new PlateReaderServiceRawImage();
        }

        public double GetPixelAverage(string cameraName, PixelAverageType pixelAverage)
        {
            // Not implemented.
            return 0;
        }

        public double GetRate(string cameraName, RateType rate)
        {
            // Not implemented.
            return 0;
        }

        /// <summary>
        /// This empty value is what ConnectionChanged events carry as the serial number.
        /// </summary>
        public string GetSerialNumber()
        {
            // Not used.
            return string.Empty;
        }

        public string GetSoftwareVersion()
        {
            // Not used.
            return string.Empty;
        }

        public string[] GetTireCameraNames()
        {
            // Not implemented.
            return new string[0];
        }

        public bool GetUseAutoExposure()
        {
            // Not implemented.
            return false;
        }

        public void Initialize()
        {
            //Already initialized, only used by plate reader service
        }

        public string ReadAllText(string path)
        {
            // Not implemented.
            return string.Empty;
        }

        public void RemoveClient(string clientName)
        {
            // Not implemented.
        }

        public void SaveFile(string path, string contents)
        {
            // Not implemented.
        }

        public bool SetExposure(string cameraName, int exposure)
        {
            // Not implemented.
            return false;
        }

        public void SetGain(string cameraName, double gain)
        {
            // Not implemented.
        }

        public void SetShutterSpeed(int shutterSpeed)
        {
            // Not implemented.
        }

        public void SetShutterSpeedToAuto()
        {
            // Not implemented.
        }

        public void SetUseAutoExposure(bool enabled)
        {
            // Not implemented.
        }

        public void StartDateTimeSynchronization()
        {
            // Not implemented.
        }

        public void StartGrabbingTireImages(string cameraName, DateTime timestamp, int interval)
        {
            // Not implemented.
        }

        public bool StartRecording(string cameraName, string movieName)
        {
            // Not implemented.
            return false;
        }

        public bool StartSavingPlateInfo(string cameraName, string folderName)
        {
            // Not implemented.
            return false;
        }

        public void StopGrabbingTireImages()
        {
            // Not implemented.
        }

        /// <summary>
        /// Connection checking is done by the connection timer instead.
        /// </summary>
        public void TestConnection(object state)
        {
            // Not implemented.
            // Not used in Patroller.
        }
        #endregion Plate Reader Service Stuff

    }
}
