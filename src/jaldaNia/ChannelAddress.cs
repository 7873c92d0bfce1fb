/*
 * Parses a channel's comma-separated configuration strings into typed arrays of hosts, ports and
 * SSL flags, which callers read through public properties. All parsing happens once, in the
 * constructor, which is the only place the private setters are used. QS port entries arrive as
 * from-to pairs and are split into two parallel arrays. Any malformed number makes the constructor
 * throw.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
    public class ChannelAddress
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChannelAddress(string sChannelName, string sHosts, string sFromPorts, string sToPorts, string sIsSslEnabled, string sAnnouncementHost, string sQSHosts, string sQSPorts, string sMSHosts, string sMSFromPorts, string sMSToPort, string sServer)
        {
            ChannelName = sChannelName;
            // Split does not trim entries, and the lengths of the host, port and SSL arrays are
            // not checked against each other.
            Hosts = sHosts.Split(',');
            // An empty string yields one empty entry, which int.Parse rejects with a
            // FormatException.
            FromPorts = sFromPorts.Split(',').Select( s => int.Parse(s)).ToArray() ;
            ToPorts = sToPorts.Split(',').Select(s => int.Parse(s)).ToArray();
            // Only entries equal to true, ignoring case, become true; any other text becomes false
            // without an error.
            IsSslEnabled = sIsSslEnabled.Split(',').Select(s => s.Equals("true", StringComparison.OrdinalIgnoreCase)).ToArray();

            AnnouncementHost = sAnnouncementHost;
            QSHosts = sQSHosts.Split(',');
            string[] sAQSPorts = sQSPorts.Split(',');
            QSFromPorts = new int[sAQSPorts.Length];
            QSToPorts = new int[sAQSPorts.Length];
            for (int i = 0; i < sAQSPorts.Length; i++)
            {
                string sTemp = sAQSPorts[i];
                // Entries are ranges such as 5000-5010: the dash is at index 4, which gives 5000
                // and 5010; an entry without a dash yields -1, and Substring then throws.
                int iColonIndex = sTemp.IndexOf("-");
                QSFromPorts[i] = int.Parse(sTemp.Substring(0, iColonIndex));
                QSToPorts[i] = int.Parse(sTemp.Substring(iColonIndex + 1));
            }
            // MS ports come as two plain lists rather than the dash ranges used for QS ports
            // above.
            MSHosts = sMSHosts.Split(',');
            MSFromPorts = sMSFromPorts.Split(',').Select(s => int.Parse(s)).ToArray();
            MSToPorts = sMSToPort.Split(',').Select(s => int.Parse(s)).ToArray();
            Server = sServer;
        }

        /// <summary>
        /// The array properties return references, so callers can still change the elements.
        /// </summary>
        public string ChannelName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string[] Hosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[] FromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[] ToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public bool[] IsSslEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public string AnnouncementHost { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public string[] QSHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[] QSFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[] QSToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public string[] MSHosts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[] MSFromPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int[] MSToPorts { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public string Server { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }


    }
}
