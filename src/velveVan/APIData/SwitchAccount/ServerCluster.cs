/*
 * Holds host names, port numbers and SSL flags for several groups of endpoints, all supplied once
 * through the constructor. Every property has a private setter, so after construction the data can
 * change only through the elements of the stored arrays.
 */
using System.Runtime.CompilerServices;

namespace velveVan.APIData.SwitchAccount
{
    public class ServerCluster
    {
        /// <summary>
        /// Hosts, FromPorts, ToPorts and IsSslEnabled are separate arrays, and nothing here ties
        /// their lengths together, so any index-based pairing of them is left to the code that
        /// reads them.
        /// </summary>
        public string[] Hosts
        {
            // NoInlining stops the JIT from inlining this accessor, so each read stays a real
            // method call; every accessor and the constructor carry the same attribute.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public int[] FromPorts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public int[] ToPorts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public bool[] IsSslEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        /// <summary>
        /// The MS and QS groups each have their own host and port arrays but no SSL flags, while
        /// AnnouncementHosts has hosts only.
        /// </summary>
        public string[] MSHosts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public int[] MSFromPorts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public int[] MSToPorts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string[] QSHosts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public int[] QSFromPorts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public int[] QSToPorts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string[] AnnouncementHosts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerCluster(string[] hosts, int[] fromPorts, int[] toPorts, bool[] isSslEnabled, string[] MSHosts, int[] MSFromPorts, int[] MSToPorts, string[] QSHosts, int[] QSFromPorts, int[] QSToPorts, string[] AnnouncementHosts)
        {
            // No null or length checks are made, and each array reference is stored as given, so a
            // caller that later changes an element changes what this object reports.
            Hosts = hosts;
            FromPorts = fromPorts;
            ToPorts = toPorts;
            IsSslEnabled = isSslEnabled;
            // The parameters from here on share their properties' names, so this. is needed;
            // without it each assignment would write the parameter to itself and leave the
            // property null.
            this.MSHosts = MSHosts;
            this.MSFromPorts = MSFromPorts;
            this.MSToPorts = MSToPorts;
            this.QSHosts = QSHosts;
            this.QSFromPorts = QSFromPorts;
            this.QSToPorts = QSToPorts;
            this.AnnouncementHosts = AnnouncementHosts;
        }
    }
}
