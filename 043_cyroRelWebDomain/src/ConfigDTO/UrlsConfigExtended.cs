/*
 * Subclass of UrlsConfig that adds no members of its own.
 */
using cyroRel.Web.Common.Config;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class UrlsConfigExtended : UrlsConfig
    {
    }
}
