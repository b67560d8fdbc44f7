/*
 * Loads and saves the rows of a grid-format extra attribute through a lookup repository named in
 * the provider's config. GetDataAsync expands the config's SearchValue template into a value
 * filter, fetches the matching rows, and turns each row into a case-insensitive expando keyed by
 * grid column common name, which becomes the attribute's value. SaveDataAsync reads changes from
 * an audit log: updated and new rows go through createLookupRow into repository column names and
 * are sent in one update call, then deleted ids go in a separate delete call. Both directions
 * translate columns through ColumnMappings and require the grid to define a SeqIdColumn.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Helpers;
using Nornenia.API;
using Nornenia.WCF;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
/// <summary>
/// Exported through MEF as an extra attribute data provider named GridRepository, and the
/// ConfigTypes metadata ties it to the nested config class below.
/// </summary>
[Export(typeof(IExtraAttributeDataProvider))]
[ExportMetadata("Name", "GridRepository")]
[ExportMetadata("Description", "Uses a pre-defined Lookup Repository for saving Grid data.")]
[ExportMetadata("ConfigTypes", new[] { typeof(ExtraAttributeDataProviderGridRepositoryConfig) })]
public class GridRepositoryDataProvider : BaseDataProvider, IExtraAttributeDataRowsProvider
{
    // Every instance shares one static logger tagged with this class as its context.
    protected override ILogger _log => sLog;

    private static readonly ILogger sLog = Log.ForContext<GridRepositoryDataProvider>();
    public override bool AutoGet => false;

    ///<inheritdoc/>
    public async Task<bool> GetDataAsync(
        ExtraAttributeDataProviderSource dataSource,
        HierarchyItem item,
        List<ExtraAttributeDefinition> attributes,
        LookupOptions lookupOptions)
    {
        // Precondition: the source's Config must be an
        // ExtraAttributeDataProviderGridRepositoryConfig, because cfg is used below without a null
        // check.
        var cfg = dataSource.Config as ExtraAttributeDataProviderGridRepositoryConfig;

        //if config needs an ItemUri to retrieve, but ItemUri is unset, return false!
        if (cfg.SearchValue?.ToUpperInvariant().Contains("ITEMURI") == true)
        {
            //not the intended way of using it!
            if (String.IsNullOrEmpty(item.ItemUri) || item.ItemUri?.StartsWith("nornenia-item://") == false)
            {
                return false;
            }
        }

        // Null is passed for the row values here. On save, createLookupRow passes the converted
        // row so the template can use its columns.
        var searchValue = BuildSearchValue(cfg.SearchValue, item, attributes, null);
        var lo = BuildLookupOptions(lookupOptions, cfg.PageSize, cfg.ColumnMappings, searchValue);
        // ConfigureAwait(false) lets the rest of the method, including the assignment to
        // attribute.Value, continue without the captured context.
        var dataTask = await Scope.Provider.Lookup_GetRowsFiltered(cfg.RepositoryId, lo).ConfigureAwait(false);

        if (dataTask.IsFailure)
        {
            // A failed lookup is only logged here, unlike the save path, which also reports its
            // errors to the UI state.
            _log.Error(dataTask.Exception, "Error occurred");
            return false;
        }

        // A null result, or no attribute bound to this data source, leaves the attribute untouched
        // but still counts as success.
        if (dataTask.Result != null)
        {
            var attribute = attributes.GetByDataSource(dataSource.SourceName);

            if (attribute != null)
            {
                // Format is stored as text, so it is compared against the enum member's name,
                // "Grid".
                if (attribute.Format != ExtraAttributeFormat.Grid.ToString())
                {
                    Helpers.Stuff.Error($"Attribute {attribute.Name} MUST be of Type Grid! Aborting", Scope.UiStateInstance);
                    return false;
                }

                var config = attribute.Config as GridEditorControlConfig;

                // The same SeqIdColumn requirement is enforced on save, so a grid that fails here
                // could not be written back either.
                if (String.IsNullOrEmpty(config.SeqIdColumn))
                {
                    Helpers.Stuff.Error($"Grid {attribute.Name} has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting", Scope.UiStateInstance);
                    return false;
                }

                // The full attribute list is passed so that each grid column can find its own
                // definition for value conversion.
                var observableCollection = BuildGridData(_log, attributes, cfg, dataTask, config);

                // The whole collection is replaced, not merged, so any earlier rows held by the
                // attribute are dropped.
                attribute.Value = observableCollection;
            }
        }
        return true;
    }

    ///<summary>
    ///Creates an ObservableCollection for the GridEditorControl from a List of rows
    ///</summary>
    public static ObservableCollection<Object> BuildGridData(
        ILogger log, 
        List<ExtraAttributeDefinition> attributes, 
        ExtraAttributeDataProviderGridRepositoryConfig cfg,
        HierarchyProviderResult< List<Dictionary<string,object>>> dataTask,
        GridEditorControlConfig config)
    {
        var observableCollection = new ObservableCollection<Object>();
        // Each repository row yields one expando, in the order the lookup returned the rows.
        foreach (var row in dataTask.Result)
        {
            //for case insensitive lookup just copy the row into case insensitive dictionary
            var rowLookup = new Dictionary<string,object>(row, StringComparer.OrdinalIgnoreCase);

            IDictionary<string, object> displayExpando = new CaseInsensitiveExpando();

            // A null Columns collection is treated as empty, so each row becomes an empty expando.
            foreach (var colDef in config.Columns ?? new GridColumnCollection())
            {
                //we cannot compare ItemUri here, since its not part of the extra attributes
                var attribute = attributes.FirstOrDefault(a => a.Name.EqualsCommonName(colDef.CommonName));

                if (attribute == null)
                {
                    //Ok, so something is wrong with the config. we cannot be sure what the grid will contain, so we skip this column
                    log?.Warning("GridRepositoryDataProvider.GetData Could not find grid column ${CommonName} attribute definition", colDef.CommonName);
                    continue;
                }
                
                // A null mapping means the column is left out of the expando entirely, not even
                // stored as null.
                var colName = cfg.ColumnMappings?.GetLookupColumnName(colDef.CommonName);

                if(colName != null)
                {
                    //the grid editor control uses any available comparer to find the row/item within a collection, so no overwriting key issue here
                    displayExpando.Add(colDef.CommonName ?? "", rowLookup.ContainsKey(colName) ? ConvertValueFromExternal(attribute, rowLookup[colName]) : null);
                }

            }

            observableCollection.Add(displayExpando);
        }

        return observableCollection;
    }

    ///<inheritdoc/>
    public async Task<bool> SaveDataAsync(
        ExtraAttributeDataProviderSource dataSource,
        HierarchyItem item,
        List<ExtraAttributeDefinition> attributes,
        IExtraAttributeDataAuditLog auditLog)
    {
        // This has the same precondition on the config type as GetDataAsync.
        var cfg = dataSource.Config as ExtraAttributeDataProviderGridRepositoryConfig;

        if (IsNewElement(item))
        {
            // When IsNewElement reports the item as new, nothing is written and the save counts as
            // success.
            return true;
        }

        //if config needs an ItemUri to retrieve, but ItemUri is unset, return false!
        if (cfg.SearchValue?.ToUpperInvariant().Contains("ITEMURI") == true)
        {
            //not the intended way of using it!
            if (String.IsNullOrEmpty(item.ItemUri) || item.ItemUri?.StartsWith("nornenia-item://") == false)
            {
                // The ItemUri guard mirrors the load path, so an item without a usable URI is not
                // written.
                return false;
            }
        }

        var attribute = attributes.GetByDataSource(dataSource.SourceName);

        if (attribute != null)
        {
            var config = attribute.Config as GridEditorControlConfig;

            //for saving to grid, config must define a SeqIdColumn
            if (String.IsNullOrEmpty(config.SeqIdColumn))
            {
                Helpers.Stuff.Error($"Grid {attribute.Name} has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting", Scope.UiStateInstance);
                return false;
            }


            // Updated and new rows are collected into one list so that a single update call
            // carries both kinds.
            var updatedRows = new List<Dictionary<string,object>>();
            //contains an seq_id and propertyname=>value
            if (auditLog?.UpdatedRows.Count > 0)
            {
                foreach (var key in auditLog.UpdatedRows.Keys)
                {
                    // Only the audit entry's value is converted. Its dictionary key is not
                    // written, so the row id reaches the repository only if SeqIdColumn is itself
                    // a mapped grid column.
                    updatedRows.Add(createLookupRow(item, attributes, auditLog.UpdatedRows[key], cfg, config));
                }
            }
            if (auditLog?.NewRows.Count > 0)
            {
                foreach (var row in auditLog.NewRows)
                {
                    //new rows have no id
                    var lookupRow = createLookupRow(item, attributes, row, cfg, config);
                    var idColName = cfg.ColumnMappings?.GetLookupColumnName(config.SeqIdColumn);

                    if(idColName != null)
                    {
                        // The mapped id column is cleared, so a new row is sent with a null id
                        // even if its expando held a value.
                        lookupRow[idColName] = null;
                    }
                    updatedRows.Add(lookupRow);
                }
            }

            //UpdateRows
            if(updatedRows.Count > 0)
            {
                // The update runs before the delete, so if the update fails, the method returns
                // early and the deletions are never sent.
                var updateAsyncTask = await Scope.Provider.Lookup_UpdateMultipleRowsAsync(
                                        item.ItemUri,
                                        cfg.RepositoryId,
                                        updatedRows);

                if (updateAsyncTask.IsFailure)
                {
                    Helpers.Stuff.Error("An error occurred while updating", updateAsyncTask?.Exception, Scope.UiStateInstance);
                    return false;
                }

            }

            //DeleteRows:
            if (auditLog?.DeletedIds.Count > 0 && item.ItemUri != null)
            {
                // Deletes are sent only when the item has a URI, and the ids are passed exactly as
                // the audit log recorded them.
                var deleteAsyncTask = await Scope.Provider.Lookup_DeleteRowsAsync(
                                        item.ItemUri,
                                        cfg.RepositoryId,
                                        auditLog.DeletedIds.ToList());

                if (deleteAsyncTask.IsFailure)
                {
                    Helpers.Stuff.Error("An error occurred while deleting", deleteAsyncTask.Exception, Scope.UiStateInstance);
                    return false;
                }
            }

            return true;
        }

        // With no attribute bound to this data source, the save reports failure, whereas the load
        // reports success in the same case.
        return false;
    }

    // Turns one grid-row expando back into a repository row keyed by mapped column names, using a
    // case-insensitive dictionary so that names differing only in case share one entry.
    Dictionary<string,object> createLookupRow(
        HierarchyItem item, 
        List<ExtraAttributeDefinition> attributes, 
        IDictionary<string, object> expando, 
        ExtraAttributeDataProviderGridRepositoryConfig cfg, 
        GridEditorControlConfig gridConfig)
    {
        var resultDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        foreach (var colDef in gridConfig.Columns ?? new GridColumnCollection())
        {
            // Columns with no attribute definition or no mapping are skipped, which mirrors the
            // rules used when loading.
            var attribute = attributes.GetByName(colDef.CommonName);

            if (attribute == null)
            {
                //Ok, so something is wrong with the config. we cannot be sure what the grid contains, so we skip this column
                _log.Warning("GridRepositoryDataProvider.SaveData Could not find grid column ${CommonName} attribute definition", colDef.CommonName);
                continue;
            }

            var colName = cfg.ColumnMappings?.GetLookupColumnName(colDef.CommonName);

            if(colName != null)
            {
                // A mapped column absent from the expando is written as null, which on update
                // sends that column's value as null.
                resultDict[colName] = expando.ContainsKey(colDef.CommonName ?? "") ? ConvertValueToExternal(attribute, expando[colDef.CommonName ?? ""]) : null;
            }
        }

        // The VALUE column is computed last from the EditValue template, with the converted row
        // available to it. Because the keys ignore case, it overwrites any mapped column named
        // "value".
        resultDict["VALUE"] = BuildSearchValue(cfg.EditValue, item, attributes, resultDict);
        
        return resultDict;
    }

    // The caller's paging options, page size and column mappings are combined with a value filter
    // on the expanded search value.
    Nornenia.API.LookupOptionsWithFilters BuildLookupOptions(Nornenia.API.LookupOptions lookupOptions, int pageSize, ColumnMappingsCollection cms, string value)
    {
        //add columnmappings here
        var mappedLo = BaseDataProvider.MapLookupOptions(lookupOptions ?? cyroRel.API.LookupOptionsHelper.CreateLookupOptions(null, 1, -1), pageSize, cms);

        //add Value filter
        var filters = cyroRel.API.LookupOptionsHelper.CreateValueFilter(value);
        
        // When lookupOptions is null, a default set of options is created before the mappings are
        // applied.
        return cyroRel.API.LookupOptionsHelper.CreateLookupOptionsWithFilters(mappedLo, filters);
    }


    /// <summary>
    /// Represents the configuration for the grid repository data provider.
    /// </summary>
    [Browsable(true)]
    [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
    [Description("$ExtraAttributeDataProviderSource_Config_Description")]
    public class ExtraAttributeDataProviderGridRepositoryConfig : ExtraAttributeConfigBase, IExtraAttributeDataRowsProviderConfig, IModuleCacheOverrideProvider
    {
        /// <inheritdoc/>
        [XmlIgnore]
        [Browsable(false)]
        IModuleCache IModuleCacheOverrideProvider.ModuleCacheOverride { get; set; }

        /// <inheritdoc/>
        [Browsable(false)]
        public int RepositoryId { get; set; }
        ///<inheritdoc/>
        [Browsable(false)]
        public string RepositoryName { get; set; }

        /// <summary>
        /// The pair is not serialized. Only RepositoryId and RepositoryName are persisted, and this
        /// property is rebuilt from them.
        /// </summary>
        [XmlIgnore]
        [PropertySortOrder(1)]
        [TypeConverter(typeof(RepositoryIdNameConverter))]
        [Description("$ExtraAttributes_LookupCombo_Repository_Description")]
        [DisplayName("$ExtraAttributes_LookupCombo_Repository_DisplayName")]
        [System.ObsoleteAttribute("The getter expects that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.")]
        public KeyValuePair<int, string> Repository
        {
            // The getter resolves the id and name through the module cache, with _lastRepository
            // passed by reference as the remembered pair.
            get => ModuleCacheExtensions.GetRepositoryInfo(this, RepositoryId, RepositoryName, ref this._lastRepository);
            set
            {
                // The setter writes back the id and name through the two callbacks and updates the
                // same remembered pair.
                ModuleCacheExtensions.SaveRepositoryInfo(this, value, (int a) => this.RepositoryId = a, (string a) => this.RepositoryName = a, ref this._lastRepository);
            }
        }

        /// <summary>
        /// This field is shared by the getter and setter through ref, so both read and update the
        /// same remembered repository.
        /// </summary>
        internal KeyValuePair<int, string>? _lastRepository = null; 


        /// <summary>
        /// The default "{ItemUri}" also triggers the ItemUri guard on both load and save.
        /// </summary>
        [PropertySortOrder(2)]
        [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
        [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
        public string SearchValue { get; set; } = "{ItemUri}";

        /// <summary>
        /// This is the template that createLookupRow expands into each saved row's VALUE column.
        /// </summary>
        [PropertySortOrder(3)]
        [Description("$ExtraAttributes_LookupCombo_EditValue_Description")]
        [DisplayName("$ExtraAttributes_LookupCombo_EditValue_DisplayName")]
        public string EditValue { get; set; } = "{ItemUri}";

        [PropertySortOrder(4)]
        [Description("$ExtraAttributes_LookupCombo_ShowFilter_Description")]
        [DisplayName("$ExtraAttributes_LookupCombo_ShowFilter_DisplayName")]
        public bool ShowFilter { get; set; }

        /// <summary>
        /// The value is passed as-is to MapLookupOptions when the lookup options are built, and it
        /// defaults to 0.
        /// </summary>
        [PropertySortOrder(5)]
        [Description("$ExtraAttributes_LookupCombo_PageSize_Description")]
        [DisplayName("$ExtraAttributes_LookupCombo_PageSize_DisplayName")]
        public int PageSize { get; set; }

        /// <summary>
        /// Although the property is initialized, it may be set to null. The code then treats every
        /// column as unmapped, so loads yield empty expandos and saves write only VALUE.
        /// </summary>
        [PropertySortOrder(6)]
        [Description("$ExtraAttributes_LookupCombo_ColumnMapping_Description")]
        [DisplayName("$ExtraAttributes_LookupCombo_ColumnMapping_DisplayName")]
        public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();
    }


}

}
