/*
 * Holds the settings of an extra-attributes form: layout text, attribute definitions, title, label
 * width, item name template and data provider sources. A Config is built either empty, seeded with
 * three default data sources, or from a plugin's string dictionary. For the dictionary, an
 * IConfigParser loads attributes and sources, problems are reported through Stuff.Error, and gaps
 * are filled with defaults. ConvertToPluginConfig turns it back into a dictionary. Both paths read
 * ViewModel._uiStateInstance for the plugin types that the serialized attribute and source lists
 * may contain.
 */
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	[Serializable]
	public class Config
	{
		#region Private properties

		/// <summary>
		/// Used only by the dictionary constructor, to load attributes and data provider sources.
		/// </summary>
		[XmlIgnore]
		private IConfigParser _configParser;
		#endregion Private properties

		#region Public properties

		[XmlIgnore]
		public string Layout
		{
			get; set;
		}

		/// <summary>
		/// Wraps Layout in a CDATA section so XML serialization writes the layout text unescaped;
		/// the setter takes the section's Value back into Layout.
		/// </summary>
		[XmlElement("Layout")]
		public XmlCDataSection LayoutString
		{
			get
			{
				return new XmlDocument().CreateCDataSection(Layout);
			}
			set
			{
				Layout = value.Value;
			}
		}

		public List<ExtraAttributeDefinition> Attributes { get; set; }
		public string FormTitle { get; set; }
		public int LabelWidth { get; set; }
		[XmlElement("FolderNameTemplate")]
		public string ItemNameTemplate { get; set; }

		public List<ExtraAttributeDataProviderSource> DataProviderSources { get; set; }
		#endregion Public properties
		#region Constructor

		/// <summary>
		/// Serializers that honour this callback do not run a constructor, so the parser field is
		/// recreated here.
		/// </summary>
		[OnDeserializing]
		private void OnDeserializing(StreamingContext context)
		{
			this._configParser = new ConfigParser();
		}

		public Config() : this(new ConfigParser())
		{
		}

		/// <summary>
		/// A null parser is replaced by a new ConfigParser, and the lists start with the three
		/// default data sources.
		/// </summary>
		public Config(IConfigParser configParser)
		{
			this._configParser = configParser ?? new ConfigParser();
			Layout = string.Empty;
			Attributes = new List<ExtraAttributeDefinition>();
			FormTitle = string.Empty;
			LabelWidth = 0;
			ItemNameTemplate = string.Empty;
			DataProviderSources = new List<ExtraAttributeDataProviderSource>();
			createDefaultDataSources();
		}

		/// <summary>
		/// Initializes a new instance of the Config class given the pluginConfig dictionary.
		/// </summary>
		public Config(Dictionary<string, string> pluginConfig, IConfigParser configParser = null)
		{
			this._configParser = configParser ?? new ConfigParser();
			if (pluginConfig == null)
			{
				pluginConfig = new Dictionary<string, string>();
			}
			if (pluginConfig != null)
			{
				Layout = pluginConfig.GetOrDefault("Layout", string.Empty);
				FormTitle = pluginConfig.GetOrDefault("FormTitle", string.Empty);
				// A missing key gives 0; a value Convert.ToInt32 cannot parse throws.
				LabelWidth = pluginConfig.ContainsKey("LabelWidth") ? Convert.ToInt32(pluginConfig["LabelWidth"]) : 0;
				ConfigParserResult<ExtraAttributeDefinition> attributeResult = _configParser.LoadAttributes(pluginConfig, getAttributeConfigExtraTypes());
				Attributes = attributeResult.Values;
				showWarnings(Localization.ExtraAttributes_InvalidConfiguration, attributeResult.Warnings, attributeResult.Errors);
				string itemNameTemplate;
				// "ItemNameTemplate" wins over "FolderNameTemplate", which is the XML element name
				// of this property; with neither key the template is empty.
				if (pluginConfig.TryGetValue("ItemNameTemplate", out itemNameTemplate))
				{
					ItemNameTemplate = itemNameTemplate;
				}
				else
				{
					string folderNameTemplate;
					if (pluginConfig.TryGetValue("FolderNameTemplate", out folderNameTemplate))
					{
						ItemNameTemplate = folderNameTemplate;
					}
					else
					{
						ItemNameTemplate = string.Empty;
					}
				}

				ConfigParserResult<ExtraAttributeDataProviderSource> dataSourcesResult = _configParser.LoadDataProviderSources(pluginConfig, getDataProviderSourceConfigExtraTypes());
				DataProviderSources = dataSourcesResult.Values;
				showWarnings(Localization.ExtraAttributes_InvalidConfiguration, dataSourcesResult.Warnings, dataSourcesResult.Errors);
				// With no sources loaded, the defaults are added and every attribute is routed by
				// name: for example "folder_Owner" (prefix matched case-insensitively) gets the
				// ItemFields source, "Amount" gets Blob.
				if (DataProviderSources.Count == 0)
				{
					createDefaultDataSources();
					foreach (ExtraAttributeDefinition attribute in Attributes)
					{
						// Ensure backwards compatibility with old ExtraAttributePro and extractions where no DataProviderSources had been defined but persisted.
						if (attribute.Name.StartsWith("Folder_", StringComparison.InvariantCultureIgnoreCase))
						{
							attribute.DataSourceName = ExtraAttributeProvider.ItemFields.ToString();
						}
						else
						{
							attribute.DataSourceName = ExtraAttributeProvider.Blob.ToString();
						}
					}
				}
				// An empty list gets one optional text attribute, "Field1", on the Blob source.
				if (Attributes.Count == 0)
				{
					// Ensure a valid configuration.
					Attributes.Add(new ExtraAttributeDefinition() { DataSourceName = ExtraAttributeProvider.Blob.ToString(), Format = ExtraAttributeFormat.Text.ToString(), FormatParam = string.Empty, Header = string.Empty, IsRequired = false, Name = "Field1" });
				}
			}
		}

		private void createDefaultDataSources()
		{
			DataProviderSources.AddRange(GetDefaultDataSources());
		}

		/// <summary>
		/// Yields Blob, ItemFields and None, with only None read-only; each call builds new
		/// instances.
		/// </summary>
		private IEnumerable<ExtraAttributeDataProviderSource> GetDefaultDataSources()
		{
			yield return new ExtraAttributeDataProviderSource { SourceName = ExtraAttributeProvider.Blob.ToString(), DataProviderName = ExtraAttributeProvider.Blob.ToString(), IsReadonly = false };
			yield return new ExtraAttributeDataProviderSource { SourceName = ExtraAttributeProvider.ItemFields.ToString(), DataProviderName = ExtraAttributeProvider.ItemFields.ToString(), IsReadonly = false };
			yield return new ExtraAttributeDataProviderSource { SourceName = ExtraAttributeProvider.None.ToString(), DataProviderName = ExtraAttributeProvider.None.ToString(), IsReadonly = true };
		}

		/// <summary>
		/// For each default source, keeps the first matching entry and removes later ones, e.g.
		/// [Blob, Custom, Blob] becomes [Blob, Custom]. The inner loop walks a ToList copy so
		/// removals do not disturb enumeration.
		/// </summary>
		public void DropDuplicateDefaultDataSources()
		{
			foreach (var defaultDs in GetDefaultDataSources())
			{
				bool found = false;
				foreach (var ds in DataProviderSources.ToList())
				{
					if (EqualDefaultDataSource(ds, defaultDs))
					{
						if (found)
						{
							DataProviderSources.Remove(ds);
						}
						else
						{
							found = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Two nulls match and one null does not; otherwise SourceName, DataProviderName and
		/// IsReadonly must be equal, and Config spoils a match only when both sides have one.
		/// </summary>
		private bool EqualDefaultDataSource(ExtraAttributeDataProviderSource ds, ExtraAttributeDataProviderSource defaultDs)
		{
			if (ds == null && defaultDs == null)
			{
				return true;
			}
			if (ds == null || defaultDs == null)
			{
				return false;
			}
			if (ds.SourceName != defaultDs.SourceName)
			{
				return false;
			}
			if (ds.DataProviderName != defaultDs.DataProviderName)
			{
				return false;
			}
			if (ds.IsReadonly != defaultDs.IsReadonly)
			{
				return false;
			}
			if (ds.Config != null && defaultDs.Config != null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Does nothing unless there is at least one warning or exception. One exception is passed
		/// on as is; several are wrapped in an AggregateException whose message quotes the first.
		/// The warnings list is changed in place: the header goes first and each later entry is
		/// prefixed with a newline and bullet, so joining with newlines leaves a blank line between
		/// entries.
		/// </summary>
		private void showWarnings(string header, List<string> warnings, List<Exception> exceptions)
		{
			if (warnings?.Any() == true || exceptions?.Any() == true)
			{
				Exception ex = exceptions?.FirstOrDefault();
				if (exceptions?.Count > 1)
				{
					ex = new AggregateException($"Multiple Errors: {exceptions.First()}...", exceptions);
				}
				warnings.Insert(0, header + ":");
				for (int i = 1; i < warnings.Count; i++)
				{
					warnings[i] = Environment.NewLine + " ● " + warnings[i];
				}
				Stuff.Error(string.Join(Environment.NewLine, warnings), ex, ViewModel._uiStateInstance);
			}
		}
		#endregion Constructor

		#region Public methods
		/// <summary>
		/// Converts this configuration class instance to a Dictionary with string keys (name of the config)
		/// and string values (the config value itself).
		/// </summary>
		public virtual Dictionary<string, string> ConvertToPluginConfig()
		{
			// Serialize values which are not simple strings
			string attributes = Storage.Serialize(new ExtraAttributeDefinitionCollection { Attributes = Attributes }, false, getAttributeConfigExtraTypes()); // <ExtraAttributeDefinition> class
			string dataProviderSources = Storage.Serialize(DataProviderSources, false, getDataProviderSourceConfigExtraTypes()); // List<ExtraAttributeDataProviderSource> class
			// Layout, FormTitle, LabelWidth and ItemNameTemplate use the keys the dictionary
			// constructor reads directly; the template is written only under "ItemNameTemplate".
			return new Dictionary<string, string>() {
				{ "Layout", Layout },
				{ "FormTitle", FormTitle },
				{ "LabelWidth", LabelWidth.ToString() },
				{ "Attributes", attributes },
				{ "ItemNameTemplate", ItemNameTemplate },
				{ "DataProviderSources", dataProviderSources }
			};
		}
		#endregion Public methods

		/// <summary>
		/// Gathers the ConfigTypes of every extra-attribute editor plugin, skipping plugins whose
		/// metadata or type list is null; the array is passed as extra types to the parser and to
		/// Storage.Serialize for the attribute list.
		/// </summary>
		internal Type[] getAttributeConfigExtraTypes()
		{
			List<Type> result = new List<Type>();
			foreach (string name in ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginNames()) // Gets names of all plugins
			{
				var currentMetadata = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginMetadata(name);
				if (currentMetadata?.ConfigTypes != null)
				{
					result.AddRange(currentMetadata.ConfigTypes);
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// Same as getAttributeConfigExtraTypes, but over the data provider plugins, for the
		/// DataProviderSources list.
		/// </summary>
		internal Type[] getDataProviderSourceConfigExtraTypes()
		{
			List<Type> result = new List<Type>();
			foreach (string name in ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginNames()) // Gets names of all plugins
			{
				var currentMetadata = ViewModel._uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins.GetPluginMetadata(name);
				if (currentMetadata?.ConfigTypes != null)
				{
					result.AddRange(currentMetadata.ConfigTypes);
				}
			}
			return result.ToArray();
		}
	}
}
