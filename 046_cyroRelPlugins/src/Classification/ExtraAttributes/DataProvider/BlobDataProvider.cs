using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [Export(typeof(IExtraAttributeDataProvider)), ExportMetadata("Name", "Blob"),
     ExportMetadata("Description", "Uses NORNENIA_USERDATA table as BLOB Storage."),
     ExportMetadata("ConfigTypes", null)]
    public class BlobDataProvider : BaseDataProvider, IExtraAttributeDataSaveProvider
    {
        private static readonly ILogger sLog = Serilog.Log.ForContext<BlobDataProvider>();

        /// <summary>
        /// Returns the static class logger, so the per-type instance logger built in the base
        /// constructor is not used by this provider.
        /// </summary>
        protected override ILogger _log => sLog;

        public override async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
                                                      List<ExtraAttributeDefinition> attributes)
        {
            // Only nornenia-item URIs are handled, matched case-insensitively. For anything else, false
            // lets another provider handle the item.
            if (item.ItemUri != null && !string.IsNullOrEmpty(item.ItemUri) && item.ItemUri.StartsWith("nornenia-item://", StringComparison.InvariantCultureIgnoreCase))
            {
                var hpr = await Scope.Provider.Plugin_GetDataAsync(CommonHelper.ExtraAttributesName(item.ItemUri));
                // A failed read is logged and reported as false. A successful read with no stored
                // data still returns true and leaves the attributes unchanged.
                if (hpr.IsFailure)
                {
                    _log.Error(hpr.Exception, "Error occurred");
                    return false;
                }

                if (hpr.Result != null)
                    ApplyData(dataSource, attributes, hpr.Result);

                return true;
            }

            return false; //continue
        }

        private void ApplyData(ExtraAttributeDataProviderSource dataSource,
                               List<ExtraAttributeDefinition> attributes, List<byte> userData)
        {
            // Keys are matched case-insensitively, so a stored "Color" fills an attribute named
            // "color".
            var loadedData = new Dictionary<string, object>(
                       Storage.FromByteListNotNull(userData),
                       StringComparer.OrdinalIgnoreCase);

            // Only attributes of this data source whose names exist in the stored data are
            // touched; all other attributes keep their current values.
            foreach (var attribute in attributes.Where(
                                    a => a.DataSourceName.EqualsCommonName(dataSource.SourceName)).ToArray()
                        .Where(a => a.Name != null && loadedData.ContainsKey(a.Name)).ToArray())
            {
                string idx = attribute.Name;
                // Grid values are stored as byte arrays and are rebuilt into expando collections;
                // every other format is assigned exactly as it was stored.
                if (attribute.Format == ExtraAttributeFormat.Grid.ToString())
                {
                    attribute.Value =
                        Storage.ExpandoCollectionFromByteArray(loadedData[idx] as byte[]);
                }
                else
                {
                    attribute.Value = loadedData[idx];
                }
            }
        }

        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
                                                 List<ExtraAttributeDefinition> attributes)
        {
            // Reports success without writing anything, so the obsolete save path treats an
            // unsaved item as handled.
            if (IsNewElement(item))
            {
                // we do not store data to not-yet-saved element ... we will do it from LoadedEvent or AfterSave
                return true;
            }

            return await SaveData(dataSource, item, attributes, ItemOperation.None, "old implementation").ConfigureAwait(false);
        }

        public async Task<bool?> BeforeSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes, ItemOperation operation)
        {
            // Returns null rather than true or false for an unsaved item, leaving the write to the
            // after-save stage.
            if (IsNewElement(item))
            {
                // we do not store data to not-yet-saved element ... we will do it from LoadedEvent or AfterSave
                return null;
            }

            var done = await SaveData(dataSource, item, attributes, operation, "before").ConfigureAwait(false);
            return done;
        }

        public Task<bool> AfterSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes, ItemOperation operation)
        {
            // No new-item check is made here, because after saving the item has its Id and the
            // write can go ahead.
            return SaveData(dataSource, item, attributes, operation, "after");
        }

        private async Task<bool> SaveData(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes, ItemOperation operation,
            string stage)
        {
            // The type and stage values appear only in the log messages.
            var type = item is HierarchyDocument ? "document" : "element";
            _log.Debug("SaveData(ds: {DataSourceName}, {Type}:{ItemUri}, operation:{Operation}, stage:{Stage})", dataSource.SourceName, type, item.ItemUri, operation, stage);
            if (item.ItemUri != null && !string.IsNullOrEmpty(item.ItemUri) && item.ItemUri.StartsWith("nornenia-item://", StringComparison.InvariantCultureIgnoreCase))
            {
                var indict = extractData(attributes, dataSource.SourceName);
                // When the data source has no attributes, nothing is written, yet the call still
                // counts as success.
                if (indict.Count > 0)
                {
                    var data = Storage.ToByteArray(indict)?.ToList();
                    var hpr = await Scope.Provider.Plugin_SetDataAsync(CommonHelper.ExtraAttributesName(item.ItemUri), data);
                    if (hpr.IsFailure)
                    {
                        _log.Error(hpr.Exception, "Error occurred");
                        _log.Debug("SaveData({DataSourceName}, {ItemUri}, operation:{Operation}, stage:{Stage}) Failed!", dataSource.SourceName, item.ItemUri, operation, stage);
                        return false;
                    }
                }

                _log.Debug("SaveData({DataSourceName}, {ItemUri}, operation:{Operation}, stage:{Stage}) Succeeded.", dataSource.SourceName, item.ItemUri, operation, stage);
                return true;
            }

            // A URI outside the nornenia-item scheme returns false, the same signal GetDataAsync
            // uses to let other providers handle the item.
            _log.Debug("SaveData({DataSourceName}, {ItemUri}, operation:{Operation}, stage:{Stage}) Ignored on ItemUri {ItemUri2}!", dataSource.SourceName, item.ItemUri, operation, stage, item.ItemUri);
            return false;
        }

        protected Dictionary<string, object> extractData(List<ExtraAttributeDefinition> attributes, string dataSourceName)
        {
            // Uses the same case-insensitive keys as ApplyData. Two attributes whose names differ
            // only in case make Add throw, and so does a null Name.
            var res = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var attribute in attributes.Where(a => a.DataSourceName.EqualsCommonName(dataSourceName)).ToArray())
            {
                object save;
                // Mirrors ApplyData: a Grid value is serialized to bytes when it is an
                // ObservableCollection<object>, and any other value is stored as it is.
                if (attribute.Format == ExtraAttributeFormat.Grid.ToString())
                {
                    save = Storage.ExpandoCollectionToByteArray(
                       attribute.Value as System.Collections.ObjectModel.ObservableCollection<object>);
                }
                else
                {
                    save = attribute.Value;
                }

                res.Add(attribute.Name, save);
            }

            return res;
        }
    }
}
