using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Net;
using Lantedor.QualaZo.DataSharing.Services;
using Lantedor.QualaZo.DataSharing.Services.Contracts;
using Lantedor.QualaZo.DataSharing.Workflows;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// This class is the facade of the DataSharing feature.
    /// </summary>
    public sealed class DataSharingFacade : IDisposable
    {
        #region Fields

        /// <summary>
        /// The service, and both workflows built on it, are created once in the constructor and
        /// owned by this facade, which disposes them.
        /// </summary>
        private readonly IDataSharingService m_dataSharingService;

        private readonly DownloadWorkflow m_downloadWorkflow;
        private readonly UploadWorkflow m_uploadWorkflow;

        private bool m_disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the connection state.
        /// </summary>
        public ConnectionState ConnectionState => m_dataSharingService.ConnectionState;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the connection state changes.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Raised when workflow has processed all downloadable reads.
        /// </summary>
        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted
        {
            // These event accessors pass subscriptions straight through to the workflow, so
            // handlers are attached to the workflow object itself, not stored on the facade.
            add { m_downloadWorkflow.DownloadCompleted += value; }
            remove { m_downloadWorkflow.DownloadCompleted -= value; }
        }

        /// <summary>
        /// Raised when workflow started downloading.
        /// </summary>
        public event EventHandler<EventArgs> DownloadStarted
        {
            add { m_downloadWorkflow.DownloadStarted += value; }
            remove { m_downloadWorkflow.DownloadStarted -= value; }
        }

        /// <summary>
        /// Raised when the vehicle state is changed.
        /// </summary>
        public event EventHandler<Common.Communication.VehicleChangedEventArgs> OvertimeVehicleDownloaded
        {
            add { m_downloadWorkflow.OvertimeVehicleDownloaded += value; }
            remove { m_downloadWorkflow.OvertimeVehicleDownloaded -= value; }
        }

        /// <summary>
        /// Raised when workflow has processed all uploadable reads.
        /// </summary>
        public event EventHandler<UploadCompletedEventArgs> UploadCompleted
        {
            add { m_uploadWorkflow.UploadCompleted += value; }
            remove { m_uploadWorkflow.UploadCompleted -= value; }
        }

        /// <summary>
        /// Raised when the feature is uploading read(s).
        /// </summary>
        public event EventHandler<UploadStartedEventArgs> UploadStarted
        {
            add { m_uploadWorkflow.UploadStarted += value; }
            remove { m_uploadWorkflow.UploadStarted -= value; }
        }

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSharingFacade" /> class with the specified parameters.
        /// </summary>
        /// <param name="dataSharingContext">The DataSharingContext object.</param>
        /// <param name="serviceEndPoint">The data sharing service endpoint.</param>
        public DataSharingFacade(DataSharingContext dataSharingContext, string serviceEndPoint)
        {
            Guard.ArgumentNotNull(dataSharingContext, nameof(dataSharingContext));
            Guard.ArgumentNotNullOrEmptyString(serviceEndPoint, nameof(serviceEndPoint));

            // Set before any trace call, so the startup banner below follows the detailed-logging
            // flag.
            Logger.EnablePlateLinkInformationLogs(dataSharingContext.IsDetailedLoggingActivated);
            Logger.PlateLink.TraceInformation($"------------------------------------------------");
            Logger.PlateLink.TraceInformation($"Starting PlateLink");
            Logger.PlateLink.TraceInformation($"------------------------------------------------");

            // The endpoint is validated before it is trimmed, while the service receives the
            // trimmed value.
            if (!HttpUriValidator.IsValid(serviceEndPoint))
                throw new ArgumentException("The specified service endpoint is not valid.", nameof(serviceEndPoint));

            m_dataSharingService = new DataSharingService(dataSharingContext, serviceEndPoint.Trim());
            // Subscribed before the workflows are built, so state changes raised while they are
            // being created are still forwarded.
            m_dataSharingService.ConnectionStateChanged += OnDataSharingServiceConnectionStateChanged;

            m_uploadWorkflow = new UploadWorkflow(dataSharingContext, m_dataSharingService);
            m_downloadWorkflow = new DownloadWorkflow(dataSharingContext, m_dataSharingService);
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose can be called more than once; only the first call does the work.
            if (m_disposed) return;

            // Unhooked first, so no state change reaches subscribers while the parts are being
            // torn down.
            m_dataSharingService.ConnectionStateChanged -= OnDataSharingServiceConnectionStateChanged;

            m_downloadWorkflow.Dispose();
            m_uploadWorkflow.Dispose();
            // The service is disposed last because both workflows were constructed with it.
            m_dataSharingService.Dispose();

            m_disposed = true;
        }

        private void OnDataSharingServiceConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            RaiseConnectionStateChanged(e);
        }

        /// <summary>
        /// Attempts to disable the feature.
        /// </summary>
        public void Disable()
        {
            m_uploadWorkflow.Stop();
            m_downloadWorkflow.Stop();
        }

        /// <summary>
        /// Download the LPR images for the specified read.
        /// </summary>
        /// <param name="readId">The read id.</param>
        /// <returns>The list of LPR images.</returns>
        public async Task<List<ImageInfo>> DownloadContextLprImagesAsync(Guid readId)
        {
            return await m_downloadWorkflow.DownloadContextLprImagesAsync(readId);
        }

        /// <summary>
        /// Download the tire images for the specified read.
        /// </summary>
        /// <param name="readId">The read id.</param>
        /// <returns>The list of tire images.</returns>
        public async Task<List<CameraImage>> DownloadTireImagesAsync(Guid readId)
        {
            return await m_downloadWorkflow.DownloadTireImagesAsync(readId);
        }

        /// <summary>
        /// Attempts to enable the feature.
        /// </summary>
        public void Enable()
        {
            // The current state is raised right away so listeners get it without waiting for the
            // next change in the service.
            RaiseConnectionStateChanged(new ConnectionStateChangedEventArgs(m_dataSharingService.ConnectionState));

            // Upload is started before download, and Disable stops them in the same order.
            m_uploadWorkflow.Start();
            m_downloadWorkflow.Start();
        }

        /// <summary>
        /// Gets the PendingUploads
        /// </summary>
        /// <returns>PendingUploads object. Which is a summary of already progress uploads and the pending ones.</returns>
        public PendingUploads GetPendingUploads()
        {
            return m_uploadWorkflow.GetPendingUploads();
        }

        /// <summary>
        /// Sets the data sharing feature status as "not active".
        /// </summary>
        public void SetDataSharingAsNotActive()
        {
            m_dataSharingService.SetDataSharingAsNotActive();
        }

        /// <summary>
        /// Passes the login-failed status straight to the service; this facade keeps no state of
        /// its own for it.
        /// </summary>
        public void SetDataSharingLoginFailed()
        {
            m_dataSharingService.SetDataSharingLoginFailed();
        }

        public void SetDataSharingNotRegistered()
        {
            m_dataSharingService.SetDataSharingNotRegistered();
        }

        /// <summary>
        /// Sets the identity information.
        /// </summary>
        /// <param name="identityInfo">The identity info.</param>
        public void SetIdentityInfo(IdentityInfo identityInfo)
        {
            Guard.ArgumentNotNull(identityInfo, nameof(identityInfo));
            // The second argument is always string.Empty from this entry point.
            m_dataSharingService.SetIdentityInfo(identityInfo, string.Empty);
        }

        private void RaiseConnectionStateChanged(ConnectionStateChangedEventArgs e)
        {
            // Subscriber exceptions are handled by RaiseWithExceptionHandling, so a failing
            // handler does not break the service callback that triggered it.
            ConnectionStateChanged?.RaiseWithExceptionHandling(this, e);
        }

        #endregion
    }
}
