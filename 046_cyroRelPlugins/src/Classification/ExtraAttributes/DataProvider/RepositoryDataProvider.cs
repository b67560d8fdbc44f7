#define USE_LOOKUP_GET_ROWS_EX_FOR_LIST

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Newtonsoft.Json;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.WCF;
using Prism.Services.Dialogs;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
#if USE_LOOKUP_GET_ROWS_EX_FOR_LIST
using System.Collections.ObjectModel;
#endif
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using INP = cyroRel.Plugins.Properties.Resources;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "Repository")]
    [ExportMetadata("Description", "Uses a pre-defined Lookup Repository")]
    [ExportMetadata("ConfigTypes", new[] { typeof(ExtraAttributeDataProviderRepositoryConfig) })]
    public class RepositoryDataProvider : BaseDataProvider, IExtraAttributeDataSaveProvider
    {
        private static readonly ILogger sLog = Log.ForContext(typeof(RepositoryDataProvider));
        protected override ILogger _log => sLog;

        private static readonly SemaphoreHandler _createSemaphore = new SemaphoreHandler(sLog, nameof(RepositoryDataProvider) + "_CreateSemaphore", 1, 30);

        public override async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // Exit conditions
            if (string.IsNullOrEmpty(item.ItemUri) || item.ItemUri?.StartsWith("nornenia-item://") != true)
                return false;

            var cfg = dataSource.Config as ExtraAttributeDataProviderRepositoryConfig;
            var searchValue = BuildSearchValue(cfg?.SearchValue, item, attributes);
            if (string.IsNullOrEmpty(searchValue)) 
            {
                _log.Information("Empty searchValue, skipping");
                return false;
            }

            var options = LookupOptionsHelper.CreateLookupOptions(null, 1);
            var filter = LookupOptionsHelper.CreateValueFilter(searchValue);
            var loptions = LookupOptionsHelper.CreateLookupOptionsWithFilters(options, filter);

            var sr =  await Scope.Provider.Lookup_GetRowsFiltered(cfg.RepositoryId, loptions).ConfigureAwait(false);
            if (sr.IsFailure)
            {
                _log.Error(sr.Exception, "Error occurred");
                return false;
            }

            if (sr.Result != null)
            {
                _log.Debug("Lookup_GetRowsAsync found {Count} rows", sr.Result.Count);

                if (sr.Result.Count > 1)
                {
                    Stuff.Error($"Unexpected large number of results: {sr.Result.Count}\n\n" +
                        $"GetFilteredRows(Repository +{cfg.RepositoryId}, filter={searchValue.FormatValue()} should return 1 result",
                        Scope.UiStateInstance);
                }

                if (sr.Result.Count >= 1)
                {
                    var row = sr.Result?.LastOrDefault() ?? new Dictionary<string, object>();

                    var currentValues = new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase);
                    foreach (var attr in attributes.Where(a => a.DataSourceName.EqualsCommonName(dataSource.SourceName)))
                    {
                        var sourceColumn = cfg.ColumnMappings?.GetLookupColumnName(attr.Name);
                        _log.Debug("Attribute.Name={Name} => {LookupCommonName}", attr.Name, sourceColumn);
                        if (sourceColumn != null && currentValues.ContainsKey(sourceColumn))
                        {
                            _log.Debug("setting {Name}.Value={DataLookupCommonName}", attr.Name, currentValues[sourceColumn]);
                            attr.Value = ConvertValueFromExternal(attr, currentValues[sourceColumn]);
                        }
                    }
                }
            }

            return true;
        }
        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            if (IsNewElement(item))
                return true;

            return await SaveData(dataSource, item, attributes, ItemOperation.NOP, "old implementation").ConfigureAwait(false);
        }

        public async Task<bool?> BeforeSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation)
        {
            if (IsNewElement(item))
                return null;

            bool res = await SaveData(dataSource, item, attributes, operation, "before")
                .ConfigureAwait(false);

            return res;
        }

        public Task<bool> AfterSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation)
        {
            return SaveData(dataSource, item, attributes, operation, "after");
        }

        private async Task<bool> SaveData(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation, string stage)
        {
            var cfg = dataSource.Config as ExtraAttributeDataProviderRepositoryConfig;

            // Exit conditions
            if (IsNewElement(item))
                return true;
            if (string.IsNullOrEmpty(item.ItemUri) || item.ItemUri?.StartsWith("nornenia-item://") != true)
                return false;

            // Check required Attributes = SeqId
            var seqIdAttributeName = cfg.ColumnMappings?.GetAttributeName("SEQID");
            var seqIdAttr = attributes.GetByName(seqIdAttributeName);
            if (seqIdAttr == null)
            {
                Stuff.Error($"Missing {seqIdAttributeName} column for DataSource {dataSource.SourceName}!", Scope.UiStateInstance);
                return false;
            }

            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var attr in attributes.Where(a => a.DataSourceName.EqualsCommonName(dataSource.SourceName)))
            {
                string sourceColumn = cfg.ColumnMappings?.GetLookupColumnName(attr.Name);
                if (sourceColumn != null)
                {
                    values[sourceColumn] = ConvertValueToExternal(attr);
                }
            }
            values["VALUE"] = BuildSearchValue(cfg.EditValue, item, attributes);
            if (string.IsNullOrEmpty(values["VALUE"] as string))
            {
                _log.Information("Empty searchValue, skipping");
                return false;
            }

            return await CreateOrInsertRepositoryRow(item, cfg, seqIdAttr, values).ConfigureAwait(false);
        }

        private async Task<bool> CreateOrInsertRepositoryRow(HierarchyItem item, ExtraAttributeDataProviderRepositoryConfig cfg, ExtraAttributeDefinition seqIdAttr, Dictionary<string, object> values)
        {
            if (seqIdAttr.Value == null)
                seqIdAttr.Value = 0;

            if (object.Equals(seqIdAttr.Value, 0))
            {
                using (await _createSemaphore.EnterAsync().ConfigureAwait(false))
                {
                    if (object.Equals(seqIdAttr.Value, 0))
                        return await UpdateRows(item, cfg, seqIdAttr, values).ConfigureAwait(false);
                    var seqIdColumnName = cfg.ColumnMappings?.GetLookupColumnName(seqIdAttr.Name);
                    if (seqIdColumnName != null && values != null)
                        values[seqIdColumnName] = seqIdAttr.Value;
                }
            }
            return await UpdateRows(item, cfg, seqIdAttr, values).ConfigureAwait(false);
        }

        private async Task<bool> UpdateRows(HierarchyItem item, ExtraAttributeDataProviderRepositoryConfig cfg, ExtraAttributeDefinition seqIdAttr, Dictionary<string, object> values)
        {
            var sr = await Scope.Provider.Lookup_UpdateMultipleRowsAsync(item.ItemUri, cfg.RepositoryId, new List<Dictionary<string, object>>(1) { values ?? new Dictionary<string, object>() }).ConfigureAwait(false);
            if (sr.IsFailure)
            {
                _log.Error(sr.Exception, "Error occurred");
                return false;
            }
            int? newId = sr.Result?.FirstOrDefault()?.SeqId;

            if (!newId.HasValue)
                _log.Error("Lookup_UpdateMultipleRowsAsync should return one record with the (new) SeqId.");

            else if (!object.Equals(seqIdAttr.Value, newId.Value))
            {
                seqIdAttr.Value = newId.Value;
                var seqIdColumnName = cfg.ColumnMappings?.GetLookupColumnName(seqIdAttr.Name);
                if (seqIdColumnName != null)
                {
                    if (values != null)
                        values[seqIdColumnName] = newId.Value;
                }
            }

            return true;
        }

        [Browsable(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class ExtraAttributeDataProviderRepositoryConfig : ExtraAttributeConfigBase, IModuleCacheOverrideProvider, IRepositoryIdConfiguration
        {
            [XmlIgnore]
            [Browsable(false)]
            IModuleCache IModuleCacheOverrideProvider.ModuleCacheOverride { get; set; }

            [XmlIgnore]
            [Browsable(false)]
            int IRepositoryIdConfiguration.RepositoryId => RepositoryId;

            private int _repositoryId = 0;
            [Browsable(false)]
            public int RepositoryId
            {
                get => _repositoryId;
                set
                {
                    _repositoryId = value;
                    if (ColumnMappings != null)
                        ColumnMappings.Parent = this;
                }
            }
            [Browsable(false)]
            public string RepositoryName { get; set; } = null;

            internal KeyValuePair<int, string>? _lastRepository; // internal for unit test

            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_LookupCombo_Repository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_Repository_Description")]
            [TypeConverter(typeof(RepositoryIdNameConverter))]
            [Obsolete("The getter expects that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.")]
            [XmlIgnore]
            public KeyValuePair<int, string> Repository
            {
                get => this.GetRepositoryInfo(RepositoryId, RepositoryName, ref _lastRepository);

                set
                {
                    this.SaveRepositoryInfo(value,
                        (a) => RepositoryId = a,
                        (a) => RepositoryName = a,
                        ref _lastRepository);
                }
            }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
            public string SearchValue { get; set; } = "{ItemUri}";

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_LookupCombo_EditValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_EditValue_Description")]
            public string EditValue { get; set; } = "{ItemUri}";

            private ColumnMappingsCollection _columnMappings = new ColumnMappingsCollection();
            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_LookupCombo_ColumnMapping_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ColumnMapping_Description")]
            public ColumnMappingsCollection ColumnMappings
            {
                get => _columnMappings;
                set
                {
                    _columnMappings = value;
                    if (_columnMappings != null)
                        _columnMappings.Parent = this;
                }
            }
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SortOptionValues : IRepositoryIdConfiguration
    {
        [Browsable(false)]
        [XmlIgnore]
        public IRepositoryIdConfiguration Parent { get; set; }
        [Browsable(false)]
        [XmlIgnore]
        int IRepositoryIdConfiguration.RepositoryId => (Parent ?? throw new InvalidOperationException("Parent IRepositoryIdConfig not set")).RepositoryId;

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_LookupCombo_Sorting_ColumnName_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_Sorting_ColumnName_Description")]
        [TypeConverter(typeof(RepositoryFieldsConverter))]
        public string ColumnName { get; set; } = string.Empty;

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_LookupCombo_Sorting_SortDirection_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_Sorting_SortDirection_Description")]
        public ListSortDirection SortDirection { get; set; }

        public static SortOptions ToApiOrNull(SortOptionValues values)
        {
            if (values is null)
                return null;
            return ToApiOrDefault(values);
        }
        public static SortOptions ToApiOrDefault(SortOptionValues values)
        {
            return new SortOptions
            {
                ColumnName = values?.ColumnName ?? string.Empty,
                SortDirection = values?.SortDirection ?? ListSortDirection.Ascending,
            };
        }

        public static SortOptionValues FromApiOrNull(SortOptions values)
        {
            if (values is null)
                return null;
            return FromApiOrDefault(values);
        }
        public static SortOptionValues FromApiOrDefault(SortOptions values)
        {
            return new SortOptionValues()
            {
                ColumnName = values?.ColumnName ?? string.Empty,
                SortDirection = (ListSortDirection)(values?.SortDirection ?? 0),
            };
        }

        public static implicit operator SortOptionValues(SortOptions d)
        {
            return FromApiOrNull(d);
        }

        public static explicit operator SortOptions(SortOptionValues b)
        {
            return ToApiOrNull(b);
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ColumnName))
                return ColumnName + " " + SortDirection.ToString();

            return "...";
        }
    }

    public class SortOptionsCollection : ObservableCollection<SortOptionValues>
    {
        private IRepositoryIdConfiguration _parent;
        [Browsable(false)]
        [XmlIgnore]
        public IRepositoryIdConfiguration Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                foreach (var p in this)
                {
                    if (p != null) p.Parent = _parent;
                }
            }
        }


        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (var rem in e.OldItems?.OfType<SortOptionValues>() ?? Array.Empty<SortOptionValues>())
                rem.Parent = null;
            foreach (var add in e.NewItems?.OfType<SortOptionValues>() ?? Array.Empty<SortOptionValues>())
                add.Parent = Parent;

            base.OnCollectionChanged(e);
        }
        public override string ToString()
        {
            return "...";
        }
        public List<SortOptions> ToApi()
            => ToApOrDefault(this);

        public static List<SortOptions> ToApOrNull(SortOptionsCollection values)
        {
            if (values is null)
                return null;
            return ToApOrDefault(values);
        }
        public static List<SortOptions> ToApOrDefault(SortOptionsCollection values)
        {
            return values?.Select(a => (SortOptions)a)?.ToList();
        }

        public static SortOptionsCollection FromApiOrNull(List<SortOptions> values)
        {
            if (values is null)
                return null;
            return FromApiOrDefault(values);
        }
        public static SortOptionsCollection FromApiOrDefault(List<SortOptions> values)
        {
            if (values is null)
                return null;
            var res = new SortOptionsCollection();
            values.Select(a => (SortOptionValues)a)
                .Foreach(res.Add);
            return res;
        }

        public static implicit operator SortOptionsCollection(List<SortOptions> d)
        {
            return FromApiOrNull(d);
        }

        public static explicit operator List<SortOptions>(SortOptionsCollection b)
        {
            return ToApOrNull(b);
        }
    }
}
