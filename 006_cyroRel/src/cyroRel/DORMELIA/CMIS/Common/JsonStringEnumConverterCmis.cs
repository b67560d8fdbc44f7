/*
 * Maps enum members to JSON strings and back, using a string Value from a member attribute named
 * CmisValueAttribute when there is one. The attribute is found by type name and read through
 * reflection. Both tables are built once in the constructor, so Read and Write only do dictionary
 * lookups.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Reflection;

namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Custom JSON converter for CMIS enum values that respects CmisValueAttribute values.
/// Converts enums to string representations using the CmisValueAttribute value if available,
/// otherwise falls back to the default enum name.
/// </summary>
public class JsonStringEnumConverterCmis<TEnum> : JsonConverter<TEnum> where TEnum: struct, Enum
{
    /// <summary>
    /// Write table: each member maps to its attribute value, or else to its own name.
    /// </summary>
    private readonly Dictionary<TEnum, string> _enumToString;
    /// <summary>
    /// Read table: both the member name and any attribute value map to the member, and ignoreCase
    /// affects only this table.
    /// </summary>
    private readonly Dictionary<string, TEnum> _stringToEnum;

    public JsonStringEnumConverterCmis(bool ignoreCase = false)
    {
        _enumToString = new Dictionary<TEnum, string>();    
        if (ignoreCase)
        {
            _stringToEnum = new Dictionary<string, TEnum>(StringComparer.OrdinalIgnoreCase);
        }
        else
        {
            _stringToEnum = new Dictionary<string, TEnum>();    
        }
        
        // Get the Type of the enum
        Type enumType = typeof(TEnum);

        // Get all the values of the enum
        TEnum[] enumValues = Enum.GetValues<TEnum>();
        
        // The attribute type and its Value property are resolved from the first decorated member
        // and reused for every later member.
        Type? customAttributeType = null;
        PropertyInfo? customAttributePropInfo = null;

        foreach(TEnum temp in enumValues)
        {
            var memberInfo = enumType.GetMember(temp.ToString())[0];
            var customAttribute =
                memberInfo.GetCustomAttributes(false)?.FirstOrDefault(o => o.GetType().Name == "CmisValueAttribute");

            if (customAttribute != null)
            { 
                if (customAttributeType == null)
                {
                    customAttributeType = customAttribute.GetType();
                }
                if (customAttributePropInfo == null)
                {
                    customAttributePropInfo = customAttributeType.GetProperty("Value", typeof(string));
                }
            }
            // An attribute with no readable string Value leaves the member on its plain name.
            string? customAttributeValue = customAttribute != null && customAttributePropInfo != null
                ? customAttributePropInfo.GetValue(customAttribute) as string 
                : null;
            // Add throws ArgumentException when an attribute value repeats another member's name
            // or value, and with ignoreCase this includes matches that differ only by case.
            _stringToEnum.Add(temp.ToString(), temp);
            if (customAttributeValue != null)
            {
                _enumToString.Add(temp, customAttributeValue);
                _stringToEnum.Add(customAttributeValue, temp);
            }
            else
            {
                _enumToString.Add(temp, temp.ToString());
            }
        }
    }

    /// <summary>
    /// A null string or an unknown string reads as default(TEnum), the zero value.
    /// </summary>
    public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, 
        JsonSerializerOptions options)
    { 
        string? value = reader.GetString();
        if (value == null)
        {
            return default(TEnum);
        }
        if (_stringToEnum.TryGetValue(value, out TEnum returnValue))
        {
            return returnValue;
        }

        return default(TEnum);
    }

    public override void Write(Utf8JsonWriter writer, TEnum value, 
        JsonSerializerOptions options)
    {
        // Write the enum value as a string
        if (writer == null)
        {
            throw new ArgumentNullException(nameof(writer));
        }

        // An undefined value such as (TEnum)99 is not in the table and throws
        // KeyNotFoundException.
        writer.WriteStringValue(_enumToString[value]);
    }
}
