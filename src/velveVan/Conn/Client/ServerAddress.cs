using System;

namespace velveVan.Conn.Client {
    /// <summary>
    /// Stores the server IP, port and other relevant information.
    /// </summary>
    public class ServerAddress {
        
        /// <summary>
        /// IP address of the server.
        /// </summary>
        public string IP { get; private set; }

        /// <summary>
        /// Port number of the server.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// True, if SSL is enabled. False otherwise.
        /// </summary>
        public bool IsSslEnabled { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerAddress"/> class.
        /// </summary>
        /// <param name="ip">IP address of the server.</param>
        /// <param name="port">Port number of the server.</param>
        /// <param name="isSslEnabled">True, if SSL is enabled. False otherwise.</param>
        public ServerAddress(string ip, int port, bool isSslEnabled) {
            // The IP is stored as given; Equals and GetHashCode call methods on it, so a null IP
            // makes them throw.
            IP = ip;
            Port = port;
            IsSslEnabled = isSslEnabled;
        }

        /// <summary>
        /// Determines whether the specified <see cref="ServerAddress"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="ServerAddress"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) {
            // The == operator is not overloaded here, so this compares references and
            // short-circuits comparing an instance with itself.
            if (this == obj) {
                return true;
            }

            if (!(obj is ServerAddress)) {
                return false;
            }

            // Two addresses are equal only when IP, port and SSL flag all match; the IP comparison
            // is ordinal and case-sensitive.
            return IP.Equals(((ServerAddress)obj).IP) && Port == ((ServerAddress)obj).Port && IsSslEnabled == ((ServerAddress)obj).IsSslEnabled;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode() {
            // Equal addresses give equal sums, as hashing needs; the addition may overflow, which
            // wraps silently in an unchecked context.
            return IP.GetHashCode() + Port + (IsSslEnabled ? 1 : 0);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the object.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the object.
        /// </returns>
        public override string ToString() {
            return IP + ":" + Port + ", SSL: " + IsSslEnabled;
        }
    }
}
