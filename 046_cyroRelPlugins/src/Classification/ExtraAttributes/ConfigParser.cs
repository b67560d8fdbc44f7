/*
 * Turns the XML strings stored under the Attributes and DataProviderSources keys into objects. The
 * fast path deserializes the whole collection at once. If that throws, the XML is parsed element
 * by element so one bad entry does not lose the rest. A failing entry is retried without its
 * Config child; if that fails too, it becomes a warning plus an error. Unknown elements and
 * unreferenced objects become warnings through serializer events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using cyroRel.Plugins.Helpers;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	/// <summary>
	/// Null inputs become empty lists, and the inputs are copied, so callers may add to or insert
	/// into them, as Config.ShowWarnings does.
	/// </summary>
	public class ConfigParserResult<T>
	{
		public List<T> Values { get; }
		public List<string> Warnings { get; }
		public List<Exception> Errors { get; }

		public ConfigParserResult(IEnumerable<T> values = null, IEnumerable<string> warnings = null, IEnumerable<Exception> errors = null)
		{
			Values = values?.ToList() ?? new List<T>();
			Warnings = warnings?.ToList() ?? new List<string>();
			Errors = errors?.ToList() ?? new List<Exception>();
		}
	}

	public class ConfigParser : IConfigParser
	{
		/// <summary>
		/// The handlers append to the caller's warnings list. Unknown elements then only produce a
		/// warning with line and position instead of failing deserialization.
		/// </summary>
		void BeforeDeserialize(XmlSerializer xs, List<string> warnings)
		{
			xs.UnknownElement += new XmlElementEventHandler((s, e) =>
			{
				warnings.Add(string.Format(Localization.ExtraAttributes_InvalidUnknownElementFormat, e.Element?.Name, e.LineNumber, e.LinePosition));
			});
			xs.UnreferencedObject += new UnreferencedObjectEventHandler((s, e) =>
			{
				warnings.Add("Found unreferenced object with id: " + e.UnreferencedId + ".");
			});
		}


		/// <summary>
		/// A missing or blank value does not throw; it gives an empty result. If the fast path
		/// throws, the catch discards its warnings and rebuilds everything through ParseAttributes.
		/// </summary>
		public ConfigParserResult<ExtraAttributeDefinition> LoadAttributes(Dictionary<string, string> pluginConfig, Type[] extraTypes)
		{
			if (pluginConfig == null)
			{
				return new ConfigParserResult<ExtraAttributeDefinition>();
			}

			try
			{
				var result = new ConfigParserResult<ExtraAttributeDefinition>();
				var attributes = Deserialize<ExtraAttributeDefinitionCollection>(pluginConfig, nameof(Config.Attributes), extraTypes, xs =>
				{
					BeforeDeserialize(xs, result.Warnings);
				});
				result.Values.AddRange(attributes?.Attributes ?? new List<ExtraAttributeDefinition>());
				return result;
			}
			catch
			{
			}

			// This is reached only after the fast path found the key and failed, so the indexer
			// lookup succeeds.
			var attributesXml = pluginConfig[nameof(Config.Attributes)];
			return ParseAttributes(attributesXml, extraTypes);
		}


		/// <summary>
		/// Each child element of the root is deserialized on its own. For example, with three
		/// attributes where the second has an unloadable Config type, all three are kept, and the
		/// second gets no Config and a warning.
		/// </summary>
		private ConfigParserResult<ExtraAttributeDefinition> ParseAttributes(string attributesXml, Type[] extraTypes)
		{
			var result = new ConfigParserResult<ExtraAttributeDefinition>();
			var xmlDoc = new XmlDocument();
			if (attributesXml != null)
			{
				xmlDoc.LoadXml(attributesXml);
			}
			var parentChildren = xmlDoc.DocumentElement?.ChildNodes.OfType<XmlElement>().ToArray();
			for (int i = 0; i < (parentChildren?.Length ?? 0); i++)
			{
				var child = parentChildren?[i];
				try
				{
					DeserializeExtraAttributeDefinition(child?.OuterXml, extraTypes, result);
				}
				catch (Exception ex)
				{
					// Try detecting invalid editor config type to provide better error message.
					try
					{
						// If the Config element exists, it is stripped and the rest is retried.
						// Success keeps the attribute, adds a warning naming the field and its
						// xsi:type, and skips the generic warning. If there is no Config element,
						// or the retry throws, the generic warning and error follow, and the
						// retry's exception replaces the original.
						var editorConfig = ElementChild(child, nameof(ExtraAttributeDefinition.Config));
						if (editorConfig != null)
						{
							// Remove the editor config element from the child XML.
							child.RemoveChild(editorConfig);
							var configType = editorConfig.GetAttribute("xsi:type");
							var parsedResult = DeserializeExtraAttributeDefinition(child?.OuterXml, extraTypes, result);
							result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidFieldEditorTypeFormat, parsedResult?.Name, configType));
							continue;
						}
					}
					catch (Exception innerEx)
					{
						ex = innerEx;
					}

					// This is null when the element has no Name child.
					var attributeName = ElementInnerText(child, nameof(ExtraAttributeDefinition.Name));
					result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidFieldFormat, attributeName));

					if (ex != null)
					{
						result.Errors.Add(ex);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the item so the retry path can name it in its warning. Null XML or a null result
		/// adds nothing.
		/// </summary>
		private ExtraAttributeDefinition DeserializeExtraAttributeDefinition(string extraAttributeDefinitionXml, Type[] extraTypes, ConfigParserResult<ExtraAttributeDefinition> result)
		{
			if (extraAttributeDefinitionXml == null)
			{
				return null;
			}
			var item = Storage.Deserialize<ExtraAttributeDefinition>(extraAttributeDefinitionXml, extraTypes, xs =>
			{
				BeforeDeserialize(xs, result.Warnings);
			});
			if (item == null)
			{
				return null;
			}
			result.Values.Add(item);
			return item;
		}

		/// <summary>
		/// Follows the same pattern as LoadAttributes. Here the catch replaces cpr, so fast-path
		/// warnings are dropped, and a null dictionary returns an empty result.
		/// </summary>
		public ConfigParserResult<ExtraAttributeDataProviderSource> LoadDataProviderSources(Dictionary<string, string> pluginConfig, Type[] extraTypes)
		{
			var cpr = new ConfigParserResult<ExtraAttributeDataProviderSource>();
			if (pluginConfig != null)
			{
				try
				{
					var value = Deserialize<List<ExtraAttributeDataProviderSource>>(pluginConfig, nameof(Config.DataProviderSources), extraTypes, xs =>
					{
						BeforeDeserialize(xs, cpr.Warnings);
					});
					cpr.Values.AddRange(value ?? new List<ExtraAttributeDataProviderSource>());
				}
				catch (Exception)
				{
					var dataProvidersXml = pluginConfig[nameof(Config.DataProviderSources)];
					cpr = ParseDataProviders(dataProvidersXml, extraTypes);
				}
			}
			return cpr;
		}

		/// <summary>
		/// Mirrors ParseAttributes, naming failures by SourceName instead of Name.
		/// </summary>
		private ConfigParserResult<ExtraAttributeDataProviderSource> ParseDataProviders(string dataProvidersXml, Type[] extraTypes)
		{
			var result = new ConfigParserResult<ExtraAttributeDataProviderSource>();
			var xmlDoc = new XmlDocument();
			if (dataProvidersXml != null)
			{
				xmlDoc.LoadXml(dataProvidersXml);
			}
			var parentChildren = xmlDoc.DocumentElement?.ChildNodes.OfType<XmlElement>().ToArray();
			for (int i = 0; i < (parentChildren?.Length ?? 0); i++)
			{
				var child = parentChildren?[i];
				try
				{
					DeserializeExtraAttributeDataProviderSource(child?.OuterXml, extraTypes, result);
				}
				catch (Exception ex)
				{
					// Try detecting invalid editor config type to provide better error message.
					try
					{
						var parsedConfig = ElementChild(child, nameof(ExtraAttributeDataProviderSource.Config));
						if (parsedConfig != null)
						{
							// Remove the data source config element from the child XML.
							child.RemoveChild(parsedConfig);
							var configType = parsedConfig.GetAttribute("xsi:type");
							var parsedResult = DeserializeExtraAttributeDataProviderSource(child?.OuterXml, extraTypes, result);
							result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidDataSourceTypeFormat, parsedResult?.SourceName, configType));
							continue;
						}
					}
					catch (Exception innerEx)
					{
						ex = innerEx;
					}

					var providerCommonName = ElementInnerText(child, nameof(ExtraAttributeDataProviderSource.SourceName));
					result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidDataSourceFormat, providerCommonName));

					if (ex != null)
					{
						result.Errors.Add(ex);
					}
				}
			}
			return result;
		}

		private ExtraAttributeDataProviderSource DeserializeExtraAttributeDataProviderSource(string extraAttributeDefinitionXml, Type[] extraTypes, ConfigParserResult<ExtraAttributeDataProviderSource> result)
		{
			if (extraAttributeDefinitionXml == null)
			{
				return null;
			}
			var item = Storage.Deserialize<ExtraAttributeDataProviderSource>(extraAttributeDefinitionXml, extraTypes, xs =>
			{
				BeforeDeserialize(xs, result.Warnings);
			});
			if (item == null)
			{
				return null;
			}
			result.Values.Add(item);
			return item;
		}

		private static string ElementInnerText(XmlElement element, string childElementName)
		{
			return ElementChild(element, childElementName)?.InnerText;
		}

		/// <summary>
		/// Returns the first direct child element whose name matches exactly (case-sensitive), or
		/// null for a null element.
		/// </summary>
		private static XmlElement ElementChild(XmlElement element, string childElementName)
		{
			if (element == null)
			{
				return null;
			}
			var children = element.ChildNodes;
			if (children == null)
			{
				return null;
			}
			return children.OfType<XmlElement>().FirstOrDefault(a => string.Equals(childElementName, a?.Name));
		}

		/// <summary>
		/// Null, empty or whitespace values and missing keys give default(T). Storage.Deserialize
		/// exceptions propagate so the caller can fall back.
		/// </summary>
		private static T Deserialize<T>(Dictionary<string, string> pluginConfig, string key, Type[] extraTypes, Action<XmlSerializer> beforeDeserialize)
		{
			if (pluginConfig.TryGetValue(key, out var data) && data != null && !string.IsNullOrWhiteSpace(data))
			{
				return Storage.Deserialize<T>(data, extraTypes, beforeDeserialize);
			}

			return default(T);
		}
	}
}
