/*
 * Registers a provider named "None" whose load and save both finish at once with success, touching
 * neither the item nor the attributes, so values edited with it are never stored by this class.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "None")]
    [ExportMetadata("Description", "No Provider - DATA WILL NOT BE SAVED!")]
    [ExportMetadata("ConfigTypes", null)]
    public class NoneDataProvider : BaseDataProvider 
    {
        private static readonly log4net.ILog _log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns an already completed task, so callers awaiting it get true without any lookup or
        /// change to attribute values.
        /// </summary>
        public override Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Still reports success without writing, so a caller checking the result sees true even
        /// though nothing was stored.
        /// </summary>
        [System.Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            return Task.FromResult(true);
        }
    }
}
