/*
 * Downloads the patroller settings for one unit from the plate list data provider and raises
 * PatrollerSettingsDownloaded when they parse. The timer is one-shot: it first fires 30 seconds
 * after construction, and each callback downloads, notifies the listeners registered through Add,
 * then rearms itself for five minutes later. Failed downloads are logged as warnings and retried
 * on the next tick. Dispose stops the rearming and waits a bounded time for a running callback.
 */
using System;
using System.Text;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Xml;
using Lantedor.QualaZo.SecurityCenterProxy;

namespace Lantedor.QualaZo.Patroller.Core.Net
{
    public class SecurityCenterPatrollerSettingsProvider : IDisposable, IPatrollerSettingsProvider
    {
        private const int DisposeWaitTimeoutMilliseconds = 30000;
        /// <summary>
        /// Delay between transfers. It counts from the end of one callback, not from its start.
        /// </summary>
        private readonly TimeSpan m_periodicTransferDelay = new TimeSpan(0, 5, 0);
        private readonly Timer m_periodicTransferOfPatrollerSettingsTimer;
        private readonly IPlateListDataProvider m_securityCenterClient;
        private readonly Guid m_unitId;
        /// <summary>
        /// Volatile because Dispose writes it while the timer thread reads it.
        /// </summary>
        private volatile bool m_disposed;

        public event ProviderEventArgsDelegate<IPatrollerSettingsProvider, PatrollerSettingsEventArgs> PatrollerSettingsDownloaded;

        public SecurityCenterPatrollerSettingsProvider(IPlateListDataProvider securityCenterClient, Guid unitId)
        {
            m_disposed = false;
            m_securityCenterClient = securityCenterClient;
            m_unitId = unitId;

            m_periodicTransferOfPatrollerSettingsTimer = new Timer(OnPeriodicTransferOfPatrollerSettingsCallback);

            // A period of -1 tick disables repeating, so the timer fires once and each callback
            // schedules the next. Callbacks therefore never overlap.
            m_periodicTransferOfPatrollerSettingsTimer.Change(new TimeSpan(0, 0, 30), new TimeSpan(-1));
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            // Set before the timer is disposed, so a callback already running sees it and skips
            // rearming.
            m_disposed = true;
            if (!disposing)
            {
                return;
            }

            if (m_periodicTransferOfPatrollerSettingsTimer == null)
            {
                return;
            }

            using (var waitHandle = new ManualResetEvent(false))
            {
                // The handle is signalled once queued callbacks finish. The wait is capped at 30
                // seconds, so Dispose may return while a callback is still running.
                if (m_periodicTransferOfPatrollerSettingsTimer.Dispose(waitHandle))
                {
                    waitHandle.WaitOne(DisposeWaitTimeoutMilliseconds);
                }
            }
        }

        protected virtual void OnPatrollerSettingsDownloaded(PatrollerSettingsEventArgs e)
        {
            PatrollerSettingsDownloaded?.Invoke(this, e);
        }

        private void OnPeriodicTransferOfPatrollerSettingsCallback(object state)
        {
            if (m_disposed)
            {
                return;
            }

            // Listeners are invoked on the timer thread, not the constructing thread.
            if (DownloadPatrollerSettings(out var newSystemConfigurationXml))
            {
                OnPatrollerSettingsDownloaded(new PatrollerSettingsEventArgs { XmlConfiguration = newSystemConfigurationXml });
            }

            try
            {
                // Dispose can run between this check and Change. The catch below covers that
                // window.
                if (!m_disposed)
                {
                    m_periodicTransferOfPatrollerSettingsTimer.Change(m_periodicTransferDelay, new TimeSpan(-1));
                }
            }
            catch (ObjectDisposedException)
            {
                //The timer could have been disposed while executing the callback since we don't wait for the background thread to finish.
            }
        }

        public void Add(IPatrollerSettingsListener listener)
        {
            if (listener != null)
                PatrollerSettingsDownloaded += listener.HandlePatrollerSettingsDownloaded;
        }

        public void Remove(IPatrollerSettingsListener listener)
        {
            if (listener != null)
                PatrollerSettingsDownloaded -= listener.HandlePatrollerSettingsDownloaded;
        }

        private bool DownloadPatrollerSettings(out SystemConfigurationXml newSystemConfigurationXml)
        {
            newSystemConfigurationXml = null;
            try
            {
                var xmlBuffer = m_securityCenterClient.GetData(Common.Services.GeneratedProxy.DataType.PatrollerSettings, m_unitId, false, false);
                // A null or empty buffer counts as a failure. It is thrown so it is logged by the
                // same catch as other errors.
                if (xmlBuffer == null || xmlBuffer.LongLength == 0)
                {
                    //Will be catch by this method and Log to the use.
                    throw new Exception("Security Center is probably down");
                }

                var xml = Encoding.UTF8.GetString(xmlBuffer);
                newSystemConfigurationXml = SystemConfigurationXml.Deserialize(xml);
                // A null deserialization result is also turned into an exception and logged.
                if (newSystemConfigurationXml == null)
                {
                    //Will be catch by this method and Log to the use.
                    throw new Exception("Cannot deserialize Patroller settings received from Security Center");
                }

                return true;
            }
            catch (Exception exception)
            {
                // Only the message is logged. The method returns false, so the callback raises no
                // event and simply waits for the next tick.
                Logger.Settings.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "There was a problem downloading the Patroller settings : " + exception.Message.DotTerminated());
                return false;
            }
        }
    }
}
