using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
#if MODULECACHE_ASYNC_GENERATION // other generation of IModuleCache: IModuleCache.cs is built with ModuleCache.3.cs
    public interface IModuleCache
    {
        Task<List<KeyValuePair<int, string>>> GetLookupRepositories();
        Task<List<KeyValuePair<int, string>>> GetLookupRepositoriesOrdered();
        /// <summary>
        /// Nullable, so no repository can be returned as null rather than a default pair.
        /// </summary>
        Task<KeyValuePair<int, string>?> GetRepository(int repositoryId);
    }
#endif

    /// <summary>
    /// Settable, so a replacement cache can be swapped in.
    /// </summary>
    public interface IModuleCacheOverrideProvider
    {
        IModuleCache ModuleCacheOverride { get; set; }
    }
}
