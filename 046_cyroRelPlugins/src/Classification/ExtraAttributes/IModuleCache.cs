using System.Collections.Generic;
using cyroRel.API;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// small cache for data gathered by the plugin for easier reuse
    /// </summary>
    public interface IModuleCache
    {
        /// <summary>
        /// Set and Get the actual API of unify, can be used ageinst constructor to prevent unni
        /// </summary>
        IHierarchyProvider Provider { get; }

        /// <summary>
        /// Similar to the "Provider" property, but takes a generalized argument for further simplication
        /// </summary>
        T Set<T>(T provider) where T : IHierarchyProvider;

        /// <summary>
        /// access to the list of configured repositories in Unify.
        /// </summary>
        List<KeyValuePair<int, string>> Repositories { get; }

        /// <summary>
        /// Same entries as Repositories, but in a defined order.
        /// </summary>
        List<KeyValuePair<int, string>> OrderedRepositories { get; }

        /// <summary>
        /// Access to a specific, known repository by Id
        /// </summary>
        /// <param name="repositoryId">Id of the repository to fetch</param>
        KeyValuePair<int, string> GetRepository(int repositoryId);

    }
}
