using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public interface IModuleCache
    {
        Task<List<KeyValuePair<int, string>>> GetLookupRepositories();
        Task<List<KeyValuePair<int, string>>> GetLookupRepositoriesOrdered();
        /// <summary>
        /// Nullable, so no repository can be returned as null rather than a default pair.
        /// </summary>
        Task<KeyValuePair<int, string>?> GetRepository(int repositoryId);
    }

    /// <summary>
    /// Settable, so a replacement cache can be swapped in.
    /// </summary>
    public interface IModuleCacheOverrideProvider
    {
        IModuleCache ModuleCacheOverride { get; set; }
    }
}
