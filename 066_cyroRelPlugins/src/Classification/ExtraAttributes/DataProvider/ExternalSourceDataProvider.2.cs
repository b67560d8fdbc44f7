/*
 * Fills an item's extra attributes from one row of an SQL table. GetDataAsync builds a search
 * value from the configured template, filters the table's search column by it, and on exactly one
 * match copies mapped columns into the attributes belonging to this source. The nested config
 * class supplies table, column, template and mappings, and stores the connection string only in
 * encrypted form. Saving is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using cyroRel.Plugins.WPF.WpfHelpers;
using log4net;
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
using Curion.WPF.Data;
using Curion.WPF.Data.Sql;
using System.ComponentModel;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    /// Registered through MEF under the name ExternalSource, with the nested config class declared
    /// as its configuration type.
    /// </summary>
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "ExternalSource")]
    [ExportMetadata("Description", "Retrieves one row from an existing SQL table defined by any field's value.")]
    [ExportMetadata("ConfigTypes", new[] {typeof (ExtraAttributeDataProviderExternalSourceConfig)})]
    public class ExternalSourceDataProvider : BaseDataProvider
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.ExternalSourceDataProvider");

        public override async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // If Config is some other type, the cast gives null and reading SearchValue on the
            // next line throws.
            var config = dataSource.Config as ExtraAttributeDataProviderExternalSourceConfig;
            var searchValue = BuildSearchValue(config.SearchValue, item, attributes);
            // A null or empty search value ends the lookup with false before any query is made.
            if (string.IsNullOrEmpty(searchValue))
            {
                _log.DebugFunc(() => $"Empty searchValue, skipping");
                return await Task.FromResult(false);
            }
            // Only one filter is added, on SqlSearchColumn with the built search value.
            var list = new SqlTable(config.SqlTableName, config.SqlConnectionString, "", "", "");
            list.Filters.Add(new DataFilter(config.SqlSearchColumn, searchValue, ""));

            var result = list.List();
            _log.DebugFunc(() => $"Found {result.Rows.Count} rows");

            // Several matches count as an error shown to the user, and no attribute changes; zero
            // matches fall through and still return true with attributes untouched.
            if (result.Rows.Count > 1)
            {
                WpfStuff.Error($"Unexpected large number of results: {result.Rows.Count}");
                return await Task.FromResult(false);
            }

            if (result.Rows.Count == 1)
            {
                var row = result.Rows.Rows.First();
                // Only attributes whose DataSourceName equals this source's name, ignoring case,
                // are filled.
                foreach (var attr in attributes.Where(a => a.DataSourceName.Equals(dataSource.SourceName, StringComparison.OrdinalIgnoreCase)))
                {
                    // The mapping turns an attribute name into a column name; if the row lacks
                    // that column, the attribute keeps its current value.
                    var lookupCommonName = config.ColumnMappings.GetLookupColumnName(attr.Name);
                    _log.DebugFunc(() => $"Attribute.Name={attr.Name} => {lookupCommonName}");
                    if (row.ColumnNames.Contains(lookupCommonName))
                    {
                        _log.DebugFunc(() => $"setting {attr.Name}.Value='{row.CurrentValue(lookupCommonName)}'");
                        // The raw cell value passes through ConvertValueFromExternal before it is
                        // assigned.
                        attr.Value = ConvertValueFromExternal(attr, row.CurrentValue(lookupCommonName));
                    }
                }
            }
            return await Task.FromResult(true);
        }

        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // Write-back is refused: an error is logged and false returned without touching the
            // table.
            _log.Error("The ExternalSource DataProvider does NOT support write-back, please set this Datasource as Readonly.");
            return await Task.FromResult(false);
        }

        [Browsable(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class ExtraAttributeDataProviderExternalSourceConfig : ExtraAttributeConfigBase
        {
            private iPCrypter crypt = new iPCrypter();
            
            /// <summary>
            /// Only this encrypted form is serialized, and it is hidden from the property grid.
            /// </summary>
            [Browsable(false)]
            public string SqlConnectionStringEncrypted { get; set; }

            /// <summary>
            /// Excluded from XML; each read decrypts SqlConnectionStringEncrypted and each write
            /// replaces it with the encrypted value.
            /// </summary>
            [XmlIgnore]
            [PropertySortOrder(0)]
            [DisplayName("$ExtraAttributes_ExternalSource_SqlConnectionString_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_SqlConnectionString_Description")]
            public string SqlConnectionString
            {
                get
                {
                    string ret = string.Empty;
                    try
                    {
                        ret = crypt.Decrypt(SqlConnectionStringEncrypted);
                    }
                    catch (Exception exc)
                    {
                        // On a failed decryption the user sees an error and the getter returns an
                        // empty string, which GetDataAsync then passes to SqlTable.
                        WpfStuff.Error("Cannot decrypt connection string", exc);
                    }
                    return ret;
                }
                set
                {
                    SqlConnectionStringEncrypted = crypt.Encrypt(value);
                }
            }

            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_ExternalSource_SqlTableName_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_SqlTableName_Description")]
            public string SqlTableName { get; set; }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_ExternalSource_SqlSearchColumn_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_SqlSearchColumn_Description")]
            public string SqlSearchColumn { get; set; }

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_ExternalSource_SearchValue_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_SearchValue_Description")]
            public string SearchValue { get; set; }

            /// <summary>
            /// Starts as an empty collection rather than null.
            /// </summary>
            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_ExternalSource_ColumnMappings_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_ColumnMappings_Description")]
            public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();
        }
    }
}
