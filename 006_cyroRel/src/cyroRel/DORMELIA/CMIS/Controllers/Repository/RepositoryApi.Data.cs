/*
 * Merges, converts and serializes CMIS property values against an object type and its secondary
 * types. ConvertStringToObject turns incoming string lists into typed values, DataMerge copies new
 * values into stored data, and DataSerialize writes values as an XML document under a "root"
 * element, with multi-valued properties as repeated "value" children. Each of these looks up a key
 * first in the primary type's definitions and then in additional or fetched secondary types,
 * throwing propertyNotDefined when neither defines it. Conversion and merging also reject values
 * for properties that are not updatable. ReadValues and ConvertFromString parse "value" children
 * back into typed lists, mirroring ConvertToString.
 */
using System.Collections.Immutable;
using System.Data;
using System.Text;
using System.Xml;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi
{
	/// <summary>
	/// Writes every entry of newData into existingData, overwriting keys already there, and returns
	/// null when newData is null. Keys unknown to typeDefinition are resolved through fetchTypes.
	/// The secondary types that own such keys are returned, de-duplicated by IdDb, or null if none
	/// was needed. existingData is changed entry by entry, so an exception partway leaves the
	/// earlier keys already written. With checkUpdatability, readonly and oncreate properties throw
	/// invalidArgument.
	/// </summary>
	public static List<TypeDefinition>? DataMerge(IDictionary<string, object?> existingData, IDictionary<string, object?>? newData, TypeDefinition typeDefinition, bool checkUpdatability, Func<List<TypeDefinition>?>? fetchTypes = null)
	{
		if (typeDefinition == null) throw new ArgumentNullException(nameof(typeDefinition));
		if (existingData == null) throw new ArgumentNullException(nameof(existingData));
		if (newData == null)
			return null;

		List<TypeDefinition> types = new List<TypeDefinition>();
		Dictionary<string, PropertyDefinition>? propertyMap = null;
		PropertyDefinition? propDef = null;
		foreach (var p in newData)
		{
			if (typeDefinition == null || typeDefinition.PropertyDefinitions == null || !typeDefinition.PropertyDefinitions.TryGetValue(p.Key, out propDef) || propDef == null)
			{
				if (fetchTypes == null)
					throw new CmisException(CmisErrorType.propertyNotDefined, $"The property '{p.Key}' is not defined in the type '{typeDefinition?.Id ?? "unknownType"}'!");
				// The secondary-type map is built lazily, at most once per call, and only when the
				// first unknown key appears.
				if (propertyMap == null)
					propertyMap = FetchSecondaryTypes(fetchTypes);
				if (!propertyMap.TryGetValue(p.Key, out var propDef2))
					throw new CmisException(CmisErrorType.propertyNotDefined, $"The property '{p.Key}' is not defined in the type '{typeDefinition?.Id ?? "unknownType"} and not in the secondary types'!");
				propDef = propDef2;
				// The owning type is collected only if the reference still yields a target;
				// otherwise the value is still merged but its type is not reported.
				var t = (propDef.TypeDefinition != null && propDef.TypeDefinition.TryGetTarget(out var tx)) ? tx : null;
				if (t != null)
					types.Add(t);
			}

			if (checkUpdatability && (propDef.Updatability == Updatability.@readonly || propDef.Updatability == Updatability.oncreate))
				throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the object, because the property '{p.Key}' is not updatable (Updatability: {propDef.Updatability}, Value: '{p.Value}'.");

			existingData[p.Key] = p.Value;
		}


		// Example: two keys from the same secondary type add that type twice, and DistinctBy on
		// IdDb returns it once.
		if (types.Count > 0)
			return types.DistinctBy(t => t.IdDb).ToList();

		return null;
	}

	/// <summary>
	/// Flattens the property definitions of all fetched types into one map keyed by property id. If
	/// two types define the same key, the later type in the list wins. A null result from
	/// fetchTypes gives an empty map, so every lookup then fails with propertyNotDefined.
	/// </summary>
	private static Dictionary<string, PropertyDefinition>? FetchSecondaryTypes(Func<List<TypeDefinition>?>? fetchTypes)
	{
		var secTypes = fetchTypes() ?? new List<TypeDefinition>();
		var propertyMap = new Dictionary<string, PropertyDefinition>();
		foreach (var t in secTypes)
		{
			if (t.PropertyDefinitions != null)
			{
				foreach (var pd in t.PropertyDefinitions)
				{
					propertyMap[pd.Key] = pd.Value;
				}
			}
		}

		return propertyMap;
	}

	/// <summary>
	/// Converts a list of properties (provided from the CMIS API) to a dictionary of values (which can later be serialized).
	/// 
	/// The conversion occur depending on the type property definition.
	/// If prop value is NULL, the field will not be added to the returning dictionary.
	/// </summary>
	public static Dictionary<string, object?> ConvertStringToObject(IDictionary<string, IReadOnlyList<string?>?> properties, bool? checkUserDataForCreate, TypeDefinition typeDefinition, List<TypeDefinition>? additionalTypes = null)
	{
		PropertyDefinition? propDef = null;
		if (typeDefinition == null) throw new ArgumentNullException(nameof(typeDefinition));

		var retVal = new Dictionary<string, object?>();
		if (properties == null || properties.Count == 0)
			return retVal;

		// Ensures cmis:secondaryObjectTypeIds is present. An existing value that is a string
		// sequence is kept; otherwise it is set to the non-empty ids of all additionalTypes. This
		// writes into the caller's dictionary, and the key must then resolve like any other
		// property or the loop below throws.
		if (additionalTypes != null)
		{
			HashSet<string>? addProps = null;
			if (properties.TryGetValue("cmis:secondaryObjectTypeIds", out var value) && value is IEnumerable<string> sTypes)
			{
				addProps = new HashSet<string>(sTypes);
			}
			else
			{
				addProps = new HashSet<string>();

				additionalTypes.ForEach(t =>
				{
					if (!string.IsNullOrEmpty(t.Id))
						addProps.Add(t.Id);
				});
				properties["cmis:secondaryObjectTypeIds"] = addProps.ToImmutableList();
			}
		}

		foreach (var p in properties)
		{
			if (typeDefinition == null ||
				typeDefinition.PropertyDefinitions == null ||
				!typeDefinition.PropertyDefinitions.TryGetValue(p.Key, out propDef) || propDef == null)
			{
				// Look in the additional types
				if (additionalTypes == null)
					throw new CmisException(CmisErrorType.propertyNotDefined, $"The property '{p.Key}' is not defined in the type '{typeDefinition?.Id ?? "unknownType"}'!");

				propDef = null;
				// The first additional type that defines the key wins, unlike FetchSecondaryTypes,
				// where the last one wins.
				foreach (var at in additionalTypes)
				{
					if (at.PropertyDefinitions != null && at.PropertyDefinitions.TryGetValue(p.Key, out var propDef2))
					{
						propDef = propDef2;
						break;
					}
				}

				if (propDef == null)
					throw new CmisException(CmisErrorType.propertyNotDefined, $"The property '{p.Key}' is not defined in the type '{typeDefinition?.Id ?? "unknownType"} and not in the secondary types'!");
			}

			// Null values are skipped entirely: they get no updatability check and no entry in the
			// result.
			if (p.Value != null)
			{
				// A value of true (create) rejects only readonly properties, false (update) also
				// rejects oncreate ones, and null skips the check.
				if (checkUserDataForCreate == true)
				{
					if (propDef.Updatability == Updatability.@readonly)
						throw new CmisException(CmisErrorType.invalidArgument, $"Unable to create the object, because the property '{p.Key}' is not updatable (Updatability: {propDef.Updatability}, Value: '{p.Value}'.");
				}
				else if (checkUserDataForCreate == false)
				{
					if (propDef.Updatability == Updatability.@readonly || propDef.Updatability == Updatability.oncreate)
						throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the object, because the property '{p.Key}' is not updatable (Updatability: {propDef.Updatability}, Value: '{p.Value}'.");
				}
				var val = propDef.ChangeType(p.Value, true);
				retVal[p.Key] = val;
			}
		}

		return retVal;
	}

	/// <summary>
	/// Returns null when properties is null or empty, or when no property produced an element, for
	/// example when all values are null or all keys are among the four skipped below. The type's
	/// required fields must be present as keys, even with null values. This is checked before the
	/// emptiness test, so a null dictionary throws when the type has required fields.
	/// </summary>
	public static string? DataSerialize(IDictionary<string, object?> properties, TypeDefinition typeDefinition, bool? forCreate, List<TypeDefinition>? additionalTypes = null, bool ignoreUntyped = false)
	{
		PropertyDefinition? propDef = null;
		if (typeDefinition == null) throw new ArgumentNullException(nameof(typeDefinition));

		// Fills cmis:secondaryObjectTypeIds the same way ConvertStringToObject does, again writing
		// into the caller's dictionary.
		if (additionalTypes != null && properties != null)
		{
			HashSet<string>? addProps = null;
			if (properties.TryGetValue("cmis:secondaryObjectTypeIds", out var value) && value is IEnumerable<string> sTypes)
			{
				addProps = new HashSet<string>(sTypes);
			}
			else
			{
				addProps = new HashSet<string>();

				additionalTypes.ForEach(t =>
				{
					if (!string.IsNullOrEmpty(t.Id))
						addProps.Add(t.Id!);
				});
				properties["cmis:secondaryObjectTypeIds"] = addProps.ToImmutableList();
			}
		}

		var reqFields = typeDefinition.GetRequiredFields();
		if (reqFields != null && reqFields.Count > 0)
		{
			if (properties == null)
				throw new CmisException(CmisErrorType.invalidArgument, $"The type '{typeDefinition.Id}' requires fields to be set ({string.Join(',', reqFields)})!");
			foreach (var req in reqFields)
			{
				if (!properties.ContainsKey(req))
					throw new CmisException(CmisErrorType.invalidArgument, $"The type '{typeDefinition.Id}' requires '{req}' to be set!");
			}
		}

		if (properties == null || properties.Count == 0)
			return null;

		var sb = new StringBuilder();
		var settings = new XmlWriterSettings
		{
			Indent = true,
			Encoding = Encoding.UTF8,
			NamespaceHandling = NamespaceHandling.OmitDuplicates,
			OmitXmlDeclaration = false
		};

		var hasValues = false;
		using (var writer = XmlWriter.Create(sb, settings))
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("root");

			// The returned map supplies the prefix for each XmlNamespaceId when namespaced
			// elements are written below.
			var nsMap = XmlGenerateNamespaces(writer, typeDefinition, additionalTypes);

			foreach (var p in properties)
			{
				// These four keys never appear in the XML, even when they are defined on the type.
				if (p.Key == "cmis:objectTypeId" || p.Key == "cmis:name" || p.Key == "cmis:objectId" || p.Key == "cmis:description")
					continue;

				if (p.Value == null)
					continue;

				if (typeDefinition == null || typeDefinition.PropertyDefinitions == null ||
					!typeDefinition.PropertyDefinitions.TryGetValue(p.Key, out propDef) || propDef == null)
				{
					// Look in the additional types
					if (additionalTypes == null)
						throw new CmisException(CmisErrorType.propertyNotDefined, $"The property '{p.Key}' is not defined in the type '{typeDefinition?.Id ?? "unknownType"}'!");

					propDef = null;
					foreach (var at in additionalTypes)
					{
						if (at.PropertyDefinitions != null && at.PropertyDefinitions.TryGetValue(p.Key, out var propDef2))
						{
							propDef = propDef2;
							break;
						}
					}

					if (propDef == null)
					{
						// ignoreUntyped only takes effect when additionalTypes is non-null.
						// Without additional types, an unknown key has already thrown.
						if (ignoreUntyped)
							continue;
						throw new CmisException(CmisErrorType.propertyNotDefined, $"The property '{p.Key}' is not defined in the type '{typeDefinition?.Id ?? "unknownType"} and not in the secondary types'!");
					}
				}

				hasValues = true;
				if (string.IsNullOrEmpty(propDef.XmlNamespace))
				{
					writer.WriteStartElement(propDef.XmlLocalName);
				}
				else
				{
					var ns = nsMap[propDef.XmlNamespaceId];
					writer.WriteStartElement(ns, propDef.XmlLocalName, propDef.XmlNamespace);
				}

				// A multi-valued property becomes one "value" child per item; a single value is
				// written directly as element content.
				if (propDef.IsMulti)
				{
					WriteValues(writer, p.Value);
				}
				else
				{
					writer.WriteValue(p.Value);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndDocument();
		}

		if (!hasValues)
			return null;

		return sb.ToString();
	}

	/// <summary>
	/// Dispatches on DbType to a typed list reader. Any other DbType returns null without consuming
	/// the element, leaving the reader where it was.
	/// </summary>
	private static object? ReadValues(XmlReader reader, DbType type)
	{
		switch (type)
		{
			case DbType.Boolean:
				return ReadValues<bool>(reader);

			case DbType.String:
				return ReadValues<string>(reader);

			case DbType.Int32:
				return ReadValues<int>(reader);

			case DbType.DateTime:
				return ReadValues<DateTime>(reader);

			case DbType.Decimal:
				return ReadValues<decimal>(reader);

			default:
				return null;
		}
	}

	/// <summary>
	/// Expects the reader on the property element and consumes it up to and including its end tag.
	/// The loop stops at the first node that is not a "value" element. Empty values are dropped, so
	/// &lt;p&gt;&lt;value&gt;1&lt;/value&gt;&lt;value/&gt;&lt;/p&gt; read as int gives [1].
	/// </summary>
	private static List<T> ReadValues<T>(XmlReader reader)
	{
		// IsEmptyElement must be read before ReadStartElement moves past the element. A
		// self-closing element has no end tag, so ReadEndElement is skipped for it.
		var isEmpty = reader.IsEmptyElement;
		reader.ReadStartElement();
		var result = new List<T>();
		if (!isEmpty)
		{
			while (reader.NodeType == XmlNodeType.Element && reader.LocalName == "value")
			{
				var value = reader.ReadElementContentAsString();
				if (!string.IsNullOrEmpty(value))
					result.Add(ConvertFromString<T>(value));
			}

			reader.ReadEndElement();
		}

		return result;
	}

	private static T ConvertFromString<T>(string value)
	{
		// RoundtripKind keeps the DateTime Kind (Utc, Local or Unspecified) intact, matching
		// ConvertToString.
		object val = typeof(T) switch
		{
			var type when type == typeof(string) => value,
			var type when type == typeof(bool) => XmlConvert.ToBoolean(value),
			var type when type == typeof(int) => XmlConvert.ToInt32(value),
			var type when type == typeof(decimal) => XmlConvert.ToDecimal(value),
			var type when type == typeof(DateTime) => XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind),
			_ => throw new NotSupportedException($"Type '{typeof(T)}' is not supported.")
		};
		return (T)val;
	}

	private static void WriteValues(XmlWriter writer, object? value)
	{
		if (value == null)
			return;

		// A string is an IEnumerable of chars, so it is excluded explicitly. A scalar given for a
		// multi-valued property becomes a single "value" element.
		if (value is not System.Collections.IEnumerable sequence ||
			value is string)
		{
			WriteValueElement(writer, value);
			return;
		}

		foreach (var item in sequence)
		{
			WriteValueElement(writer, item);
		}
	}

	private static void WriteValueElement(XmlWriter writer, object? value)
	{
		writer.WriteStartElement("value");
		// A null item in a sequence becomes an empty "value" element, which ReadValues later
		// drops.
		if (value != null)
		{
			writer.WriteString(ConvertToString(value));
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Formats values in XML Schema form independent of culture, for example true as "true" and
	/// 1.5m as "1.5". Any other type throws NotSupportedException.
	/// </summary>
	private static string ConvertToString(object value)
	{
		return value switch
		{
			bool boolValue => XmlConvert.ToString(boolValue),
			int intValue => XmlConvert.ToString(intValue),
			decimal decValue => XmlConvert.ToString(decValue),
			DateTime dateValue => XmlConvert.ToString(dateValue, XmlDateTimeSerializationMode.RoundtripKind),
			string stringValue => stringValue,
			_ => throw new NotSupportedException($"Type '{value.GetType()}' is not supported.")
		};
	}
}
