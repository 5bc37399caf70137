namespace SelvaLio.Engine.Server
{
    /// <summary>
    /// Synchronized data class
    /// </summary>
    public class SynchronizedData
    {
        /// <summary>
        /// Password hash
        /// </summary>
        public byte[] PasswordHash { get; set; }

        /// <summary>
        /// User login (email)
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Synchronized policies (dictionary of hashes)
        /// </summary>
        public SerializableDictionary<string, byte[]> SynchronizedPolicies { get; set; }

        /// <summary>
        /// Default policy
        /// </summary>
        public string SynchronizedDefaultPolicy { get; set; }

        /// <summary>
        /// Time last sync
        /// </summary>
        public System.DateTime TimeLastSync { get; set; }

        /// <summary>
        /// Version of the last accepted terms (user agreement + privacy)
        /// </summary>
        public long TermsVersion { get; set; }
    }
}
