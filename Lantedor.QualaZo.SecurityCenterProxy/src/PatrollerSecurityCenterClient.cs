using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Reflection;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Common.Threading;
using Lantedor.Communication;
using Lantedor.IO;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.Security.Cryptography;
using Lantedor.Threading.Tasks;
using Lantedor.Zip;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    public class PatrollerSecurityCenterClient : IPatrollerSecurityCenterClient, IPlateListDataProvider, IDisposable
    {
        #region Fields

        public const string MessageSourceName = "Gateway Client";
        public const string ClientMessageSourceName = "PatrollerSecurityCenterClient";

        /// <summary>Approximate max size reserved to persist hit and vehicule.</summary>
        public const int SecurityCenterProxyEventPersistenceQueueSize = 375;
        /// <summary>Approximate queue size for event (lowest priority items).</summary>
        public const int SecurityCenterProxyEventQueueSize = 500;
        /// <summary>Queue size in item coount used to stop sending keep alive or new patroller.</summary>
        public const int SecurityCenterProxyUnitStateQueueSize = 5000;

        /// <summary>Gets the folder where hits are persisted till they are successfully sent to the Gateway.</summary>
        public static readonly string SettingHitPathFolder = AssemblyUtil.ExecutableDirectoryPath + "\\Live\\Hit";
        /// <summary>Gets the folder where plate reads are persisted till they are successfully sent to the Gateway.</summary>
        public static readonly string SettingVehicleFolderPath = AssemblyUtil.ExecutableDirectoryPath + "\\Live\\Vehicle";

        /// <summary>Number of reads/hit files in the ./Live folder. We may delete this file everytime we are able to send them to the gateway.</summary>
        protected static int s_unsentReadsAndHitsCount;

        public const int PatrollerDisconnectRunningWaitTimeMilliseconds = 2000;
        public const int PatrollerDisconnectRunningCheckIntervalMilliseconds = 200;

        /// <summary>Maximum time we are waiting for the connection to be available to process unprocessed events before to close the proxy connection.</summary>
        protected readonly TimeSpan m_timerRetryServerDatabaseTimeSpan = TimeSpan.FromMinutes(1d);

        private readonly IDatabaseInterop m_database;
        private readonly Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerInfo m_patrollerInfo;

        private bool m_communicationDenied;
        private volatile bool m_disposed;
        private bool? m_isConnected;
        private readonly bool m_isFIFO;// When the connection is closed, this parameter determines the position (or priority) of the transmit elements.
        private bool m_liveDataAvailable;
        private int m_incrementalSleep = 10000;
        private int m_sleepCounter = 1;

        /// <summary>Record the info about the first connection problem since last reconnection.</summary>
        private bool m_firstConnectionFaultError = true;
        /// <summary>Record the info about the first endpoint not found since last reconnection.</summary>
        private bool m_firstEndpointNotFoundError = true;
        /// <summary>Asynchronous process to send events.</summary>
        protected IAsyncProcess m_asyncProcess;
        /// <summary>Asynchronous process to send unit position.</summary>
        protected IAsyncProcess m_asyncProcessUnitState;
        /// <summary>This flag is true if persisted elements need to be loaded.</summary>
        protected bool m_persistedTransferNeeded;
        /// <summary>Proxy used to communicate with Security Center.</summary>
        protected ISecurityCenterProxy m_proxy;
        private bool m_serverDatabaseIsDown;
        private readonly Timer m_timerRetryServerDatabase; // Timer to retry to check if the database is back up in Security Center

        #endregion Fields
        #region Properties

        /// <summary>
        /// Gets the Uri of the endpoint to which the interface is connected to.
        /// </summary>
        public string EndPointAddress
        {
            get
            {
                return m_proxy != null ? m_proxy.EndPointAddress : string.Empty;
            }
        }

        /// <summary>
        /// Gets the ip address of the Gateway.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return m_proxy != null ? m_proxy.IPAddress : string.Empty;
            }
        }

        /// <summary>
        /// Gets the value of a boolean calculated over time.
        /// </summary>
        /// <value><c>true</c> if the interface is connected to SecurityCenter; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get
            {
                return m_isConnected == true; // We take int account also the "null" case of not initialized
            }
            protected set
            {
                if (m_disposed)
                {
                    return;
                }

                if (value == m_isConnected)
                {
                    return;
                }

                MessageManager.This.PostInfo(MessageSourceName, string.Format("Connection with ES endpoint '{0}' is {1}", m_proxy.CurrentEndpoint, value ? "ESTABLISHED" : "LOST"));
                m_isConnected = value;

                if (m_isConnected == true && m_sleepCounter > 1)
                {
                    m_sleepCounter = 1;
                }
                else if (m_isConnected == false && m_serverDatabaseIsDown)
                {
                    m_serverDatabaseIsDown = false;
                    m_timerRetryServerDatabase.Change(Timeout.Infinite, Timeout.Infinite);
                }

                IsConnectedChanged?.Invoke(this, new IsConnectedChangedEventArgs(value, m_proxy.CurrentEndpoint));
            }
        }

        /// <summary>
        /// Gets or sets the setting that determines if the Privacy is actif on the ongoing AutoPatroller configuration.
        /// </summary>
        public PrivacyDataSettings SettingPrivacyData
        {
            get
            {
                return m_patrollerInfo.PrivacySettings;
            }
            set
            {
                m_patrollerInfo.PrivacySettings = value;
            }
        }

        /// <summary>
        /// Gets the port used for the secure connection with Security Center.
        /// </summary>
        public int WcfPort => m_proxy?.WcfPort ?? 0;

        /// <summary>Gets or sets a value indicating whether communication with gateway is denied.</summary>
        protected bool CommunicationDenied
        {
            get
            {
                return m_communicationDenied;
            }
            set
            {
                if (m_disposed)
                    return;

                if (value == m_communicationDenied)
                {
                    return;
                }

                m_communicationDenied = value;
                MessageManager.This.PostInfo(MessageSourceName, "CommunicationDenied=" + m_communicationDenied);

                if (m_communicationDenied == true)
                {
                    ClearMessageQueue();
                    DropConnection();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Server Database is down.
        /// </summary>
        protected bool ServerDatabaseIsDown
        {
            get
            {
                return m_serverDatabaseIsDown;
            }
            set
            {
                if (m_disposed)
                    return;

                if (value == m_serverDatabaseIsDown)
                {
                    return;
                }

                m_serverDatabaseIsDown = value;
                if (m_serverDatabaseIsDown)
                {
                    m_timerRetryServerDatabase.Change((long)m_timerRetryServerDatabaseTimeSpan.TotalMilliseconds, Timeout.Infinite);
                }
                else
                {
                    if (IsConnected)
                    {
                        // We should be ok again, lets empty the queue.
                        LoadPersisted();
                    }
                }
            }
        }

        #endregion Properties

        #region Events

        /// <summary>Event that fires when the queue of async processing becomes empty.</summary>
        public event Action AllEventsProcessed
        {
            add
            {
                m_asyncProcess.QueueEmpty += value;
            }
            remove
            {
                m_asyncProcess.QueueEmpty -= value;
            }
        }

        /// <summary>
        /// Event fires when a communication error occurs in the thread pool.
        /// </summary>
        public event EventHandler Error;

        /// <summary>
        /// Occur when connection state has changed.
        /// </summary>
        public event EventHandler<IsConnectedChangedEventArgs> IsConnectedChanged;

        #endregion Events

        #region Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PatrollerSecurityCenterClient"/> class.
        /// </summary>
        /// <param name="database">Database in which object sent to Gateway are persisted (if connection has failed).</param>
        /// <param name="patrollerInfo">Information related to the patroller.</param>
        /// <param name="securityCenterProxy">The patroller proxy (communication mode).</param>
        public PatrollerSecurityCenterClient(IDatabaseInterop database, Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerInfo patrollerInfo, ISecurityCenterProxy securityCenterProxy)
        {
            m_database = database;
            m_patrollerInfo = patrollerInfo;

            m_proxy = securityCenterProxy;
            m_isFIFO = m_proxy.IsFifo;

            m_timerRetryServerDatabase = new Timer(OnRetryTimerExpired);
            m_proxy.CommunicationFaulted += OnCommunicationFaulted;

            // First transfer operation must load the persisted data
            m_persistedTransferNeeded = true;
        }

        #endregion Constructors

        #region Public methods

        /// <summary> Releases unmanaged and - optionally - managed resources. </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected void Dispose(Boolean disposing)
        {
            if (m_disposed)
                return;
            m_disposed = true;

            m_isConnected = null;
            m_communicationDenied = true;

            // Disposing background tasks and only waiting for 1 second before continuing on with the disposal
            if (disposing)
            {
                var disposeBackgroundTask = Task.Run(DisposeBackgroundTasks);
                bool waitResult = disposeBackgroundTask.Wait(1000);

                // Disposing the wcf proxy
                var tempWcfProxy = m_proxy;
                m_proxy = null;
                if (tempWcfProxy != null)
                {
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing SecurityCenterProxy.");
                    tempWcfProxy.Dispose();
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing SecurityCenterProxy - DONE.");
                }

                // Logging the background task termination result
                if (!waitResult)
                {
                    // After giving background jobs a second or two to dispose themselves, we accepted that we would waited for their termination.
                    if (!disposeBackgroundTask.Wait(30000))
                        MessageManager.This.PostWarning(MessageSourceName, $"Stopping background tasks operation did not complete after a delay of 31 seconds.");
                }
            }
        }

        private void DisposeBackgroundTasks()
        {
            using (var retryTimerEvent = new ManualResetEvent(false))
            {
                bool timerHandelingException = false;

                // Disposing retry timer
                if (m_timerRetryServerDatabase != null)
                {
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing RetryTimer.");

                    // When called from a background thread, use a WaitHandle to determine if the timer finished its disposal
                    timerHandelingException = m_timerRetryServerDatabase.Dispose(retryTimerEvent);

                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing RetryTimer - DONE.");
                }

                // Disposing async process
                if (m_asyncProcess != null)
                {
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing AsyncProcess.");

                    m_asyncProcess.Dispose();
                    m_asyncProcess = null;

                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing AsyncProcess - DONE.");
                }

                // Disposing async process unit state
                if (m_asyncProcessUnitState != null)
                {
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing AsyncProcessUnitState.");

                    m_asyncProcessUnitState.Dispose();
                    m_asyncProcessUnitState = null;

                    MessageManager.This.PostDebugInfo(MessageSourceName, "Disposing AsyncProcessUnitState - DONE.");
                }

                // Waiting for the Timer termination, since we need the m_timerRetryServerDatabase event handle to be disposed to dispose the retryTimerEvent
                if (timerHandelingException)
                {
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Waiting RetryTimer termination.");
                    retryTimerEvent.WaitOne();
                    MessageManager.This.PostDebugInfo(MessageSourceName, "Waiting RetryTimer termination - DONE.");
                }
            }
        }

        private void OnCommunicationFaulted()
        {
            IsConnected = false; // Fire isConnected changed event
            OnError(); // Fire the error event making sure at least one event will end up in the server log
        }

        /// <summary>
        /// Fires the Error event.
        /// </summary>
        private void OnError()
        {
            Error?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the timer expired (it has been a long time since DB went down and we have not received notification that it is back up).
        /// We set false to the indication that says Db is down in order to re-enable the communication with SC.
        /// </summary>
        /// <param name="state"></param>
        private void OnRetryTimerExpired(object state)
        {
            m_serverDatabaseIsDown = false;
        }

        /// <summary>
        /// Called when data is ready to be processed.
        /// </summary>
        /// <param name="data">The data.</param>
        public void AsyncProcessCallback(IAsyncObj data)
        {
            if (m_disposed)
                return;

            AsyncProcessCallbackWithoutLoadingPersistence(data);

            // The call to Load Persisted has to be after the event processing. Otherwise, the event thread raises an exception.
            if (!m_disposed && IsConnected && !ServerDatabaseIsDown && !CommunicationDenied)
            {
                LoadPersisted();
            }
        }

        /// <summary>
        /// Called when data is ready to be processed.
        /// </summary>
        /// <param name="data">The data.</param>
        public void AsyncProcessCallbackWithoutLoadingPersistence(IAsyncObj data)
        {
            try
            {
                MessageManager.This.PostDebugInfo(MessageSourceName, "Sending data Async... " + data.AsyncID + " (" + data.Identifier + ")");
                ProcessAsync(data);

                // Log the endpoint has been reestablished
                if (!m_firstEndpointNotFoundError)
                {
                    MessageManager.This.PostWarning(MessageSourceName, "Endpoint reestablished. Successfully sent data of type: " + data.GetType().Name + ".");
                    m_firstEndpointNotFoundError = true;
                }

                // Reset the sleep time counter
                m_sleepCounter = 1;
            }
            catch (FaultException ex)
            {
                HandleFaultedConnectionError(data, ex);
            }
            catch (CommunicationObjectFaultedException ex)
            {
                HandleFaultedConnectionError(data, ex);
            }
            catch (EndpointNotFoundException)
            {
                IsConnected = false;

                if (m_firstEndpointNotFoundError)
                {
                    MessageManager.This.PostWarning(MessageSourceName, string.Format(CultureInfo.InstalledUICulture, "Could not send data of type: {0}. Endpoint {1} not found. No further endpoint errors will be logged until reconnection", data.GetType().Name, EndPointAddress));
                    m_firstEndpointNotFoundError = false;
                }

                if (!m_disposed)
                {
                    m_proxy?.InitializeProxy(true);
                }

                HandleError(data);
            }
            catch (SecurityMessageException secEx)
            {
                if (m_firstConnectionFaultError)
                {
                    string msg = string.Format(CultureInfo.InstalledUICulture, "Could not send data of type: {0}. {1}. No further connection faults will be logged until the Patroller is restarted.", data.GetType().Name, secEx.Message);
                    MessageManager.This.PostError(MessageSourceName, msg, secEx);
                    m_firstConnectionFaultError = false;
                }

                IsConnected = false;

                if (!m_disposed)
                {
                    m_proxy?.InitializeProxy(true);
                }

                HandleError(data);
            }
            catch (ProtocolException)
            {
                // We received a NetHttpBinding EOF exception. Usually it's caused by binding incompatibility
                // Toggle the encoding and continue
                m_proxy.ToggleMessageEncoding();
                IsConnected = false;

                if (!m_disposed)
                {
                    m_proxy?.InitializeProxy(true);
                }

                HandleError(data);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarningOnceOverShortMesssage(MessageSourceName, "Could not send data of type: " + data.GetType().Name, ex);
                IsConnected = false;

                if (!m_disposed)
                {
                    m_proxy?.InitializeProxy(true);
                }

                HandleError(data);
            }
        }

        /// <summary>
        /// Attempts to change the patroller user password in SC.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="oldPassword">The old user password.</param>
        /// <param name="newPassword">The new user password.</param>
        /// <returns>
        /// Returns true if operation was a success (since invalid username or password are valid use case of this API its value is not to be used). Returns false if an
        /// exception occurred during operation.
        /// </returns>
        public ChangePatrollerUserPasswordResponse ChangePatrollerUserPassword(Guid userId, string oldPassword, string newPassword)
        {
            if (m_disposed)
                return new ChangePatrollerUserPasswordResponse { IsSuccessful = false };

            try
            {
                var encryptor = new RijndaelEncryption("<ENCRYPTION_KEY>", "<ENCRYPTION_IV>");
                string encNewPassword = encryptor.Encrypt(newPassword);
                string encOldPassword = encryptor.Encrypt(oldPassword);

                bool result = m_proxy.ChangePatrollerUserPassword(encOldPassword, encNewPassword, userId, out DateTime expirationDate);
                return new ChangePatrollerUserPasswordResponse(result, expirationDate);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(ClientMessageSourceName, "Could not call ChangeUserPassword: " + ex.Message);
                return new ChangePatrollerUserPasswordResponse { IsSuccessful = false };
            }
        }

        /// <summary>
        /// Erase any message that remains in the queue awaiting transmission to Security Center.
        /// </summary>
        public void ClearMessageQueue()
        {
            m_asyncProcess.Clear();
            m_persistedTransferNeeded = true;
        }

        /// <summary>
        /// Gets data from the Gateway for the specified data type (i.e. hotlist names, hotlist ID, permit names, permit ID, DeltaHotlist, settings, etc.).
        /// This method can only return data up to the maximum WCF message size.
        /// To get bigger objects, use the specific packets.
        /// i.e.: Permits contains a number of streams that's equivalent to the permit count. You can't get the stream data in a single call, you need to get it packet by packet.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="senderId">The GUID of the class that is requesting the data.</param>
        /// <param name="firstGetSinceLogon">Indicate that this is the first get that the patroller is sending since logging in the server.</param>
        /// <param name="expeditiveOnly">
        /// Flag that indicate if only the expediteable will be retrieve by the patroller. If <see langword="true"/> only the expediteable list will be returned; setting this flag to
        /// <see langword="false"/> will leave the behavior <see langword="unchaged"/>.
        /// </param>
        /// <returns>The packed byte array in GZip format.</returns>
        public byte[] GetData(Lantedor.QualaZo.Common.Services.GeneratedProxy.DataType dataType, Guid senderId, bool firstGetSinceLogon = false, bool expeditiveOnly = false)
        {
            if (m_disposed)
                return null;

            try
            {
                byte[] messageData = m_proxy?.GetData(dataType, expeditiveOnly, firstGetSinceLogon, string.Empty, Guid.Empty, senderId, null);

                return messageData == null
                    ? null
                    : GZipHelpers.DecompressBytesToBytes(messageData);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarningOnceOverShortMesssage(ClientMessageSourceName, "Could not get Patroller settings from Security Center (is it connected?)", ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the UTC datetime from SecurityCenter.
        /// </summary>
        /// <returns>The utc datetime; otherwise <c>null</c>.</returns>
        public DateTime? GetDateTimeUTC()
        {
            if (m_disposed)
                return default(DateTime?);

            try
            {
                return m_proxy.GetDateTimeUtc();
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(ClientMessageSourceName, "Could not get the UTC datetime from Security Center. Synchronization skipped.", ex);
                return default(DateTime?);
            }
        }

        /// <summary>
        /// Gets the delta packet from the Gateway for the specified plate list (whitelist or blocklist) if it detects that the plate list wasn't up-to-date.
        /// </summary>
        /// <param name="plateListId">The plate list GUID.</param>
        /// <param name="outdatedHash">The outdated plate list hash (previous version that was loaded from Security Center).</param>
        /// <param name="xmlParser">The plate parser to be used on the Patroller to parse the plates.</param>
        /// <param name="senderId">The GUID of the class that is requesting the data.</param>
        /// <returns>The packed byte array in GZip format.</returns>
        public byte[] GetNbDeltaPacket(Guid plateListId, string outdatedHash, Lantedor.Matcher.Strategies.Simple.TextParser xmlParser, Guid senderId)
        {
            if (m_disposed)
                return null;

            try
            {
                byte[] messageData = m_proxy.GetData(Lantedor.QualaZo.Common.Services.GeneratedProxy.DataType.Delta, false, false, outdatedHash, plateListId, senderId, ConvertForLpmService.Convert(xmlParser));

                return messageData == null
                    ? null
                    : GZipHelpers.DecompressBytesToBytes(messageData);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(ClientMessageSourceName, string.Format("Could not get delta information from Security Center for platelist='{0}', currenthash='{1}'.\nException={2}", plateListId, outdatedHash, ex));
                return null;
            }
        }

        /// <summary>
        /// Gets the patroller internal users.
        /// </summary>
        /// <param name="unitId">The unit id.</param>
        /// <returns>The users list.</returns>
        public List<IUser> GetPatrollerUsers(Guid unitId)
        {
            if (m_disposed)
                return null;

            try
            {
                var users = m_proxy.GetPatrollerUsers(unitId);
                return users == null ? null : users.Select(user => new SecurityCenterUser(user.Id, user.FirstName + " " + user.LastName, user.LoginName, user.Password, AccessLevelType.ViewPlateInformation, null, user.IsActif ? UserStatus.Actif : UserStatus.Inactif, user.PasswordExpirationDate, user.NeedChangePassword)).ToList<IUser>();
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(ClientMessageSourceName, "Could not get users from Security Center", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the sleep time.
        /// </summary>
        /// <returns>The sleep time.</returns>
        public int GetSleepTime()
        {
            switch (m_sleepCounter)
            {
                case 1:
                    m_incrementalSleep = 10000;
                    break;
                case 2:
                    m_incrementalSleep = 20000;
                    break;
                default:
                    m_incrementalSleep = 120000;
                    break;
            }
            m_sleepCounter++;
            return m_incrementalSleep;
        }

        /// <summary>
        /// Gets a specific delta packet from the Gateway for the specified  plate list (whitelist or blocklist) if it detects that the plate list wasn't up-to-date.
        /// </summary>
        /// <param name="isHotlistFile">if set to <c>true</c> if it is a hotlist else it is a permit.</param>
        /// <param name="id">The ID of the permit or hotlist.</param>
        /// <param name="packetNb">The number of the packet requested by the stream.</param>
        /// <param name="oldHash">The old hash of the permit or hotlist.</param>
        /// <param name="totalNbPacket">Count how many packets the stream have to send.</param>
        /// <returns>The packed byte array in GZip format.</returns>
        public byte[] GetSpecificDeltaPacket(bool isHotlistFile, Guid id, int packetNb, string oldHash, int totalNbPacket)
        {
            if (m_disposed)
                return null;

            try
            {
                byte[] messageData = m_proxy.GetSpecificDeltaPacket(oldHash, id, isHotlistFile, packetNb, totalNbPacket);

                return GZipHelpers.DecompressBytesToBytes(messageData);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning("PatrollerSecurityCenterClient.GetSpecificDeltaPacket", "Could not get specific delta packet from SC", ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the specific packet.
        /// </summary>
        /// <param name="isHotlistFile">if set to <c>true</c> if it is a hotlist else it is a permit.</param>
        /// <param name="id">The ID of the permit or hotlist.</param>
        /// <param name="packetNb">The packet nb.</param>
        /// <param name="isXmlFile">if set to <c>true</c> it is an XML file.</param>
        /// <returns>The packed byte array in GZip format.</returns>
        public byte[] GetSpecificPacket(bool isHotlistFile, Guid id, int packetNb, bool isXmlFile)
        {
            if (m_disposed)
                return null;

            try
            {
                byte[] messageData = m_proxy.GetSpecificPacket(id, isHotlistFile, isXmlFile, packetNb);
                if (messageData == null)
                {
                    MessageManager.This.PostWarning(ClientMessageSourceName, string.Format("No {0}data received, packet #{1} from Gateway for {2} '{3}'", isXmlFile ? "XML " : "", packetNb, isHotlistFile ? "hotlist" : "permit", id));
                    return null;
                }

                // Returning packed message data
                return GZipHelpers.DecompressBytesToBytes(messageData);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(ClientMessageSourceName, string.Format("Could not get specific {0}packet #{1} from Gateway for {2} '{3}'", isXmlFile ? "XML " : "", packetNb, isHotlistFile ? "hotlist" : "permit", id), ex);
                return null;
            }
        }

        /// <summary>
        /// Remove the persistence files for a particular period of time.
        /// </summary>
        /// <param name="retention">Age of oldest read/hit to keep.</param>
        public void GroomLiveFolder(int retention)
        {
            if (!Directory.Exists(SettingVehicleFolderPath))
                return;

            // Get the time 
            DateTime threshold = DateTime.Now.AddHours(-retention);

            // Profile purpose
            Stopwatch getFilesCounter = Stopwatch.StartNew();

            // Get all the files in the folder
            string[] files = Directory.GetFiles(SettingVehicleFolderPath);

            // More Profiling
            getFilesCounter.Stop();
            MessageManager.This.PostInfo("Live Folder Grooming", "Getting the files in the Live folder took: " + getFilesCounter.ElapsedMilliseconds);

            // Iterate over all files
            foreach (string filePath in files)
            {
                string[] splits = Path.GetFileName(filePath).Split('$');
                try
                {
                    DateTime date = new DateTime(long.Parse(splits[0]));

                    // If it is older than the threshold delete it
                    if (date < threshold)
                    {
                        File.Delete(filePath);
                    }
                }
                catch (Exception exception)
                {
                    MessageManager.This.PostWarning("PatrollerSecurityCenterClient LiveFolderGrooming", exception.Message);
                }
            }
        }

        /// <summary>
        /// Initialize proxy for communication purposes.
        /// </summary>
        /// <param name="asyncProcess"> Async process for read and hits. </param>
        /// <param name="asyncProcessUnitState"> Async process for unit positions. </param>
        public void Initialize(IAsyncProcess asyncProcess, IAsyncProcess asyncProcessUnitState)
        {
            if (m_disposed)
                return;

            m_asyncProcess = asyncProcess;
            m_asyncProcessUnitState = asyncProcessUnitState;
        }

        /// <summary>
        /// Sends a "Keep Alive" patroller message to the Gateway via our WCF communication stream if we are connected.
        /// </summary>
        /// <param name="unitId">The unique id of the patroller.</param>
        public void KeepPatrollerAlive(Guid unitId)
        {
            if (m_disposed || !IsConnected || m_asyncProcess == null || m_asyncProcess.QueueSize >= SecurityCenterProxyEventQueueSize)
                return;

            m_asyncProcess.AddProcessData(new KeepAlivePatroller { UnitId = unitId });
            MessageManager.This.PostDebugInfo("Live Send KeepAlive", string.Format("Queued one keepalive for transmission to Gateway (queue is filled {0}/{1})%. Total of {2} reads and hits queued.", m_asyncProcess.QueueSize, SecurityCenterProxyEventQueueSize, s_unsentReadsAndHitsCount));
        }

        /// <summary>
        /// Sends a "New Patroller" message to the Gateway via our WCF communication stream if we are connected.
        /// </summary>
        /// <param name="networkAddress">The datagram sender address retrieved from WSA_Get.</param>
        /// <param name="unit">The unit that has connected to AutoPatroller.</param>
        /// <param name="plateReadersInfo">List of <see cref="PlateReaderInfo"/> to send to the server.</param>
        public void PatrollerConnect(string networkAddress, Unit unit, IEnumerable<PlateReaderInfo> plateReadersInfo)
        {
            if (m_disposed)
                return;

            if (m_asyncProcess.PeekFirst() is Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerInfo)
            {
                // A connection request is already waiting at the head of the queue.
                return;
            }

            var lprUnits = plateReadersInfo.Select(i =>
                new PatrollerLprUnitInfo()
                {
                    LprCamerasOrientations = ConvertForLpmService.ConvertEnums(i.CameraOrientationAssociations),
                    SoftwareVersion = i.SoftwareVersion,
                    FirmawareVersion = i.FirmwareVersion
                });
            m_patrollerInfo.LprUnits = lprUnits.ToArray();

            ClearMessageQueue();
            m_asyncProcess.AddProcessData(m_patrollerInfo);
        }

        /// <summary>
        /// Sends a "Patroller Disconnect" message to the Gateway via our WCF communication stream if we are connected.
        /// </summary>
        public void PatrollerDisconnect(Guid unitId)
        {
            if (m_disposed)
                return;

            m_asyncProcess.AddProcessData(new PatrollerDisconnectEvent { UnitId = unitId });

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            while (m_asyncProcess.QueueSize != 0)
            {
                if (stopWatch.ElapsedMilliseconds > PatrollerDisconnectRunningWaitTimeMilliseconds)
                    break;

                Task.Delay(PatrollerDisconnectRunningCheckIntervalMilliseconds).WaitSilent();
            }
        }

        /// <summary>
        /// Sends the specified hit to the Gateway via our WCF communication stream if we are connected.
        /// </summary>
        /// <param name="hit">The hit.</param>
        public void SendHit(Hit hit)
        {
            if (m_disposed || hit == null)
                return;

            // Save for later transmission in case something went wrong
            PersistHit(hit);

            if (s_unsentReadsAndHitsCount >= SecurityCenterProxyEventQueueSize)
            {
                string warning = $"The maximum number of live events (hits, reads, unit positions) has been reached ({SecurityCenterProxyEventQueueSize}): Another queued item will be overwritten. Please check if your Gateway connection is on.";
                MessageManager.This.PostWarningOnceOverShortMesssage("Live Send Hit", warning);
            }

            if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                return;

            if (m_isFIFO)
                m_asyncProcess.AddProcessData(new HitEvent { HitId = hit.HitId });
            else
            {
                m_liveDataAvailable = true;
                m_asyncProcess.AddProcessDataFirstPriority(new HitEvent { HitId = hit.HitId });
            }

            MessageManager.This.PostDebugInfo("Live Send Hit", string.Format("Queued one Hit for transmission to Gateway (queue is filled {0}/{1}). Total of {2} reads and hits queued.", m_asyncProcess.QueueSize, SecurityCenterProxyEventQueueSize, s_unsentReadsAndHitsCount));
        }

        /// <summary>
        /// Sends the off-load data to Security Center.
        /// </summary>
        /// <param name="offloadData">The off-load data.</param>
        /// <returns><value>true</value> if the operation was successful, <value>false</value> otherwise.</returns>
        public bool SendOffloadData(byte[] offloadData)
        {
            if (m_disposed || !IsConnected)
                return false;

            try
            {
                return m_proxy.SendOffloadData(offloadData);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning(ClientMessageSourceName, "Could not send offload data", ex);
                return false;
            }
        }

        /// <summary>
        /// Sends the specified unit state to the Gateway via our WCF communication stream if we are connected.
        /// </summary>
        /// <param name="unitState">State of the unit.</param>
        public void SendUnitState(UnitState unitState)
        {
            if (m_disposed || unitState == null || unitState.Position == null)
                return;

            // No persistence for this event
            if (m_asyncProcessUnitState.QueueSize >= SecurityCenterProxyUnitStateQueueSize)
            {
                string warning = $"The maximum number of unit positions has been reached ({SecurityCenterProxyUnitStateQueueSize}): all further unit states will be discarded. Please check if your Gateway connection is on.";
                MessageManager.This.PostWarningOnceOverShortMesssage("Live Send UnitState", warning);
                return;
            }

            if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                // Send later.
                m_asyncProcessUnitState.QueueProcessData(unitState);
            else
                m_asyncProcessUnitState.AddProcessData(unitState);
        }

        /// <summary>
        /// Sends the specified plate read vehicle to the Gateway via our WCF communication stream if we are connected.
        /// </summary>
        /// <param name="vehicle">A plate read to send to Security Center.</param>
        public void SendVehicle(Vehicle vehicle)
        {
            if (m_disposed || vehicle == null)
                return;

            PersistVehicle(vehicle);
            if (s_unsentReadsAndHitsCount >= SecurityCenterProxyEventQueueSize)
            {
                string warning = $"The maximum number of live events (hits, reads, unit positions) has been reached ({SecurityCenterProxyEventQueueSize}): Another queued item will be overwritten. Please check if your Gateway connection is on.";
                MessageManager.This.PostWarningOnceOverShortMesssage("Live Send Read", warning);
            }

            if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                return;

            if (m_isFIFO)
                m_asyncProcess.AddProcessData(vehicle);
            else
            {
                m_liveDataAvailable = true;
                m_asyncProcess.AddProcessDataFirstPriority(vehicle);
            }

            MessageManager.This.PostDebugInfo("Live Send Read", string.Format("Queued one Read for transmission to Gateway (queue is filled {0}/{1}). Total of {2} reads and hits queued.", m_asyncProcess.QueueSize, SecurityCenterProxyEventQueueSize, s_unsentReadsAndHitsCount));
        }

        /// <summary>
        /// Stores the failover servers list internally.
        /// </summary>
        /// <param name="servers">List of servers to use if the initial server is unreachable.</param>
        public void SetFailoverServers(IEnumerable<string> servers)
        {
            if (m_disposed)
                return;

            // Building a message for logging purpose
            StringBuilder sb = new StringBuilder();
            if (servers != null)
            {
                foreach (string serverAddress in servers)
                {
                    if (sb.Length == 0)
                        sb.Append("The list of failover servers are now: ");
                    else
                        sb.Append(", ");
                    sb.Append(serverAddress);
                }
            }
            else
            {
                sb.Append("No failover servers were assigned.");
            }

            MessageManager.This.PostInfo(ClientMessageSourceName, sb.ToString());
            m_proxy.SetFailoverServers(servers);
        }

        #endregion Public methods

        #region Protected and private methods

        /// <summary>
        /// Drops the connection.
        /// </summary>
        protected void DropConnection()
        {
            IsConnected = false; // We do not want to force closing, but let's stop the trafic now!
            m_proxy?.DropConnection();
        }

        /// <summary>
        /// Processes the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        private void ProcessAsync(IAsyncObj data)
        {
            switch (data.AsyncID)
            {
                case AsyncType.AsyncUnitCamerasSourceInfoContract:
                    {
                        if (m_proxy == null)
                        {
                            IsConnected = false;
                            break;
                        }

                        var connectionResult = m_proxy.PatrollerConnect((Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerInfo)data);
                        if (!connectionResult.IsSuccessful && connectionResult.Error != null)
                        {
                            MessageManager.This.PostError(ClientMessageSourceName, string.Format("Error connecting to external system: {0}", connectionResult.Error.ErrorType));
                        }

                        IsConnected = connectionResult.IsSuccessful;
                        break;
                    }
                case AsyncType.AsyncVehicle:
                    {
                        if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                            break;

                        var vehicleData = (Vehicle)data;
                        vehicleData.Watermark = Vehicle.ComputeWatermark(vehicleData, 1);
                        var vehicle = PatrollerReadDataAdapter.Build(vehicleData);
                        if (SettingPrivacyData != null && PrivacyDataSettingsHelper.IsDataPrivacyEnabled(SettingPrivacyData))
                        {
                            if (SettingPrivacyData.LicensePlateImage)
                            {
                                vehicle.LprImage = null;
                            }
                            if (SettingPrivacyData.ContextImage)
                            {
                                vehicle.ContextImage = null;
                            }
                            if (SettingPrivacyData.LicensePlateNumber)
                            {
                                vehicle.PlateNumber = Common.Text.Obfuscation.ObfuscateString(vehicle.PlateNumber);
                                vehicle.State = string.Empty;
                            }
                            if (SettingPrivacyData.TireImage)
                            {
                                vehicle.OverviewOrTireImage = null;
                            }
                        }
                        if (m_proxy == null)
                            break;

                        var readStatus = m_proxy.ProcessPatrollerRead(m_patrollerInfo, vehicle, out bool successOperation);
                        if (!successOperation)
                        {
                            switch (readStatus)
                            {
                                case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.ConversionError:
                                    MessageManager.This.PostError(ClientMessageSourceName, "Failed to process read on the server. Error converting read.");
                                    break;
                                case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.MissingSoftwareVersion:
                                    MessageManager.This.PostError(ClientMessageSourceName, "Failed to process read on the server. Missing patroller software version.");
                                    break;
                                case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.DatabaseDown:
                                    MessageManager.This.PostError(ClientMessageSourceName, string.Format("Failed to process read on the server. Server database is down. Retrying in {0} minute(s)", m_timerRetryServerDatabaseTimeSpan.TotalMinutes));
                                    ServerDatabaseIsDown = true;
                                    return;
                                case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.SourceEntityNotRecognized:
                                    MessageManager.This.PostError(ClientMessageSourceName, "Failed to process read on the server. Patroller not recognized by the server. Fix the problem on the server and restart AutoPatroller.");
                                    CommunicationDenied = true;
                                    return;
                            }
                        }

                        DeletePersistenceFiles(SettingVehicleFolderPath, vehicleData.VehicleId);
                        break;
                    }
                case AsyncType.AsyncHitEvent:
                    {
                        if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                            break;

                        var hitEvent = (HitEvent)data;
                        Guid id = hitEvent.HitId;

                        Hit hitData = m_database.ReadHit(id);
                        if (hitData != null)
                        {
                            var hit = HitDataAdapter.Build(hitData);
                            if (SettingPrivacyData != null && PrivacyDataSettingsHelper.IsDataPrivacyEnabled(SettingPrivacyData))
                            {
                                bool needToObfuscate = true;
                                if (hitData.HitType == Common.Entities.HitType.Hotlist)
                                {
                                    // We have to decide whether to apply privacy obfuscation or not.
                                    // These attributes will be present only for the expedited hits in permits, but never for regular watchlists.
                                    string strOverridePrivacy = HitDataHelper.GetAttributeValueByName(hit.AttributesXml, "hide_OverridePrivacy");
                                    needToObfuscate = string.IsNullOrEmpty(strOverridePrivacy) || !bool.Parse(strOverridePrivacy);
                                }
                                if (needToObfuscate)
                                {
                                    if (hit.Read1 != null)
                                    {
                                        if (SettingPrivacyData.LicensePlateImage)
                                        {
                                            hit.Read1.LprImage = null;
                                        }
                                        if (SettingPrivacyData.ContextImage)
                                        {
                                            hit.Read1.ContextImage = null;
                                        }
                                        if (SettingPrivacyData.LicensePlateNumber)
                                        {
                                            hit.Read1.PlateNumber = Common.Text.Obfuscation.ObfuscateString(hit.Read1.PlateNumber);
                                            hit.Read1.State = string.Empty;

                                            string strMatchPlate = HitDataHelper.GetAttributeValueByName(hit.AttributesXml, "MatchPlate");
                                            HitDataHelper.SetAttribute(hit, "MatchPlate", Common.Text.Obfuscation.ObfuscateString(strMatchPlate));

                                            string strPlateState = HitDataHelper.GetAttributeValueByName(hit.AttributesXml, "PlateState");
                                            if (!string.IsNullOrEmpty(strPlateState))
                                            {
                                                HitDataHelper.SetAttribute(hit, "PlateState", string.Empty);
                                            }
                                        }
                                        if (SettingPrivacyData.TireImage)
                                        {
                                            hit.Read1.OverviewOrTireImage = null;
                                        }
                                    }

                                    if (hit.Read2 != null)
                                    {
                                        if (SettingPrivacyData.LicensePlateImage)
                                        {
                                            hit.Read2.LprImage = null;
                                        }
                                        if (SettingPrivacyData.ContextImage)
                                        {
                                            hit.Read2.ContextImage = null;
                                        }
                                        if (SettingPrivacyData.LicensePlateNumber)
                                        {
                                            hit.Read2.PlateNumber = Common.Text.Obfuscation.ObfuscateString(hit.Read2.PlateNumber);
                                            hit.Read2.State = string.Empty;
                                        }
                                        if (SettingPrivacyData.TireImage)
                                        {
                                            hit.Read2.OverviewOrTireImage = null;
                                        }
                                    }
                                }
                            }
                            if (m_proxy == null)
                                break;

                            var hitStatus = m_proxy.ProcessHit(m_patrollerInfo, hit, out bool successOperation);
                            if (!successOperation)
                            {
                                switch (hitStatus)
                                {
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.ConversionError:
                                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to process hit on the server. Error converting hit.");
                                        break;
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.MissingSoftwareVersion:
                                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to process hit on the server. Missing patroller software version.");
                                        break;
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.DatabaseDown:
                                        MessageManager.This.PostError(ClientMessageSourceName, string.Format("Failed to process hit on the server. Server database is down. Retrying in {0} minute(s)", m_timerRetryServerDatabaseTimeSpan.TotalMinutes));
                                        ServerDatabaseIsDown = true;
                                        return;
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.SourceEntityNotRecognized:
                                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to process hit on the server. Patroller not recognized by the server. Fix the problem on the server and restart AutoPatroller.");
                                        CommunicationDenied = true;
                                        return;
                                }
                            }
                        }

                        DeletePersistenceFiles(SettingHitPathFolder, id);
                        break;
                    }
                case AsyncType.AsyncVehicleEvent:
                    {
                        if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                            break;

                        Guid id = ((VehicleEvent)data).VehicleId;
                        Vehicle vehicleData = m_database.ReadVehicle(id);
                        if (vehicleData != null)
                        {
                            var vehicle = PatrollerReadDataAdapter.Build(vehicleData);
                            if (SettingPrivacyData != null && PrivacyDataSettingsHelper.IsDataPrivacyEnabled(SettingPrivacyData))
                            {
                                if (SettingPrivacyData.LicensePlateImage)
                                {
                                    vehicle.LprImage = null;
                                }
                                if (SettingPrivacyData.ContextImage)
                                {
                                    vehicle.ContextImage = null;
                                }
                                if (SettingPrivacyData.LicensePlateNumber)
                                {
                                    vehicle.PlateNumber = Common.Text.Obfuscation.ObfuscateString(vehicle.PlateNumber);
                                    vehicle.State = string.Empty;
                                }
                                if (SettingPrivacyData.TireImage)
                                {
                                    vehicle.OverviewOrTireImage = null;
                                }
                            }
                            if (m_proxy == null)
                                break;

                            var readStatus = m_proxy.ProcessPatrollerRead(m_patrollerInfo, vehicle, out bool successOperation);
                            if (!successOperation)
                            {
                                switch (readStatus)
                                {
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.ConversionError:
                                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to process read on the server. Error converting read.");
                                        break;
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.MissingSoftwareVersion:
                                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to process read on the server. Missing patroller software version.");
                                        break;
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.DatabaseDown:
                                        MessageManager.This.PostError(ClientMessageSourceName, string.Format("Failed to process read on the server. Server database is down. Retrying in {0} minute(s)", m_timerRetryServerDatabaseTimeSpan.TotalMinutes));
                                        ServerDatabaseIsDown = true;
                                        return;
                                    case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.SourceEntityNotRecognized:
                                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to process read on the server. Patroller not recognized by the server. Fix the problem on the server and restart AutoPatroller.");
                                        CommunicationDenied = true;
                                        return;
                                }
                            }
                        }

                        DeletePersistenceFiles(SettingVehicleFolderPath, id);
                        break;
                    }
                case AsyncType.AsyncPatrollerDisconnectEvent:
                    {
                        if (IsConnected)
                        {
                            var securityCenterProxy = m_proxy;
                            IsConnected = false; // We do not want to close explicitly.
                            try
                            {
                                securityCenterProxy?.PatrollerDisconnect(((PatrollerDisconnectEvent)data).UnitId);
                            }
                            catch (InvalidOperationException e) when (e.Message.Equals("GatewayProxy is not initialized."))
                            {
                                // Proxy was already disconnected
                                MessageManager.This.PostDebugInfo(ClientMessageSourceName, "Proxy is already disconnected.");
                            }
                            catch (Exception e)
                            {
                                securityCenterProxy?.DropConnection(); // We do not want to close explicitly.
                                MessageManager.This.PostWarning(ClientMessageSourceName, "Failed to disconnect with Security Center: " + e.Message, e);
                            }
                        }
                        else
                        {
                            MessageManager.This.PostDebugInfo(ClientMessageSourceName, "Proxy is not connected. Patroller disconnect request skipped.");
                        }
                        break;
                    }
                case AsyncType.AsyncUnitState:
                    {
                        if (!IsConnected || ServerDatabaseIsDown || CommunicationDenied)
                            break;

                        if (m_proxy == null)
                            break;

                        var unitStatusData = PositionDataAdapter.Build((UnitState)data);
                        var failureReason = m_proxy.ProcessPatrollerPosition(m_patrollerInfo, unitStatusData, out bool successOperation);

                        if (successOperation) break;

                        switch (failureReason)
                        {
                            case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.ConversionError:
                                MessageManager.This.PostError(ClientMessageSourceName, "Failed to process position on the server. Error converting position.");
                                break;
                            case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.MissingSoftwareVersion:
                                MessageManager.This.PostError(ClientMessageSourceName, "Failed to process position on the server. Missing patroller software version.");
                                break;
                            case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.DatabaseDown:
                                MessageManager.This.PostError(ClientMessageSourceName, string.Format("Failed to process position on the server. Server database is down. Retrying in {0} minute(s)", m_timerRetryServerDatabaseTimeSpan.TotalMinutes));
                                ServerDatabaseIsDown = true;
                                return;
                            case Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.SourceEntityNotRecognized:
                                MessageManager.This.PostError(ClientMessageSourceName, "Failed to process position on the server. Patroller not recognized by the server. Fix the problem on the server and restart AutoPatroller.");
                                CommunicationDenied = true;
                                return;
                        }
                        break;
                    }
                case AsyncType.AsyncKeepAlivePatroller:
                    {
                        if (!IsConnected || m_proxy == null)
                            break;

                        var result = m_proxy.KeepAlivePatroller(((KeepAlivePatroller)data).UnitId, out bool successOperation);

                        if (successOperation || result != Lantedor.QualaZo.Common.Services.GeneratedProxy.FailureReason.SourceEntityNotRecognized)
                            break;

                        MessageManager.This.PostError(ClientMessageSourceName, "Failed to keep alive patroller on the server. Patroller not recognized by the server. Fix the problem on the server and restart AutoPatroller.");
                        CommunicationDenied = true;
                        return; // No data recovery in case of keepalive
                    }
                default:
                    MessageManager.This.PostWarningOnceOverShortMesssage(ClientMessageSourceName, string.Format("Unrecognized asynchronous item: {0}", data));
                    break;
            }
        }

        /// <summary>
        /// Handles the error.
        /// </summary>
        /// <param name="data">The data.</param>
        protected void HandleError(IAsyncObj data)
        {
            if (data.AsyncID == AsyncType.AsyncUnitState)
            {
                // This type contains messages which must be resend when connection is up
                // It is sometimes necessary to place the message in first position, in the case of Map Markers. Otherwise, a race condition might occur
                // later on, leading the messages to be processed in an unwanted order (false DELETE events).
                m_asyncProcessUnitState.QueueFirstProcessData(data);
            }

            OnError(); // An error occur notify it so that the patroller can handle GUI operations
        }

        /// <summary>
        /// Loads the persisted elements (vehicle reads and hits).
        /// </summary>
        protected void LoadPersisted()
        {
            var now = DateTime.UtcNow;
            // We do want to delay its loading for as long as possible because of a possible connection error.
            // Yet, we do no want to take the risk to load these objects if a new one is received.
            if (m_asyncProcess.QueueSize > 0)
            {
                return; // Retries later.
            }

            MessageManager.This.PostDebugInfo(ClientMessageSourceName, "Loading persistence from disk.");
            m_liveDataAvailable = false; // Assume there is no new incoming data.

            LoadPersistedVehicles(now);

            LoadPersistedHits();
        }

        /// <summary>
        /// Deletes the persistence files.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="guid">The GUID.</param>
        private static void DeletePersistenceFiles(string folderPath, Guid guid)
        {
            var files = Directory.GetFiles(folderPath, string.Format("*{0}*", guid));
            foreach (var file in files)
            {
                Interlocked.Decrement(ref s_unsentReadsAndHitsCount);
                FileManager.Delete(file);
            }
        }

        private void HandleFaultedConnectionError(IAsyncObj data, Exception e)
        {
            IsConnected = false;
            if (m_firstConnectionFaultError)
            {
                bool receivedFaultExceptionFromMatcher = false;
                if (e is FaultException lantedorException)
                {
                    if (lantedorException.Code?.Name is var faultCodeName)
                    {
                        if (faultCodeName == "LantedorWcfSecurityPluginFault")
                        {
                            receivedFaultExceptionFromMatcher = true;
                        }
                    }
                }

                if (receivedFaultExceptionFromMatcher)
                {
                    string msg = string.Format(CultureInfo.InstalledUICulture, "Could not send data of type: {0}. {1}. No further connection fault errors will be logged until reconnection", data.GetType().Name, e.Message);
                    MessageManager.This.PostError("Gateway Client Security", msg, e);
                }
                else
                {
                    string msg = string.Format(CultureInfo.InstalledUICulture, "Could not send data of type: {0}. Connection Fault. No further connection fault errors will be logged until reconnection", data.GetType().Name);
                    MessageManager.This.PostWarning(MessageSourceName, msg, e);
                }
                m_firstConnectionFaultError = false;
            }

            // Wait if connection is dead reset
            if (!m_disposed)
            {
                // Waiting for a while before proceeding
                Thread.Sleep(TimeSpan.FromSeconds(5));

                if (!m_disposed)
                    m_proxy?.InitializeProxy(true);
            }

            HandleError(data);
        }

        /// <summary>
        /// Loads the persisted hits.
        /// </summary>
        private void LoadPersistedHits()
        {
            var loadCount = 0;
            try
            {
                if (!Directory.Exists(SettingHitPathFolder))
                {
                    return;
                }

                var files = Directory.GetFiles(SettingHitPathFolder);
                loadCount = files.Count();
                var timesAndHitIds = new SortedDictionary<long, Guid>();
                foreach (var file in files)
                {
                    string[] splits = Path.GetFileName(file).Split('$');
                    try
                    {
                        var time = long.Parse(splits[0]);
                        var hitId = new Guid(splits[1]);

                        if (timesAndHitIds.ContainsKey(time))
                        {
                            MessageManager.This.PostWarning("PatrollerSecurityCenterClient hit", string.Format("Persisted hit guid: {0} was generated at same time ({1}) as hit guid {2}. Ignored for now.", hitId, time, timesAndHitIds[time]));
                            continue;
                        }

                        if (m_asyncProcess.EventsBeingSent.Contains(hitId))
                            continue;

                        // Sort times to build a sequence events
                        timesAndHitIds.Add(time, hitId);
                    }
                    catch (FormatException e)
                    {
                        MessageManager.This.PostWarning("PatrollerSecurityCenterClient hit", "Format exception when loading persisted hit when creating guid from string \"" + splits[splits.Length - 1] + "\". Ignored.", e);
                    }
                    catch (Exception e)
                    {
                        MessageManager.This.PostWarning("PatrollerSecurityCenterClient hit", "Problem loading persisted hit from file: \"" + splits[splits.Length - 1] + "\". Ignored.", e);
                    }
                }

                int preSentSize = m_asyncProcess.QueueSize;
                foreach (var timeAndHitId in timesAndHitIds.OrderByDescending(t => t.Key))
                {
                    if (m_liveDataAvailable)
                        break;

                    m_asyncProcess.AddProcessData(new HitEvent { HitId = timeAndHitId.Value });
                    if (m_asyncProcess.QueueSize >= SecurityCenterProxyEventPersistenceQueueSize)
                    {
                        MessageManager.This.PostWarning("PatrollerSecurityCenterClient hit", string.Format("Too many persisted hits to reload \"{0}\". Ignoring last {1}.", timesAndHitIds.Count, timesAndHitIds.Count - (m_asyncProcess.QueueSize - preSentSize)));
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                if (loadCount == 0)
                {
                    MessageManager.This.PostInfo("PatrollerSecurityCenterClient hit", "There is no hit available to persist: " + e.Message);
                }
                else
                {
                    MessageManager.This.PostInfo("PatrollerSecurityCenterClient hit", "A problem happened while processing one of the " + loadCount + " persisted hits: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Loads the persisted vehicles.
        /// </summary>
        private void LoadPersistedVehicles(DateTime refTime)
        {
            var loadCount = 0;
            try
            {
                if (m_liveDataAvailable && !m_isFIFO)
                {
                    return;
                }

                if (!Directory.Exists(SettingVehicleFolderPath))
                {
                    return;
                }

                var files = Directory.GetFiles(SettingVehicleFolderPath);
                loadCount = files.Count();
                var timesAndVehicleIds = new SortedDictionary<long, Guid>();
                foreach (var file in files)
                {
                    string[] splits = Path.GetFileName(file).Split('$');
                    try
                    {
                        var fileInfo = new FileInfo(file);

                        // recently wrote vehicles should not be loaded as some may be disk writes in progress
                        // and still incomplete (thus corrupted).
                        if (fileInfo.LastWriteTimeUtc > refTime)
                            continue;

                        var time = long.Parse(splits[0]);
                        var vehicleId = new Guid(splits[1]);

                        if (timesAndVehicleIds.ContainsKey(time))
                        {
                            MessageManager.This.PostWarning("PatrollerSecurityCenterClient vehicle", string.Format("Persisted plate read guid: {0} was generated at same time ({1}) as plate read guid {2}. Ignored for now.", vehicleId, time, timesAndVehicleIds[time]));
                            continue;
                        }

                        if (m_asyncProcess.EventsBeingSent.Contains(vehicleId))
                            continue;

                        // Sort times to build a sequence events
                        timesAndVehicleIds.Add(time, vehicleId);
                    }
                    catch (FormatException e)
                    {
                        MessageManager.This.PostWarning("PatrollerSecurityCenterClient vehicle", "Format exception when loading persisted plate read when creating guid from string \"" + splits[splits.Length - 1] + "\". Ignored.", e);
                    }
                    catch (Exception e)
                    {
                        MessageManager.This.PostWarning("PatrollerSecurityCenterClient vehicle", "Problem loading persisted plate read from file: \"" + splits[splits.Length - 1] + "\". Ignored.", e);
                    }
                }

                // If we are in FIFO mode, we are removing elements from the queue as soon as they are loaded
                // Why? Elements are sent from FIFO manner (exactly as received) by the PatrollerSecurityCenterClient
                if (m_isFIFO)
                {
                    m_asyncProcess.ClearData(typeof(VehicleEvent));
                    m_asyncProcess.ClearData(typeof(Vehicle));

                    // The load operation had to interleave these events
                    foreach (var timeAndVehicleId in timesAndVehicleIds.OrderBy(t => t.Key))
                    {
                        m_asyncProcess.AddProcessData(new VehicleEvent { VehicleId = timeAndVehicleId.Value });
                    }
                }
                // And in Non-FIFO mode, we are sending last-in-first-out, but we are not removing events from the queue
                // Why? It is possible in LPR architectures that we have multiple simultaneous patroller reads/hits for the same vehicle
                // Since that when a new vehicle is detect, we are looking in db for all reads related to it, we cannot remove them from the queue
                else
                {
                    foreach (var timeAndVehicleId in timesAndVehicleIds.OrderByDescending(t => t.Key))
                    {
                        m_asyncProcess.AddProcessData(new VehicleEvent { VehicleId = timeAndVehicleId.Value });
                        if (m_asyncProcess.QueueSize >= SecurityCenterProxyEventPersistenceQueueSize)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (loadCount == 0)
                {
                    MessageManager.This.PostInfo("PatrollerSecurityCenterClient vehicle", "There is no vehicle available to persist: " + e.Message);
                }
                else
                {
                    MessageManager.This.PostInfo("PatrollerSecurityCenterClient vehicle", "A problem happened while processing one of the " + loadCount + " persisted vehicles: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Persists the hit.
        /// </summary>
        /// <param name="hit">The hit.</param>
        private static void PersistHit(Hit hit)
        {
            if (hit == null)
            {
                return;
            }

            Interlocked.Increment(ref s_unsentReadsAndHitsCount);
            if (FileManager.CreateFolder(SettingHitPathFolder))
            {
                FileManager.Create(string.Format("{0}\\{1}${2}", SettingHitPathFolder, hit.TimeStamp.Ticks, hit.HitId)).Close();
            }
        }

        /// <summary>
        /// Persists the vehicle.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        private static void PersistVehicle(Vehicle vehicle)
        {
            if (vehicle == null)
            {
                return;
            }

            Interlocked.Increment(ref s_unsentReadsAndHitsCount);
            if (FileManager.CreateFolder(SettingVehicleFolderPath))
            {
                FileManager.Create(string.Format("{0}\\{1}${2}", SettingVehicleFolderPath, vehicle.TimeStamp.Ticks, vehicle.VehicleId)).Close();
            }
        }

        #endregion Protected and private methods

        #endregion Methods
    }
}
