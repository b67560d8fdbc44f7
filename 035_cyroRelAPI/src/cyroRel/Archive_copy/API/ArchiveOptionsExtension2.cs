/*
 * Copies archive options between the service-contract type and the local ArchiveOptions type, one
 * property at a time: retention months, storage scheme id and raw mode. A null input returns null
 * in both directions, so optional options can be passed straight through.
 */
using cyroRel.API;
using cyroRel.API.Service;

namespace cyroRel.Archive_copy.API
{
    public static class ArchiveOptionsExtension2
    {
        public static ArchiveOptions FromWcfArchiveOptions(this cyroRel.API.Service.ArchiveOptions options)
        {
            if (options == null)
            {
                return null;
            }

            // Any member not set here keeps whatever the new object's constructor gives it.
            return new ArchiveOptions
            {
                ExplicitRetentionTimeMonths = options.ExplicitRetentionTimeMonths,
                ExplicitStorageSchemeId = options.ExplicitStorageSchemeId,
                RawMode = options.RawMode
            };
        }

        public static cyroRel.API.Service.ArchiveOptions ToWcfArchiveOptions(this ArchiveOptions options)
        {
            if (options == null)
            {
                return null;
            }

            return new cyroRel.API.Service.ArchiveOptions
            {
                ExplicitRetentionTimeMonths = options.ExplicitRetentionTimeMonths,
                ExplicitStorageSchemeId = options.ExplicitStorageSchemeId,
                RawMode = options.RawMode
            };
        }
    }
}
