/*
 * Exported as a pluggable data provider that loads and saves one grid attribute as rows of a
 * lookup repository. GetDataAsync builds a filter from the SearchValue template and fetches
 * matching rows. It then turns each row into a case-insensitive expando holding only the grid's
 * configured columns and assigns the collection to the attribute's Value. SaveDataAsync reads the
 * audit log and converts updated and new rows through createLookupRow. It sends them in one update
 * call and only then issues deletions. The nested config holds the repository id, the templates,
 * the page size and the column mappings, and the converters fill its dropdowns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Nornenia.Unify.Common;
using HierarchyCommon;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.HierarchyUtils;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.API;
using Nornenia.WCF;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "GridRepository")]
    [ExportMetadata("Description", "Uses a pre-defined Lookup Repository for saving Grid data.")]
    [ExportMetadata("ConfigTypes", new[] { typeof(ExtraAttributeDataProviderGridRepositoryConfig) })]
    public class GridRepositoryDataProvider : BaseDataProvider, IExtraAttributeDataRowsProvider
    {
        // The logger is named after the declaring type's full name.
        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType?.FullName);

        [Browsable(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class ExtraAttributeDataProviderGridRepositoryConfig : ExtraAttributeConfigBase, IExtraAttributeDataRowsProviderConfig
        {
            [Browsable(false)]
            public int RepositoryId { get; set; }

            [XmlIgnore]
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_LookupCombo_Repository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_Repository_Description")]
            [TypeConverter(typeof(RepositoryConverter))]
            public KeyValuePair<int, string> Repository
            {
                // Resolved through ModuleCache on every read. Setting it keeps only the key.
                get => ModuleCache.Instance.GetRepository(this.RepositoryId);
                set => this.RepositoryId = value.Key;
            }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
            public string SearchValue { get; set; } = "{ItemUri}";

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_LookupCombo_EditValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_EditValue_Description")]
            public string EditValue { get; set; } = "{ItemUri}";

            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_LookupCombo_ShowFilter_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ShowFilter_Description")]
            public bool ShowFilter { get; set; }

            [PropertySortOrder(5)]
            [DisplayName("$ExtraAttributes_LookupCombo_PageSize_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_PageSize_Description")]
            public int PageSize { get; set; }

            [PropertySortOrder(6)]
            [DisplayName("$ExtraAttributes_LookupCombo_ColumnMapping_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ColumnMapping_Description")]
            public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();
        }

        // Offers ModuleCache.Instance.OrderedRepositories as the dropdown values for Repository.
        public class RepositoryConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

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

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Fields are fetched only for a config with a positive RepositoryId. The async
                // call is blocked on synchronously because TypeConverter methods are synchronous.
                if (context.Instance is ExtraAttributeDataProviderGridRepositoryConfig lookupConfig && lookupConfig.RepositoryId > 0)
                {
                    var fields = AsyncHelpers.RunSync(() => ModuleCache.Instance.Provider.Lookup_GetFieldsAsync(lookupConfig.RepositoryId));

                    if (fields.OperationResult == HierarchyProviderOperationResult.Success)
                        return new StandardValuesCollection(fields.Result.Select(f => f.ColumnName).ToArray());
                }

                // When there is no repository or the fetch did not succeed, the list holds a
                // single empty entry.
                return new StandardValuesCollection(new[] { string.Empty });
            }
        }



        [Obsolete("Use ModuleCache.Instance.Repositories")]
        protected static List<KeyValuePair<int, string>> Repositories => ModuleCache.Instance.Repositories;

        public override bool AutoGet => false;

        // Returns false on a guard failure or a failed fetch. Returns true when nothing was
        // fetched, no attribute is bound, or rows were assigned.
        public async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, LookupOptions lookupOptions)
        {
            ExtraAttributeDataProviderGridRepositoryConfig cfg = dataSource.Config as ExtraAttributeDataProviderGridRepositoryConfig;

            // The upper-casing makes the placeholder check case-insensitive, so "{itemuri}" also
            // requires a lookup-item URI.
            if (cfg.SearchValue.ToUpperInvariant().Contains("ITEMURI"))
            {
                //abort if ItemUri is references but HierarchyItem is no lookup item
                if (string.IsNullOrEmpty(item.ItemUri) || !item.ItemUri.StartsWith("nornenia-item://"))
                    return false;
            }

            var searchValue = BuildSearchValue(cfg.SearchValue, item, attributes);

            // A null lookupOptions is replaced by defaults made with (null, 1, -1) before the page
            // size and mappings are applied.
            var options = BuildLookupOptions(lookupOptions, cfg.PageSize, cfg.ColumnMappings, searchValue);

            var result = await Provider.Lookup_GetRowsFiltered(cfg.RepositoryId, options).ConfigureAwait(false);

            // Only a Failed status aborts. Any other status goes on to read the result.
            if (result.OperationResult == HierarchyProviderOperationResult.Failed)
            {
                _log.Exception(result.Exception, "");
                return false;
            }

            var list = result.Result;

            // A null row list leaves the attribute untouched and still returns true.
            if (list != null)
            {
                var dataOffset = attributes.GetByDataSource(dataSource.SourceName);

                if (dataOffset != null)
                {
                    // The bound attribute must use the Grid format. This is compared as the enum's
                    // string name.
                    if (dataOffset.Format != ExtraAttributeFormat.Grid.ToString())
                    {
                        Stuff.Error("Attribute " + dataOffset.Name + " MUST be of Type Grid! Aborting", UiStateInstance);
                        return false;
                    }

                    var gridAttribConfig = dataOffset.Config as GridEditorControlConfig;

                    // SaveDataAsync requires the same SeqIdColumn, so a grid without one is
                    // refused on load as well.
                    if (string.IsNullOrEmpty(gridAttribConfig?.SeqIdColumn))
                    {
                        Stuff.Error("Grid " + dataOffset.Name + " has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting", UiStateInstance);
                        return false;
                    }

                    ObservableCollection<dynamic> rows = new ObservableCollection<dynamic>();
                    
                    foreach (var dbRow in list)
                    {
                        // The row is copied with case-insensitive keys so mapped column names
                        // match whatever casing the repository returns.
                        var dbRowCaseInsensitive = new Dictionary<string, object>(dbRow, StringComparer.OrdinalIgnoreCase);
                        IDictionary<string, object> expando = new CaseInsensitiveExpando();

                        // Columns the repository returns but the grid does not configure are
                        // dropped. Columns without an attribute definition are left out of the
                        // expando.
                        foreach (var colDef in gridAttribConfig.Columns) //use configuration, not result! (returns all columns)
                        {
                            var attrDef = attributes.FirstOrDefault(a => a.Name.Equals(colDef.CommonName, StringComparison.OrdinalIgnoreCase));

                            if (attrDef == null)
                            {
                                _log.Warn($"GridRepositoryDataProvider.GetData Could not find grid column ${colDef.CommonName} attribute definition");
                            }
                            else
                            {
                                var columnName = cfg.ColumnMappings.GetLookupColumnName(colDef.CommonName);
                                // Example: "Width" mapped to "COL_A" and a row {"col_a": 5} give
                                // expando["Width"] = ConvertValueFromExternal(def, 5). A column
                                // missing from the row gives null.
                                expando.Add(colDef.CommonName, dbRowCaseInsensitive.ContainsKey(columnName) ? ConvertValueFromExternal(attrDef, dbRowCaseInsensitive[columnName]) : null);
                            }
                        }

                        rows.Add(expando);
                    }

                    // The whole collection replaces the attribute's previous Value.
                    dataOffset.Value = rows;
                }
            }

            return true;
        }

        public async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, IExtraAttributeDataAuditLog auditLog)
        {
            ExtraAttributeDataProviderGridRepositoryConfig cfg = dataSource.Config as ExtraAttributeDataProviderGridRepositoryConfig;

            // An item judged new by IsNewElement counts as saved without contacting the
            // repository.
            if(IsNewElement(item))
                return true; //just dont save

            if (cfg.SearchValue.ToUpperInvariant().Contains("ITEMURI"))
            {
                //abort if ItemUri is references but HierarchyItem is no lookup item
                if (string.IsNullOrEmpty(item.ItemUri) || !item.ItemUri.StartsWith("nornenia-item://"))
                    return false;
            }

            // If no attribute is bound to this source, the method falls through to return false.
            var dataOffset = attributes.GetByDataSource(dataSource.SourceName);

            if (dataOffset != null)
            {
                var gridAttribConfig = dataOffset.Config as GridEditorControlConfig;

                if (string.IsNullOrEmpty(gridAttribConfig?.SeqIdColumn))
                {
                    Stuff.Error("Grid " + dataOffset.Name + " has no SeqIdColumn configured, THIS WILL NOT SAVE/LOAD CORRECTLY TO A GRIDREPOSITORY! Aborting", UiStateInstance);
                    return false;
                }
                // create updateable rows
                List<Dictionary<string, object>> updated = new List<Dictionary<string, object>>();

                if (auditLog.UpdatedRows.Count > 0)
                {
                    // Every row in UpdatedRows is converted with its current values. The
                    // dictionary key is not used in the row itself.
                    foreach (int rowId in auditLog.UpdatedRows.Keys)
                    {
                        updated.Add(createLookupRow(item, attributes, auditLog.UpdatedRows[rowId], cfg, gridAttribConfig));
                    }
                }

                if (auditLog.NewRows.Count > 0)
                {
                    foreach (var newRow in auditLog.NewRows)
                    {
                        Dictionary<string, object> row = createLookupRow(item, attributes, newRow, cfg, gridAttribConfig);
                        // New rows get their mapped sequence column nulled. The case-insensitive
                        // row overwrites any existing key, e.g. SeqIdColumn "Seq" mapped to
                        // "SEQ_NO" sets row["SEQ_NO"] = null.
                        row[cfg.ColumnMappings.GetLookupColumnName(gridAttribConfig.SeqIdColumn)] = null;
                        updated.Add(row);
                    }
                }

                // Updates and inserts go in a single call keyed by the item's ItemUri. The call is
                // skipped when there are none.
                if (updated.Count > 0)
                {
                    //send updated rows to lookup repository
                    var resultRows = await Provider.Lookup_UpdateMultipleRowsAsync(item.ItemUri, cfg.RepositoryId, updated);

                    // A failed update returns before any deletion is attempted.
                    if (resultRows.OperationResult == HierarchyProviderOperationResult.Failed)
                    {
                        Stuff.Error("An error occurred while updating", resultRows.Exception, UiStateInstance);
                        return false;
                    }
                }

                // Deletions run only after the update step has succeeded or been skipped.
                if (auditLog.DeletedIds.Count > 0)
                {
                    //send deleteable rows to lookup repository
                    var result = await Provider.Lookup_DeleteRowsAsync(item.ItemUri, cfg.RepositoryId, auditLog.DeletedIds.ToList());

                    if (result.OperationResult == HierarchyProviderOperationResult.Failed)
                    {
                        Stuff.Error("An error occurred while deleting", result.Exception, UiStateInstance);
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        // Builds one repository row keyed by lookup column names, case-insensitively, from a grid
        // row's expando values.
        private Dictionary<string, object> createLookupRow(HierarchyItem item, List<ExtraAttributeDefinition> attributes, IDictionary<string, object> expando, ExtraAttributeDataProviderGridRepositoryConfig cfg, GridEditorControlConfig gridConfig)
        {
            // build rowdata that comply to columns in lookup table
            Dictionary<string, object> updateRow = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // fill all lookup columns with possible data
            foreach (GridColumn col in gridConfig.Columns)
            {
                ExtraAttributeDefinition attrDef = attributes.GetByName(col.CommonName);
                if (attrDef == null)
                {
                    // Columns without an attribute definition are left out of the row entirely.
                    _log.Warn($"GridRepositoryDataProvider.SaveData Could not find grid column ${col.CommonName} attribute definition");
                    continue;
                }
                var lookupColumnName = cfg.ColumnMappings.GetLookupColumnName(col.CommonName);
                // Configured columns missing from the expando are still written, with null.
                updateRow[lookupColumnName] = expando.ContainsKey(col.CommonName) ? ConvertValueToExternal(attrDef, expando[col.CommonName]) : null; // grid columns might add/remove
            }

            // "VALUE" is set last from the EditValue template, with the row built so far passed
            // along. It overwrites a mapped column of that name in any casing.
            updateRow["VALUE"] = BuildSearchValue(cfg.EditValue, item, attributes, updateRow);
            return updateRow;
        }

        // The caller's options are mapped with page size and column mappings, and a value filter
        // on the expanded search value is then attached to them.
        private LookupOptionsWithFilters BuildLookupOptions(LookupOptions lookupOptions, int pageSize, ColumnMappingsCollection cms, string value)
        {
            LookupOptions options = MapLookupOptions(lookupOptions ?? LookupOptionsHelper.CreateLookupOptions(null, 1, -1), pageSize, cms);
            var filters = LookupOptionsHelper.CreateValueFilter(value);
            return LookupOptionsHelper.CreateLookupOptionsWithFilters(options, filters);
        }
    }
}
