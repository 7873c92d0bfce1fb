using System;
using System.Collections.Generic;
using System.Linq;
using jaldaNia;

namespace velveVan.Conn.Client {
    /// <summary>
    /// Keeps a list of connectable servers by IP address and port.
    /// </summary>
    public class ServerAddressBook {

        /// <summary>
        /// The maximum port per host
        /// </summary>
        private static readonly int MAX_PORT_PER_HOST = 2;

        /// <summary>
        /// The list of server configurations.
        /// </summary>
        private List<ServerAddress> m_serverList;

        /// <summary>
        /// The list of running server configurations.
        /// </summary>
        private List<ServerAddress> m_runningList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerAddressBook"/> class.
        /// </summary>
        /// <param name="hosts">The hosts.</param>
        /// <param name="fromPorts">From ports.</param>
        /// <param name="toPorts">To ports.</param>
        /// <param name="isSslEnabled">if set to <c>true</c> [is SSL enabled].</param>
        public ServerAddressBook(string[] hosts, int[] fromPorts, int[] toPorts, bool[] isSslEnabled) {
            m_serverList = new List<ServerAddress>();
            m_runningList = new List<ServerAddress>();

            // The hosts, fromPorts, toPorts and isSslEnabled arrays are indexed in parallel, so
            // each must be at least as long as hosts.
            for (int i = hosts.Length - 1; i >= 0; i--) {
                // Each range is inclusive, so ports 8000 to 8002 give three addresses; a fromPort
                // above its toPort adds none for that host.
                for (int port = fromPorts[i], toPort = toPorts[i]; port <= toPort; port++) {
                    m_serverList.Add(new ServerAddress(hosts[i], port, isSslEnabled[i]));
                }
            }

            ResetRunningAddress();
        }        
        
        /// <summary>
        /// Resets the running list.
        /// </summary>
        public void ResetRunningAddress() {
            // The old queue is discarded even if entries remain, so every call starts a fresh
            // round of candidates.
            m_runningList.Clear();
            // The shuffle happens before the per-host cap so that which two ports of a host
            // survive varies between resets.
            ListHelper.Shuffle(m_serverList);

            Dictionary<string, int> hostPortCountMap = new Dictionary<string, int>();
            // Reverse is the LINQ extension over a copy, leaving the shuffled master list
            // unchanged.
            foreach (ServerAddress addr in m_serverList.Reverse<ServerAddress>()) {
                int count;
                if (hostPortCountMap.TryGetValue(addr.IP, out count)) {
                    // At most two ports per IP enter the queue; a host with five ports contributes
                    // two and the other three are skipped this round.
                    if (count >= MAX_PORT_PER_HOST) {
                        continue;
                    }
                } else {
                    count = 0;
                }

                m_runningList.Add(addr);

                hostPortCountMap[addr.IP] = count + 1;
            }
        }

        /// <summary>
        /// Returns the next running address.
        /// </summary>
        /// <returns>Null, if there is no running address.</returns>
        public ServerAddress NextRunningAddress() {
            if (m_runningList.Count > 0) {
                ServerAddress addr = m_runningList[0];
                // Remove finds the first equal entry, which is index 0 here, so duplicates still
                // leave one at a time.
                m_runningList.Remove(addr);
                return addr;
            }

            // An empty queue returns null rather than throwing; callers refill it with
            // ResetRunningAddress.
            return null;
        }
    }
}
