/*
 * Loads and saves the rows of a grid-format extra attribute from a linked lookup repository.
 * GetDataAsync fills in a search template from the item, asks for the link repository rows
 * filtered by the master repository, and turns each row into a case-insensitive expando keyed by
 * grid column common names through the column mappings. SaveDataAsync works from an audit log: it
 * turns updated and new rows back into lookup-column dictionaries with PrepareLookupRepositoryRow,
 * sends them in a single update call, and then removes the deleted ids in a separate call. Both
 * directions stop unless the grid has a SeqIdColumn configured. The nested config class holds the
 * repository ids and names, the search and edit templates, the page size and the column mappings.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Helpers;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.WCF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    /// MEF exports this class as an IExtraAttributeDataProvider named "LinkedGridRepository", with
    /// the nested config class as its only config type.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IExtraAttributeDataProvider))]
    [System.ComponentModel.Composition.ExportMetadata("Name", "LinkedGridRepository")]
    [System.ComponentModel.Composition.ExportMetadata("Description", "Uses a predefined Lookup Repository for loading/saving Grid data.")]
    [System.ComponentModel.Composition.ExportMetadata("ConfigTypes", new Type[] { typeof(ExtraAttributeDataProviderLinkedGridRepositoryConfig) })]
    public class LinkedGridRepositoryDataProvider : BaseDataProvider, IExtraAttributeDataRowsProvider
    {
        // Sends the base class's logging to the static context logger declared further down.
        protected override Serilog.ILogger _log => sLog; //Serilog usage

        // Reports this provider as not auto-loaded; its load method takes LookupOptions so the
        // caller can drive paging and filtering.
        public override bool AutoGet => false;
        // Returns false on a missing or invalid item URI, a failed query or a wrong grid setup. It
        // returns true when rows were loaded, and also when the query gave a null result or no
        // attribute is bound to this source.
        public async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, LookupOptions lookupOptions)
        {
            var config = dataSource.Config as ExtraAttributeDataProviderLinkedGridRepositoryConfig;

            if (config.SearchValue?.ToUpperInvariant().Contains("ITEMURI") == true && (string.IsNullOrEmpty(item.ItemUri) || item.ItemUri?.StartsWith("nornenia-item://") == false)) return false;
            // Null is passed as the row context because loading has no row yet; saving passes the
            // row being built.
            var searchValue = BuildSearchValue(config.SearchValue, item, attributes, null);
            // Combines the caller's lookup options with the configured page size and the column
            // mappings before the query.
            var mappedLookupOptions = MapLookupOptions(lookupOptions, config.PageSize, config.ColumnMappings);
            // Filters the link repository by the master repository id and the filled-in search
            // value.
            var resultGetFilteredRowsAsync = await Scope.Provider.Lookup_GetFilteredMasterLinkRowsAsync(config.MasterRepositoryId, config.LinkRepositoryId, searchValue, mappedLookupOptions);

            // A query failure is only logged and is not shown in the UI, unlike the setup errors
            // below.
            if (resultGetFilteredRowsAsync.IsFailure)
            {
                _log.Error(resultGetFilteredRowsAsync.Exception, "Error occurred");
                return false;
            }
            if (resultGetFilteredRowsAsync.Result != null)
            {
                // The grid attribute is the one whose data source name matches this source; if
                // none matches, the fetched rows are dropped.
                var attribute = attributes.GetByDataSource(dataSource.SourceName);
                if (attribute != null)
                {
                    // The format is checked by comparing it with the name of the Grid enum value.
                    if (attribute.Format != ExtraAttributeFormat.Grid.ToString())
                    {
                        Stuff.Error("Attribute " + attribute.Name + " MUST be of Type Grid! Aborting", Scope.UiStateInstance);
                        return false;
                    }

                    var gridConfig = attribute.Config as GridEditorControlConfig;
                    // SeqIdColumn is required on load as well as on save.
                    if (string.IsNullOrEmpty(gridConfig.SeqIdColumn))
                    {
                        Stuff.Error("Grid " + attribute.Name + " has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting", Scope.UiStateInstance);
                        return false;
                    }

                    // The attribute value is rebuilt in full on every load and then replaced as a
                    // whole.
                    var newRows = new ObservableCollection<object>();
                    foreach (var dictionaryRow in resultGetFilteredRowsAsync.Result)
                    {
                        // A case-insensitive copy lets mapped column names match the returned keys
                        // whatever their casing.
                        var row = new Dictionary<string, object>(dictionaryRow, StringComparer.OrdinalIgnoreCase);
                        IDictionary<string, object> newAttributeValue = new CaseInsensitiveExpando();
                        // If no columns are configured, each result row becomes an empty expando.
                        foreach (var gridColumn in gridConfig.Columns ?? new GridColumnCollection())
                        {
                            // A column with no matching attribute definition is logged and left
                            // out of the row altogether, rather than added as null.
                            ExtraAttributeDefinition gridColumnAttribute = attributes.GetByName(gridColumn.CommonName);
                            if (gridColumnAttribute == null)
                            {
                                _log.Warning("LinkedGridRepositoryDataProvider.GetData Could not find grid column ${CommonName} attribute definition", gridColumn.CommonName);
                                continue;
                            }

                            object value = null;
                            // For example, if grid column "Qty" maps to lookup column "QUANTITY",
                            // the value is read from a returned key "quantity". An unmapped
                            // column, or a mapped column missing from the row, is stored as null.
                            var lookupColumn = config.ColumnMappings?.GetLookupColumnName(gridColumn.CommonName);
                            if (lookupColumn != null && row.ContainsKey(lookupColumn))
                            {
                                // Every value must be converted to its attribute type.
                                value = ConvertValueFromExternal(gridColumnAttribute, row[lookupColumn]);
                            }
                            // A column with a null common name is stored under the empty key.
                            newAttributeValue.Add(gridColumn.CommonName ?? "", value);
                        }
                        newRows.Add(newAttributeValue);
                    }

                    attribute.Value = newRows;
                }
            }

            return true;
        }
        // New elements are skipped and count as success. Updates and inserts are sent first and
        // deletes after them; the first failure returns false, so deletes are never tried after a
        // failed update.
        public async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, IExtraAttributeDataAuditLog auditLog)
        {
            var cfg = dataSource.Config as ExtraAttributeDataProviderLinkedGridRepositoryConfig;
            // Items that IsNewElement reports as new return true without any repository call.
            if (IsNewElement(item))
                return true;

            // Same ItemUri guard as on load, but applied only after the new-element check.
            if (cfg.SearchValue?.ToUpperInvariant().Contains("ITEMURI") == true && (string.IsNullOrEmpty(item.ItemUri) || item.ItemUri?.StartsWith("nornenia-item://") == false)) 
                return false;

            // Unlike loading, a missing bound attribute makes saving return false.
            var dataSourceAttribute = attributes.GetByDataSource(dataSource.SourceName);
            if (dataSourceAttribute == null) return false;
            var gridConfig = dataSourceAttribute.Config as GridEditorControlConfig;

            if (string.IsNullOrEmpty(gridConfig.SeqIdColumn))
            {
                Stuff.Error("Grid " + dataSourceAttribute.Name + " has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting", Scope.UiStateInstance);
                return false;
            }

            // Updated and inserted rows are gathered into this one list so that a single update
            // call sends them all.
            var dataRows = new List<Dictionary<string, object>>();

            // Get data and Update Changes
            if (auditLog?.UpdatedRows.Count > 0)
            {
                // Updated rows keep their mapped SeqIdColumn value, so the API can match them to
                // existing rows.
                foreach (int key in auditLog.UpdatedRows.Keys)
                {
                    Dictionary<string, object> lookupRow = PrepareLookupRepositoryRow(item, attributes, auditLog.UpdatedRows[key], cfg, gridConfig);
                    dataRows.Add(lookupRow);
                }
            }

            // Data Inserts  
            if (auditLog?.NewRows.Count > 0)
            {
                foreach (var row in auditLog.NewRows)
                {
                    var lookupRow = PrepareLookupRepositoryRow(item, attributes, row, cfg, gridConfig);
                    // Set Id to null so API recognizes it as a new Row
                    string seqColumn = cfg.ColumnMappings.GetLookupColumnName(gridConfig.SeqIdColumn);
                    if (seqColumn != null)
                    {
                        lookupRow[seqColumn] = null;
                    }

                    dataRows.Add(lookupRow);
                }
            }

            // The update call is made only when at least one row changed or was added.
            if (dataRows.Count > 0)
            {
                var updateResult = await Scope.Provider.Lookup_UpdateMultipleRowsAsync(item.ItemUri, cfg.LinkRepositoryId, dataRows);
                if (updateResult.IsFailure)
                {
                    Stuff.Error("An error occurred while updating", updateResult.Exception, Scope.UiStateInstance);
                    return false;
                }
            }

            // Deletes
            if (auditLog?.DeletedIds.Count > 0 && item.ItemUri != null)
            {
                // Deleted ids are copied into a list before the call.
                var deleteResult = await Scope.Provider.Lookup_DeleteRowsAsync(item.ItemUri, cfg.LinkRepositoryId, auditLog.DeletedIds.ToList());
                if (deleteResult.IsFailure)
                {
                    Stuff.Error("An error occurred while deleting", deleteResult.Exception, Scope.UiStateInstance);
                    return false;
                }
            }

            return true;
        }

        // Reverses the load mapping: it turns a grid expando into a dictionary keyed by lookup
        // column names and adds the computed VALUE column.
        private Dictionary<string, object> PrepareLookupRepositoryRow(HierarchyItem item, List<ExtraAttributeDefinition> attributes, IDictionary<string, object> expando,
            ExtraAttributeDataProviderLinkedGridRepositoryConfig cfg, GridEditorControlConfig gridConfig)
        {
            // Keys are case-insensitive, so two mappings that differ only in case write to the
            // same entry.
            var cleanedUpRow = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var column in gridConfig.Columns ?? new GridColumnCollection())
            {
                ExtraAttributeDefinition gridColumnAttribute = attributes.GetByName(column.CommonName);
                if (gridColumnAttribute == null)
                {
                    _log.Warning("GridRepositoryDataProvider.SaveData Could not find grid column ${CommonName} attribute definition", column.CommonName);
                    continue;
                }

                var lookupColumn = cfg.ColumnMappings?.GetLookupColumnName(column.CommonName);
                // Columns without a lookup mapping are not sent.
                if (lookupColumn != null)
                {
                    // For example, the expando {"Qty": 5} with Qty mapped to QUANTITY gives
                    // ["QUANTITY"] = 5 after conversion. If the expando has no "Qty" key, the
                    // entry is null.
                    cleanedUpRow[lookupColumn] = column.CommonName != null && expando.ContainsKey(column.CommonName) ? ConvertValueToExternal(gridColumnAttribute, expando[column.CommonName]) : null;
                }
            }
            // VALUE is set last from the EditValue template, with the mapped row passed in as
            // context. It overwrites any mapped column named VALUE in any casing.
            cleanedUpRow["VALUE"] = BuildSearchValue(cfg.EditValue, item, attributes, cleanedUpRow);
            return cleanedUpRow;
        }

        // One logger with this class as its context, shared by all instances.
        private static readonly Serilog.ILogger sLog = Serilog.Log.ForContext<LinkedGridRepositoryDataProvider>(); // Serilog

        #region Inner Config

        // Editor-visible configuration. The id and name properties are serialized to XML, while
        // the KeyValuePair properties are marked XmlIgnore and serve only as editor fronts for
        // them.
        [Browsable(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class ExtraAttributeDataProviderLinkedGridRepositoryConfig : ExtraAttributeConfigBase, IExtraAttributeDataRowsProviderConfig, IModuleCacheOverrideProvider
        {
            /// <summary>
            /// Holds the Overriden module cache instance if resursive configs are used and the root controller returns a new instance
            /// </summary>
            [XmlIgnore]
            [Browsable(false)]
            IModuleCache IModuleCacheOverrideProvider.ModuleCacheOverride { get; set; }

            /// <summary>
            /// The last resolved master repository, passed by ref so the info helpers can read and
            /// update it.
            /// </summary>
            internal KeyValuePair<int, string>? _lastMasterRepository;

            /// <summary>
            /// Repository Id to select the MasterRepository Entries
            /// </summary>
            [Browsable(false)]
            public int MasterRepositoryId { get; set; }

            /// <summary>
            /// Repository Name to select the MasterRepository Entries
            /// </summary>
            [Browsable(false)]
            public string MasterRepositoryName { get; set; }

            /// <summary>
            /// Repository Repository Info (Id, Name) to select the MasterRepository Entries
            /// </summary>
            [XmlIgnore]
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_LookupCombo_LinkMasterRepository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_LinkMasterRepository_Description")]
            [TypeConverter(typeof(RepositoryIdNameConverter))]
            [Obsolete("The getter expects that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.")]
            public KeyValuePair<int, string> MasterRepository
            {
                // Resolves the id/name pair through GetRepositoryInfo, using the stored id and
                // name and the cached last value.
                get
                {
                    return this.GetRepositoryInfo(MasterRepositoryId, MasterRepositoryName, ref _lastMasterRepository);
                }
            
                set
                {
                    // Writes the chosen pair back through the two setter lambdas and updates the
                    // cache.
                    this.SaveRepositoryInfo(value, (a) => MasterRepositoryId = a, (a) => MasterRepositoryName = a, ref _lastMasterRepository);
                }
            }

            /// <summary>
            /// The last resolved link repository, used in the same way as the master one.
            /// </summary>
            internal KeyValuePair<int, string>? _lastLinkRepository;

            /// <summary>
            /// Repository Id to select the LinkRepository entries
            /// </summary>
            [Browsable(false)]
            public int LinkRepositoryId { get; set; }

            /// <summary>
            /// Repository Name to select the LinkRepository entries
            /// </summary>
            [Browsable(false)]
            public string LinkRepositoryName { get; set; }

            /// <summary>
            /// Repository Repository Info (Id, Name) to select the LinkRepository entries
            /// </summary>
            [XmlIgnore]
            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_LookupCombo_LinkRepository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_LinkRepository_Description")]
            [TypeConverter(typeof(RepositoryIdNameConverter))]
            [Obsolete("The getter expects that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.")]
            public KeyValuePair<int, string> LinkRepository
            {
                get 
                {
                    // Same resolution as MasterRepository, but with the link repository fields.
                    return this.GetRepositoryInfo(LinkRepositoryId, LinkRepositoryName, ref _lastLinkRepository);
                }
                set 
                {
                    // Stores the link repository id and name and updates the cache field.
                    this.SaveRepositoryInfo(value, (a) => LinkRepositoryId = a, (a) => LinkRepositoryName = a, ref _lastLinkRepository);
                }
            }

            /// <summary>Enable or disable the filter</summary>
            [PropertySortOrder(5), DisplayName("$ExtraAttributes_LookupCombo_ShowFilter_DisplayName"), Description("$ExtraAttributes_LookupCombo_ShowFilter_Description")]
            public bool ShowFilter { get; set; }

            /// <summary>
            /// Optionally set a SearchValue
            /// Placeholders:
            /// {ItemUri}
            /// {UID}
            /// {FIELD@Extra}
            /// </summary>
            [PropertySortOrder(3), DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName"), Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
            public string SearchValue { get; set; } = "{ItemUri}";

            /// <summary>
            /// Optionally set a EditValue
            /// Placeholders:
            /// {ItemUri}
            /// {UID}
            /// {FIELD@Extra}
            /// </summary>
            [PropertySortOrder(4), DisplayName("$ExtraAttributes_LookupCombo_EditValue_DisplayName"), Description("$ExtraAttributes_LookupCombo_EditValue_Description")]
            public string EditValue { get; set; } = "{ItemUri}";

            /// <summary>PAGING</summary>
            [PropertySortOrder(6), DisplayName("$ExtraAttributes_LookupCombo_PageSize_DisplayName"), Description("$ExtraAttributes_LookupCombo_PageSize_Description")]
            public int PageSize { get; set; }

            /// <summary>
            /// Maps columns from one table to another and provides their labels
            /// </summary>
            [PropertySortOrder(7), DisplayName("$ExtraAttributes_LookupComboLink_ColumnMapping_DisplayName"), Description("$ExtraAttributes_LookupComboLink_ColumnMapping_Description")]
            public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();
        }

        #endregion
    }
}
