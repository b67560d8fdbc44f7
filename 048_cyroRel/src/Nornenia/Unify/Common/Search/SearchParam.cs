/*
 * Models one search condition: a field name, a value or value list, a value type, an operator, an
 * occurrence, a node type and an optional boost. It can be serialized through data contracts, with
 * the object-typed Values made resolvable by the known-type list, and through protobuf, where
 * Values travels as GrpcValue. Preset values (ItemType, FileSize, RelativeDate) are stored as
 * enums and turned by ConvertPredefined into concrete strings, byte ranges or date ranges via the
 * Set… methods. GetCombinedForSave writes a condition as "{Name.TypeEnum.Operator=values}" text
 * and ParseFromCombined reads it back, with GetTypeEnum choosing the text type for both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.Unify.Common.Search.Geo;
using ProtoBuf;

namespace Nornenia.Unify.Common.Search
{
  /// <summary>
  /// Values is declared as object, so every concrete type it may hold at run time (scalars, typed
  /// lists, geo objects, presets, lookups) is listed here for the data-contract serializer.
  /// </summary>
  [DataContract]
  [KnownType(typeof(RelativeDate))]
  [KnownType(typeof(FileSize))]
  [KnownType(typeof(ItemType))]
  [KnownType(typeof(List<double>))]
  [KnownType(typeof(List<short>))]
  [KnownType(typeof(List<long>))]
  [KnownType(typeof(List<DateTime>))]
  [KnownType(typeof(List<float>))]
  [KnownType(typeof(List<decimal>))]
  [KnownType(typeof(List<int>))]
  [KnownType(typeof(List<string>))]
  [KnownType(typeof(GeoPointValue))]
  [KnownType(typeof(GeoCircle))]
  [KnownType(typeof(GeoShape))]
  [KnownType(typeof(SearchLookupValue))]
  [KnownType(typeof(List<RelativeDate>))]
  [KnownType(typeof(List<FileSize>))]
  [KnownType(typeof(List<ItemType>))]
  [KnownType(typeof(List<GeoPointValue>))]
  [KnownType(typeof(List<GeoCircle>))]
  [KnownType(typeof(List<GeoShape>))]
  [KnownType(typeof(List<SearchLookupValue>))]
    [ProtoContract]
  public class SearchParam : IEquatable<SearchParam>
  {
    /// <summary>
    /// Field names that the Create…Param factories below also use as string literals, so a change
    /// here must be repeated there.
    /// </summary>
    public const string CommonNameModifiedAt = "Geaendert_am";

    public const string CommonNameCreatedAt = "Erstellt_am";

    public const string CommonNameFileSize = "Groesse";

    public const string CommonNameItemType = "ItemType";

    public const float BoostLeafNodeDefault = 2.0f;

    [DataMember]
    [ProtoMember(1)]
    public string CommonName { get; set; }

    [DataMember]
    [ProtoMember(2)]
    public SearchNodeType NodeType { get; set; }

    /// <summary>
    /// Holds a single value, a List&lt;T&gt; (a pair for Between ranges), a geo object, a lookup
    /// value or an unexpanded preset enum. It has no ProtoMember of its own and reaches protobuf
    /// only through GrpcValue.
    /// </summary>
    [DataMember]
    public object Values { get; set; }

    /// <summary>
    /// Protobuf carrier for Values: reading converts the current Values with ToAnyType, and
    /// assigning converts back with FromAnyType. XmlIgnore keeps XML serialization from writing the
    /// value a second time.
    /// </summary>
    [ProtoMember(7)]
    [XmlIgnore]
    public AnyType GrpcValue
    {
      get => Values.ToAnyType();
      set => Values = value.FromAnyType(null);
    }

    [DataMember]
    [ProtoMember(3)]
    public ValueType ValType { get; set; }

    [DataMember]
    [ProtoMember(4)]
    public SearchOccurance Occurance { get; set; }

    [DataMember]
    [ProtoMember(5)]
    public SearchOperator Operator { get; set; }

    /// <summary>
    /// Null means no boost was set; it takes part in equality and hashing like every other field.
    /// </summary>
    [DataMember]
    [ProtoMember(6)]
    public float? BoostLeafNode { get; set; }

    public override string ToString()
      {
          // ToStringEx is used for the members that may be null (name, values, boost); enums are
          // formatted directly.
          return $"{nameof (SearchParam)}: {nameof (CommonName)}='{CommonName.ToStringEx()}', {nameof (NodeType)}='{NodeType}', {nameof (Values)}='{Values.ToStringEx()}'" + $", {nameof (ValType)}='{ValType}', {nameof (Occurance)}='{Occurance}', {nameof (Operator)}='{Operator}', {nameof (BoostLeafNode)}='{BoostLeafNode.ToStringEx()}'";
      }

    /// <summary>
    /// Two conditions are equal only when all seven fields match; Values is compared through
    /// CommonHelper.ObjectValueEquals and not by reference.
    /// </summary>
    public bool Equals(SearchParam other)
    {
      if (other is null)
        return false;
      return string.Equals(CommonName, other.CommonName) && NodeType == other.NodeType && CommonHelper.ObjectValueEquals(Values, other.Values) && ValType == other.ValType && Occurance == other.Occurance && Operator == other.Operator && BoostLeafNode == other.BoostLeafNode;
    }

    /// <summary>
    /// The as-cast turns any non-SearchParam argument into null, which the typed Equals answers
    /// with false.
    /// </summary>
    public override bool Equals(object other)
    {
      if (other == null)
        return false;
      return Equals(other as SearchParam);
    }

    /// <summary>
    /// Two nulls are equal, one null is not, and the same reference short-circuits before the field
    /// comparison.
    /// </summary>
    public static bool operator ==(SearchParam emp1, SearchParam emp2)
    {
      if (emp1 is null && emp2 is null)
        return true;
      if (emp1 is null)
        return false;
      if (emp2 is null)
        return false;
      if (ReferenceEquals(emp1, emp2))
        return true;
      return emp1.Equals(emp2);
    }

    /// <summary>
    /// Mirror of == so both operators always give opposite answers for the same pair.
    /// </summary>
    public static bool operator !=(SearchParam emp1, SearchParam emp2)
    {
      if (emp1 is null && emp2 is null)
        return false;
      if (emp1 is null)
        return true;
      if (emp2 is null)
        return true;
      if (ReferenceEquals(emp1, emp2))
        return false;
      return !emp1.Equals(emp2);
    }

    /// <summary>
    /// XOR-combines the hash of each member that Equals compares; SafeHashCodeIfNotNull is used for
    /// the members that may be null.
    /// </summary>
    public override int GetHashCode()
    {
      return CommonHelper.SafeHashCodeIfNotNull(CommonName) ^ NodeType.GetHashCode() ^ CommonHelper.SafeHashCodeIfNotNull(Values) ^ ValType.GetHashCode() ^ Occurance.GetHashCode() ^ Operator.GetHashCode() ^ CommonHelper.SafeHashCodeIfNotNull(BoostLeafNode);
    }

    /// <summary>
    /// Stores exactly two values as a List&lt;T&gt;; SetFileSize and SetRelativeDate use it for the
    /// lower and upper bounds of a Between range.
    /// </summary>
    public void SetValuePair<T>(T a, T b) => Values = new List<T>()
    {
      a,
      b
    };

    /// <summary>
    /// Copies the params array into a List&lt;T&gt;; a call with no arguments leaves an empty list.
    /// </summary>
    public void SetValueList<T>(params T[] list) => Values = list.ToList();

    /// <summary>
    /// Stores the enum name as a string with an Equal operator; ValType is left unchanged, so the
    /// caller must set it (ConvertPredefined sets String).
    /// </summary>
    public void SetItemType(ItemType type)
    {
      Operator = SearchOperator.Equal;
      Values = type.ToString();
    }

    /// <summary>
    /// Expands a size preset into concrete numbers. Each range starts one above the previous upper
    /// bound, so the presets cover every value from 1 up with no gaps: Tiny 1–10240 (10×1024),
    /// Small to 102400 (100×1024), Medium to 1048576 (1024×1024), Large to 16777216 (16×1024×1024),
    /// Huge to 134217728 (128×1024×1024). VeryHuge is everything above that.
    /// </summary>
    public void SetFileSize(FileSize size)
    {
      switch (size)
      {
        // Empty is a single int with Equal, not a pair, so Values holds a scalar here rather than
        // a list.
        case FileSize.Empty:
          Operator = SearchOperator.Equal;
          Values = 0;
          break;
        case FileSize.Tiny:
          Operator = SearchOperator.Between;
          SetValuePair<int>(1, 10240);
          break;
        case FileSize.Small:
          Operator = SearchOperator.Between;
          SetValuePair<int>(10241, 102400);
          break;
        case FileSize.Medium:
          Operator = SearchOperator.Between;
          SetValuePair<int>(102401, 1048576);
          break;
        case FileSize.Large:
          Operator = SearchOperator.Between;
          SetValuePair<int>(1048577, 16777216);
          break;
        case FileSize.Huge:
          Operator = SearchOperator.Between;
          SetValuePair<int>(16777217, 134217728);
          break;
        case FileSize.VeryHuge:
          Operator = SearchOperator.GreaterOrEqual;
          Values = 134217729;
          break;
        // NotSet and any other value not listed throw, so a preset with no value cannot be
        // expanded.
        default:
          throw new ArgumentException($"The predefined size '{size}' is invalid!");
      }
    }

    /// <summary>
    /// Returns the Monday of dt's week at midnight. DayOfWeek numbers Sunday as 0, so Sunday gives
    /// -1 and becomes 6, stepping back to the previous Monday; Wednesday (3) gives 2 and steps back
    /// two days.
    /// </summary>
    private static DateTime StartOfWeek(DateTime dt)
    {
      dt = dt.Date;
      int num = (int) (dt.DayOfWeek - 1);
      if (num < 0)
        num += 7;
      return dt.AddDays(-1 * num).Date;
    }

    /// <summary>
    /// Built with the year and month only, so the time is midnight and Kind is Unspecified.
    /// </summary>
    private static DateTime StartOfMonth(DateTime dt) => new DateTime(dt.Year, dt.Month, 1);

    private static DateTime StartOfYear(DateTime dt) => new DateTime(dt.Year, 1, 1);

    /// <summary>
    /// Keeps the ItemType enum itself as the value; ConvertPredefined later turns it into its name
    /// string.
    /// </summary>
    public static SearchParam CreateItemTypeParam(ItemType type) => new SearchParam()
    {
      CommonName = "ItemType",
      Values = type,
      Occurance = SearchOccurance.Must,
      Operator = SearchOperator.Equal,
      ValType = ValueType.ItemType
    };

    /// <summary>
    /// Stores the unexpanded RelativeDate; ConvertPredefined later replaces it with a concrete
    /// DateTime range.
    /// </summary>
    public static SearchParam CreateModifiedAtParam(RelativeDate date) => new SearchParam()
    {
      CommonName = "Geaendert_am",
      Values = date,
      Occurance = SearchOccurance.Must,
      Operator = SearchOperator.Equal,
      ValType = ValueType.RelativeDate
    };

    public static SearchParam CreateCreatedAtParam(RelativeDate date) => new SearchParam()
    {
      CommonName = "Erstellt_am",
      Values = date,
      Occurance = SearchOccurance.Must,
      Operator = SearchOperator.Equal,
      ValType = ValueType.RelativeDate
    };

    /// <summary>
    /// Stores the unexpanded FileSize preset; ConvertPredefined later replaces it with the byte
    /// range from SetFileSize.
    /// </summary>
    public static SearchParam CreateFileSizeParam(FileSize size) => new SearchParam()
    {
      CommonName = "Groesse",
      Values = size,
      Occurance = SearchOccurance.Must,
      Operator = SearchOperator.Equal,
      ValType = ValueType.FileSize
    };

    /// <summary>
    /// Uses local time as the reference, so the resulting ranges depend on the machine's clock and
    /// time zone.
    /// </summary>
    public void SetRelativeDate(RelativeDate relativeDate)
    {
      this.SetRelativeDate(DateTime.Now, relativeDate);
    }

    /// <summary>
    /// Each case first computes a half-open window [a, b) from midnight of baseDate, then the
    /// shared tail turns it into an inclusive Between pair. For example, Today at any hour gives a
    /// = that midnight and b = next midnight, which becomes 23:59:59 after the one-second step
    /// back.
    /// </summary>
    public void SetRelativeDate(DateTime baseDate, RelativeDate relativeDate)
    {
      DateTime date = baseDate.Date;
      DateTime a;
      DateTime b;
      switch (relativeDate)
      {
        case RelativeDate.Today:
          DateTime dateTime = date;
          a = dateTime.Date;
          b = a.AddDays(1.0);
          break;
        case RelativeDate.Yesterday:
          a = date.AddDays(-1.0);
          b = date;
          break;
        case RelativeDate.ThisWeek:
          a = SearchParam.StartOfWeek(date);
          DateTime dateTime1 = a;
          b = dateTime1.AddDays(7.0);
          break;
        case RelativeDate.LastWeek:
          b = SearchParam.StartOfWeek(date);
          DateTime dateTime2 = b;
          a = dateTime2.AddDays(-7.0);
          break;
        case RelativeDate.ThisMonth:
          a = SearchParam.StartOfMonth(date);
          DateTime dateTime3 = a;
          b = dateTime3.AddMonths(1);
          break;
        // The start of the current month is the exclusive end, and one month earlier is the start,
        // so AddMonths takes care of month lengths and the change of year.
        case RelativeDate.LastMonth:
          dateTime = SearchParam.StartOfMonth(date);
          b = dateTime.Date;
          dateTime = b.AddMonths(-1);
          a = dateTime.Date;
          break;
        case RelativeDate.ThisYear:
          a = SearchParam.StartOfYear(date);
          DateTime dateTime4 = a;
          b = dateTime4.AddYears(1);
          break;
        case RelativeDate.LastYear:
          b = SearchParam.StartOfYear(date);
          DateTime dateTime5 = b;
          a = dateTime5.AddYears(-1);
          break;
        // NotSet and any unlisted value throw ArgumentException, so ConvertPredefined cannot
        // expand an unset date.
        default:
          throw new ArgumentException($"The predefined size '{relativeDate}' is invalid!");
      }
      Operator = SearchOperator.Between;
      // Makes the upper bound inclusive for Between; a time within the final second, such as
      // 23:59:59.5, lies above b and is not covered.
      b = b.AddSeconds(-1.0);
      SetValuePair<DateTime>(a, b);
    }

    /// <summary>
    /// Returns the list entries converted to the CLR type that GetTypeEnum chooses. Null gives an
    /// empty list, but any non-list value, including a single string or number, throws. String and
    /// date conversions go through Convert and so use the current culture.
    /// </summary>
    public IEnumerable<object> GetValueAsEnumerable()
    {
      if (Values == null)
        return new List<object>();
      if (!(Values is IList valueList))
        throw new ArgumentException("The value parameter must be a list (" + Values.ToStringEx() + ")!");
      List<object> valueAsEnumerable = new List<object>(valueList.Count);
      switch (GetTypeEnum())
      {
        case TypeEnum.String:
        case TypeEnum.StringFieldOnly:
          foreach (object obj in valueList)
            valueAsEnumerable.Add(Convert.ToString(obj));
          return valueAsEnumerable;
        case TypeEnum.DateTime:
          foreach (object obj in valueList)
            valueAsEnumerable.Add(Convert.ToDateTime(obj));
          return valueAsEnumerable;
        case TypeEnum.Decimal:
        case TypeEnum.DecimalFieldOnly:
          foreach (object obj in valueList)
            valueAsEnumerable.Add(Convert.ToDecimal(obj));
          return valueAsEnumerable;
        // Geo and unknown types are returned as a lazy cast over the stored list itself, not as a
        // copy, and the preallocated list goes unused.
        default:
          return valueList.Cast<object>();
      }
    }

    /// <summary>
    /// Returns Values as a two-element IList&lt;T&gt;. With convert set, a list of another element
    /// type is converted and written back into Values, so later calls find it already typed.
    /// Without convert, the converted list is returned but not stored. With convert set and Values
    /// already an IList&lt;T&gt;, the list is returned without the two-element check.
    /// </summary>
    public IList<T> GetValuePair<T>(bool convert = false)
    {
      IList<T> objList = Values as IList<T>;
      if (convert)
      {
        if (objList == null)
        {
          IList values = Values as IList;
          if (values == null || values.Count != 2)
            throw new ArgumentException("The value parameter must be a pair (list of two values: " + Values.ToStringEx() + ", with conversion)!");
          // For example, the List<int> {1, 10240} stored by SetFileSize read as
          // GetValuePair<decimal>(true) becomes List<decimal> {1, 10240} and replaces Values.
          objList = new List<T>()
          {
            (T) Convert.ChangeType(values[0], typeof (T)),
            (T) Convert.ChangeType(values[1], typeof (T))
          };
          Values = objList;
        }
      }
      else if (objList == null)
      {
        if (!(Values is IList values))
          throw new ArgumentException("The value parameter must be a pair (list of two values: " + Values.ToStringEx() + ")!");
        if (values.Count != 2)
          throw new ArgumentException("The value parameter must be a pair (list of two values: " + Values.ToStringEx() + ")!");
        return new List<T>()
        {
          (T) Convert.ChangeType(values[0], typeof (T)),
          (T) Convert.ChangeType(values[1], typeof (T))
        };
      }
      else if (objList.Count != 2)
        throw new ArgumentException("The value parameter must be a pair (list of two values: " + Values.ToStringEx() + ")!");
      return objList;
    }

    /// <summary>
    /// Expands a preset into a new condition of the concrete type. Name, operator, occurrence and
    /// node type are copied and boost is left null, then the Set… method overwrites the operator
    /// and values. Any non-preset ValType returns this same instance, not a copy.
    /// </summary>
    public SearchParam ConvertPredefined()
    {
      switch (ValType)
      {
        case ValueType.RelativeDate:
          SearchParam searchParam1 = new SearchParam()
          {
            CommonName = CommonName,
            Operator = Operator,
            Occurance = Occurance,
            ValType = ValueType.DateTime,
            NodeType = NodeType
          };
          RelativeDate result1;
          // A string value is parsed by enum name; if parsing fails, result1 holds the enum's
          // default zero value. A null value becomes NotSet, which SetRelativeDate rejects with an
          // exception.
          if (Values is string s1)
            Enum.TryParse<RelativeDate>(s1, out result1);
          else
            result1 = (RelativeDate) ((Values != null ? Values : RelativeDate.NotSet) ?? RelativeDate.NotSet);
          searchParam1.SetRelativeDate(result1);
          return searchParam1;
        case ValueType.FileSize:
          SearchParam searchParam2 = new SearchParam()
          {
            CommonName = CommonName,
            Operator = Operator,
            Occurance = Occurance,
            ValType = ValueType.Decimal,
            NodeType = NodeType
          };
          FileSize fileSize;
          // Same pattern as the date case: a null value becomes NotSet, which makes SetFileSize
          // throw.
          if (Values is string s2)
            Enum.TryParse<FileSize>(s2, out fileSize);
          else
            fileSize = (FileSize) ((Values != null ? Values : FileSize.NotSet) ?? FileSize.NotSet);
          searchParam2.SetFileSize(fileSize);
          return searchParam2;
        case ValueType.ItemType:
          SearchParam searchParam3 = new SearchParam()
          {
            CommonName = CommonName,
            Operator = Operator,
            Occurance = Occurance,
            ValType = ValueType.String,
            NodeType = NodeType
          };
          ItemType result2;
          // Null becomes ItemType.Unknown, which SetItemType accepts and stores as the string
          // "Unknown".
          if (Values is string s3)
            Enum.TryParse<ItemType>(s3, out result2);
          else
            result2 = (ItemType) ((Values != null ? Values : ItemType.Unknown) ?? ItemType.Unknown);
          searchParam3.SetItemType(result2);
          return searchParam3;
        default:
          return this;
      }
    }

    /// <summary>
    /// Presets report the type of their expanded form (RelativeDate becomes DateTime, FileSize
    /// becomes Decimal, ItemType becomes String), which matches what ConvertPredefined produces.
    /// Other ValTypes are inferred from the runtime value of Values.
    /// </summary>
    public TypeEnum GetTypeEnum()
    {
      switch (ValType)
      {
        case ValueType.String:
          return TypeEnum.String;
        case ValueType.RelativeDate:
          return TypeEnum.DateTime;
        case ValueType.DateTime:
          return TypeEnum.DateTime;
        case ValueType.FileSize:
          return TypeEnum.Decimal;
        case ValueType.ItemType:
          return TypeEnum.String;
        case ValueType.Decimal:
          return TypeEnum.Decimal;
        case ValueType.GeoPoint:
          return TypeEnum.GeoPoint;
        case ValueType.GeoArea:
          return TypeEnum.GeoArea;
        case ValueType.StringFieldOnly:
          return TypeEnum.StringFieldOnly;
        case ValueType.DecimalFieldOnly:
          return TypeEnum.DecimalFieldOnly;
        // int and double, as well as decimal, count as Decimal. Lists of other element types such
        // as long or float, geo objects and presets all give NotSet here.
        default:
          object values = Values;
          if (values == null)
            return TypeEnum.NotSet;
          if (values is IList<string>)
            return TypeEnum.String;
          if (values is string)
            return TypeEnum.String;
          if (values is IList<int>)
            return TypeEnum.Decimal;
          if (values is int)
            return TypeEnum.Decimal;
          if (values is IList<decimal>)
            return TypeEnum.Decimal;
          if (values is decimal)
            return TypeEnum.Decimal;
          if (values is IList<double>)
            return TypeEnum.Decimal;
          if (values is double)
            return TypeEnum.Decimal;
          if (values is IList<DateTime>)
            return TypeEnum.DateTime;
          if (values is DateTime)
            return TypeEnum.DateTime;
          return TypeEnum.NotSet;
      }
    }

    /// <summary>
    /// Wraps the name and the value text in braces. Every value kind except SearchLookupValue takes
    /// its text from GetValuesCombinedForView; the lookup case uses its own Values. A missing name
    /// or value gives an empty string.
    /// </summary>
    public string GetCombinedForView()
    {
      if (string.IsNullOrEmpty(CommonName) || Values == null)
        return string.Empty;
      GeoCircle values1 = Values as GeoCircle;
      if (values1 != null)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      GeoPointValue values2 = Values as GeoPointValue;
      if (values2 != null)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      GeoShape values3 = Values as GeoShape;
      if (values3 != null)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      if (Values is List<decimal>)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      if (Values is List<DateTime>)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      if (Values is IList)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      if (Values is decimal)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      if (Values is DateTime)
        return $"{{{CommonName}={this.GetValuesCombinedForView()}}}";
      SearchLookupValue values4 = Values as SearchLookupValue;
      if (values4 != null)
        return $"{{{CommonName}={values4.Values}}}";
      return $"{{{CommonName}={Values}}}";
    }

    /// <summary>
    /// Produces the human-readable value text with invariant culture: list entries are joined by
    /// ';', a circle shows coordinates plus a radius in metres, and a shape shows only its
    /// coordinate count (an empty number when Coordinates is null).
    /// </summary>
    public string GetValuesCombinedForView()
    {
      if (Values == null)
        return string.Empty;
      if (Values is GeoCircle values1)
        return $"{values1.ToInvariantStringCoordinates()} Radius: {values1.Radius}m";
      GeoPointValue values2 = Values as GeoPointValue;
      if ((object) values2 != null)
        return values2.ToInvariantString() ?? "";
      GeoShape values3 = Values as GeoShape;
      if ((object) values3 != null)
      {
        int? count = values3.Coordinates?.Count;
        return $"{count} Coordinates";
      }
      if (Values is List<decimal> values4)
        return string.Join(";", values4.Select<decimal, string>(v => v.ToString(CultureInfo.InvariantCulture))) ?? "";
      if (Values is List<DateTime> values5)
        return string.Join(";", values5.Select<DateTime, string>(v => v.ToString(CultureInfo.InvariantCulture))) ?? "";
      IList values6 = Values as IList;
      if (values6 != null)
        return values6.ToStringJoin(";") ?? "";
      object obj = Values;
      if (obj is decimal num)
        return num.ToString(CultureInfo.InvariantCulture) ?? "";
      obj = Values;
      if (obj is DateTime dateTime)
        return dateTime.ToString(CultureInfo.InvariantCulture) ?? "";
      // Unlike the other branches, a lookup value is returned with its braces and field name
      // already included.
      SearchLookupValue values7 = Values as SearchLookupValue;
      if (values7 != null)
        return $"{{{CommonName}={values7.Values}}}";
      return $"{Values}";
    }

    /// <summary>
    /// Writes "{Name.TypeEnum.Operator=values}" for ParseFromCombined to read back. For example,
    /// ValType Decimal, Operator Between and values 1;10240 give
    /// "{Groesse.Decimal.Between=1;10240}". An unexpanded preset falls to ToString and is saved by
    /// its name under its mapped type (such as "Decimal=Tiny"), which the parser turns back into
    /// the preset.
    /// </summary>
    public string GetCombinedForSave()
    {
      if (string.IsNullOrEmpty(CommonName) || Values == null)
        return string.Empty;
      string strValues;
      GeoCircle values1 = Values as GeoCircle;
      if (values1 != null)
      {
        // Saves the circle as its coordinates, a comma and the radius; ParseGeoValue reads a value
        // with more than one comma back as a circle.
        strValues = $"{values1.ToInvariantStringCoordinates()},{values1.Radius}";
      }
      else
      {
        GeoPointValue values2 = Values as GeoPointValue;
        if ((object) values2 != null)
        {
          strValues = values2.ToInvariantString();
        }
        else
        {
          GeoShape values3 = Values as GeoShape;
          if ((object) values3 != null)
          {
            strValues = values3.ToInvariantString();
          }
          else
          {
            List<decimal> values4 = Values as List<decimal>;
            if (values4 != null)
            {
              strValues = string.Join(";", values4.Select<decimal, string>(v => v.ToString(CultureInfo.InvariantCulture)));
            }
            else
            {
              List<DateTime> values5 = Values as List<DateTime>;
              if (values5 != null)
              {
                // Dates are saved in UTC with the round-trip "o" format, which ends in Z;
                // ParseDateTime relies on that Z to read them as UTC and convert them back to
                // local time.
                strValues = string.Join(";", values5.Select<DateTime, string>(v => v.ToUniversalTime().ToString("o")));
              }
              else
              {
                IList values6 = Values as IList;
                if (values6 != null)
                {
                  strValues = values6.ToStringJoin(";");
                }
                else
                {
                  object obj = Values;
                  decimal result1;
                  if (obj is decimal num)
                  {
                    result1 = num;
                    // Invariant culture keeps the decimal point independent of the machine's
                    // locale, matching the invariant parse in ParseDecimal.
                    strValues = result1.ToString(CultureInfo.InvariantCulture);
                  }
                  else
                  {
                    obj = Values;
                    DateTime result2;
                    if (obj is DateTime dateTime)
                    {
                      result2 = dateTime;
                      strValues = result2.ToUniversalTime().ToString("o");
                    }
                    else
                    {
                      SearchLookupValue values7 = Values as SearchLookupValue;
                      strValues = values7 != null ? $"{values7.Values}" : Values?.ToString();
                    }
                  }
                }
              }
            }
          }
        }
      }
      // The TypeEnum from GetTypeEnum is written, not the ValType, so a preset saves under the
      // type of its expanded form.
      return $"{{{CommonName}.{GetTypeEnum()}.{Operator}={strValues}}}";
    }

    /// <summary>
    /// Reads the text from GetCombinedForSave, and also accepts plain "name=value". Whitespace is
    /// trimmed, an optional leading '{' and a trailing '}' are removed, and the text is split at
    /// the first '='. Input with no '=' makes Substring throw. Whitespace-only input gives null.
    /// Occurrence is always Must, and node type and boost are not restored.
    /// </summary>
    public static SearchParam ParseFromCombined(string combined)
    {
      if (combined == null || string.IsNullOrWhiteSpace(combined))
        return null;
      combined = combined.Trim();
      int startIndex = combined.First<char>().Equals('{') ? 1 : 0;
      string strLeft = combined.Substring(startIndex, combined.IndexOf('=') - startIndex).Trim();
      string strRight = combined.Substring(combined.IndexOf('=') + 1);
      string strValue = strRight.Trim();
      if (strValue?.Length > 0 && strValue.Last<char>().Equals('}'))
        strValue = strValue.Remove(strValue.Length - 1);
      // The left side is name.type[.operator]. An unknown type token becomes NotSet and is parsed
      // as a string, and a missing or unknown operator becomes Equal.
      if (strLeft.Contains('.'))
      {
        string[] strArray = strLeft.Split('.');
        string commonName = strArray[0];
        if (!Enum.TryParse<TypeEnum>(strArray[1].Trim(), out TypeEnum result))
          result = TypeEnum.NotSet;
        SearchOperator result1 = SearchOperator.Equal;
        if (strArray.Length >= 3 && !Enum.TryParse<SearchOperator>(strArray[2].Trim(), out result1))
          result1 = SearchOperator.Equal;
        switch (result)
        {
          case TypeEnum.Decimal:
            object decimalValues = SearchParam.ParseDecimal(strValue);
            // A value that doesn't parse as a number but names a FileSize comes back as that
            // preset, so ConvertPredefined can expand it later.
            if (decimalValues == null && Enum.TryParse<FileSize>(strValue, out FileSize presetSize))
              decimalValues = (object) presetSize;
            return new SearchParam()
            {
              CommonName = commonName,
              Values = decimalValues,
              ValType = decimalValues is FileSize ? ValueType.FileSize : ValueType.Decimal,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
          // ParseDateTime returns a RelativeDate when the value is a preset name, so ValType is
          // set to match and ConvertPredefined can expand it.
          case TypeEnum.DateTime:
            object values1 = SearchParam.ParseDateTime(strValue);
            ValueType valueType = values1 is RelativeDate ? ValueType.RelativeDate : ValueType.DateTime;
            return new SearchParam()
            {
              CommonName = commonName,
              Values = values1,
              ValType = valueType,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
          // NotSet shares the string path, so a left side with a dot but no valid type name is
          // still read as a string condition.
          case TypeEnum.NotSet:
          case TypeEnum.String:
            return new SearchParam()
            {
              CommonName = commonName,
              Values = SearchParam.ParseString(strValue),
              ValType = ValueType.String,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
          case TypeEnum.GeoArea:
            return new SearchParam()
            {
              CommonName = commonName,
              Values = SearchParam.ParseGeoValue(strValue),
              ValType = ValueType.GeoArea,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
          case TypeEnum.GeoPoint:
            return new SearchParam()
            {
              CommonName = commonName,
              Values = SearchParam.ParseGeoValue(strValue),
              ValType = ValueType.GeoPoint,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
          case TypeEnum.StringFieldOnly:
            return new SearchParam()
            {
              CommonName = commonName,
              Values = SearchParam.ParseString(strValue),
              ValType = ValueType.StringFieldOnly,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
          case TypeEnum.DecimalFieldOnly:
            return new SearchParam()
            {
              CommonName = commonName,
              Values = SearchParam.ParseDecimal(strValue),
              ValType = ValueType.DecimalFieldOnly,
              Occurance = SearchOccurance.Must,
              Operator = result1
            };
        }
      }
      // Reached for a left side with no dots, or a type not handled above. The whole left side
      // becomes the name and the value stays one unsplit string with Equal.
      return new SearchParam()
      {
        CommonName = strLeft,
        Values = strValue,
        ValType = ValueType.String,
        Occurance = SearchOccurance.Must,
        Operator = SearchOperator.Equal
      };
    }

    /// <summary>
    /// Invariant NumberStyles.Number parsing, so "1,000" reads as 1000. In a ';' list, entries that
    /// don't parse are dropped ("1;x;3" gives [1, 3]). A list with no numbers, or a single value
    /// that doesn't parse, gives null.
    /// </summary>
    private static object ParseDecimal(string values)
    {
      if (values == null || string.IsNullOrEmpty(values))
        return null;
      if (values.Contains(';'))
      {
        List<decimal> valuesDecimal = new List<decimal>();
        foreach (string s in values.ExtractFromSemicolonSeperated())
        {
          decimal result;
          if (decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            valuesDecimal.Add(result);
        }
        if (valuesDecimal.Count > 0)
          return valuesDecimal;
      }
      else
      {
        decimal result;
        if (decimal.TryParse(values, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
          return result;
      }
      return null;
    }

    /// <summary>
    /// The Z test looks at the whole string, so in a list the style chosen from its end applies to
    /// every entry. RoundtripKind keeps a UTC time as UTC before it is converted to local time,
    /// while AssumeLocal treats it as local already. If nothing parses, the whole string is tried
    /// as a RelativeDate name.
    /// </summary>
    private static object ParseDateTime(string values)
    {
      if (values == null || string.IsNullOrEmpty(values))
        return null;
      if (values.Contains(';'))
      {
        List<DateTime> valuesDates = new List<DateTime>();
        foreach (string s in values.ExtractFromSemicolonSeperated())
        {
          DateTime result;
          if (DateTime.TryParse(s, CultureInfo.InvariantCulture, values.EndsWith("Z") ? DateTimeStyles.RoundtripKind : DateTimeStyles.AssumeLocal, out result))
            valuesDates.Add(result.ToLocalTime());
        }
        if (valuesDates.Count > 0)
          return valuesDates;
      }
      else
      {
        DateTime result;
        if (DateTime.TryParse(values, CultureInfo.InvariantCulture, values.EndsWith("Z") ? DateTimeStyles.RoundtripKind : DateTimeStyles.AssumeLocal, out result))
          return result.ToLocalTime();
      }
      RelativeDate result1;
      return Enum.TryParse<RelativeDate>(values, out result1) ? result1 : null;
    }

    /// <summary>
    /// In a ';' list, empty entries are dropped. If every entry is empty, the original string is
    /// returned unchanged, and a single value stays a plain string.
    /// </summary>
    private static object ParseString(string values)
    {
      if (values == null || string.IsNullOrEmpty(values))
        return null;
      if (values.Contains(';'))
      {
        List<string> valuesString = new List<string>();
        foreach (string s in values.ExtractFromSemicolonSeperated())
        {
          if (!string.IsNullOrEmpty(s))
            valuesString.Add(s);
        }
        if (valuesString.Count > 0)
          return valuesString;
      }
      return values;
    }

    /// <summary>
    /// The shape of the text picks the geo type: any ';' makes a GeoShape, exactly one comma a
    /// GeoPoint, and more commas a GeoCircle. For example, "1.5,2.5,500" gives a circle at 1.5,2.5
    /// with radius 500. Text with no comma has only one split part, so indexing the second part
    /// throws.
    /// </summary>
    private static object ParseGeoValue(string values)
    {
      if (values == null || string.IsNullOrEmpty(values))
        return null;
      if (values.Contains(';'))
        return GeoShape.FromInvariantString(values);
      if (values.Count<char>(c => c.Equals(',')) == 1)
        return GeoPointValue.FromInvariantString(values);
      string[] strArray = values.Split(',');
      GeoPointValue geoPointValue = GeoPointValue.FromInvariantString(strArray[0] + "," + strArray[1]);
      return new GeoCircle()
      {
        Latitude = geoPointValue.Latitude,
        Longitude = geoPointValue.Longitude,
        Radius = int.Parse(strArray[2])
      };
    }

    /// <summary>
    /// Maps the scalar kinds back to ValType. GeoPoint, GeoArea and any other value fall to NotSet,
    /// so this is not a full inverse of GetTypeEnum.
    /// </summary>
    public static ValueType FromTypeEnum(TypeEnum tEnum)
    {
      switch (tEnum)
      {
        case TypeEnum.NotSet:
          return ValueType.NotSet;
        case TypeEnum.String:
          return ValueType.String;
        case TypeEnum.Decimal:
          return ValueType.Decimal;
        case TypeEnum.DateTime:
          return ValueType.DateTime;
        case TypeEnum.StringFieldOnly:
          return ValueType.StringFieldOnly;
        case TypeEnum.DecimalFieldOnly:
          return ValueType.DecimalFieldOnly;
        default:
          return ValueType.NotSet;
      }
    }
  }
}
