using System;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>Creates the HybridStore client for an archive (ArchiveConfiguration, HybridStoreEnabled archives).</summary>
    public static class HybridStoreAccessFactory
    {
        /// <summary>
        /// The WCF client (HybridStoreAccess). The gRPC client HybridStoreAccessGrpc is not in the
        /// build (its generated messages and service stub are missing).
        /// </summary>
        public static IHybridStoreAccess Create(string urlOrName, Guid tenant, short archiveId, TimeSpan timeout)
        {
            return new HybridStoreAccess(urlOrName, tenant, archiveId, timeout);
        }
    }
}
