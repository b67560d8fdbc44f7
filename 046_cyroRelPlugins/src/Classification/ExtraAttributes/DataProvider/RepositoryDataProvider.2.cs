/*
 * Exports an extra-attribute data provider that reads and writes attribute values through a lookup
 * repository chosen in its config. GetDataAsync expands the SearchValue template for an item,
 * fetches the matching repository rows and copies the mapped columns into the attributes. Every
 * save entry point funnels into SaveData: it collects the mapped attribute values, adds the
 * expanded EditValue as VALUE, and upserts one row through CreateOrInsertRepositoryRow and
 * UpdateRows. UpdateRows writes the returned SeqId back into the SEQID-mapped attribute. A static
 * semaphore shared by all instances guards the path where that SeqId is still 0. The remaining
 * types feed property-grid dropdowns and convert sort options to and from the API form, keeping a
 * Parent link so the nested column dropdown can find the repository id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using HierarchyCommon;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.WCF;
using ExtraAttributeDataProviderSource=cyroRel.API.Plugins.ExtraAttributeDataProviderSource;
using HierarchyItem = Nornenia.Unify.Common.HierarchyItem;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "Repository")]
    [ExportMetadata("Description", "Uses a pre-defined Lookup Repository")]
    [ExportMetadata("ConfigTypes", new [] {typeof(ExtraAttributeDataProviderRepositoryConfig)})]
    public class RepositoryDataProvider : BaseDataProvider, IExtraAttributeDataSaveProvider
    {
        private static readonly ILog _log;
        // Shared by every instance; CreateOrInsertRepositoryRow enters it only while the SEQID
        // attribute still holds 0.
        private static readonly SemaphoreHandler _createSemaphore;

        static RepositoryDataProvider()
        {
            _log = LogManager.GetLogger(typeof(RepositoryDataProvider));
            _createSemaphore = new SemaphoreHandler(Serilog.Log.ForContext<RepositoryDataProvider>(), "RepositoryDataProvider_CreateSemaphore", 1, 30d);
        }

        // Forwards to the module cache and keeps no copy of its own.
        [Obsolete("Use ModuleCache.Instance.Repositories")]
        protected static List<KeyValuePair<int, string>> Repositories => ModuleCache.Instance.Repositories;

        /// <summary>
        /// Config for a ComboBox
        /// </summary>
        [Browsable(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class ExtraAttributeDataProviderRepositoryConfig : ExtraAttributeConfigBase
        {
            /// <summary>
            /// Only this id is persisted; the Repository property below is a non-serialized view of
            /// it for the property grid.
            /// </summary>
            [Browsable(false)]
            public int RepositoryId { get; set; }

            /// <summary>
            /// The getter resolves the id to its entry through the module cache; the setter keeps
            /// only the key, so the display name is never stored.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_LookupCombo_Repository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_Repository_Description")]
            [TypeConverter(typeof(RepositoryConverter))]
            public KeyValuePair<int, string> Repository
            {
                get => ModuleCache.Instance.GetRepository(RepositoryId);
                set => RepositoryId = value.Key;
            }

            /// <summary>
            /// Template passed to BuildSearchValue in GetDataAsync; its result filters the
            /// repository rows to read.
            /// </summary>
            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
            public string SearchValue { get; set; } = "{ItemUri}";
            
            /// <summary>
            /// Template passed to BuildSearchValue in SaveData; its result is written into the
            /// row's VALUE column.
            /// </summary>
            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_LookupCombo_EditValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_EditValue_Description")]
            public string EditValue { get; set; } = "{ItemUri}";
            
            /// <summary>
            /// Maps attribute names to lookup column names in both directions, including the SEQID
            /// column that SaveData needs.
            /// </summary>
            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_LookupCombo_ColumnMapping_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ColumnMapping_Description")]
            public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();
        }

        // Offers the cached, ordered repository list as a fixed dropdown for the Repository
        // property.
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

        // Returns false when the item URI is not a repository item, the search value is empty or
        // the lookup fails. Otherwise it returns true, even when no row matched and no attribute
        // changed.
        public override async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, Nornenia.Unify.Common.HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            if (string.IsNullOrEmpty(item.ItemUri) || !item.ItemUri.StartsWith("nornenia-item://"))
            {
                return false;
            }

            var cfg = dataSource.Config as ExtraAttributeDataProviderRepositoryConfig;
            var searchValue = BuildSearchValue(cfg.SearchValue, item, attributes);
            if (string.IsNullOrEmpty(searchValue))
            {
                _log.InfoFunc(() => "Empty searchValue, skipping");
                return false;
            }
            // Requests page 1 with a single value filter on the expanded search value.
            var lookupOptions = LookupOptionsHelper.CreateLookupOptions(page: 1);
            var filter = LookupOptionsHelper.CreateValueFilter(searchValue);
            var options = LookupOptionsHelper.CreateLookupOptionsWithFilters(lookupOptions, filter);
            var dataTask = await Provider.Lookup_GetRowsFiltered(cfg.RepositoryId, options).ConfigureAwait(false);
            // Only an explicit failure stops here; a successful call with a null Result skips the
            // copy and still returns true.
            if (dataTask.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                _log.Exception(dataTask.Exception);
                return false;
            }
            
            if (dataTask.Result != null )
            {
                _log.DebugFunc(() => $"Lookup_GetRowsAsync found {dataTask.Result.Count} rows");
                
                // More than one row is reported to the user as an error, but processing continues
                // with those rows.
                if (dataTask.Result.Count > 1)
                {
                    Stuff.Error($"Unexpected large number of results: {dataTask.Result.Count}\n\n" +
                                $"GetFilteredRows(Repository +{cfg.RepositoryId}, filter={searchValue.FormatValue()} should return 1 result", UiStateInstance);
                }
                
                    
                if (dataTask.Result.Count >= 1 )
                {
                    //In case multiple rows are return, use the last one
                    var data = new Dictionary<string, object>(dataTask.Result.LastOrDefault(), StringComparer.OrdinalIgnoreCase);
                    // Only attributes whose DataSourceName equals this source's name, ignoring
                    // case, are filled.
                    foreach (var attr in attributes.Where(a => a.DataSourceName.Equals(dataSource.SourceName, StringComparison.OrdinalIgnoreCase)))
                    {
                        var lookupCommonName = cfg.ColumnMappings.GetLookupColumnName(attr.Name);
                        _log.DebugFunc(() => $"Attribute.Name={attr.Name} => {lookupCommonName}");
                        // An attribute whose mapped column is absent from the row keeps its
                        // current value.
                        if (data.ContainsKey(lookupCommonName))
                        {
                            _log.DebugFunc(() => $"setting {attr.Name}.Value='{data[lookupCommonName]}'");
                            attr.Value = ConvertValueFromExternal(attr, data[lookupCommonName]);
                        }
                    }
                }
            }
            
            return true;
        }

        // For a new element this returns true without saving. Otherwise it saves with the default
        // operation and the stage label "old implementation".
        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            //nothing needs saving on new - better no filters till it's created
            if (IsNewElement(item))
                return true;
            return await SaveData(dataSource, item, attributes, default(ItemOperation), "old implementation").ConfigureAwait(false);
        }

        /// <summary>
        /// Called by ExtraAttributeServiceEx before SetAttributes+StoreHierarchyItem and again After, if BeforeSave and StoreHierarchyItem succeeds.
        /// Returning !null:
        /// -> Success: Before: True
        /// -> Failure: Before: False; will abort Set Attribute and notify user about error
        /// Returning null
        /// -> Success: After: True
        /// -> Failure: After: False; will inform user about error
        /// </summary>
        public async Task<bool?> BeforeSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation)
        {
            // A new element is not saved at this stage; null is returned instead of a success
            // flag.
            if (IsNewElement(item)) //if this is their first set, then skip!
                return null;

            var result = await SaveData(dataSource, item, attributes, operation, "before").ConfigureAwait(false);
            return result;
        }

        public Task<bool> AfterSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation)
        {
            // No new-element check is needed here because SaveData performs it itself.
            return SaveData(dataSource, item, attributes, operation, "after");
        }

        // The stage string is only a label. The order is: skip new elements, validate the URI,
        // require the SEQID attribute, gather the values, add VALUE, then upsert.
        private async Task<bool> SaveData(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation, string stage)
        {
            var cfg = dataSource.Config as ExtraAttributeDataProviderRepositoryConfig;
            if (IsNewElement(item)) //if this is their first set, then skip!
                return true;

            if (string.IsNullOrEmpty(item.ItemUri) || !item.ItemUri.StartsWith("nornenia-item://"))
            {
                return false;
            }


            // The SEQID attribute is found by reverse-mapping the column name; without it the user
            // is told and nothing is written.
            var seqIdName = cfg.ColumnMappings.GetAttributeName("SEQID");
            var seqIdAttr = attributes.GetByName(seqIdName);
            if (seqIdAttr == null)
            {
                Stuff.Error($"Missing {seqIdName} column for DataSource {dataSource.SourceName}!", UiStateInstance);
                return false;
            }
            // Case-insensitive keys, so a mapped column and the later "VALUE" key collapse into
            // one entry if they differ only in case.
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var attr in attributes.Where(a => a.DataSourceName.Equals(dataSource.SourceName, StringComparison.OrdinalIgnoreCase)))
            {
                var lookupCommonName = cfg.ColumnMappings.GetLookupColumnName(attr.Name);
                // Every attribute of this source is converted to its external form and keyed by
                // its lookup column name.
                values[lookupCommonName] = ConvertValueToExternal(attr,null); 
            }

            var searchValue = BuildSearchValue(cfg.EditValue, item, attributes);
            if (string.IsNullOrEmpty(searchValue))
            {
                _log.InfoFunc(() => "Empty searchValue, skipping");
                return false;
            }
            // Set after the loop, so it overwrites any attribute that maps to the VALUE column.
            values["VALUE"] = searchValue;
            
            return await CreateOrInsertRepositoryRow(item, cfg, seqIdAttr, values).ConfigureAwait(false);
        }

        // A SeqId of 0 means no row exists yet. The row is then created while holding the shared
        // semaphore, so the returned id is written into the attribute before the next waiter
        // checks it again.
        private async Task<bool> CreateOrInsertRepositoryRow(HierarchyItem item, ExtraAttributeDataProviderRepositoryConfig cfg, ExtraAttributeDefinition seqIdAttr, Dictionary<string, object> values)
        {
            // Null is normalised to 0 so both take the create path. The Object.Equals check below
            // matches only a boxed int 0, not 0L or "0".
            if (seqIdAttr.Value == null)
            {
                seqIdAttr.Value = 0;
            }
            if (Object.Equals(seqIdAttr.Value, 0))
            {
                using (await _createSemaphore.EnterAsync().ConfigureAwait(false))
                {
                    // Checked again after the semaphore is acquired: another caller holding the
                    // same attribute object may have set the SeqId while this one waited.
                    if (Object.Equals(seqIdAttr.Value, 0))
                    {
                        return await UpdateRows(item, cfg, seqIdAttr, values).ConfigureAwait(false);
                    }
                    // The SeqId was assigned meanwhile, so it is put into the row values and the
                    // update runs after the semaphore is released.
                    values[cfg.ColumnMappings.GetLookupColumnName(seqIdAttr.Name)] = seqIdAttr.Value;
                }
            }

            return await UpdateRows(item, cfg, seqIdAttr, values).ConfigureAwait(false);
        }

        // Sends a one-row list keyed by the item URI and the repository id, then syncs the SeqId
        // from the first returned record.
        private async Task<bool> UpdateRows(HierarchyItem item, ExtraAttributeDataProviderRepositoryConfig cfg, ExtraAttributeDefinition seqIdAttr, Dictionary<string, object> values)
        {
            var upsertResult = await Provider.Lookup_UpdateMultipleRowsAsync(item.ItemUri, cfg.RepositoryId, new List<Dictionary<string, object>> { values }).ConfigureAwait(false);
            if (upsertResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                _log.Exception(upsertResult.Exception);
                return false;
            }

            // Only the first returned record is read; an empty result gives null.
            var firstResultSeqId = upsertResult.Result.FirstOrDefault()?.SeqId;
            // With no SeqId returned the attribute keeps its old value, and the method still
            // returns true.
            if (firstResultSeqId == null)
            {
                _log.Error($"Lookup_UpdateMultipleRowsAsync should return one record with the (new) SeqId.");
                //do not overwrite/reset seqIdAttr!
            } else if (!Object.Equals(seqIdAttr.Value, firstResultSeqId.Value))
            {
                // Storing the new id in the attribute means later saves of this attribute skip the
                // semaphore path.
                seqIdAttr.Value = firstResultSeqId.Value;
                var lookupCommonName = cfg.ColumnMappings.GetLookupColumnName(seqIdAttr.Name);
                values[lookupCommonName] = firstResultSeqId.Value;
            }

            return true;
        }
    }

    /// <summary>
    /// Lists the column names of the repository found on the edited object, for dropdown properties
    /// such as SortOptionValues.ColumnName.
    /// </summary>
    public class RepositoryFieldsConverter : StringConverter
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(RepositoryFieldsConverter));

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The dropdown is offered only when a repository id greater than 0 is found.
            return FindRepositoryId(context) is {} id && id>0;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var repositoryId = FindRepositoryId(context);
            if (repositoryId is {} id && id > 0)
            {
                // Blocks on the cached field query, since type-converter methods are synchronous.
                var hpcsResult = cyroRel.Utils.AsyncHelpers.RunSync(() => ModuleCache.Instance.Provider.Lookup_GetFieldsCachedAsync(id));
                if (hpcsResult.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    return new TypeConverter.StandardValuesCollection(
                        hpcsResult.Result.Select(f => f.ColumnName).ToArray());
                }
            }
            // Any lookup failure or missing id falls back to a list holding only an empty string.
            return DefaultCollection;
        }

        /// <summary>
        /// Returns null when the instance does not implement IRepositoryIdConfiguration or reading
        /// the id throws. SortOptionValues throws InvalidOperationException when its Parent is
        /// unset; that exception is caught here and only logged.
        /// </summary>
        private static int? FindRepositoryId(ITypeDescriptorContext context)
        {
            try {
                if (context.Instance is IRepositoryIdConfiguration con) {
                    return con.RepositoryId;
                }
                
                _log.Error($"Failed to resolve RepositoryId from {context.Instance}!" +
                              $"{context.Instance?.GetType()} does not implement {typeof(IRepositoryIdConfiguration)}");
                return null;
            } catch (Exception ex)
            {
                _log.Error($"Failed to resolve RepositoryId from {context.Instance}", ex);
            }
            return null;
        }

        /// <summary>
        /// Builds a new collection on each access.
        /// </summary>
        private static StandardValuesCollection DefaultCollection => new StandardValuesCollection(new []{string.Empty});
    }

    /// <summary>
    /// Property-grid wrapper for one API SortOptions entry. It gets its repository id from Parent
    /// so its column dropdown can list that repository's fields.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SortOptionValues : IRepositoryIdConfiguration
    {
        /// <summary>
        /// Explicit implementation, so the id is reachable only through the interface; it is not
        /// serialized and throws when Parent is null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Browsable(false)]
        int IRepositoryIdConfiguration.RepositoryId => (Parent ?? throw new InvalidOperationException("Parent IRepositoryIdConfig not set")).RepositoryId;

        [System.Xml.Serialization.XmlIgnore]
        [Browsable(false)]
        public IRepositoryIdConfiguration Parent { get; set; }

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_LookupCombo_Sorting_SortDirection_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_Sorting_SortDirection_Description")]
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Its dropdown comes from RepositoryFieldsConverter, which needs Parent to be set.
        /// </summary>
        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_LookupCombo_Sorting_ColumnName_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_Sorting_ColumnName_Description")]
        [TypeConverter(typeof(RepositoryFieldsConverter))]
        public string ColumnName { get; set; } = string.Empty;

        /// <summary>
        /// Both conversions map null to null; a non-null value is copied field by field.
        /// </summary>
        public static implicit operator SortOptionValues(SortOptions d) { return FromApiOrNull(d); }
        public static explicit operator SortOptions(SortOptionValues b) { return ToApiOrNull(b); }


        public static SortOptions ToApiOrNull(SortOptionValues values)
        {
            return values == null ? null : ToApiOrDefault(values);
        }
        
        /// <summary>
        /// A null argument or null ColumnName becomes an empty column name; a null argument also
        /// defaults to Ascending.
        /// </summary>
        public static SortOptions ToApiOrDefault(SortOptionValues values)
        {
            return new SortOptions()
            {
                //if values==null or ColumnName==null -> an empty string 
                ColumnName = values?.ColumnName ?? string.Empty,
                SortDirection = values?.SortDirection ?? ListSortDirection.Ascending
            };
        }

        public static SortOptionValues FromApiOrNull(SortOptions values)
        {
            return values == null ? null : FromApiOrDefault(values);
        }
        
        public static SortOptionValues FromApiOrDefault(SortOptions values)
        {
            return new SortOptionValues()
            {
                ColumnName = values?.ColumnName ?? string.Empty,
                // if values==null -> Ascending
                SortDirection = values?.SortDirection ?? ListSortDirection.Ascending
            };
        }

        /// <summary>
        /// Shows "..." in the grid while no column is chosen.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ColumnName))
                return $"{ColumnName} {SortDirection}";
            else
                return "...";
        }
    }

    /// <summary>
    /// Observable list of sort entries that keeps every entry's Parent pointing at the collection's
    /// own Parent.
    /// </summary>
    public class SortOptionsCollection : System.Collections.ObjectModel.ObservableCollection<SortOptionValues>
    {
        private IRepositoryIdConfiguration _parent;

        [System.Xml.Serialization.XmlIgnore]
        [Browsable(false)]
        public IRepositoryIdConfiguration Parent
        {
            get => _parent;
            // Pushes the new parent into the entries already present, skipping null entries.
            set 
            {
                _parent = value;
                foreach (var item in this)
                {
                    if (item != null)
                    {
                        item.Parent = _parent;
                    }
                }
            }
        }
        
        /// <summary>
        /// Removed entries lose their parent and added ones receive the current one. A Clear raises
        /// Reset without OldItems, so the cleared entries keep theirs.
        /// </summary>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (var oldItem in e?.OldItems?.OfType<SortOptionValues>() ?? Array.Empty<SortOptionValues>())
            {
                oldItem.Parent = null;
            }
            foreach (var newItem in e?.NewItems?.OfType<SortOptionValues>() ?? Array.Empty<SortOptionValues>())
            {
                newItem.Parent = this.Parent;
            }
            base.OnCollectionChanged(e);
        }

        public override string ToString()
        {
            return "...";
        }

        /// <summary>
        /// Each entry is converted through the explicit SortOptions operator; a null entry stays
        /// null.
        /// </summary>
        public List<SortOptions> ToApi() => ToApOrDefault(this);
        public static List<SortOptions> ToApOrNull(SortOptionsCollection values)
        {
            return values == null ? null : ToApOrDefault(values);
        }
        /// <summary>
        /// Despite the name, this returns null for null input, just like ToApOrNull.
        /// </summary>
        public static List<SortOptions> ToApOrDefault(SortOptionsCollection values)
        {
            return values?.Select(a => (SortOptions)a).ToList();
        }

        public static SortOptionsCollection FromApiOrNull(List<SortOptions> values)
        {
            return values == null ? null : FromApiOrDefault(values);
        }

        /// <summary>
        /// Each entry is converted through the implicit operator and then added, so its Parent is
        /// set from this new collection. That Parent is still null here, so it has to be set
        /// afterwards to reach the entries.
        /// </summary>
        public static SortOptionsCollection FromApiOrDefault(List<SortOptions> values)
        {
            if (values == null)
                return null;
            var valuesCol = new SortOptionsCollection();
            values.Select(a => (SortOptionValues) a).Foreach(valuesCol.Add);
            return valuesCol;
        }
        
        /// <summary>
        /// Both conversions map null to null instead of an empty collection.
        /// </summary>
        public static implicit operator SortOptionsCollection(List<SortOptions> d) { return FromApiOrNull(d); }
        public static explicit operator List<SortOptions>(SortOptionsCollection b) { return ToApOrNull(b); }
    }
}
