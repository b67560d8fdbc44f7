/*
 * Turns XML strings stored in a plugin configuration dictionary under "Attributes" and
 * "DataProviderSources" into lists of attribute definitions and data provider sources, returned
 * with their warnings and errors. Each loader first tries to deserialize the whole collection in
 * one pass. If that throws, it loads the XML document and deserializes each child element on its
 * own, so one bad entry does not lose the others. A failing element is retried with its Config
 * child removed; if that also fails, only a warning naming the entry and the exception are
 * recorded. Serializer events for unknown elements and unreferenced objects become warnings
 * throughout.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Result type container for the ConfigParser class.
    /// </summary>
    public class ConfigParserResult<T>
    {
        /// <summary>
        /// Parsing result
        /// </summary>
        public List<T> Values { get; }

        /// <summary>
        /// Non blocking warnings
        /// </summary>
        public List<string> Warnings { get; }

        /// <summary>
        /// Parsing errors
        /// </summary>
        public List<Exception> Errors { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigParserResult&lt;t&gt;"/> class.
        /// </summary>
        public ConfigParserResult(IEnumerable<T> values = null, IEnumerable<string> warnings = null, IEnumerable<Exception> errors = null)
        {
            // Each sequence is copied into a fresh list and null yields an empty one, so Values,
            // Warnings and Errors are never null and the parse methods can append to them
            // directly.
            Values = values?.ToList() ?? new List<T>();
            Warnings = warnings?.ToList() ?? new List<string>();
            Errors = errors?.ToList() ?? new List<Exception>();
        }
    }

    /// <summary>
    /// Parsing helper methods for the plugin configuration.
    /// </summary>
    public class ConfigParser : IConfigParser
    {
        /// <summary>
        /// Wires the serializer's UnknownElement and UnreferencedObject events so that content the
        /// serializer would otherwise skip is reported as a warning. The handlers capture the
        /// warnings list, so it must belong to the result being filled. This is passed as the
        /// callback to Storage.Deserialize and deserialize.
        /// </summary>
        private void beforeDeserialize(XmlSerializer xs, List<string> warnings)
        {
            // The element name is read with ?. so an event without an element still yields a
            // message with its line number and position.
            xs.UnknownElement += new XmlElementEventHandler((s, e) => warnings.Add(string.Format(Localization.ExtraAttributes_InvalidUnknownElementFormat, e.Element?.Name, e.LineNumber, e.LinePosition)));
            xs.UnreferencedObject += new UnreferencedObjectEventHandler((s, e) => warnings.Add("Found unreferenced object with id: " + e.UnreferencedId + "."));
        }

        #region ExtraAttributeDefinition



        /// <summary>
        /// Reads the "Attributes" entry. A null configuration, a missing key or a blank value all
        /// give an empty result with no warnings; for example, a dictionary holding only
        /// "DataProviderSources" returns zero values.
        /// </summary>
        public ConfigParserResult<ExtraAttributeDefinition> LoadAttributes(Dictionary<string, string> pluginConfig, Type[] extraTypes)
        {
            if (pluginConfig == null)
            {
                return new ConfigParserResult<ExtraAttributeDefinition>(null, null, null);
            }

            // Fast path: deserialize the whole collection at once. Any exception discards this
            // partial result, including its warnings, and switches to per-element parsing.
            try
            {
                var result = new ConfigParserResult<ExtraAttributeDefinition>(null, null, null);
                var config = deserialize<ExtraAttributeDefinitionCollection>(pluginConfig, "Attributes", extraTypes, xs => beforeDeserialize(xs, result.Warnings));
                // A collection whose Attributes list is null adds nothing rather than failing.
                result.Values.AddRange(config?.Attributes ?? new List<ExtraAttributeDefinition>());
                return result;
            }
            catch
            {
                //fall back to reading everything manually.
                string attributesXml = pluginConfig["Attributes"];
                // Exceptions raised inside the fallback, such as from loading malformed XML, are
                // not caught here and reach the caller.
                return parseAttributes(attributesXml, extraTypes);
            }
        }

        /// <summary>
        /// Parses the root's child elements one by one, each through up to three stages: full
        /// deserialization, deserialization without its Config child, then recording a warning and
        /// error. Example: with three children where the second has a Config of a type not among
        /// extraTypes, Values gets the first entry, the second without its config plus a warning
        /// naming that type, and the third. No error is added for the second because it was
        /// recovered.
        /// </summary>
        private ConfigParserResult<ExtraAttributeDefinition> parseAttributes(string attributesXml, Type[] extraTypes)
        {
            var result = new ConfigParserResult<ExtraAttributeDefinition>(null, null, null);
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(attributesXml);
            // Only element children count; comments, whitespace and text between entries are
            // skipped.
            var attributeElements = doc.DocumentElement.ChildNodes.OfType<System.Xml.XmlElement>().ToArray();
            for (int i = 0; i < attributeElements?.Length; i++)
            {
                Exception err = null;
                var attributeElement = attributeElements[i];

                try
                {
                    //Deserialize with support for Custom configs.
                    deserializeExtraAttributeDefinition(attributeElement.OuterXml, extraTypes, result);
                    // On success the value was already added to result inside the helper, so go
                    // straight to the next element.
                    continue;
                }
                catch (Exception ex)
                {
                    err = ex;
                }

                //remove Config tag and try to deserialize again (so we can at least read the others).
                try
                {
                    // Without a Config child there is nothing to strip, so control falls to the
                    // last stage with the first exception still in err.
                    var configTag = elementChild(attributeElement, "Config");
                    if (configTag != null)
                    {
                        // Removing the child changes the element in the loaded document; the last
                        // stage reads Name from this same element, which does not depend on
                        // Config.
                        attributeElement.RemoveChild(configTag);
                        // The type is read from the removed node so the warning can say which
                        // config type could not be loaded.
                        var configType = configTag.GetAttribute("xsi:type");
                        var extraAttributeDefinition = deserializeExtraAttributeDefinition(attributeElement.OuterXml, extraTypes, result);
                        result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidFieldEditorTypeFormat, extraAttributeDefinition.Name, configType));
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // Replaces the first exception, so the error recorded is the one from the
                    // retry without Config.
                    err = ex;
                }

                //manually read everything
                var fieldName = elementInnerText(attributeElement, "Name");
                // The warning names the entry by the text of its Name child, which is null if that
                // child is absent; the entry itself is not added to Values.
                result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidFieldFormat, fieldName));
                if (err != null)
                {
                    result.Errors.Add(err);
                }
            }

            return result;
        }

        private ExtraAttributeDefinition deserializeExtraAttributeDefinition(string extraAttributeDefinitionXml, Type[] extraTypes, ConfigParserResult<ExtraAttributeDefinition> result)
        {
            // The value is added only after deserialization returns, so a throwing call leaves
            // Values unchanged and the caller can retry the same element.
            var config = Storage.Deserialize<ExtraAttributeDefinition>(extraAttributeDefinitionXml, extraTypes, xs => beforeDeserialize(xs, result.Warnings));
            result.Values.Add(config);
            return config;
        }

        /// <summary>
        /// Manually reads all fields
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="extraTypes">Additional config types used target the config</param>
        /// <param name="result">Parsing result</param>
        /// <remarks>No longer in use.</remarks>
        [Obsolete("Currently not in use", true)]
        private void parseExtraAttributeDefinition(System.Xml.XmlElement element, Type[] extraTypes, ConfigParserResult<ExtraAttributeDefinition> result)
        {
            var definition = new ExtraAttributeDefinition();
            definition.Name = elementInnerText(element, "Name");
            definition.Format = elementInnerText(element, "Format");
            definition.Header = elementInnerText(element, "Header");
            definition.FormatParam = elementInnerText(element, "FormatParam");

            var xml = elementOuterXml(element, "Config");
            result.Warnings.Add("Unable to load the ExtraAttributeDefinition field " + definition.Name + " config: " + xml);
            definition.Config = null;

            definition.IsReadonly = toBool(elementInnerText(element, "IsReadonly"));
            var isReadOnlyExpression = elementChild(element, "IsReadonlyExpression");
            if (isReadOnlyExpression != null)
            {
                var readOnlyExpression = elementInnerText(isReadOnlyExpression, "Value");
                definition.IsReadonlyExpression = new ExtraAttributeDefinitionBooleanExpression() { Value = readOnlyExpression };
            }

            definition.IsRequired = toBool(elementInnerText(element, "IsRequired"));

            var isRequiredExpression = elementChild(element, "IsRequiredExpression");
            if (isRequiredExpression != null)
            {
                var requiredExpression = elementInnerText(isRequiredExpression, "Value");
                definition.IsRequiredExpression = new ExtraAttributeDefinitionBooleanExpression() { Value = requiredExpression };
            }

            definition.MaxLength = toInt(elementInnerText(element, "MaxLength"));
            definition.DataSourceName = elementInnerText(element, "DataSourceName");

            result.Values.Add(definition);
        }



        #endregion

        #region ExtraAttributeDataProviderSource



        /// <summary>
        /// Same flow as LoadAttributes for the "DataProviderSources" entry, except the XML is
        /// deserialized directly as a list of sources rather than as a wrapping collection.
        /// </summary>
        public ConfigParserResult<ExtraAttributeDataProviderSource> LoadDataProviderSources(Dictionary<string, string> pluginConfig, Type[] extraTypes)
        {
            if (pluginConfig == null)
            {
                return new ConfigParserResult<ExtraAttributeDataProviderSource>(null, null, null);
            }

            try
            {
                var result = new ConfigParserResult<ExtraAttributeDataProviderSource>(null, null, null);
                var sources = deserialize<List<ExtraAttributeDataProviderSource>>(pluginConfig, "DataProviderSources", extraTypes, xs => beforeDeserialize(xs, result.Warnings));
                result.Values.AddRange(sources ?? new List<ExtraAttributeDataProviderSource>());
                return result;
            }
            catch
            {
                //fall back to reading everything manually.
                string dataProvidersXml = pluginConfig["DataProviderSources"];
                return parseDataProviders(dataProvidersXml, extraTypes);
            }
        }

        /// <summary>
        /// Mirrors parseAttributes for data provider sources: each child element is tried whole,
        /// then without Config, then reported by its SourceName with a warning and the last
        /// exception.
        /// </summary>
        private ConfigParserResult<ExtraAttributeDataProviderSource> parseDataProviders(string dataProvidersXml, Type[] extraTypes)
        {
            var result = new ConfigParserResult<ExtraAttributeDataProviderSource>(null, null, null);
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(dataProvidersXml);
            var sourcesElements = doc.DocumentElement.ChildNodes.OfType<System.Xml.XmlElement>().ToArray();
            for (int i = 0; i < sourcesElements?.Length; i++)
            {
                Exception err = null;
                var sourceElement = sourcesElements[i];

                try
                {
                    //Deserialize with support for Custom configs.
                    deserializeExtraAttributeDataProviderSource(sourceElement.OuterXml, extraTypes, result);
                    continue;
                }
                catch (Exception ex)
                {
                    err = ex;
                }

                //remove Config tag and try to deserialize again (so we can at least read the others).
                try
                {
                    var configTag = elementChild(sourceElement, "Config");
                    if (configTag != null)
                    {
                        sourceElement.RemoveChild(configTag);
                        var configType = configTag.GetAttribute("xsi:type");
                        var extraAttributeDataProviderSource = deserializeExtraAttributeDataProviderSource(sourceElement.OuterXml, extraTypes, result);
                        // The warning identifies the source by SourceName and the Config type that
                        // failed.
                        result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidDataSourceTypeFormat, extraAttributeDataProviderSource.SourceName, configType));
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    err = ex;
                }

                //manually read everything
                var dataSourceName = elementInnerText(sourceElement, "SourceName");
                // Reaching here means both attempts failed, or there was no Config to strip; the
                // source is left out of Values.
                result.Warnings.Add(string.Format(Localization.ExtraAttributes_InvalidDataSourceFormat, dataSourceName));
                if (err != null)
                {
                    result.Errors.Add(err);
                }
            }

            return result;
        }

        /// <summary>
        /// Same contract as deserializeExtraAttributeDefinition: the value reaches result only when
        /// deserialization succeeds.
        /// </summary>
        private ExtraAttributeDataProviderSource deserializeExtraAttributeDataProviderSource(string extraAttributeDefinitionXml, Type[] extraTypes, ConfigParserResult<ExtraAttributeDataProviderSource> result)
        {
            var config = Storage.Deserialize<ExtraAttributeDataProviderSource>(extraAttributeDefinitionXml, extraTypes, xs => beforeDeserialize(xs, result.Warnings));
            result.Values.Add(config);
            return config;
        }

        /// <summary>
        /// Manually reads all fields
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="extraTypes">Additional config types used target the config</param>
        /// <param name="result">Parsing result</param>
        /// <remarks>No longer in use.</remarks>
        [Obsolete("Currently not in use", true)]
        private void parseExtraAttributeDataProviderSource(System.Xml.XmlElement element, Type[] extraTypes, ConfigParserResult<ExtraAttributeDataProviderSource> result)
        {
            var definition = new ExtraAttributeDataProviderSource();
            definition.SourceName = elementInnerText(element, "SourceName");
            definition.IsReadonly = toBool(elementInnerText(element, "IsReadonly"));
            definition.DataProviderName = elementInnerText(element, "DataProviderName");

            var xml = elementOuterXml(element, "Config");
            result.Warnings.Add("Unable to load the ExtraAttributeDataProviderSource " + definition.DataProviderName + " config: " + xml);

            result.Values.Add(definition);
        }



        #endregion

        /// <summary>
        /// Returns null when the child is missing, so callers get null rather than an exception.
        /// </summary>
        private string elementInnerText(System.Xml.XmlElement element, string childElementName)
        {
            return elementChild(element, childElementName)?.InnerText;
        }

        private string elementOuterXml(System.Xml.XmlElement element, string childElementName)
        {
            return elementChild(element, childElementName)?.OuterXml;
        }

        /// <summary>
        /// Finds the first direct child element whose qualified Name equals childElementName by
        /// ordinal comparison, so a prefixed name such as "x:Config" would not match "Config".
        /// Deeper descendants are not searched. Returns null for a null element or when nothing
        /// matches.
        /// </summary>
        private System.Xml.XmlElement elementChild(System.Xml.XmlElement element, string childElementName)
        {
            if (element == null) return null;
            var children = element.ChildNodes;
            if (children == null) return null;
            var childElements = children.OfType<System.Xml.XmlElement>();
            var attributeElement = childElements.FirstOrDefault(a => string.Equals(childElementName, a?.Name));
            return attributeElement;
        }

        [Obsolete("Currently not in use", true)]
        private static int toInt(string v)
        {
            if (!int.TryParse(v, out var i)) return default(int);
            return i;
        }

        [Obsolete("Currently not in use", true)]
        private static bool toBool(string v)
        {
            if (!bool.TryParse(v, out var b)) return default(bool);
            return b;
        }

        /// <summary>
        /// Shared lookup for both loaders. It returns default(T) when the key is absent or its
        /// value is empty or whitespace. Otherwise it hands the XML and the event-wiring callback
        /// to Storage.Deserialize, whose exceptions propagate to the loader's fallback.
        /// </summary>
        private T deserialize<T>(Dictionary<string, string> pluginConfig, string key, Type[] extraTypes, Action<XmlSerializer> beforeDeserialize)
        {
            if (pluginConfig.TryGetValue(key, out var xml))
            {
                if (!string.IsNullOrWhiteSpace(xml))
                {
                    return Storage.Deserialize<T>(xml, extraTypes, beforeDeserialize);
                }
            }

            return default(T);
        }
    }

    /// <summary>
    /// IConfigParser helper methods for the plugin configuration.
    /// </summary>
    public interface IConfigParser
    {
        /// <summary>
        /// Converts the Attributes plugin config setting into a list of <see cref="ExtraAttributeDefinition"/>.
        /// </summary>
        /// <param name="pluginConfig">The plugin configuration</param>
        /// <param name="extraTypes">Additional config types used target the config</param>
        /// <returns>Parsing result</returns>
        ConfigParserResult<ExtraAttributeDefinition> LoadAttributes(Dictionary<string, string> pluginConfig, Type[] extraTypes);

        /// <summary>
        /// Converts the Datasources plugin config setting into a list of <see cref="ExtraAttributeDataProviderSource"/>.
        /// </summary>
        /// <param name="pluginConfig">The plugin configuration</param>
        /// <param name="extraTypes">Additional config types used target the config</param>
        /// <returns>Parsing result</returns>
        ConfigParserResult<ExtraAttributeDataProviderSource> LoadDataProviderSources(Dictionary<string, string> pluginConfig, Type[] extraTypes);
    }
}
