using System.Text.Json;
using System.Text.Json.Serialization;
using System.Reflection;
using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Custom JSON converter for enum values that respects EnumMemberAttribute values.
/// Converts enums to string representations using the EnumMemberAttribute value if available,
/// otherwise falls back to the default enum name.
/// </summary>
public class JsonStringEnumConverterEx<TEnum> : JsonConverter<TEnum> where TEnum: struct, Enum
{
    /// <summary>
    /// Both maps are built once in the constructor, so later reads and writes need no reflection.
    /// </summary>
    private readonly Dictionary<TEnum, string> _enumToString;
    private readonly Dictionary<string, TEnum> _stringToEnum;

    /// <summary>
    /// False: a null or unknown string is a <see cref="JsonException"/> instead of reading as the
    /// zero (default) member.
    /// </summary>
    private readonly bool _useDefaultMember = true;

    public JsonStringEnumConverterEx(bool ignoreCase = false, bool useDefaultMember = true)
    {
        _useDefaultMember = useDefaultMember;
        _enumToString = new Dictionary<TEnum, string>();    
        if (ignoreCase)
        {
            // With ignoreCase set, "Foo" and "foo" match the same member on read. Names that
            // differ only by case then make Add throw.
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

        foreach(TEnum temp in enumValues)
        {
            // Each value's name is looked up through its ToString name. Enum members that share
            // one value give the same name.
            var memberInfo = enumType.GetMember(temp.ToString())[0];
            var enumMemberAttribute =
                memberInfo.GetCustomAttributes(typeof(EnumMemberAttribute), false).Cast<EnumMemberAttribute>().FirstOrDefault();
            // Reading accepts both the member name and the attribute value. Add throws if an
            // attribute value repeats a name or another attribute value.
            _stringToEnum.Add(temp.ToString(), temp);
            if (enumMemberAttribute?.Value != null)
            {
                _enumToString.Add(temp, enumMemberAttribute.Value);
                _stringToEnum.Add(enumMemberAttribute.Value, temp);
            }
            else
            {
                // Members without an attribute are written under their plain name.
                _enumToString.Add(temp, temp.ToString());
            }
        }
    }

    public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, 
        JsonSerializerOptions options)
    { 
        // GetString throws on tokens that are not strings or null, such as numbers.
        string? value = reader.GetString();
        if (value == null && !_useDefaultMember)
            throw new JsonException($"null is not a value of {typeof(TEnum).Name}.");
        if (value == null)
        {
            // Both a null and an unknown string read as the zero value of the enum, not as an
            // error.
            return default(TEnum);
        }
        if (_stringToEnum.TryGetValue(value, out TEnum returnValue))
        {
            return returnValue;
        }

        if (!_useDefaultMember)
            throw new JsonException($"'{value}' is not a value of {typeof(TEnum).Name}.");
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

        // The indexer throws for a value that is not a defined member, such as a combined flags
        // value.
        writer.WriteStringValue(_enumToString[value]);
    }
}
