/*
 * Converts retrieve options between the service-contract type and the local RetrieveOptions type,
 * copying only RawMode. Null maps to null in both directions. ToWcfArchiveOptions is the outgoing
 * direction here.
 */
using cyroRel.API;
using cyroRel.API.Service;

namespace cyroRel.Archive_copy.API
{
    public static class RetrieveOptionsExtension2
    {
        public static RetrieveOptions FromWcfRetrieveOptions(this cyroRel.API.Service.RetrieveOptions options)
        {
            if (options == null)
            {
                return null;
            }

            return new RetrieveOptions
            {
                RawMode = options.RawMode
            };
        }

        public static cyroRel.API.Service.RetrieveOptions ToWcfArchiveOptions(this RetrieveOptions options)
        {
            if (options == null)
            {
                return null;
            }

            return new cyroRel.API.Service.RetrieveOptions
            {
                RawMode = options.RawMode
            };
        }
    }
}
