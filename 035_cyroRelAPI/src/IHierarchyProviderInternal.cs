using System.Net;

namespace cyroRel.API
{
    /// <summary>
    /// Defines the internal functions of a hierarchy provider that are only intended to be used internally.
    /// </summary>
    internal interface IHierarchyProviderInternal : IPluginProviderInternal
    {
        /// <summary>
        /// Tries to read the content of a web response as string.
        /// </summary>
        /// <param name="webResponse">The web response to read.</param>
        /// <returns>The content of the response</returns>
        string TryGetResponseString(WebResponse webResponse);
    }
}
