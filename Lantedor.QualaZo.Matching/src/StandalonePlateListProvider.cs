using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// The plate lists of a standalone patroller: the lists found in the local plate list folders.
    /// A standalone patroller has no server, so as a data provider it is never connected and has
    /// nothing to download (local updates never ask it).
    /// </summary>
    public sealed class StandalonePlateListProvider : IPlateListProvider, IPlateListDataProvider
    {
        /// <summary>
        /// Hash of each list at the last call, to tell the modified lists.
        /// </summary>
        private readonly Dictionary<Guid, string> m_lastHashes = new Dictionary<Guid, string>();

        public bool IsConnected
        {
            get { return false; }
        }

        public event EventHandler<IsConnectedChangedEventArgs> IsConnectedChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public IList<PlateListVersion> GetLatestPlateListVersions(bool includeOnlyModifiedLists, MatchingOptions matchingOptions)
        {
            var versions = new LocalPlateListFinder(LocalFilePathBuilder.LocalDirectory).FindLocalPlateListsVersions(matchingOptions).ToList();
            lock (m_lastHashes)
            {
                var modified = versions.Where(v => !m_lastHashes.TryGetValue(v.Id, out var hash) || hash != v.FileInfo.Hash).ToList();
                foreach (var version in versions)
                {
                    m_lastHashes[version.Id] = version.FileInfo.Hash;
                }

                return includeOnlyModifiedLists ? modified : versions;
            }
        }

        public byte[] GetData(Common.Services.GeneratedProxy.DataType dataType, Guid senderId, bool firstGetSinceLogon = false, bool expeditiveOnly = false)
        {
            return null;
        }

        public byte[] GetNbDeltaPacket(Guid plateListId, string outdatedHash, TextParser xmlParser, Guid senderId)
        {
            return null;
        }

        public byte[] GetSpecificPacket(bool isHotlistFile, Guid id, int packetNb, bool isXmlFile)
        {
            return null;
        }

        public byte[] GetSpecificDeltaPacket(bool isHotlistFile, Guid id, int packetNb, string oldHash, int totalNbPacket)
        {
            return null;
        }

        public void Dispose()
        {
        }
    }
}
