using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Extensions.ClientProvider;

namespace cyroRel.Core.API.Extensions
{
    /// <summary>
    /// Lists the feed formats a caller can pick. Default comes first, so it is the zero value.
    /// </summary>
    public enum FeedFormat
    {
        Default,
        Rss,
        Atom
    }
}
