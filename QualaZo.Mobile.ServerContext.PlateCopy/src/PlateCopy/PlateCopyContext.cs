/*
 * Responds to plate image clicks in the reading application. Depending on PlateCopySettings, it
 * ignores clicks from the hot list list and rail view, copies the plate number to the clipboard,
 * looks up the pay-by-plate status and hands the vehicle to PlateCopyExporter. It switches
 * applications only when the export reports success. The exporter and logger are created in the
 * constructor and released together in Dispose. The pay-by-plate service is fetched once in the
 * constructor and may be null.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services;
using Lantedor.Diagnostics.Logging;

namespace QualaZo.Mobile.ServerContext.PlateCopy
{
    /// <summary>
    /// Context menu that allows copying the plate to the clipboard
    /// </summary>
    public class PlateCopyContext : BaseContext
    {
        /// <summary>
        /// Owned by this context; it is created once and disposed in Dispose(bool) only when
        /// disposing is true.
        /// </summary>
        private readonly PlateCopyExporter m_contextExporter;
        private readonly ILogger m_logger;
        private bool m_isDisposed;

        /// <summary>
        /// Null when the service could not be obtained; every use checks for null and treats it as
        /// pay-by-plate not connected.
        /// </summary>
        private IPayByPlateService m_payByPlateService;

        /// <inheritdoc />
        public override bool DisplayHitAcceptReasons
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PlateCopyContext()
        {
            m_logger = GlobalLogManager.CreateInstanceLogger(this);
            m_contextExporter = new PlateCopyExporter();
            // Runs once per instance, before any click can export, and only when
            // ClearExportedDataOnStartup is set; failures are logged rather than thrown, so
            // construction still succeeds.
            ClearExportedData();

            m_payByPlateService = QualazoServices.TryGet<IPayByPlateService>();
        }

        #region IDisposable

        /// <inheritdoc />
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless; the flag is set at the end, so a second call
            // returns here.
            if (m_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (m_contextExporter != null)
                {
                    m_contextExporter.Dispose();
                }
            }

            ((IDisposable)m_logger).Dispose();

            m_isDisposed = true;
        }

        #endregion IDisposable

        #region BaseLPRContext

        /// <inheritdoc />
        public override void HandleLprImageClicked(LprImageClickedEventArgs e)
        {
            // With OnlyOnHits set, clicks from the hot list list (hits under review) or the rail
            // view (live reads) are ignored entirely: no clipboard copy, no export and no
            // application switch.
            if (PlateCopySettings.OnlyOnHits && (e.SourceForm == LprImageClickedSourceForm.ReviewHit || e.SourceForm == LprImageClickedSourceForm.LiveRead))
            {
                // Ignore the hits in the list and galleries if the config says so.
                return;
            }

            // Copy plate number in the clipboard if configured to do so.
            if (PlateCopySettings.UseClipboard)
            {
                CopyToClipboard(e.Vehicle.PlateNumber);
            }

            bool isPayByPlateConnected = m_payByPlateService != null;
            // Support needs both a service and a selected pay-by-plate permit, while the status
            // lookup below needs only the service, so a status can be fetched even when support is
            // false.
            bool isPayByPlateSupported = isPayByPlateConnected && m_payByPlateService.IsPayByPlatePermitSelected;

            // Stays None when the service is missing or the plate number is null or empty; for
            // example, an empty read exports with status None.
            PlateStatus plateStatus = PlateStatus.None;
            if (isPayByPlateConnected && !string.IsNullOrEmpty(e.Vehicle.PlateNumber))
            {
                plateStatus = m_payByPlateService.GetPlateStatus(e.Vehicle.PlateKey());
            }

            // Export the data to a file.
            bool isExported = m_contextExporter.ExportData(e.Vehicle, isPayByPlateSupported, plateStatus);

            // Switching only on a successful export means a failed export leaves the current
            // application in front.
            if (isExported)
            {
                // Bring media player back in front.
                AltTabNativeMethods.TrySwitchApplications();
            }
        }

        #endregion BaseLPRContext

        #region Exports handling

        /// <summary>
        /// Clear directory that contains exported data
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        private void ClearExportDirectory(string directoryPath)
        {
            try
            {
                var dir = new DirectoryInfo(directoryPath);
                if (dir.Exists)
                {
                    // GetFiles with a pattern searches only the top level, so subfolders and other
                    // file types are kept.
                    foreach (var file in dir.GetFiles("*.jpg").Concat(dir.GetFiles("*.xml")))
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception ex)
                        {
                            // A file that cannot be deleted is logged and skipped, so the
                            // remaining files are still tried.
                            m_logger.TraceError(new TraceEntry(ex, "Exception Trying to delete '{0}'.", file.Name));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-file loop, such as listing the directory.
                m_logger.TraceError(new TraceEntry(ex, "Exception Trying to clear directory '{0}'.", directoryPath));
            }
        }

        /// <summary>
        /// Clear the exported data present in the export directory.
        /// </summary>
        private void ClearExportedData()
        {
            if (PlateCopySettings.ClearExportedDataOnStartup)
            {
                ClearExportDirectory(PlateCopySettings.ExportDirectory);
            }
        }

        #endregion // Exports handling

        #region Clipboard

        /// <summary>
        /// Copy the specified text into the clipboard
        /// </summary>
        /// <param name="text">The text to be copy into the clipboard.</param>
        private void CopyToClipboard(string text)
        {
            // Allows at most ten attempts with 100 ms pauses between them, so a stuck clipboard
            // blocks the caller for about 900 ms of sleeping before it gives up.
            const int maxRetries = 10;
            const int clipboardCantOpenErrorCode = unchecked((int)0x800401D0);
            TimeSpan clipboardRetryInterval = TimeSpan.FromMilliseconds(100);
            int retries = maxRetries;
            while (retries > 0)
            {
                retries--;
                try
                {
                    // Passing false means the text is not kept on the clipboard after the
                    // application exits; WPF clipboard calls need an STA thread such as the UI
                    // thread.
                    Clipboard.SetDataObject(text, false);
                    return;
                }
                catch (System.Runtime.InteropServices.ExternalException ex)
                {
                    // An open clipboard held by another process is a transient failure, so it is
                    // logged at information level; other failures are logged as warnings.
                    if (ex.ErrorCode == clipboardCantOpenErrorCode) // Clipboard is stuck.
                    {
                        m_logger.TraceInformation(new TraceEntry("Failed trying to save data on clipboard. {0} retries left.", retries));
                    }
                    else
                    {
                        m_logger.TraceWarning(new TraceEntry(ex, "Exception trying to save data on clipboard. {0} retries left.", retries));
                    }
                }
                catch (Exception ex)
                {
                    m_logger.TraceWarning(new TraceEntry(ex, "Exception trying to save data on clipboard. {0} retries left.", retries));
                }

                // Skips the pause after the final attempt.
                if (retries > 0)
                {
                    Thread.Sleep(clipboardRetryInterval);
                }
            }

            if (retries == 0)
                m_logger.TraceError(new TraceEntry("Failed to save data on clipboard. Data lost."));
        }

        #endregion Clipboard
    }
}
