/*
 * Builds the read fuser manager the application uses, according to settings. When read fusion is
 * enabled, it creates a ReadFuserManager wired to the configured connections, the maximum latency
 * and a system stopwatch. Otherwise it returns a manager that does no fusion.
 */
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Patroller.Core.Utilities;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    internal static class ReadFuserManagerFactory
    {
        public static IReadFuserManager<T> Create<T>(IMessageManager messageManager)
            where T : IReadForMultiCameraReadFuserAdapter
        {
            if (SettingsManager.SettingReadFusionEnabled)
            {
                return CreateTrueReadFuserManager<T>(messageManager);
            }

            return new DisabledFusionReadFuserManager<T>();
        }

        /// <summary>
        /// Returns null when fusion info logs are disabled, so each fuser adapter is built without
        /// a logger.
        /// </summary>
        private static ILogger CreateLogger(string fusingGroupIdentifier, IMessageManager messageManager)
        {
            if (!SettingsManager.SettingEnableReadFusionInfoLogs)
            {
                return null;
            }

            return new MultiCameraReadFuserLogger(messageManager, fusingGroupIdentifier);
        }

        private static IReadFuserManager<T> CreateTrueReadFuserManager<T>(IMessageManager messageManager)
            where T : IReadForMultiCameraReadFuserAdapter
        {
            // Local function capturing messageManager; ReadFuserManager calls it once per side
            // that has several cameras, passing the side's name as the identifier.
            IMultiCameraReadFuserAdapter<T> CreateFactoryMethod(string fusingGroupIdentifier)
            {
                return new MultiCameraReadFuserAdapter<T>(
                    CreateLogger(fusingGroupIdentifier, messageManager));
            }

            return new ReadFuserManager<T>(
                SettingsManager.SettingConnections,
                SettingsManager.ReadFusingMaxLatency,
                CreateFactoryMethod,
                messageManager,
                new SystemStopwatch());
        }
    }
}
