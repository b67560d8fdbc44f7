/*
 * Holds the settings of an extra-attribute form: layout, title, label width, item name template,
 * attribute definitions and data provider sources. A Config is built either empty with the default
 * data sources, or from a plugin string dictionary whose XML parts are parsed through
 * IConfigParser; ConvertToPluginConfig writes the same keys back. Parse problems are reported to
 * the user, but whatever did parse is kept. Extra serializer types come from plugin manager
 * metadata in both directions, so plugin-specific config subclasses survive XML round-trips. After
 * loading, the module cache is pushed into the attributes and sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;

using NorneniaAPI = cyroRel.API;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	[Serializable]
	public class Config
	{
		private static readonly ILogger _log = Log.ForContext<Config>();

		/// <summary>
		/// Not written to XML; the constructors and OnDeserializing each set it again.
		/// </summary>
		[XmlIgnore]
		private IConfigParser _configParser;

		[XmlIgnore]
		public string Layout { get; set; }

		/// <summary>
		/// Layout is written as a CDATA section under the element name Layout, so markup inside it
		/// stays as text. The setter takes the section's Value.
		/// </summary>
		[XmlElement(nameof(Layout))]
		public XmlCDataSection LayoutString
		{
			get { return new XmlDocument().CreateCDataSection(Layout); }
			set { Layout = value.Value; }
		}

		public List<ExtraAttributeDefinition> Attributes { get; set; }
		public string FormTitle { get; set; }
		public int LabelWidth { get; set; }

		/// <summary>
		/// In XML this is stored under FolderNameTemplate, while the dictionary form uses the key
		/// ItemNameTemplate.
		/// </summary>
		[XmlElement("FolderNameTemplate")]
		public string ItemNameTemplate { get; set; }

		public List<ExtraAttributeDataProviderSource> DataProviderSources { get; set; }

		/// <summary>
		/// Runtime serializers that honour OnDeserializing skip constructors, so the parser is
		/// recreated here. XmlSerializer ignores this attribute and calls the parameterless
		/// constructor instead.
		/// </summary>
		[System.Runtime.Serialization.OnDeserializing()]
		void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			_configParser = new ConfigParser();
		}

		public Config()
			: this(new ConfigParser())
		{
		}

		/// <summary>
		/// A null parser falls back to ConfigParser. Every collection starts non-null, and the
		/// three default data sources are appended.
		/// </summary>
		public Config(IConfigParser configParser)
		{
			_configParser = configParser ?? new ConfigParser();
			Layout = string.Empty;
			Attributes = new List<ExtraAttributeDefinition>();
			FormTitle = string.Empty;
			LabelWidth = 0;
			ItemNameTemplate = string.Empty;
			DataProviderSources = new List<ExtraAttributeDataProviderSource>();
			CreateDefaultDataSources();
		}

		/// <summary>
		/// Missing keys give empty strings or 0. The order matters: attributes are loaded before
		/// data sources so the default-source mapping can rewrite their DataSourceName, and the
		/// module cache is applied last so defaults added here receive it too.
		/// </summary>
		public Config(Dictionary<string, string> pluginConfig, NorneniaAPI.IUIStateService uiStateInstance, IModuleCache moduleCache, IConfigParser configParser = null)
		{
			this._configParser = configParser ?? new ConfigParser();

			// A null dictionary is treated as empty, so every default below applies.
			if (pluginConfig == null)
				pluginConfig = new Dictionary<string, string>();


			if (pluginConfig != null)
			{
				Layout = pluginConfig.GetOrDefault("Layout", string.Empty);

				FormTitle = pluginConfig.GetOrDefault("FormTitle", string.Empty);
				// "120" gives 120, while non-numeric text makes Convert.ToInt32 throw out of the
				// constructor.
				LabelWidth = pluginConfig.ContainsKey("LabelWidth") ? Convert.ToInt32(pluginConfig["LabelWidth"]) : 0;

				// A null UI state or plugin manager yields no extra types, so only the built-in
				// attribute types deserialize.
				var attributeResult = _configParser.LoadAttributes(pluginConfig, this.getAttributeConfigExtraTypes(uiStateInstance?.PluginManagerInstance));
				Attributes = attributeResult.Values;
				// Problems are shown to the user, but the attributes that did parse are kept.
				ShowWarnings(Localization.ExtraAttributes_InvalidConfiguration, attributeResult.Warnings, attributeResult.Errors, uiStateInstance);

				// The ItemNameTemplate key takes precedence over the older FolderNameTemplate key.
				if (pluginConfig.TryGetValue("ItemNameTemplate", out string itemNameTemplate))
				{
					ItemNameTemplate = itemNameTemplate;
				}
				else if (pluginConfig.TryGetValue("FolderNameTemplate", out string folderNameTemplate)) // for backward compatibility
				{
					ItemNameTemplate = folderNameTemplate;
				}
				else
				{
					ItemNameTemplate = string.Empty;
				}

				var providerResult = _configParser.LoadDataProviderSources(pluginConfig, this.getDataProviderSourceConfigExtraTypes(uiStateInstance?.PluginManagerInstance));
				DataProviderSources = providerResult.Values;
				ShowWarnings(Localization.ExtraAttributes_InvalidConfiguration, providerResult.Warnings, providerResult.Errors, uiStateInstance);

				// load default data providers
				if (DataProviderSources.Count == 0)
				{
					// With no configured sources, every attribute is re-pointed by a
					// case-insensitive name prefix. For example, "folder_Title" goes to
					// ItemFields, while "Price" or a null name goes to Blob.
					CreateDefaultDataSources();

					// map attributes to data sources
					foreach (var a in Attributes)
					{
						if ((a.Name ?? string.Empty).StartsWith("Folder_", StringComparison.InvariantCultureIgnoreCase))
						{
							a.DataSourceName = ExtraAttributeProvider.ItemFields.ToString();
						}
						else
						{
							a.DataSourceName = ExtraAttributeProvider.Blob.ToString();
						}
					}
				}

				// create default attribute if no attribute defined
				if (Attributes.Count == 0)
				{
					// When no attribute was configured, or none parsed, a single optional text
					// field Field1 stored in Blob is added so the form is never empty.
					Attributes.Add(new ExtraAttributeDefinition
					{
						DataSourceName = ExtraAttributeProvider.Blob.ToString(),
						Format = ExtraAttributeFormat.Text.ToString(),
						FormatParam = string.Empty,
						Header = string.Empty,
						IsRequired = false,
						Name = "Field1"
					});
				}

				this.ApplyModuleCache(moduleCache);
			}
		}

		/// <summary>
		/// Passing null assigns null and clears the overrides. Only the attribute or source itself
		/// and its direct Config are reached; objects nested deeper are not.
		/// </summary>
		public void ApplyModuleCache(IModuleCache moduleCache)
		{
			if (this.Attributes != null)
			{
				foreach (var attribute in this.Attributes)
				{
					var overrideProvider = attribute as IModuleCacheOverrideProvider;
					if (overrideProvider != null)
					{
						overrideProvider.ModuleCacheOverride = moduleCache;
					}

					var overrideProviderConfig = attribute.Config as IModuleCacheOverrideProvider;
					if (overrideProviderConfig != null)
					{
						overrideProviderConfig.ModuleCacheOverride = moduleCache;
					}
				}
			}

			if (this.DataProviderSources != null)
			{
				foreach (var source in this.DataProviderSources)
				{
					var overrideProvider = source as IModuleCacheOverrideProvider;
					if (overrideProvider != null)
					{
						overrideProvider.ModuleCacheOverride = moduleCache;
					}

					var overrideProviderConfig = source.Config as IModuleCacheOverrideProvider;
					if (overrideProviderConfig != null)
					{
						overrideProviderConfig.ModuleCacheOverride = moduleCache;
					}
				}
			}
		}




		/// <summary>
		/// Sets the override on config itself, then walks every non-null property value reachable
		/// through PropertyEnumerator. The cache is assigned to each value that implements
		/// IModuleCacheOverrideProvider and does not already hold this cache, and each assignment
		/// is logged.
		/// </summary>
		private static void ApplyModuleCache<T>(IModuleCache moduleCache, T config)
		{
			var overrideProvider = config as IModuleCacheOverrideProvider;
			if (overrideProvider != null)
			{
				overrideProvider.ModuleCacheOverride = moduleCache;
			}

			if (config != null)
			{
				var enumerator = new PropertyEnumerator();
				// FindProperties is a lazy iterator that fills Result only while it is enumerated,
				// so ToArray drains it before Result is read.
				enumerator.FindProperties(config).ToArray();
				foreach (var typ in enumerator.Result)
				{
					var config_via_interface_IModuleCacheOverrideProvider = typ.Item2 as IModuleCacheOverrideProvider;
					if (config_via_interface_IModuleCacheOverrideProvider != null && config_via_interface_IModuleCacheOverrideProvider.ModuleCacheOverride != moduleCache)
					{
						_log.Debug("ApplyModuleCache: Assign ModuleCache to {Type}", config_via_interface_IModuleCacheOverrideProvider.GetType().FullName);
						config_via_interface_IModuleCacheOverrideProvider.ModuleCacheOverride = moduleCache;
					}
				}
			}
		}

		/// <summary>
		/// Create default data providers
		/// </summary>
		private void CreateDefaultDataSources()
		{
			// Appends rather than replaces, so calling this on a list that already holds the
			// defaults duplicates them. It does nothing if the list is null.
			DataProviderSources?.AddRange(GetDefaultDataSources());
		}

		/// <summary>
		/// Blob and ItemFields are writable, and None is read-only. Each enumeration yields fresh
		/// instances.
		/// </summary>
		private IEnumerable<ExtraAttributeDataProviderSource> GetDefaultDataSources()
		{
			yield return new ExtraAttributeDataProviderSource { SourceName = ExtraAttributeProvider.Blob.ToString(), DataProviderName = ExtraAttributeProvider.Blob.ToString(), IsReadonly = false };
			yield return new ExtraAttributeDataProviderSource { SourceName = ExtraAttributeProvider.ItemFields.ToString(), DataProviderName = ExtraAttributeProvider.ItemFields.ToString(), IsReadonly = false };
			yield return new ExtraAttributeDataProviderSource { SourceName = ExtraAttributeProvider.None.ToString(), DataProviderName = ExtraAttributeProvider.None.ToString(), IsReadonly = true };
		}

		/// <summary>
		/// For each default, the first matching source is kept and later matches are removed;
		/// sources that match no default are untouched. It loops over a ToList snapshot so removing
		/// items does not break the enumeration. For example, [Blob, ItemFields, None, Blob]
		/// becomes [Blob, ItemFields, None].
		/// </summary>
		public void DropDuplicateDefaultDataSources()
		{
			foreach (var defaultDs in GetDefaultDataSources())
			{
				bool duplicateFound = false;
				foreach (var ds in DataProviderSources?.ToList() ?? new List<ExtraAttributeDataProviderSource>())
				{
					if (EqualDefaultDataSource(ds, defaultDs))
					{
						if (duplicateFound)
						{
							DataProviderSources.Remove(ds);
						}
						else
						{
							duplicateFound = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares SourceName and DataProviderName with ordinal == and also compares IsReadonly.
		/// If both sides carry a Config, they count as different; if either Config is null, Config
		/// is ignored.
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
		/// Mutates the passed list: the header becomes the first line, and each later warning gets
		/// a newline and bullet prefix. Joining with newlines then puts a blank line between
		/// entries; header "X" with ["a","b"] gives "X:", blank, " ● a", blank, " ● b". More than
		/// one exception is wrapped in an AggregateException whose message quotes the first.
		/// </summary>
		private void ShowWarnings(string header, List<string> warnings, List<Exception> exceptions, NorneniaAPI.IUIStateService uiStateInstance)
		{
			if (warnings.Any() || exceptions.Any())
			{
				Exception exception = exceptions?.FirstOrDefault();
				if (exceptions?.Count > 1)
				{
					exception = new AggregateException($"Multiple Errors: {exceptions.First()}...", exceptions);
				}

				warnings.Insert(0, header + ":");
				for (int i = 1; i < warnings.Count; i++)
				{
					warnings[i] = Environment.NewLine + " ● " + warnings[i];
				}
				Stuff.Error(string.Join(Environment.NewLine, warnings ?? new List<string>()), exception, uiStateInstance);
			}
		}

		/// <summary>
		/// Writes back the same keys the dictionary constructor reads. Attributes are wrapped in a
		/// collection object before serializing, and LabelWidth is written as text.
		/// </summary>
		public virtual Dictionary<string, string> ConvertToPluginConfig(NorneniaAPI.Plugins.IPluginManager pluginManager)
		{
			var attributes = Storage.Serialize(new ExtraAttributeDefinitionCollection { Attributes = Attributes }, false, getAttributeConfigExtraTypes(pluginManager));
			var dataproviders = Storage.Serialize(this.DataProviderSources, false, getDataProviderSourceConfigExtraTypes(pluginManager));
			return new Dictionary<string, string>
			{
				{ nameof(Layout), Layout },
				{ nameof(FormTitle), FormTitle },
				{ nameof(LabelWidth), LabelWidth.ToString() },
				{ nameof(Attributes), attributes },
				{ nameof(ItemNameTemplate), this.ItemNameTemplate },
				{ nameof(DataProviderSources), dataproviders }
			};
		}

		/// <summary>
		/// Discover all extraTypes from ExtraAttributeEditors to support XmlSerializer
		/// </summary>
		/// <param name="pluginManager"></param>
		/// <returns></returns>
		internal Type[] getAttributeConfigExtraTypes(NorneniaAPI.Plugins.IPluginManager pluginManager)
		{
			// Gathers ConfigTypes from the metadata of every editor plugin. A null manager gives
			// an empty array, and types repeated across plugins are not removed.
			var extra = new List<Type>();
			var editorPlugins = pluginManager?.extraAttributeEditorPlugins;
			if (editorPlugins != null)
			{
				foreach (var pluginName in editorPlugins.GetPluginNames())
				{
					var metadata = editorPlugins.GetPluginMetadata(pluginName);
					if (metadata?.ConfigTypes != null)
					{
						extra.AddRange(metadata.ConfigTypes);
					}
				}
			}
			return extra.ToArray();
		}

		/// <summary>
		/// Discover all extraTypes from DataProviderSources to support XmlSerializer
		/// </summary>
		/// <param name="pluginManager"></param>
		/// <returns></returns>
		internal Type[] getDataProviderSourceConfigExtraTypes(NorneniaAPI.Plugins.IPluginManager pluginManager)
		{
			// Mirrors getAttributeConfigExtraTypes, but reads from the data provider plugins.
			var extra = new List<Type>();
			var dataSourcePlugins = pluginManager?.extraAttributeDataProviderPlugins;
			if (dataSourcePlugins != null)
			{
				foreach (var pluginName in dataSourcePlugins.GetPluginNames())
				{
					var metadata = dataSourcePlugins.GetPluginMetadata(pluginName);
					if (metadata?.ConfigTypes != null)
					{
						extra.AddRange(metadata.ConfigTypes);
					}
				}
			}
			return extra.ToArray();
		}

		/// <summary>
		/// Walks an object graph depth-first and records a tuple of property, owner and value for
		/// each non-null readable property without an index. It yields path descriptions such as
		/// "$.Config.Items[0]". DupInstanceCheck stops cycles, but it uses List.Contains, so any
		/// instance that compares Equal to an earlier one is also treated as a duplicate.
		/// </summary>
		public class PropertyEnumerator
		{
			public List<(PropertyInfo, object, object)> Result { get; } = new List<(PropertyInfo, object, object)>();

			private List<object> DupInstanceCheck { get; } = new List<object>();

			public IEnumerable<string> FindProperties(object propertyValue, string propertyName = null)
			{
				if (propertyName == null)
				{
					propertyName = "$";
				}

				// Null is reached only for the root or for list items, because null property
				// values are skipped before recursion.
				if (propertyValue == null)
				{
					yield return propertyName + " value is null";
				}
				else if (propertyValue is string || propertyValue is bool || propertyValue is uint || propertyValue is int
					|| propertyValue is ulong || propertyValue is long || propertyValue is float || propertyValue is double
					|| propertyValue is decimal || propertyValue is DateTime || propertyValue is TimeSpan || propertyValue is XmlCDataSection)
				{
					// Strings, numbers, dates, times and CDATA sections are leaves. Other types
					// fall through to reflection.
					yield return propertyName + " primitive " + FormatExtensions.FormatValue(propertyValue);
				}
				else if (DupInstanceCheck.Contains(propertyValue))
				{
					yield return propertyName + " dup " + FormatExtensions.FormatValue(propertyValue);
				}
				else
				{
					DupInstanceCheck.Add(propertyValue);
					// For an IList, each item is walked with an indexed path; the list's own
					// properties, such as Count, are not recorded.
					var list = propertyValue as System.Collections.IList;
					if (list != null)
					{
						int index = 0;
						foreach (var item in list)
						{
							foreach (var found in FindProperties(item, string.Format("{0}[{1}]", propertyName, index++)))
							{
								yield return found;
							}
						}
					}
					else
					{
						foreach (var property in propertyValue.GetType().GetProperties())
						{
							// Indexers are excluded because GetValue without index arguments would
							// throw.
							if (property.CanRead && !property.IsSpecialName && property.GetIndexParameters().Length == 0)
							{
								var value = property.GetValue(propertyValue);
								if (value != null)
								{
									// The tuple is recorded before recursion, so parents always
									// precede their descendants in Result.
									Result.Add((property, propertyValue, value));
									foreach (var found in FindProperties(value, propertyName + "." + property.Name))
									{
										yield return found;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
