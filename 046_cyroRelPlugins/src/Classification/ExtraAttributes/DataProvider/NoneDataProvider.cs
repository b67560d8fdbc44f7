/*
 * Exports a provider named "None" that never reads from or writes to any store: both overrides
 * finish at once with true, so attributes bound to it are never loaded or persisted.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    /// MEF metadata registers this provider with no config types.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IExtraAttributeDataProvider))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "None")]
    [System.ComponentModel.Composition.ExportMetadata("Description", "No Provider - DATA WILL NOT BE SAVED!")]
    [System.ComponentModel.Composition.ExportMetadata("ConfigTypes", null)]
    public class NoneDataProvider : BaseDataProvider
    {
        /// <summary>
        /// Sends base class logging to the static logger below.
        /// </summary>
        protected override Serilog.ILogger _log => sLog; //Serilog usage

        /// <summary>
        /// GetDataAsync
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="item"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // Reports success without touching the attributes.
            return Task.FromResult(true);
        }

        /// <summary>
        /// SaveDataAsync
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="item"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        [System.Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // Reports success so saving goes on, even though nothing is written.
            return Task.FromResult(true);
        }
        #region Static fields

        /// <summary>
        /// One logger with this class as its context, shared by all instances.
        /// </summary>
        private static readonly Serilog.ILogger sLog = Serilog.Log.ForContext<NoneDataProvider>(); // Serilog
        #endregion
    }
}
