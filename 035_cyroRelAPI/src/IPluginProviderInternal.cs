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
        string Plugin_GetFrameworkSuffix();

        /// <summary>
        /// Gets the versions suffix including the frameworks suffix based on the build configuration
        /// </summary>
        /// <returns>The suffixed version number</returns>
        string Plugin_GetVersionWithSuffix();

        /// <summary>
        /// Gets all matching PluginInfos for a given version string.
        /// </summary>
        /// <param name="thisVersionWithSuffix">The framework string to find matching plugins for.</param>
        /// <returns>List of matching plugins.</returns>
        Task<HierarchyProviderResult<List<PluginInfo>>> GetPluginInfosForVersionAsync(string thisVersionWithSuffix);
    }
}
