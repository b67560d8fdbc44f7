using Nornenia.Unify.WCF;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    /// <summary>
    /// Defines the default interface of a hierarchy plugin provider with additional methods that are
    /// only intended to be used internally.
    /// </summary>
    internal interface IPluginProviderInternal
    {
        /// <summary>
        /// Gets the frameworks suffix based on the build configuration
        /// </summary>
        /// <returns>The frameworks suffix</returns>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        string Plugin_GetFrameworkSuffix();
#endif

        /// <summary>
        /// Gets the versions suffix including the frameworks suffix based on the build configuration
        /// </summary>
        /// <returns>The suffixed version number</returns>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        string Plugin_GetVersionWithSuffix();
#endif

        /// <summary>
        /// Gets all matching PluginInfos for a given version string.
        /// </summary>
        /// <param name="thisVersionWithSuffix">The framework string to find matching plugins for.</param>
        /// <returns>List of matching plugins.</returns>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<PluginInfo>>> GetPluginInfosForVersionAsync(string thisVersionWithSuffix);
#endif
    }
}
