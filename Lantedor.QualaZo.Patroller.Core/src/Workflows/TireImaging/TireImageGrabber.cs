using System;
using System.Threading;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Patroller.Core.Timers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    /// <summary>
    /// Tire image grabbing
    /// </summary>
    internal sealed class TireImageGrabber : IDisposable
    {
        #region Events

        /// <summary>
        /// An event that is raised at start and stop grabbing images commands.
        /// </summary>
        private readonly AutoResetEvent m_grabbingStoppedEvent = new AutoResetEvent(false);

        /// <summary>
        /// A event that is raised when a grabbing request is ready to be processed.
        /// </summary>
        private readonly AutoResetEvent m_processStartGrabImagesEvent = new AutoResetEvent(false);

        /// <summary>
        /// An sync object to prevent <see cref="StartGrabbingThread"/> and <see cref="StopGrabbingThread"/> to be executed concurrently.
        /// </summary>
        private readonly object m_grabbingCommandSyncRoot = new object();
        #endregion

        #region Fields
        /// <summary>
        /// The CameraSelector object needed to retrieved selected camera and PR.
        /// </summary>
        private readonly CameraSelector m_cameraSelector;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly TireImagingLogger m_logger;

        /// <summary>
        /// The current variable rate governing image grab 
        /// </summary>
        private VariableRate m_currentRate;

        /// <summary>
        /// Dispose flag
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// An thread object to grab the tire images
        /// </summary>
        private Thread m_grabbingThread;

        /// <summary>
        /// Running flag for the grabbing thread.
        /// </summary>
        private bool m_grabbingTireImagesRunning;

        /// <summary>
        /// The last grabbed image timestamp.
        /// </summary>
        private DateTime m_lastGrabTime;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TireImageGrabber"/> class.
        /// </summary>
        public TireImageGrabber(CameraSelector cameraSelector, TireImagingLogger logger)
        {
            m_cameraSelector = cameraSelector;
            m_logger = logger;

            // The thread starts idle. It waits on m_processStartGrabImagesEvent and grabs nothing
            // until StartGrabbing sets IsGrabbing.
            StartGrabbingThread();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets a value indicating whether this instance is grabbing.
        /// </summary>
        /// <value><c>true</c> if this instance is grabbing; otherwise, <c>false</c>.</value>
        public bool IsGrabbing { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Dispose manager
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;

            if (disposing)
            {
                StopGrabbingThread();
                m_grabbingStoppedEvent.Dispose();
                m_processStartGrabImagesEvent.Dispose();
            }
        }

        /// <summary>
        /// Called when the rate changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnRateChanged(object sender, EventArgs e)
        {
            // Both events are set so the current grab session ends and the worker loop starts a
            // new one, using the new rate.
            m_grabbingStoppedEvent.Set();
            m_processStartGrabImagesEvent.Set();
        }

        /// <summary>
        /// Starts the grabbing.
        /// </summary>
        /// <param name="lastGrabTime">The last grab time.</param>
        public void StartGrabbing(DateTime lastGrabTime)
        {
            // Unsubscribing from the old rate object first keeps a replaced VariableRate from
            // still calling OnRateChanged.
            if (m_currentRate != null)
                m_currentRate.RateChanged -= OnRateChanged;

            // Every StartGrabbing call builds a fresh rate object, so the rate always goes back to
            // its initial settings.
            m_currentRate = new VariableRate(30, 5, 30, 5, TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(5), TimeSpan.FromMilliseconds(800), TimeSpan.FromSeconds(10), null);
            m_currentRate.RateChanged += OnRateChanged;

            m_lastGrabTime = lastGrabTime;
            // IsGrabbing must be true before the event is set; the worker checks it right after
            // waking and would ignore the request otherwise.
            IsGrabbing = true;
            m_processStartGrabImagesEvent.Set();
        }

        /// <summary>
        /// Stops the grabbing.
        /// </summary>
        public void StopGrabbing()
        {
            IsGrabbing = false;
            // Setting this event releases the worker's WaitOne, which stops the remote grab in its
            // finally block.
            m_grabbingStoppedEvent.Set();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Handles the delay.
        /// </summary>
        /// <param name="delay">The delay.</param>
        internal void HandleDelay(TimeSpan delay)
        {
            // This throws a NullReferenceException if it is called before the first StartGrabbing,
            // because m_currentRate is only created there.
            m_currentRate.Verify(delay);
        }

        /// <summary>
        /// Gets the tire images
        /// </summary>
        private void GetTireImages()
        {
            if (!m_cameraSelector.IsPlateReaderSelected)
            {
                m_logger.Log("No Plate Reader selected. Can't get tire images.");
                return;
            }

            PlateReaderServiceRawImage lastImage = null;

            // wait for the image
            while (IsGrabbing)
            {
                lastImage = m_cameraSelector.GetLastImage();

                if (lastImage != null)
                    break;

                Thread.Sleep(100);
            }

            // won't happened unless there is no selected camera.
            if (lastImage == null)
                return;

            try
            {
                // Mode where we grab in background 
                while (IsGrabbing)
                {
                    if (m_cameraSelector.IsPlateReaderSelected == false)
                    {
                        MessageManager.This.PostDebugInfo("TireDistanceCalculatorGrabbing", "WcfGetSharpTireImages()", "PlateReader == null");
                        break;
                    }

                    var grabbing = false;
                    var currentPlateReader = m_cameraSelector.PlateReader;
                    var currentCamera = m_cameraSelector.TireCameraName;
                    try
                    {
                        // The event is reset before starting, so a stop signal left over from an
                        // earlier session does not end this one at once. A stop that arrives
                        // between the reset and the wait is still kept, because the event stays
                        // set until it is waited on.
                        m_grabbingStoppedEvent.Reset();
                        // A stop or rate change signalled just before the reset is seen here:
                        // IsGrabbing is re-checked and the rate is read after the reset.
                        if (!IsGrabbing)
                            break;
                        // This converts images per second into milliseconds per image; for
                        // example, a rate of 30 gives 33 ms and a rate of 5 gives 200 ms.
                        var millisecondsPerImage = (int)(1000.0 / m_currentRate.CurrentRate);
                        m_logger.Log($"Contacting PlateReader to START grabbing tire images from '{currentPlateReader.GetMachineName()}- {currentCamera}' at {millisecondsPerImage}ms");
                       
                        currentPlateReader.StartGrabbingTireImages(currentCamera, m_lastGrabTime, millisecondsPerImage);
                        grabbing = true;
                        // The one-second pause comes before the wait, so even an immediate stop or
                        // rate change leaves the remote grab running for at least a second.
                        Thread.Sleep(1000);
                        m_grabbingStoppedEvent.WaitOne();

                        m_logger.Log($"Done grabbing tire images from '{currentPlateReader.GetMachineName()} - {currentCamera}' (IsGrabbing = {IsGrabbing})");
                        // After a stop or a rate change, the loop is always left. A rate change
                        // restarts the session through the worker's outer loop, which is woken by
                        // m_processStartGrabImagesEvent.
                        break;
                    }
                    catch (Exception e)
                    {
                        // The system lost connection with the Sharp.Service.
                        // Retry to connect.
                        m_logger.Log("Presuming CONNECTION LOST with the Sharp... Retrying connection. Reason: " + e.Message);
                        // A failed start is retried every 100 ms for as long as IsGrabbing stays
                        // true and a plate reader is still selected.
                        Thread.Sleep(100);
                    }
                    finally
                    {
                        // The stop call is sent only if the start call succeeded, so a failed
                        // connection is not followed by a second remote call.
                        if (grabbing)
                        {
                            try
                            {
                                m_logger.Log($"Contacting PlateReader to STOP grabbing tire images from '{currentPlateReader.GetMachineName()} - {currentCamera}'");
                                currentPlateReader.StopGrabbingTireImages();
                            }
                            catch (Exception e)
                            {
                                // A failure to stop is only logged, so it cannot hide the outcome
                                // of the session or break the retry loop.
                                m_logger.Log("StopGrabbingTireImages Failed: " + e);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MessageManager.This.PostError("GrabbingTireImages", "Error in Sharp while grabbing tire images " + exception.Message);
            }
        }

        /// <summary>
        /// Grabbing tire images thread.
        /// </summary>
        private void GrabbingTireImageThread()
        {
            try
            {
                MessageManager.This.PostDebugInfo("GrabbingWorkItem", "GrabbingTireImages()", "Start Grabbing");

                while (m_grabbingTireImagesRunning)
                {
                    m_processStartGrabImagesEvent.WaitOne();

                    // Rate-change and start signals that arrive while grabbing is off are consumed
                    // without effect.
                    if (IsGrabbing)
                    {
                        try
                        {
                            GetTireImages();
                        }
                        catch (Exception exception)
                        {
                            MessageManager.This.PostError("GrabbingTireImages", "Error GrabbingTireImages Thread", exception);
                        }
                    }
                }

                MessageManager.This.PostDebugInfo("GrabbingTireImages", "GrabbingTireImages()", "Stop grabbing");
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception)
            {
                MessageManager.This.PostError("GrabbingTireImages", "Error while Grabbing tire images. Thread Stopped.", exception);
            }
        }

        /// <summary>
        /// Starts the grabbing thread.
        /// </summary>
        private void StartGrabbingThread()
        {
            lock (m_grabbingCommandSyncRoot)
            {
                if (m_grabbingThread != null)
                    return;

                m_grabbingThread = new Thread(GrabbingTireImageThread)
                {
                    Name = "GrabbingTireImages",
                    IsBackground = true
                };
                m_logger.Log("STARTING Grabbing Thread...");
                m_grabbingTireImagesRunning = true;
                m_grabbingThread.Start();
            }
        }

        /// <summary>
        /// Stops the grabbing thread.
        /// </summary>
        private void StopGrabbingThread()
        {
            lock (m_grabbingCommandSyncRoot)
            {
                if (m_grabbingThread == null)
                    return;
                
                m_logger.Log("STOPPING Grabbing Thread");

                // Clearing both flags and setting both events lets a worker inside
                // GetTireImages or blocked on m_processStartGrabImagesEvent leave on its own.
                IsGrabbing = false;
                m_grabbingTireImagesRunning = false;
                m_grabbingStoppedEvent.Set();
                m_processStartGrabImagesEvent.Set();

                try
                {
                    const int WaitTimeInMilliSeconds = 1000;
                    m_grabbingThread.Join(WaitTimeInMilliSeconds);

                    if (m_grabbingThread.IsAlive)
                    {
                        m_grabbingThread.Abort();
                        m_grabbingThread.Join(500);
                    }
                }
                catch
                {
                }
                finally
                {
                    m_grabbingThread = null;
                }
            }
        }

        #endregion

    }
}
