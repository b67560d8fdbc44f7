/*
 * Fills extra attribute values for a hierarchy item from one row of an SQL table. It is exported
 * through MEF as an IExtraAttributeDataProvider, and its nested config type holds the connection
 * string (stored encrypted), table, search column, search value and column mappings. GetDataAsync
 * builds the search value, filters the table on the search column and, when exactly one row comes
 * back, copies matching columns into the attributes that belong to this data source. Writing back
 * is not supported: SaveDataAsync logs an error and returns false.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using System.Linq;
	using System.Threading.Tasks;

	using Curion.WPF.Data.Sql;

	using cyroRel.API.Plugins;

	using log4net;

	using Nornenia.Unify.Common;

	[Export(typeof(IExtraAttributeDataProvider))]
	[ExportMetadata("Name", "ExternalSource")]
	[ExportMetadata("Description", "Retrieves one row from an existing SQL table defined by any field's value.")]
	[ExportMetadata("ConfigTypes", new Type[] { typeof(ExtraAttributeDataProviderExternalSourceConfig) })]
	public class ExternalSourceDataProvider : BaseDataProvider
	{
		#region Constants and Statics

		private static readonly ILog _log = LogManager.GetLogger(typeof(ExternalSourceDataProvider).FullName);

		#endregion

		#region Classes

		public class ExtraAttributeDataProviderExternalSourceConfig : ExtraAttributeConfigBase
		{
			#region Fields

			/// <summary>
			/// Converts between the connection string typed by the user and the encrypted form that
			/// is stored.
			/// </summary>
			private iPCrypter crypt = new iPCrypter();

			/// <summary>
			/// This is the stored form of the connection string; it is hidden from the property
			/// grid, which shows SqlConnectionString instead.
			/// </summary>
			[Browsable(false)]
			public string SqlConnectionStringEncrypted { get; set; }

			[System.Xml.Serialization.XmlIgnore]
			[PropertySortOrder(0)]
			[DisplayName("SQL Connection")]
			[Description("SQL Connection String - for safety use predefined users and do not enter a password in here.")]
			public string SqlConnectionString
			{
				// A failed decryption is reported and yields an empty string, so a bad stored
				// value gives an empty connection string instead of an exception.
				get
				{
					string result = string.Empty;
					try
					{
						result = crypt.Decrypt(SqlConnectionStringEncrypted);
					}
					catch (Exception e)
					{
						Helpers.Stuff.Error("Cannot decrypt connection string", e, null);
					}

					return result;
				}
				set
				{
					SqlConnectionStringEncrypted = crypt.Encrypt(value);
				}
			}
			[PropertySortOrder(1)]
			[DisplayName("SQL Table")]
			[Description("SQL Table name.")]
			public string SqlTableName { get; set; }
			[PropertySortOrder(2)]
			[DisplayName("SQL Search Column")]
			[Description("SQL Column to filter by Search Value.")]
			public string SqlSearchColumn { get; set; }
			[PropertySortOrder(3)]
			[DisplayName("Search Value")]
			[Description("Choose which value to use when filtering the SQL Search Column.")]
			public string SearchValue { get; set; }
			[PropertySortOrder(4)]
			[DisplayName("Column Mappings")]
			[Description("By default an SQL Column is mapped to an Attribute by matching the CommonName - " +
				"here you can optionally define a different mapping (e.g. a column in the SQL called NAME to an ExtraAttribute attribute called CUSTOMER_NAME).")]
			public ColumnMappingsCollection ColumnMappings { get; set; } = new ColumnMappingsCollection();

			#endregion
		}

		#endregion

		#region Members

		#endregion

		#region Methods

		public override async Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
		{
			ExtraAttributeDataProviderExternalSourceConfig config = dataSource.Config as ExtraAttributeDataProviderExternalSourceConfig;
			// BuildSearchValue derives the filter value from config.SearchValue, the item and the
			// attributes. An empty result leaves nothing to filter by, so no query is run.
			string searchValue = BuildSearchValue(config.SearchValue, item, attributes, null);

			if (string.IsNullOrEmpty(searchValue))
			{
				_log.InfoFunc(() => "Empty searchValue, skipping");
				return false;
			}

			SqlTable dataFile = new SqlTable(config.SqlTableName, config.SqlConnectionString, "", "", "");
			dataFile.Filters.Add(new Curion.WPF.Data.DataFilter(config.SqlSearchColumn, searchValue, ""));

			var list = dataFile.List();

			_log.DebugFunc(() => $"Found {list.Rows.Count} rows");

			// Zero rows returns false and leaves the attributes untouched. More than one row is
			// reported as an error and also returns false, so only a unique match updates any
			// values.
			if (list.Rows.Count > 1)
			{
				Helpers.Stuff.Error("Unexpected large number of results: " + list.Rows.Count, null, null);
			}
			else if (list.Rows.Count == 1)
			{
				// we're expecting to get only one row anyway
				Curion.WPF.Data.List.Row row = list.Rows.Rows.First();

				// Only attributes whose DataSourceName matches this source's name, ignoring case,
				// are filled. The column name is looked up through ColumnMappings, and an
				// attribute with no matching column keeps its current value.
				foreach (ExtraAttributeDefinition attr in attributes.Where(a => a.DataSourceName.Equals(dataSource.SourceName, StringComparison.OrdinalIgnoreCase)))
				{
					// find the right column
					string lookupCommonName = config.ColumnMappings.GetLookupColumnName(attr.Name);
					_log.DebugFunc(() => "Attribute.Name=" + attr.Name + " => " + lookupCommonName);
					if (row.ColumnNames.Contains(lookupCommonName))
					{
						_log.DebugFunc(() => $"setting {attr.Name}.Value='{row.get_CurrentValue(lookupCommonName)}'");
						attr.Value = ConvertValueFromExternal(attr, row.get_CurrentValue(lookupCommonName));
					}
				}
				return await Task.FromResult(true);
			}

			return await Task.FromResult(false);
		}

		// This is now provided by the new IExtraAttributesDataProviderEx interface...
		[Obsolete("Migrate to use IExtraAttributeDataProviderEx, Will be removed 2023.1")]
		public override async Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes)
		{
			_log.Error("The ExternalSource DataProvider does NOT support write-back, please set this Datasource as Readonly.");
			return await Task.FromResult(false);
		}

		#endregion
	}
}
