using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    /// <summary>
    /// List of failover servers.
    /// </summary>
    internal sealed class FailoverServers
    {
        /// <summary>
        /// Main host server.
        /// </summary>
        private readonly string m_mainIpAddress;

        /// <summary>
        /// Next server to choose from.
        /// </summary>
        private int m_nextServerIndex;

        /// <summary>
        /// List of all failover servers.
        /// </summary>
        private readonly List<string> m_servers = new List<string>();

        /// <summary>
        /// Create a new instance of FailoverServers.
        /// </summary>
        /// <param name="ipAddress">Main server to connect to.</param>
        public FailoverServers(string ipAddress)
        {
            if (ipAddress == null)
                throw new ArgumentException("ipAddress");

            m_mainIpAddress = ipAddress.ToUpperInvariant();
            m_servers.Add(ipAddress);
        }

        /// <summary>
        /// Get the next failover server.
        /// </summary>
        /// <returns>
        /// Next failover server or null if the list is empty.
        /// The index is automatically incremented and wraps around to the start.
        /// </returns>
        public string GetNextServer()
        {
            // One lock on the list guards both the list and the index, so rotation and replacement
            // never interleave.
            lock (m_servers)
            {
                try
                {
                    if (m_servers.Count > m_nextServerIndex)
                        return m_servers[m_nextServerIndex];
                   
                    return null;
                }
                finally
                {
                    // The finally block runs after the return value is read, so each call returns
                    // the current entry and then advances. With three servers, calls return
                    // entries 0, 1, 2, 0.
                    m_nextServerIndex++;
                    if (m_nextServerIndex >= m_servers.Count)
                        m_nextServerIndex = 0;
                }
            }
        }

        /// <summary>
        /// Set the list of failover servers
        /// </summary>
        /// <param name="servers">List of failover servers</param>
        public void SetFailoverServers(IEnumerable<string> servers)
        {
            lock (m_servers)
            {
                m_servers.Clear();
                if (servers != null)
                {
                    foreach (string ipAddress in servers)
                    {
                        // Null or empty entries are dropped rather than stored.
                        if (string.IsNullOrEmpty(ipAddress))
                            continue;

                        // Entries are stored upper-cased so the Contains check below matches the
                        // upper-cased main address regardless of input case.
                        m_servers.Add(ipAddress.ToUpperInvariant());
                    }
                }

                // The main server is always kept in the list. It is put first only when the given
                // list lacks it; otherwise it keeps its given position.
                if (!m_servers.Contains(m_mainIpAddress))
                {
                    m_servers.Insert(0, m_mainIpAddress);
                }

                // A new list restarts rotation from its first entry.
                m_nextServerIndex = 0;
            }
        }
    }
}
