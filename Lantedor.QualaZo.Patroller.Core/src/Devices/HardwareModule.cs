/*
 * Owns the location-receiver module and the two sensor-box modules passed in by the caller,
 * initializes them one after another and disposes them together. Initialize logs each module's
 * success or InitializationException and then moves on to the next, so one failing device does not
 * block the others. Dispose releases all three modules in the same order.
 */
using System;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.Devices.Geolocation;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// This class is responsible for managing all hardwares components of an LPR
    /// doesn't matter if they are optional or not.  This class will Initialize all the hardware
    /// in the constructor and Dispose in the destructor.
    /// </summary>
    class HardwareModule : IHardwareModule
    {
        public IGpsModule GpsModule { get; private set; }

        public Sensors.ISerialNavBoxModule SerialNavBoxModule { get; private set; }

        public Sensors.IIPNavBoxModule IpNavBoxModule { get; private set; }

        /// <summary>
        /// Set in a finally block, so it becomes true even if a module's Dispose throws.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Receives the success and error messages posted by Initialize.
        /// </summary>
        private readonly IMessageManager m_messageManager;

        #region Constructor / Destructor


        /// <summary>
        /// Initializes the objects that manage GPS and sensors.
        /// </summary>
        internal HardwareModule(IGpsModule gpsModule, Sensors.ISerialNavBoxModule serialNavBoxModule, Sensors.IIPNavBoxModule ipNavBoxModule, IMessageManager messageManager)
        {
            // All four dependencies are required; rejecting null here lets Initialize and Dispose
            // use them without checks.
            if (gpsModule == null)
            {
                throw new ArgumentNullException("gpsModule");
            }

            if (serialNavBoxModule == null)
            {
                throw new ArgumentNullException("serialNavBoxModule");
            }

            if (ipNavBoxModule == null)
            {
                throw new ArgumentNullException("ipNavBoxModule");
            }

            if (messageManager == null)
            {
                throw new ArgumentNullException("messageManager");
            }


            GpsModule = gpsModule;
            SerialNavBoxModule = serialNavBoxModule;
            IpNavBoxModule = ipNavBoxModule;
            m_messageManager = messageManager;
        }

        /// <summary>
        /// Disposes the GPS and sensor modules.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed before disposing, so it stays suppressed even if a
            // module's Dispose throws.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~HardwareModule()
        {
            // On the finalizer path disposing is false, so the modules are left alone and only the
            // flag is set.
            Dispose(false);
        }

        /// <summary>
        /// Method called by the Dispose and Destructor
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            try
            {
                if (!m_disposed)
                {
                    if (disposing)
                    {
                        // Disposed in the same order as initialized. If one throws, the later ones
                        // are not disposed and the exception propagates, while the finally still
                        // marks this instance disposed so a later call will not retry.
                        GpsModule.Dispose();
                        SerialNavBoxModule.Dispose();
                        IpNavBoxModule.Dispose();
                    }
                }
            }
            finally
            {
                m_disposed = true;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// This method will open the com port if there is a
        /// NavBox and initizalize the GPS module.  If either
        /// fails it will still continue to initialize the others.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Only InitializationException is caught; any other exception type propagates and
                // skips the remaining modules.
                GpsModule.Initialize();
                m_messageManager.PostInfo("Initialization", "GPS module initialized");
            }
            catch (InitializationException ex)
            {
                // Failures are logged under the "Hardware" source while successes go to
                // "Initialization"; the module stays owned here and Dispose still releases it.
                m_messageManager.PostError("Hardware", "Exception initializing GPS module", ex);
            }

            try
            {
                // Runs even if the GPS module failed, as long as that failure was an
                // InitializationException.
                SerialNavBoxModule.Initialize();
                m_messageManager.PostInfo("Initialization", "Serial NavBox initialized");
            }
            catch (InitializationException ex)
            {
                m_messageManager.PostError("Hardware", "Exception initializing NavBox module", ex);
            }

            try
            {
                IpNavBoxModule.Initialize();
                m_messageManager.PostInfo("Initialization", "Navigation module initialized");
            }
            catch (InitializationException ex)
            {
                m_messageManager.PostError("Hardware", "Exception initializing Navigation module", ex);
            }
        }
        #endregion
    }
}
