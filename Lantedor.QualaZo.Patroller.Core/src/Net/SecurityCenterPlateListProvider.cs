using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.LicensePlateManagement.Common.Xml;

namespace Lantedor.QualaZo.Patroller.Core.Net
{
    /// <summary>
    /// This plate lists providers contacts Security Center in order to
    /// download the Plate Lists on demand.
    /// </summary>
    internal sealed class SecurityCenterPlateListProvider : IPlateListProvider
    {
        private readonly IPlateListDataProvider m_securityCenterClient;
        private readonly Guid m_unitId;
        /// <summary>
        /// This flag is not synchronized; Dispose is expected to be called once from a single
        /// owner.
        /// </summary>
        private bool m_disposed;
        private readonly object m_connectedStatusSyncRoot = new object();
        /// <summary>
        /// Tells the server whether this is the first transfer since the connection was
        /// (re)established. It is reset on reconnection and cleared after a request while
        /// connected.
        /// </summary>
        private bool m_firstTransferSinceConnection;
        private bool m_wasConnected;

        /// <summary>
        /// Creates a new SecurityCenterPlateListProvider.
        /// </summary>
        /// <param name="securityCenterClient"> The Plate List data provider.</param>
        /// <param name="unitId">GUID of the plate recognition unit.</param>
        public SecurityCenterPlateListProvider(IPlateListDataProvider securityCenterClient, Guid unitId)
        {
            if (securityCenterClient == null)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Security Center is not available (securityCenterClient==null). Hotlists and permits will NOT be updated.");
            }

            m_securityCenterClient = securityCenterClient;
            m_unitId = unitId;
            m_firstTransferSinceConnection = true;
            m_wasConnected = false;

            if (m_securityCenterClient != null)
            {
                // The subscription and the read of the initial state happen under the same lock as
                // the handler, so a connection change that happens in between cannot be missed or
                // overwritten.
                lock (m_connectedStatusSyncRoot)
                {
                    m_securityCenterClient.IsConnectedChanged += OnSecurityCenterClientIsConnectedChanged;
                    m_wasConnected = m_securityCenterClient.IsConnected;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;

            if (!disposing)
            {
                return;
            }

            if (m_securityCenterClient != null)
            {
                m_securityCenterClient.IsConnectedChanged -= OnSecurityCenterClientIsConnectedChanged;
            }
        }

        private void OnSecurityCenterClientIsConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            lock (m_connectedStatusSyncRoot)
            {
                try
                {
                    // A new connection to the data provider has been established. So the next transfer will be a first-transfer.
                    if (e.NewValue && !m_wasConnected)
                    {
                        m_firstTransferSinceConnection = true;
                    }
                }
                finally
                {
                    // Recorded in a finally block so that the last known state stays accurate even
                    // if the branch above fails.
                    m_wasConnected = e.NewValue;
                }
            }
        }

        #region IPlateListProvider Members
        /// <summary>
        /// Retrieves the latest versions of the Plate Lists and Permits from Security Center
        /// </summary>
        /// <param name="includeOnlyModifiedLists">If true the method returns only the latest version of partial Plate Lists and Permits. If false, then
        /// the full version of the Plate Lists and Permits will be returned, without modification or update.</param>
        /// <param name="matchingOptions">Specifies which plate list types need to be retrieved</param>
        /// <returns>The latest plate list versions.</returns>
        public IList<PlateListVersion> GetLatestPlateListVersions(bool includeOnlyModifiedLists, MatchingOptions matchingOptions)
        {
            // The hotlists and permits are both fetched before the first-transfer flag is cleared,
            // so both requests carry the same flag value.
            var hotlists = GetFileInfoCollection(DataType.HotlistIds, includeOnlyModifiedLists);
            // When permits are not used, an empty list stands in for them, so a null result then
            // comes only from the hotlist fetch.
            var permits = matchingOptions.UsePermits ? GetFileInfoCollection(DataType.PermitListIds, includeOnlyModifiedLists) : new List<LprFileInfoXml>();

            lock (m_connectedStatusSyncRoot)
            {
                //We want to make sure that it is also the first transfer because we could have disconnected/connected in between
                //the two calls.
                if (m_wasConnected)
                {
                    m_firstTransferSinceConnection = false;
                }
            }

            // A null from either fetch (disconnected, no client or no response) makes the whole
            // result null rather than partial. Callers must tell null apart from an empty list.
            if (hotlists == null || permits == null)
            {
                return null;
            }

            var plateListVersions = new List<PlateListVersion>();
            plateListVersions.AddRange(Convert(PlateListType.HotList, hotlists));
            plateListVersions.AddRange(Convert(PlateListType.PermitList, permits));
            return plateListVersions;
        }

        /// <summary>
        /// Converts the <see cref="LprFileInfoXml"/> contained in the <paramref name="lprFileInfoCollection"/>,
        /// assigning the plate list type to <paramref name="plateListType"/>.
        /// </summary>
        private static IEnumerable<PlateListVersion> Convert(PlateListType plateListType, IEnumerable<LprFileInfoXml> lprFileInfoCollection)
        {
            var plateListVersions = new List<PlateListVersion>();

            foreach (var lprFileInfo in lprFileInfoCollection)
            {
                // Each list is keyed by its rule guid, and the raw file info is kept for the
                // download step that follows.
                var plateListVersion = new PlateListVersion(plateListType, lprFileInfo.RuleGuid) { FileInfo = lprFileInfo };
                plateListVersions.Add(plateListVersion);
            }

            return plateListVersions;
        }

        /// <summary>
        /// Gets all the latest available Lpr Files, either as full lists or as incremental updates since their last update on the client.
        /// </summary>
        /// <param name="dataType">The type of the Plate Lists (HotList, Permit)</param>
        /// <param name="includeOnlyModifiedLists">
        /// If true returns only partial update since the last time the lists were requested. If false, the method returns the full list will always be returned.
        /// </param>
        /// <returns>A collection of the latest lpr files, as full lists or as incremental updates since the last download.</returns>
        private IEnumerable<LprFileInfoXml> GetFileInfoCollection(DataType dataType, bool includeOnlyModifiedLists)
        {
            // A missing client or a disconnected client returns null without contacting the
            // server, so callers see the same result as a failed request.
            if (m_securityCenterClient == null || (!m_securityCenterClient.IsConnected))
            {
                return null;
            }

            Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                "Getting the latest {0} from Security Center (FirstTransfer={1}, Partial = {2}).",
                dataType, m_firstTransferSinceConnection, includeOnlyModifiedLists);
            var getDataResponse = m_securityCenterClient.GetData(dataType, m_unitId, m_firstTransferSinceConnection, includeOnlyModifiedLists);

            if (getDataResponse == null)
            {
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "No data received from Security Center (Data type = {0}, FirstTransfer={1}, Partial = {2})",
                                   dataType, m_firstTransferSinceConnection, includeOnlyModifiedLists);
                return null;
            }

            var xml = Encoding.UTF8.GetString(getDataResponse);
            // Unlike the null response above, a deserialization exception is not caught here and
            // propagates to the caller.
            return LprFileInfoCollectionXml.Deserialize(xml);
        }

        #endregion
    }
}
