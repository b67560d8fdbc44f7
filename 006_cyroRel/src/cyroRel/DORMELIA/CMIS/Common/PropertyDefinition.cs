/*
 * Describes one property of a type definition and converts that property's string values into
 * typed .NET values and back. Setting Id splits it at its last colon into XML namespace and local
 * name parts, which stay fixed after initialization. GetDataType and GetDataDbType map
 * PropertyType to a CLR type and a database type. The ChangeType overloads parse a single string
 * or a string list, with Cardinality deciding whether a scalar or a list comes back, and
 * ChangeTypeToForm formats typed values as invariant strings. Prepare attaches the owning type
 * definition through a weak reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml;

namespace cyroRel.DORMELIA.CMIS.Common
{
  public class PropertyDefinition
  {
    /// <summary>Member-wise copy (the callers change Inherited on the copy, not on a cached definition).</summary>
    public PropertyDefinition CreateCopy() => (PropertyDefinition)MemberwiseClone();

    /// <summary>
    /// Starts empty rather than null, so an instance whose Id is never set reports an empty Id,
    /// matching the empty XML name defaults below.
    /// </summary>
    private string id = string.Empty;

    [JsonIgnore]
    [IgnoreDataMember]
    public bool SkipDbSave { get; set; }

    public string? Id
    {
      get => id;
      init
      {
        id = value;

        // A null id yields 0, and so does a leading colon, so both take the else branch; for
        // example ":a" keeps ":a" as its local name. "cmis:name" gives namespace id "cmis" and
        // local name "name".
        var pos = id?.LastIndexOf(':') ?? 0;
        if (pos > 0)
        {
          XmlNamespaceId = id!.Substring(0, pos);
          // EncodeLocalName escapes characters that are not valid in an XML name, so XmlNamespace
          // can differ from XmlNamespaceId.
          XmlNamespace = XmlConvert.EncodeLocalName(XmlNamespaceId);
          XmlLocalName = id.Substring(pos + 1);
          XmlFullName = XmlNamespace + ":" + XmlLocalName;
        }
        else
        {
          XmlNamespace = string.Empty;
          XmlNamespaceId = string.Empty;
          XmlLocalName = id ?? string.Empty;
          XmlFullName = id ?? string.Empty;
        }
      }
    }

    public string? LocalName { get; init; }

    public string? LocalNamespace { get; set; }

    public string? DisplayName { get; set; }

    public string? QueryName => Id;

    public string? Description { get; set; }

    public PropertyType PropertyType { get; set; } = PropertyType.@string;

    public Cardinality Cardinality { get; set; }

    public Updatability Updatability { get; set; }

    public bool Inherited { get; set; }

    public bool Required { get; set; }

    public bool Queryable { get; set; }

    public bool Orderable { get; set; }

    public bool OpenChoice { get; set; }


    /// <summary>
    /// Only datetime properties report a resolution. The setter discards its value, so assigning
    /// it, for example during deserialization, has no effect.
    /// </summary>
    public DateTimeResolution? Resolution
    {
      get => PropertyType != PropertyType.datetime ? null : DateTimeResolution.Time;
      set
      {
      }
    }

    /// <summary>
    /// Held weakly, so this definition does not keep its type definition alive; readers must handle
    /// a collected target.
    /// </summary>
    [JsonIgnore]
    [IgnoreDataMember]
    public WeakReference<TypeDefinition>? TypeDefinition { get; set; }

    [JsonIgnore]
    [IgnoreDataMember]
    public bool IsMulti
    {
      get => Cardinality.multi == Cardinality;
    }

    [JsonIgnore]
    [IgnoreDataMember]
    public string? XmlNamespace { get; init; } = string.Empty;

    [JsonIgnore]
    [IgnoreDataMember]
    public string? XmlNamespaceId { get; init; } = string.Empty;

    [JsonIgnore]
    [IgnoreDataMember]
    public string? XmlLocalName { get; init; } = string.Empty;

    [JsonIgnore]
    [IgnoreDataMember]
    public string? XmlFullName { get; init; } = string.Empty;

    public void Prepare(TypeDefinition typeDefinition)
    {
      // A null argument leaves any earlier reference in place.
      if (null != typeDefinition)
        TypeDefinition = new(typeDefinition);
    }

    public System.Type GetDataType()
    {
      var multi = Cardinality == Cardinality.multi;
      // Multi-valued properties map to array types. Id, html, uri and any unlisted type all fall
      // back to string.
      return PropertyType switch
      {
        PropertyType.boolean => multi ? typeof(bool[]) : typeof(bool),
        PropertyType.id => multi ? typeof(string[]) : typeof(string),
        PropertyType.integer => multi ? typeof(int[]) : typeof(int),
        PropertyType.datetime => multi ? typeof(DateTime[]) : typeof(DateTime),
        PropertyType.@decimal => multi ? typeof(decimal[]) : typeof(decimal),
        PropertyType.html => multi ? typeof(string[]) : typeof(string),
        PropertyType.@string => multi ? typeof(string[]) : typeof(string),
        PropertyType.uri => multi ? typeof(string[]) : typeof(string),
        _ => multi ? typeof(string[]) : typeof(string),
      };
    }

    public System.Data.DbType GetDataDbType()
    {
      return PropertyType switch
      {
        PropertyType.boolean => System.Data.DbType.Boolean,
        PropertyType.id => System.Data.DbType.String,
        PropertyType.integer => System.Data.DbType.Int32,
        PropertyType.datetime => System.Data.DbType.DateTime,
        PropertyType.@decimal => System.Data.DbType.Decimal,
        PropertyType.html => System.Data.DbType.String,
        PropertyType.@string => System.Data.DbType.String,
        PropertyType.uri => System.Data.DbType.String,
        _ => System.Data.DbType.String,
      };
    }

    /// <summary>
    /// Accepts only ASCII 0 to 9, so a sign or decimal point fails the check. An empty string
    /// returns true, but ConvertDateTime rejects empty input before calling this.
    /// </summary>
    static bool IsDigitsOnly(string str)
    {
      foreach (char c in str)
      {
        if (c < '0' || c > '9')
          return false;
      }

      return true;
    }

    /// <summary>
    /// Format booleans, integers, decimals and DateTime values as invariant strings according to CMIS specifications.
    /// Any other value is returned if it is a string, otherwise null.
    /// </summary>
    public string? ChangeTypeToForm(object? obj)
    {
      // Integers are widened to long and dates use the round-trip "o" format. For the string-like
      // types a non-string object, such as an int, yields null rather than text.
      if (null == obj) return null;

      return PropertyType switch
      {
        PropertyType.boolean => System.Convert.ToBoolean(obj, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
        PropertyType.integer => System.Convert.ToInt64(obj, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
        PropertyType.@decimal => System.Convert.ToDecimal(obj, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
        PropertyType.datetime => System.Convert.ToDateTime(obj, CultureInfo.InvariantCulture).ToString("o", CultureInfo.InvariantCulture),
        _ => obj as string
      };
    }

    /// <summary>
    /// Null or empty entries are dropped, so the result can be shorter than the input; for an
    /// integer property, ["1", "", "2"] becomes [1, 2].
    /// </summary>
    static List<bool> ConvertToBooleanList(IReadOnlyList<string> values)
    {
      List<bool> ret = new(values.Count);
      foreach (string val in values)
        if (!string.IsNullOrEmpty(val))
          ret.Add(ConvertBoolean(val));

      return ret;
    }

    static List<long> ConvertToIntegerList(IReadOnlyList<string> values)
    {
      List<long> ret = new(values.Count);
      foreach (string val in values)
        if (!string.IsNullOrEmpty(val))
          ret.Add(ConvertInteger(val));

      return ret;
    }

    static List<decimal> ConvertToDecimalList(IReadOnlyList<string> values)
    {
      List<decimal> ret = new(values.Count);
      foreach (string val in values)
        if (!string.IsNullOrEmpty(val))
          ret.Add(ConvertDecimal(val));

      return ret;
    }

    static List<DateTime> ConvertToDateTimeList(IReadOnlyList<string> values)
    {
      List<DateTime> ret = new(values.Count);
      foreach (string val in values)
        if (!string.IsNullOrEmpty(val))
          ret.Add(ConvertDateTime(val));

      return ret;
    }

    static List<string> ConvertToStringList(IReadOnlyList<string> values)
    {
      List<string> ret = new(values.Count);
      foreach (string val in values)
        if (!string.IsNullOrEmpty(val))
          ret.Add(val);

      return ret;
    }

    public object? GetNullValue(bool useDefaultValue = false)
    {
      // For multi cardinality this returns null even with defaults requested, because the list
      // overload returns null for a null list. Only single properties get a typed default.
      return Cardinality == Cardinality.single ? ChangeType((string?)null, useDefaultValue) : ChangeType((IReadOnlyList<string>?)null, useDefaultValue);
    }

    public object? ChangeType(IReadOnlyList<string>? obj, bool useDefaultOnNull = false)
    {
      // When defaults are not requested, empty input returns null before Cardinality is checked. A
      // single-valued property converts only the first entry.
      if (!useDefaultOnNull && obj.IsEmpty()) return null;
      if (Cardinality == Cardinality.single) return ChangeType(obj?.GetFirstValue(), useDefaultOnNull);

      if (null == obj) return null;

      return PropertyType switch
      {
        PropertyType.boolean => ConvertToBooleanList(obj),
        PropertyType.integer => ConvertToIntegerList(obj),
        PropertyType.@decimal => ConvertToDecimalList(obj),
        PropertyType.datetime => ConvertToDateTimeList(obj),
        PropertyType.id or PropertyType.html or PropertyType.@string or PropertyType.uri => ConvertToStringList(obj),
        _ => throw new System.NotSupportedException($"PropertyType '{PropertyType}' is not supported.")
      };
    }

    private static bool ConvertBoolean(string value)
    {
      // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace, and
      // throws FormatException otherwise.
      return value != null && bool.Parse(value);
    }

    private static long ConvertInteger(string value)
    {
      // Throws on non-numeric text or on values outside the long range.
      return value == null ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
    }

    private static decimal ConvertDecimal(string value)
    {
      return value == null ? decimal.Zero : decimal.Parse(value, CultureInfo.InvariantCulture);
    }

    private static DateTime ConvertDateTime(string value)
    {
      if (string.IsNullOrEmpty(value))
        return DateTime.MinValue;

      // An all-digit value counts as milliseconds since the Unix epoch, since one millisecond is
      // 10000 ticks; "1000" gives the epoch plus one second.
      if (IsDigitsOnly(value))
      {
        long ticks = long.Parse(value, CultureInfo.InvariantCulture);
        return DateTime.UnixEpoch.AddTicks(ticks * 10000);
      }

      // RoundtripKind keeps the Kind implied by the text, so a "Z" suffix gives a UTC value and no
      // offset gives Unspecified.
      return DateTime.Parse(value, null, DateTimeStyles.RoundtripKind);
    }

    public object? ChangeType(string? obj, bool useDefaultOnNull = false)
    {
      // With defaults requested, null becomes false, 0, decimal zero or DateTime.MinValue. Both
      // integer branches type as long, so the default is a boxed long and not an int. String-like
      // types return the input unchanged, including null.
      if (!useDefaultOnNull && obj == null) return null;

      return PropertyType switch
      {
        PropertyType.boolean => obj == null ? false : ConvertBoolean(obj),
        PropertyType.integer => obj == null ? 0 : ConvertInteger(obj),
        PropertyType.@decimal => obj == null ? decimal.Zero : ConvertDecimal(obj),
        PropertyType.datetime => obj == null ? DateTime.MinValue : ConvertDateTime(obj),
        PropertyType.html => obj,
        PropertyType.id => obj,
        PropertyType.@string => obj,
        PropertyType.uri => obj,
        _ => (object?)obj,
      };
    }

    /// <summary>
    /// Splits at the first colon, unlike Id, which splits at the last. "a:b:c" gives "b:c" here but
    /// an XmlLocalName of "c". A trailing colon, as in "a:", returns the whole id.
    /// </summary>
    internal static string GetLocalName(string id)
    {
      int pos = id.IndexOf(':', System.StringComparison.Ordinal);
      return pos > -1 && pos < id.Length - 1 ? id.Substring(pos + 1) : id;
    }
  }
}
