/*
 * Fills extra attribute values for a hierarchy item by reading a single row from a SQL table. The
 * provider is exported through MEF as an IExtraAttributeDataProvider, together with a nested
 * config type that serializes the connection string only in encrypted form and decrypts it on
 * read. GetDataAsync resolves a search value, filters the table on one column and, only when
 * exactly one row matches, copies mapped columns into the attributes that belong to this source.
 * Writing back is refused.
 */
using Curion.WPF.Data.List;
using Curion.WPF.Data.Sql;
using cyroRel.API.Plugins;
using cyroRel.Templates.Abstractions;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using cyroRel.Plugins.WPF.WpfHelpers;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    /// <summary>
    /// The export metadata names the provider, describes it and ties it to the nested config class.
    /// </summary>
    [Export(typeof(IExtraAttributeDataProvider))]
    [ExportMetadata("Name", "ExternalSource")]
    [ExportMetadata("Description", "Retrieves one row from an existing SQL table defined by any field's value.")]
    [ExportMetadata("ConfigTypes", new[] { typeof(ExtraAttributeDataProviderExternalSourceConfig) })]
    // ReSharper disable once UnusedMember.Global
    public class ExternalSourceDataProvider : BaseDataProvider
    {
        private static readonly ILogger sLog = Log.ForContext<ExternalSourceDataProvider>();

        [BrowsableAttribute(true)]
        [DisplayName("$ExtraAttributeDataProviderSource_Config_DisplayName")]
        [Description("$ExtraAttributeDataProviderSource_Config_Description")]
        public class ExtraAttributeDataProviderExternalSourceConfig : ExtraAttributeConfigBase
        {
            /// <summary>
            /// Each config instance owns its own crypter, which SqlConnectionString uses in both
            /// directions.
            /// </summary>
            private iPCrypter crypt = new iPCrypter();

            /// <summary>
            /// Only this encrypted form is serialized; it is hidden from the property grid, while
            /// the plain-text property below is XML-ignored.
            /// </summary>
            [BrowsableAttribute(false)]
            public string SqlConnectionStringEncrypted { get; set; }

            [XmlIgnore]
            [PropertySortOrder(0)]
            [DisplayName("$ExtraAttributes_ExternalSource_SqlConnectionString_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_SqlConnectionString_Description")]
            public string SqlConnectionString
            {
                get
                {
                    // If decryption fails, the error is shown through WpfStuff.Error and the
                    // getter returns an empty string instead of throwing.
                    string sDecrSqlConnString = string.Empty;
                    try
                    {
                        sDecrSqlConnString = crypt.Decrypt(SqlConnectionStringEncrypted);
                    }
                    catch (Exception ex)
                    {
                        WpfStuff.Error("Cannot decrypt connection string", ex);
                    }

                    return sDecrSqlConnString;
                }
                // Setting the plain value stores only its encrypted result, so reading it back
                // relies on Decrypt reversing Encrypt.
                set => SqlConnectionStringEncrypted = crypt.Encrypt(value);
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
            /// Maps attribute names to row column names; it starts as an empty collection rather
            /// than null.
            /// </summary>
            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_ExternalSource_ColumnMappings_DisplayName")]
            [Description("$ExtraAttributes_ExternalSource_ColumnMappings_Description")]
            public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();
        }

        // Returns true only when exactly one row matches; an empty search value, zero rows or
        // several rows all give false.
        public override async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            ExtraAttributeDataProviderExternalSourceConfig config = dataSource.Config as
                ExtraAttributeDataProviderExternalSourceConfig;

            // The configured SearchValue is resolved against the item and attributes into the
            // lookup key; a null or empty key means there is nothing to search for, so no query
            // runs.
            string searchValue = BuildSearchValue(config.SearchValue, item, attributes, null);
            if (string.IsNullOrEmpty(searchValue))
            {
                sLog.Information("Empty searchValue, skipping");
                return false;
            }

            // The table is read through the decrypted connection string with one filter on
            // SqlSearchColumn using the resolved search value.
            SqlTable sqlTable = new SqlTable(config.SqlTableName, config.SqlConnectionString)
            {
                Filters =
                {
                    new Curion.WPF.Data.DataFilter(config.SqlSearchColumn, searchValue)
                }
            };

            DataList list = sqlTable.List();
            _log.Debug("Found {Count} rows", list.Rows.Count);

            // Several matches count as ambiguous: with 3 rows, for example, the user sees the
            // message ending in 3, the method returns false and no attribute changes.
            if (list.Rows.Count > 1)
            {
                WpfStuff.Error("Unexpected large number of results: " + list.Rows.Count);
                return await Task.FromResult(false);
            }

            if (list.Rows.Count == 1)
            {
                Row row = list.Rows.Rows.First();
                // Only attributes whose DataSourceName equals this source's name, ignoring case,
                // are filled; the rest of the list is left as is.
                foreach (ExtraAttributeDefinition attribute in attributes.Where(a =>
                             a.DataSourceName.Equals(dataSource.SourceName, StringComparison.OrdinalIgnoreCase)))
                {
                    // ColumnMappings turns the attribute name into the column name to read from
                    // the row.
                    string rowLookupCommonName = config.ColumnMappings.GetLookupColumnName(attribute.Name);


                    _log.Debug("Attribute.Name={Name} => {LookupCommonName}",
                    attribute.Name, rowLookupCommonName);

                    // Columns missing from the row are skipped, so such an attribute keeps
                    // whatever value it already had.
                    if (row.ColumnNames.Contains(rowLookupCommonName))
                    {
                        _log.Debug("setting {Name}.Value={RowLookupCommonName]}",
                            attribute.Name, row[rowLookupCommonName]);
                        // The raw cell goes through ConvertValueFromExternal before it is
                        // assigned, so the attribute receives the converted value.
                        attribute.Value = ConvertValueFromExternal(attribute, row[rowLookupCommonName]);
                    }
                }
            }
            else
            {
                return await Task.FromResult(false);
            }

            return await Task.FromResult(true);
        }

        [Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
        public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
        {
            // Write-back is not supported: an error is logged and false is returned, so this
            // source has to be configured read-only.
            _log.Error("The ExternalSource DataProvider does NOT support write-back, please set this Datasource as Readonly.");
            return await Task.FromResult(false);
        }
    }
}
