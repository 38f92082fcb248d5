/*
 * Connects the patrol software to plate reader units and funnels their output to subscribers
 * through two background buffers. Initialize builds one proxy per configured host, skipping any
 * host whose camera orientation is already claimed, and StartPlateReaderConnections later opens
 * the links. AddPlateReader does both steps for a single host. Each proxy's plate, tire image,
 * connection and tire-request events are wired back into this class. Plate reads and tire images
 * are queued in SafeThreadedBuffer instances and raised again from their item handlers, while
 * connection changes and tire-image requests are answered directly. Dispose unhooks every proxy
 * before disposing it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.IO.Lpr.Elsag;
using Lantedor.LicensePlateManagement.Common;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    /// <summary>
    /// Wrapper for the access to the LPR hardware services.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed by PBI#19067.")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Reviewed by PBI#19067.")]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PlateEventAccumulator : IPlateEventAccumulator, IDisposable
    {
        #region Constants

        private const string SourceName = "PlateEventAccumulator";

        /// <summary>
        /// Capacity passed to the plate buffer: at most 20 plate reads are meant to wait for
        /// delivery at once.
        /// </summary>
        private const int RemotePlateQueueSize = 20;

        /// <summary>
        /// Tire images get fifteen times the plate capacity, so 20 * 15 = 300 queued images.
        /// </summary>
        private const int RemoteTireImageQueueSize = RemotePlateQueueSize * 15;

        #endregion

        #region Member Variables

        /// <summary>
        /// Shared by the LicensePlateChanged accessors and HandleBestPlateRaised, so subscribing or
        /// unsubscribing waits while a plate is being raised to subscribers.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// The plate read thread stuff
        /// </summary>
        private readonly SafeThreadedBuffer<PlateReaderServiceLicensePlate> m_plateBuffer =
            new SafeThreadedBuffer<PlateReaderServiceLicensePlate>(RemotePlateQueueSize, true, MessageManager.This);

        /// <summary>
        /// Receives every tire image from PlateReaderProxy instances; its ItemReceived handler,
        /// HandleTireImageRaised, raises NewTireImageReceived away from the proxy's calling thread.
        /// </summary>
        private readonly SafeThreadedBuffer<global::QualaZo.Common.Objects.PlateReader.Service.Interface.TireImageEventArgs> m_tireBuffer =
            new SafeThreadedBuffer<global::QualaZo.Common.Objects.PlateReader.Service.Interface.TireImageEventArgs>(RemoteTireImageQueueSize, true, MessageManager.This);

        /// <summary>
        /// Cache connection strings to remote plate readers
        /// </summary>
        private Dictionary<PlateReaderService, String> m_connectionStrings;

        /// <summary>
        /// Volatile because it is read without a lock by the buffer callbacks and the public entry
        /// points while Dispose may set it on another thread.
        /// </summary>
        private volatile bool m_disposed;

        #endregion

        #region Events

        /// <summary>
        /// Event dispatched when a new plate is available
        /// </summary>
        public event EventHandler<global::QualaZo.Common.Objects.PlateReader.Service.Interface.LicensePlateReaderServiceChangedEventArgs> LicensePlateChanged
        {
            // Subscribers are stored on the private SafeFifoPlateChanged event, which is raised
            // only from the plate buffer's callback and never directly from a proxy.
            add
            {
                lock (m_eventLock)
                {
                    //We need to make sure only one instance subscribe to this specific event (even between ShadowCopies).
                    SafeFifoPlateChanged += value;
                }
            }
            remove
            {
                lock (m_eventLock)
                {
                    SafeFifoPlateChanged -= value;
                }
            }
        }

        /// <summary>
        /// Raised when a new tire image is received from a reader.
        /// </summary>
        public event EventHandler<global::QualaZo.Common.Objects.PlateReader.Service.Interface.TireImageEventArgs> NewTireImageReceived;

        /// <summary>
        /// Event dispatched when a new plate is available.
        /// Event is raised on a thread safe queue to maintain thread context.
        /// </summary>
        private event EventHandler<global::QualaZo.Common.Objects.PlateReader.Service.Interface.LicensePlateReaderServiceChangedEventArgs> SafeFifoPlateChanged;

        /// <summary>
        /// Status of the connection to a plate reader was changed.
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Delegate which links a plate reader proxy to his harddware requests
        /// </summary>
        public event Func<DateTime, string, bool> IsTireImageNeededDelegate;

        #endregion

        #region Properties

        /// <summary>
        /// Get the list of plate reader connected to the patroller.
        /// </summary>
        public List<PlateReaderServiceExtended> PlateReaders { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PlateEventAccumulator()
        {
            // These two hooks complete the data path: proxy event, then Enqueue in a buffer, then
            // ItemReceived, then the public event. Without them queued items would never reach
            // subscribers.
            m_plateBuffer.ItemReceived += HandleBestPlateRaised;
            m_tireBuffer.ItemReceived += HandleTireImageRaised;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add a new plate reader to the plate event accumulator.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">
        /// The PlateEventAccumulator is already disposed.
        /// </exception>
        /// <param name="host">The host to add.</param>
        /// <returns>The proxy that was created for this host.</returns>
        public PlateReaderServiceExtended AddPlateReader(string host)
        {
            // Public entry points check the flag first so no proxy is created or connected after
            // teardown.
            if (m_disposed)
                throw new ObjectDisposedException(SourceName);

            // A host added here has no orientation settings, so it skips the duplicate-orientation
            // check that Initialize applies to configured hosts.
            var plateReader = CreateProxy(host, null, ApplicationType.ALPRPlugin);
            // Plate readers are always added by LPR Plugin
            if (plateReader == null)
            {
                MessageManager.This.PostWarning("AddPlateReader", "Could not create proxy for host: " + host);
                return null;
            }

            // Unlike hosts set up by Initialize, which wait for StartPlateReaderConnections, a
            // proxy added here starts its connection thread at once; any other proxy type is
            // returned without being started.
            PlateReaderProxy proxy = plateReader as PlateReaderProxy;
            proxy?.InitializeConnectionThread();

            return plateReader;
        }

        /// <summary>
        /// This method instantiate and initialize an object proxy to a plate reader driver based on the plate reader host.
        /// </summary>
        /// <param name="hostName">The host name associated with this proxy.</param>
        /// <param name="orientationPerCameraSetting">The camera orientation supported by this unit.</param>
        /// <param name="applicationType">The application type of the caller.</param>
        /// <returns>The created plate reader proxy.</returns>
        private PlateReaderServiceExtended CreateProxy(string hostName, IEnumerable<OrientationPerCameraSettings> orientationPerCameraSetting, ApplicationType applicationType)
        {
            bool success;
            bool serviceNotFound;
            string message;

            // The host must get the patroller configuration before a proxy is built; the out
            // values decide below whether to go ahead.
            success = SharpConfigurationMediator.TrySetConfiguration(hostName, "Patroller", new [] { "v201309" }, out serviceNotFound, out message);

            // The proxy is built either when configuration succeeded or when serviceNotFound is set;
            // in the second case only a warning is logged and the connection is attempted anyway.
            if (success || serviceNotFound)
            {
                if (serviceNotFound)
                {
                    MessageManager.This.PostWarning(
                        "CreateProxy",
                        "Sharp configuration service not found (probably an older Sharp or a simulator). Attempting to blindly connect to the plate reader.");
                }
                else
                {
                    MessageManager.This.PostInfo("CreateProxy",
                        "Configuration successful: " + message);
                }

                PlateReaderProxy proxy = null;
                try
                {
                    MessageManager.This.PostInfo("CreateProxy", "Creating PlateReaderProxy for host.");

                    // All four handlers are attached before the proxy is listed, so a proxy in
                    // PlateReaders is always wired for plates, connection status, tire-image
                    // requests and tire images.
                    proxy = new PlateReaderProxy(hostName, orientationPerCameraSetting, applicationType);
                    proxy.BestPlateServiceChanged += HandleBestPlateServiceChanged;
                    proxy.ConnectionChanged += HandlePlateReaderConnectionChanged;
                    proxy.IsTireImageNeededDelegate += IsTireImageNeeded;
                    proxy.NewTireImageReceived += HandleNewTireImage;

                    // The same instance becomes the key in m_connectionStrings, which is how
                    // GetConnectionString later finds the host for a reader.
                    PlateReaders.Add(proxy);
                    m_connectionStrings.Add(proxy, hostName);

                    MessageManager.This.PostInfo("CreateProxy", "PlateReader proxy created for host.");

                    return proxy;
                }
                catch (Exception e)
                {
                    // Failures are logged and turned into a null result, so callers such as
                    // Initialize and AddPlateReader see null instead of an exception.
                    MessageManager.This.PostError("CreateProxy", string.Format("PlateReader proxy cannot be created: {0}", e));

                    // A proxy that was built but failed while being wired is disposed and taken
                    // out of the list so no half-registered reader stays connected.
                    if (proxy != null)
                    {
                        proxy.Dispose();
                        PlateReaders.Remove(proxy);
                    }

                    return null;
                }
            }
            else
            {
                MessageManager.This.PostError("CreateProxy", "PlateReader proxy cannot be created: " + message);
                return null;
            }
        }

        /// <summary>
        /// This method instantiate and initialize an object proxy to a plate reader driver
        /// based on the plate reader host.
        /// </summary>
        /// <remarks>
        /// Since the Elsag unit only supports the LPR engine as an application, we don't need to create proxies
        /// that lead to web services that do handle applications. This proxy is used for later configuration of lpr plugin adapter.
        /// </remarks>
        /// <param name="hostName">The host name associated with this proxy.</param>
        /// <param name="orientationPerCameraSetting">The camera orientation supported by this unit.</param>
        private void CreateElsagProxy(string hostName, IEnumerable<OrientationPerCameraSettings> orientationPerCameraSetting)
        {
            try
            {
                MessageManager.This.PostInfo("CreateElsagProxy", "Creating Elsag PlateReaderProxy for host");

                // Only plate and connection events are wired for this proxy type; it is not linked
                // to IsTireImageNeeded or the tire image buffer.
                PlateReaderServiceExtended proxy = new ElsagPlateReaderProxy(hostName, orientationPerCameraSetting);
                // If registration throws, the proxy is disposed and removed, and the rethrown
                // exception is caught by the outer handler and logged, so this method never throws
                // to Initialize.
                try
                {
                    proxy.BestPlateServiceChanged += HandleBestPlateServiceChanged;
                    proxy.ConnectionChanged += HandlePlateReaderConnectionChanged;
                    PlateReaders.Add(proxy);
                    m_connectionStrings.Add(proxy, hostName);
                }
                catch
                {
                    proxy.Dispose();
                    PlateReaders.Remove(proxy);
                    throw;
                }

                MessageManager.This.PostInfo("CreateElsagProxy", "Elsag PlateReader proxy created for host");
            }
            catch (Exception e)
            {
                MessageManager.This.PostError("CreateElsagProxy", string.Format("Elsag PlateReader proxy cannot be created: {0}", e));
            }
        }

        /// <summary>
        /// Returns the host associated to a LPR unit (plate reader).
        /// </summary>
        /// <param name="from">The LPR unit for which to obtain the host.</param>
        /// <returns>The host associated with the prodived LPR unit.</returns>
        public string GetConnectionString(PlateReaderServiceExtended from)
        {
            string connectionString;
            // Returns null both before Initialize has created the dictionary and for a reader that
            // was never registered or has been removed.
            return m_connectionStrings != null && m_connectionStrings.TryGetValue(from, out connectionString) ? connectionString : null;
        }

        /// <summary>
        /// Creates async connections to all safepatrol readers.
        /// </summary>
        /// <param name="application">The application type of the caller.</param>
        public void Initialize(ApplicationType application)
        {
            if (m_disposed)
                throw new ObjectDisposedException(SourceName);

            // Outside the plugin, an empty connection list ends Initialize with PlateReaders still
            // null; StartPlateReaderConnections then only logs a warning.
            if (application != ApplicationType.ALPRPlugin && SettingsManager.SettingConnections.Length == 0)
            {
                // If there is no connections configured, no need to start the plateReaders object since there won't be any connections.
                // This help us to save time when getting out of alpr mode.
                MessageManager.This.PostInfo(SourceName, "No sharp connection configured so not initializing plate event accumulator");
                return;
            }

            // Only a non-empty list counts as initialized, so calling again after a run that
            // produced no readers rebuilds both collections instead of throwing.
            if (PlateReaders?.Count > 0)
                throw new InvalidOperationException("The PlateEventAccumulator is already initialized.");

            PlateReaders = new List<PlateReaderServiceExtended>();
            m_connectionStrings = new Dictionary<PlateReaderService, String>();

            // Orientations claimed so far, across all hosts. A setting whose orientation is
            // already listed is skipped, e.g. host A with Front and host B with Front loads only
            // A.
            var orientationMappings = new List<CameraOrientationType>();

            foreach (var setting in SettingsManager.SettingConnections)
            {
                bool fail = false;
                // A setting with no orientation list is skipped entirely: neither orientation
                // check nor proxy creation happens for it.
                if (setting.SettingCamerasOrientation != null)
                {
                    foreach (var cameraOrientationInterface in setting.SettingCamerasOrientation)
                    {
                        // The first duplicate ends the scan for this setting and sets fail, so its
                        // proxy is never created.
                        if (orientationMappings.Contains(cameraOrientationInterface.CameraOrientation))
                        {
                            MessageManager.This.PostError("Duplicate camera orientation.", string.Format("Orientation {0} is already taken. Host {1} will not be loaded.", cameraOrientationInterface.CameraOrientation, setting.PlateReaderHost));
                            // Skip this entry
                            fail = true;
                            break;
                        }

                        orientationMappings.Add(cameraOrientationInterface.CameraOrientation);
                    }

                    if (fail == false)
                    {
                        try
                        {
                            // Hosts whose name contains this text (case-insensitive) go through
                            // CreateElsagProxy, and only the first one is loaded; later matches
                            // are logged and ignored.
                            if (setting.PlateReaderHost.Contains("ELSAG", StringComparison.OrdinalIgnoreCase))
                            {
                                // The search uses the machine name reported by readers already
                                // registered in this pass, not the configured host string.
                                var elsagProxy = PlateReaders.Find(pr =>
                                    pr.GetMachineName().Contains("ELSAG", StringComparison.OrdinalIgnoreCase));

                                if (elsagProxy != null)
                                {
                                    MessageManager.This.PostWarning("Elsag proxy", "Unit configuration can only contain one Elsag unit/host, other are not taken in consideration");
                                }
                                else
                                {
                                    CreateElsagProxy(setting.PlateReaderHost, setting.SettingCamerasOrientation);
                                }
                            }
                            else
                            {
                                // The result is not checked here; a null return only means
                                // CreateProxy already logged the failure.
                                CreateProxy(setting.PlateReaderHost, setting.SettingCamerasOrientation, application);
                            }
                        }
                        catch (Exception e)
                        {
                            // Per-host errors are logged and the loop continues, so one bad host
                            // does not stop the others from loading.
                            MessageManager.This.PostError(SourceName, "PlateEventAccumulator.Init failed for " + setting.PlateReaderHost + ": " + e.Message, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if a tire image needs to be taken or not, and returns the flag.
        /// </summary>
        /// <param name="imageTime">The timestamp of the image.</param>
        /// <param name="source">The source of the image.</param>
        /// <returns>True if the tire image needs to be taken else false.</returns>
        /// <remarks>
        /// Implements delegate IPlateEventAccumulator.IsTireImageNeededDelegate.
        /// </remarks>
        public bool IsTireImageNeeded(DateTime imageTime, string source)
        {
            // With no subscribers, or after disposal, every proxy request is answered false.
            if (IsTireImageNeededDelegate != null && !m_disposed)
            {
                // Each subscriber is called separately because invoking a multicast Func would
                // return only the last handler's value.
                var invocationList = IsTireImageNeededDelegate.GetInvocationList();

                // Any subscriber answering true is enough; later ones are not called. With two
                // handlers returning false then true, the result is true and a third is skipped.
                foreach (Func<DateTime, string, bool> invokedDelegate in invocationList)
                {
                    if (invokedDelegate(imageTime, source))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Remove the <see cref="PlateReaderService"/> from the list of currently active plate readers.
        /// </summary>
        /// <param name="plateReader">The plate reader to remove.</param>
        public void RemovePlateReader(PlateReaderServiceExtended plateReader)
        {
            if (plateReader == null)
                throw new ArgumentNullException("plateReader");

            // The reader is unhooked and disposed before it leaves the collections; the
            // null-conditional calls keep removal working when Initialize never created them.
            DisconnectPlateReader(plateReader);
            PlateReaders?.Remove(plateReader);
            m_connectionStrings?.Remove(plateReader);
        }

        /// <summary>
        /// Connects the plate readers.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The PlateEventAccumulator is already disposed.</exception>
        public void StartPlateReaderConnections()
        {
            if (m_disposed)
                throw new ObjectDisposedException(SourceName);

            // Null means Initialize returned early or was never called; an empty list simply
            // starts nothing.
            if (PlateReaders == null)
            {
                MessageManager.This.PostWarning(SourceName, "The plate event accumulator is not initialized: connections cannot be started.");
            }
            else
            {
                // Each proxy type has its own start method, so the concrete type is tested and
                // unknown types are logged and left unconnected.
                foreach (var plateReader in PlateReaders)
                {
                    PlateReaderProxy currentPlateReader = plateReader as PlateReaderProxy;
                    if (currentPlateReader != null)
                    {
                        currentPlateReader.InitializeConnectionThread();
                    }
                    else
                    {
                        var elsagPlateReader = plateReader as ElsagPlateReaderProxy;
                        if (elsagPlateReader != null)
                        {
                            elsagPlateReader.InitializeConnection();
                        }
                        else
                        {
                             MessageManager.This.PostWarning(SourceName, "StartPlateReaderConnections(): Could not cast IPlateReaderService as PlateReaderProxy/ElsagPlateReaderProxy.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disconnect a plate reader and release all its associated resources.
        /// </summary>
        /// <param name="plateReader">The plate reader to disconnect.</param>
        private void DisconnectPlateReader(PlateReaderServiceExtended plateReader)
        {
            if (plateReader == null)
                return;

            // Handlers are removed before disposal so events raised while the proxy shuts down do
            // not enter the buffers.
            plateReader.BestPlateServiceChanged -= HandleBestPlateServiceChanged;
            plateReader.ConnectionChanged -= HandlePlateReaderConnectionChanged;
            // Only PlateReaderProxy was given the tire-image handlers in CreateProxy, so only it
            // needs them removed.
            var proxy = plateReader as PlateReaderProxy;
            if (proxy != null)
            {
                proxy.IsTireImageNeededDelegate -= IsTireImageNeeded;
                proxy.NewTireImageReceived -= HandleNewTireImage;
            }

            plateReader.Dispose();
        }

        private void HandleTireImageRaised(global::QualaZo.Common.Objects.PlateReader.Service.Interface.TireImageEventArgs e)
        {
            // The clearing below runs only after every subscriber has returned, so handlers must
            // use or copy the image during the call.
            NewTireImageReceived?.Invoke(this, e);
            // The event handler should take care of the memory, so nullify it.
            e.TireImage.AMember = null;
        }

        /// <summary>
        /// Handle best plate raised from the safe fifo, called if the plate's raised on a background thread to maintain the background thread context.
        /// </summary>
        /// <param name="e">The event arguments</param>
        private void HandleBestPlateRaised(PlateReaderServiceLicensePlate e)
        {
            // Holding the event lock keeps the subscriber list stable for the whole raise.
            lock (m_eventLock)
            {
                // A plate dequeued after Dispose, or with no subscribers, is dropped without being
                // raised.
                if (SafeFifoPlateChanged == null || m_disposed)
                    return;

                // Subscriber exceptions are logged here so they do not escape into the plate
                // buffer's callback.
                try
                {
                    SafeFifoPlateChanged(this, new global::QualaZo.Common.Objects.PlateReader.Service.Interface.LicensePlateReaderServiceChangedEventArgs(e));
                }
                catch (Exception exception)
                {
                    MessageManager.This.PostError(SourceName, "Problem with PlateEventAccumulator.HandleBestPlateRaised: " + exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// When the plate changed on a plate reader, raises the event.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">The event Argument.</param>
        private void HandleBestPlateServiceChanged(object sender, global::QualaZo.Common.Objects.PlateReader.Service.Interface.LicensePlateReaderServiceChangedEventArgs e)
        {
            // Only the best plate is queued; the incoming event args are not passed on, and
            // HandleBestPlateRaised wraps the plate in new args.
            m_plateBuffer.Enqueue(e.BestPlate);
        }

        /// <summary>
        /// Creates our internal image format and sent it to our safe thread on the way.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Processor event args with full image</param>
        private void HandleNewTireImage(object sender, global::QualaZo.Common.Objects.PlateReader.Service.Interface.TireImageEventArgs e)
        {
            // The whole event args object is queued as is; HandleTireImageRaised later raises it
            // and then clears its image member.
            m_tireBuffer.Enqueue(e);
        }

        /// <summary>
        /// Handle the plate reader connection changed.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">The event Argument.</param>
        private void HandlePlateReaderConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Events without a reader name are dropped and never reach ConnectionChanged
            // subscribers.
            if (String.IsNullOrEmpty(e.PlateReaderName))
            {
                return;
            }

            ConnectionChanged?.Invoke(this, e);
        }

        #endregion

        #region Disposing

        /// <summary cref="IDisposable.Dispose()"/>
        public void Dispose()
        {
            // Dispose(true) holds all the cleanup; the finalizer is suppressed because no further
            // cleanup is left for it.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary cref="IDisposable.Dispose()"/>
        /// <param name="disposing"><see langword="true"/> if managed and unmanaged resources need to be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            MessageManager.This.PostInfo(SourceName, "PlateEventAccumulator disposed");

            // The flag makes a second call a no-op apart from the log message above.
            if (disposing && !m_disposed)
            {
                // Set before any teardown so buffer callbacks and public methods running on other
                // threads stop working on this instance.
                m_disposed = true;

                // The buffers are unhooked before being disposed so no item still in flight raises
                // events during teardown.
                m_plateBuffer.ItemReceived -= HandleBestPlateRaised;
                m_tireBuffer.ItemReceived -= HandleTireImageRaised;
                m_plateBuffer.Dispose();
                m_tireBuffer.Dispose();

                // Every reader is unhooked in a first pass, before any is disposed, so no reader
                // can feed the disposed buffers while the others are closing.
                if (PlateReaders != null)
                {
                    foreach (var plateReader in PlateReaders)
                    {
                        plateReader.BestPlateServiceChanged -= HandleBestPlateServiceChanged;
                        plateReader.ConnectionChanged -= HandlePlateReaderConnectionChanged;
                        var proxy = plateReader as PlateReaderProxy;
                        if (proxy != null)
                        {
                            proxy.IsTireImageNeededDelegate -= IsTireImageNeeded;
                            proxy.NewTireImageReceived -= HandleNewTireImage;
                        }
                    }
                }

                // Dispose is the WCF way to close all session
                if (PlateReaders != null)
                {
                    // PlateReaders is not cleared afterwards, so the list still holds the disposed
                    // readers.
                    foreach (var plateReader in PlateReaders)
                    {
                        plateReader.Dispose();
                    }
                }
            }
        }

        #endregion

    }
}
