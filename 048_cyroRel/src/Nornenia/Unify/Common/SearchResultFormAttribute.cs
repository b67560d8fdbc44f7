/*
 * Describes one entry of a search-result form, with caption, field common name, field type,
 * display order and visibility, serialized with protobuf-net. Value equality and the hash code
 * both use IsVisible, Caption, FieldCommonName, FieldType and Order and leave LocalizationID out,
 * so two attributes that differ only in LocalizationID compare equal and hash alike.
 */
using System;
using cyroRel.Utils;
using System.Diagnostics;
using ProtoBuf;
namespace Nornenia.Unify.Common;

[ProtoContract]
[DebuggerDisplay("{FieldCommonName}:'{Caption}', IsVisible={IsVisible}, FieldType={FieldType}, Order={Order}")]
public class SearchResultFormAttribute : IEquatable<SearchResultFormAttribute>
{
    /// <summary>
    /// The ProtoMember numbers are the wire tags and need not follow declaration order; changing
    /// one breaks reading data written under the old number.
    /// </summary>
    [ProtoMember(4)]
    public bool IsVisible { get; set; } = true;

    [ProtoMember(1)]
    public string Caption { get; set; }

    [ProtoMember(2)]
    public string FieldCommonName { get; set; }

    [ProtoMember(3)]
    public SearchFormFieldTypeEnum FieldType { get; set; }

    [ProtoMember(6)]
    public int Order { get; set; }

    /// <summary>
    /// Not part of Equals or GetHashCode; adding it to one of them requires adding it to the other.
    /// </summary>
    [ProtoMember(5)]
    public int LocalizationID { get; set; }

    public override bool Equals(object other)
    {
        return Equals(other as SearchResultFormAttribute);
    }

    public bool Equals(SearchResultFormAttribute other)
    {
        // String fields compare with ==, which is ordinal and case-sensitive.
        if ((object)other != null && IsVisible == other.IsVisible && Caption == other.Caption && FieldCommonName == other.FieldCommonName && FieldType == other.FieldType)
        {
            return Order == other.Order;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Each field's hash goes through ROL with its own second argument, 0 to 4, before the XOR,
        // so the fields are not merged by plain XOR alone.
        return CommonHelper.ROL(IsVisible.GetHashCode(), 0) ^ CommonHelper.ROL(cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(Caption), 1) ^ CommonHelper.ROL(cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(FieldCommonName), 2) ^ CommonHelper.ROL(FieldType.GetHashCode(), 3) ^ CommonHelper.ROL(Order.GetHashCode(), 4);
    }

    public static bool operator ==(SearchResultFormAttribute emp1, SearchResultFormAttribute emp2)
    {
        if ((object)emp1 == null && (object)emp2 == null)
        {
            return true;
        }
        if ((object)emp1 == null)
        {
            return false;
        }
        if ((object)emp2 == null)
        {
            return false;
        }
        if ((object)emp1 == emp2)
        {
            return true;
        }
        return emp1.Equals(emp2);
    }

    public static bool operator !=(SearchResultFormAttribute emp1, SearchResultFormAttribute emp2)
    {
        if ((object)emp1 == null && (object)emp2 == null)
        {
            return false;
        }
        if ((object)emp1 == null)
        {
            return true;
        }
        if ((object)emp2 == null)
        {
            return true;
        }
        if ((object)emp1 == emp2)
        {
            return false;
        }
        return !emp1.Equals(emp2);
    }
}
