using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
    public interface IExtraAttributeDataProvider
    {
        /// <summary>
        /// Gets a value indicating whether to automatic get data for a new loaded item
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic get]; otherwise, <c>false</c>.
        /// </value>
        bool AutoGet { get; }
        /// <summary>
        /// Called with the scope before the provider fetches data.
        /// </summary>
        void Initialize(IInitializeScope scope);
        Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes);
        /// <summary>
        /// Obsolete only with a warning, so implementers must still provide it. Saving should move
        /// to IExtraAttributeDataSaveProvider.
        /// </summary>
        [System.Obsolete("Migrate to use IExtraAttributeDataSaveProvider, Will be removed 2023.1")]
        Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes);
    }
}
