/*
 * Loads and saves the rows of a grid extra attribute through two lookup repositories, a master and
 * a link repository, both chosen in the nested config class. Loading builds a search value from
 * the config template and asks the provider for the filtered master/link rows. Each returned row
 * becomes a case-insensitive expando keyed by grid column common names, using the config's column
 * mappings. Saving reads the grid's audit log and turns updated and new rows into lookup-column
 * dictionaries with PrepareLookupRepositoryRow. It sends them in one update call to the link
 * repository, then deletes removed ids in a second call. The nested converters supply repository
 * and field choices to a property grid.
 */
using Nornenia.API;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Nornenia.WCF;
using Nornenia.WCF.Client;
using GridEditorControlConfig = cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl.GridEditorControlConfig;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    /// Exported through MEF under the name LinkedGridRepository; the ConfigTypes metadata ties it
    /// to the nested config class, which both GetDataAsync and SaveDataAsync cast dataSource.Config
    /// to.
    /// </summary>
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "LinkedGridRepository")]
    [ExportMetadata("Description", "Uses a predefined Lookup Repository for loading/saving Grid data.")]
    [ExportMetadata("ConfigTypes", new[] { typeof(ExtraAttributeDataProviderLinkedGridRepositoryConfig) })]
    public class LinkedGridRepositoryDataProvider : BaseDataProvider, IExtraAttributeDataRowsProvider
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [System.Obsolete("Use ModuleCache.Instance.OrderedRepositories")]
        protected static List<KeyValuePair<int, string>> Repositories => ModuleCache.Instance.OrderedRepositories;

        public override bool AutoGet => false;

        public async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item,
            List<ExtraAttributeDefinition> attributes, LookupOptions lookupOptions)
        {
            // First we need the config
            var cfg = dataSource.Config as ExtraAttributeDataProviderLinkedGridRepositoryConfig;

            if(cfg.SearchValue.ToUpperInvariant().Contains("ITEMURI"))
            if (string.IsNullOrEmpty(item.ItemUri) || !item.ItemUri.StartsWith("nornenia-item://"))
            {
                return false;
            }

            var sv = BuildSearchValue(cfg.SearchValue, item, attributes);

            var options = MapLookupOptions(lookupOptions, cfg.PageSize, cfg.ColumnMappings);

            var response =
                await Provider.Lookup_GetFilteredMasterLinkRowsAsync(cfg.MasterRepositoryId, cfg.LinkRepositoryId,
                    sv, options);
            // A provider error is logged and reported as false, and the attribute value is left as
            // it was.
            if (response.OperationResult == HierarchyProviderOperationResult.Error)
            {
                _log.Exception(response.Exception);
                return false;
            }

            // set value
            if (response.Result != null)
            {
              
                // Only the attribute bound to this data source receives the rows; if none is
                // bound, the lookup result is dropped and true is still returned.
                var attribute = attributes.GetByDataSource(dataSource.SourceName);
                if (attribute != null)
                {
                    if (attribute.Format != ExtraAttributeFormat.Grid.ToString())
                    {
                        Stuff.Error($"Attribute {attribute.Name} MUST be of Type Grid! Aborting", UiStateInstance);
                        return false;
                    }
                    var gridConfig = attribute.Config as GridEditorControlConfig;
                    // Grids without a SeqIdColumn are refused on load as well as on save, since
                    // saving new rows relies on that column's mapped name.
                    if (string.IsNullOrEmpty(gridConfig.SeqIdColumn))
                    {
                        Stuff.Error(
                            $"Grid {attribute.Name} has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting",
                            UiStateInstance);
                        return false;
                    }

                    var gridValue = new ObservableCollection<object>();

                    foreach (var row in response.Result)
                    {
                        // Make sure we work with a case insensive Dictionary from here on
                        var caseInsensiveDict= new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase);
                        IDictionary<string, object> rowdata = new CaseInsensitiveExpando();

                        foreach (var gridColumn in gridConfig.Columns)
                        {
                            // Each grid column needs its own attribute definition to convert its
                            // value; columns without one are logged and left out of the row
                            // entirely.
                            var gridColumnAttribute = attributes.GetByName(gridColumn.CommonName);
                          

                            if (gridColumnAttribute == null)
                            {
                                _log.Warn($"LinkedGridRepositoryDataProvider.GetData Could not find grid column ${gridColumn.CommonName} attribute definition");
                                continue;
                            }

                            object colValue=null;

                            // Example: if the mapping yields QUANTITY for common name Qty and the
                            // row has quantity = 5, the converted 5 is stored under Qty; if the
                            // row lacks that column, Qty is still added, with null.
                            var lookupColumnName = cfg.ColumnMappings.GetLookupColumnName(gridColumn.CommonName);

                            if (caseInsensiveDict.ContainsKey(lookupColumnName))
                            { 
                                colValue = ConvertValueFromExternal(gridColumnAttribute, caseInsensiveDict[lookupColumnName]);
                            }
                            rowdata.Add(gridColumn.CommonName, colValue);
                        }

                        gridValue.Add(rowdata);

                    }
                    // The value is replaced by a new collection, not merged; if response.Result is
                    // null, this assignment never happens and the previous value stays.
                    attribute.Value = gridValue;
                }
            }

            return true;
        }

        public async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource,
            HierarchyItem item, List<ExtraAttributeDefinition> attributes, IExtraAttributeDataAuditLog auditLog)
        {
            var cfg = dataSource.Config as ExtraAttributeDataProviderLinkedGridRepositoryConfig;

            // can not save because of missing item URI
            if (BaseDataProvider.IsNewElement(item))
            {
                return true;
            }

            // Same ItemUri guard as on load, but here it makes the save fail.
            if (cfg.SearchValue.ToUpperInvariant().Contains("ITEMURI"))
                if (string.IsNullOrEmpty(item.ItemUri) || !item.ItemUri.StartsWith("nornenia-item://"))
                {
                    return false;
                }


            // Without a bound grid attribute there is no column layout to build rows from, so the
            // save fails.
            var gridAttribute = attributes.GetByDataSource(dataSource.SourceName);
            if (gridAttribute == null)
            {
                return false;
            }

            var gridConfig = gridAttribute.Config as GridEditorControlConfig;

            if (string.IsNullOrEmpty(gridConfig.SeqIdColumn))
            {
                Stuff.Error(
                    $"Grid {gridAttribute.Name} has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting",
                    UiStateInstance);
                return false;
            }



            var updateList =
                new List<Dictionary<string, object>>();

            if (auditLog.UpdatedRows.Count > 0)
            {
                // Only the values of UpdatedRows are sent; the keys serve just to look them up.
                foreach (var rowId in auditLog.UpdatedRows.Keys)
                {
                    var row = PrepareLookupRepositoryRow(item, attributes, auditLog.UpdatedRows[rowId], cfg,gridConfig);
                    updateList.Add(row);
                }
            }



            if (auditLog.NewRows.Count > 0)
            {
                foreach (var row in auditLog.NewRows)
                {
                    var lrRow = PrepareLookupRepositoryRow(item, attributes, row, cfg,gridConfig);
                    // New rows are sent with the mapped sequence id column set to null, so
                    // whatever id the grid row held is not passed to the repository.
                    lrRow[cfg.ColumnMappings.GetLookupColumnName(gridConfig.SeqIdColumn)] = null;
                    updateList.Add(lrRow);
                }
            }

            if (updateList.Count > 0)
            {

                // Updated and new rows go in a single call to the link repository for this item
                // URI; a failure here returns before any delete is attempted.
                var response = await Provider.Lookup_UpdateMultipleRowsAsync(item.ItemUri,cfg.LinkRepositoryId,
                                                               updateList);

                if (response.OperationResult == HierarchyProviderOperationResult.Error)
                {
                    Stuff.Error("An error occurred while updating", response.Exception,
                                UiStateInstance);
                    return false;
                }

               
            }


            // Deletes run last and separately, so a delete failure leaves the earlier updates
            // already sent.
            if (auditLog.DeletedIds.Count > 0)
            {
                var response = await Provider.Lookup_DeleteRowsAsync(item.ItemUri, cfg.LinkRepositoryId,
                    auditLog.DeletedIds.ToList());


                if (response.OperationResult == HierarchyProviderOperationResult.Error)
                {
                    Stuff.Error("An error occurred while deleting", response.Exception,
                                UiStateInstance);
                    return false;
                }
            }

            // An audit log with no updated, new or deleted rows makes no calls and returns true.
            return true;
        }


        // Builds one outgoing row: each grid column with a definition is converted to its external
        // form and stored under its mapped lookup column name, with null where the grid row has no
        // entry for it.
        private Dictionary<string,object> PrepareLookupRepositoryRow(HierarchyItem item, List<ExtraAttributeDefinition> attributes, IDictionary<string, dynamic> expando, ExtraAttributeDataProviderLinkedGridRepositoryConfig cfg, GridEditorControlConfig gridConfig)
            {
                    // Keys are case-insensitive, so two mappings that differ only in case share
                    // one entry and the later column wins.
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    // Load the definitions of the fields
                    foreach (var gridColumn in gridConfig.Columns)
                    {
                        var gridColumnAttribute = attributes.GetByName(gridColumn.CommonName);
                        if (gridColumnAttribute == null)
                        {
                            _log.Warn($"GridRepositoryDataProvider.SaveData Could not find grid column ${gridColumn.CommonName} attribute definition");
                            continue;
                        }

                        var lookupColumnName=cfg.ColumnMappings.GetLookupColumnName(gridColumn.CommonName);

                        row[lookupColumnName] = expando.ContainsKey(gridColumn.CommonName) ? ConvertValueToExternal(gridColumnAttribute, expando[gridColumn.CommonName]) : null;
                    }
                    // VALUE is filled from the EditValue template, given the item, the attributes
                    // and the row built above; it overwrites any mapped column named Value in any
                    // casing.
                    row["VALUE"] = BuildSearchValue(cfg.EditValue, item, attributes, row);
                    return row;
            }

        [Browsable(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class
            ExtraAttributeDataProviderLinkedGridRepositoryConfig : ExtraAttributeConfigBase,
            IExtraAttributeDataRowsProviderConfig
        {
 

            [Browsable(false)]
            public int MasterRepositoryId { get; set; }


            /// <summary>
            /// XmlIgnore keeps only MasterRepositoryId in the serialized config; this property
            /// shows the cached id/name pair in the property grid and stores only the key when set.
            /// </summary>
            [XmlIgnore]
            [DisplayName("$ExtraAttributes_LookupCombo_LinkMasterRepository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_LinkMasterRepository_Description")]
            [TypeConverter(typeof(RepositoryConverter))]
            [PropertySortOrder(1)]
            public KeyValuePair<int, string> MasterRepository
            {
                get => ModuleCache.Instance.GetRepository(MasterRepositoryId);
                set => MasterRepositoryId = value.Key;
            }

            [Browsable(false)]
            public int LinkRepositoryId { get; set; }


            /// <summary>
            /// Works like MasterRepository, for the link repository, which is the one written to
            /// and deleted from on save.
            /// </summary>
            [XmlIgnore]
            [DisplayName("$ExtraAttributes_LookupCombo_LinkRepository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_LinkRepository_Description")]
            [TypeConverter(typeof(RepositoryConverter))]
            [PropertySortOrder(2)]
            public KeyValuePair<int, string> LinkRepository
            {
                get => ModuleCache.Instance.GetRepository(LinkRepositoryId);
                set => LinkRepositoryId = value.Key;
            }


            /// <summary>
            /// Template for the lookup filter; its default "{ItemUri}" turns on the item URI check
            /// in both load and save.
            /// </summary>
            [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
            [PropertySortOrder(3)]
            public string SearchValue { get; set; } = "{ItemUri}";

            [DisplayName("$ExtraAttributes_LookupCombo_EditValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_EditValue_Description")]
            [PropertySortOrder(4)]
            public string EditValue { get; set; } = "{ItemUri}";

            [DisplayName("$ExtraAttributes_LookupCombo_ShowFilter_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ShowFilter_Description")]
            [PropertySortOrder(5)]
            public bool ShowFilter { get; set; }

            [DisplayName("$ExtraAttributes_LookupCombo_PageSize_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_PageSize_Description")]
            [PropertySortOrder(6)]
            public int PageSize { get; set; }


            [DisplayName("$ExtraAttributes_LookupComboLink_ColumnMapping_DisplayName")]
            [Description("$ExtraAttributes_LookupComboLink_ColumnMapping_Description")]
            [PropertySortOrder(7)]
            public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();

        }


        public class RepositoryConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Offers the cached, ordered repository id/name pairs as the dropdown choices.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(ModuleCache.Instance.OrderedRepositories);
            }
        }


        public class RepositoryFieldsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Lists the master repository's column names by blocking on an async field lookup;
            /// with no config instance, an id of zero or less, or a failed lookup, the list holds
            /// one empty string.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var lookupConfig = context.Instance as ExtraAttributeDataProviderLinkedGridRepositoryConfig;
                if (lookupConfig != null && lookupConfig.MasterRepositoryId > 0)
                {
                    var fields = AsyncHelpers.RunSync(() => ModuleCache.Instance.Provider.Lookup_GetFieldsAsync(lookupConfig.MasterRepositoryId));

                    if (fields.OperationResult == HierarchyProviderOperationResult.Success)
                        return new StandardValuesCollection(fields.Result.Select(f => f.ColumnName).ToArray());
                }

                return new StandardValuesCollection(new[] { string.Empty });
            }
        }
    }
}
