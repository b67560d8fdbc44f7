/*
 * Holds the settings shared by mail, document and element fields and acts as the protobuf-net base
 * contract for those three subtypes. Equals, the hash code and the copy constructor cover the same
 * seventeen properties, so a copy equals its source and equal objects hash alike.
 * ToStringArguments is reused by the subtypes' ToString to print these shared values after their
 * own.
 */
using System;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;
// ReSharper disable CompareOfFloatsByEqualityOperator
// ReSharper disable NonReadonlyMemberInGetHashCode
// ReSharper disable BaseObjectEqualsIsObjectEquals

namespace Nornenia.Unify.Common {
    /// <summary>
    /// ProtoInclude tags 100, 200 and 300 record which subtype a stream holds; they must stay
    /// distinct from member tags 1 to 16 and unchanged so that stored streams still map to the
    /// right subtype.
    /// </summary>
    [Serializable, ProtoContract, ProtoInclude(100, typeof(MailFieldViewSettings)), ProtoInclude(200, typeof(DocumentFieldViewSettings)), ProtoInclude(300, typeof(ElementFieldViewSettings))]
    public class FieldViewSettings : IEquatable<FieldViewSettings> {
        [ProtoMember(  1)] public bool            IsRequired { get; set; }
        [ProtoMember(  2)] public int             Order { get; set; }
        [ProtoMember(  3)] public CustomFormats   Format { get; set; }
        [ProtoMember(  4)] public string          Caption { get; set; }
        [ProtoMember(  5)] public int             ColumnWidth { get; set; }
        /// <summary>
        /// Has no ProtoMember tag, so protobuf-net neither writes nor reads it, yet Equals, the
        /// hash code and the copy constructor still include it.
        /// </summary>
        [Obsolete("Replaced by visibility enum in *FieldViewSettings classes.")] public bool IsSearchField { get; set; }
        /// <summary>
        /// Members from tag 6 on carry OptionalField, so runtime-serialized streams older than
        /// their VersionAdded still load, with these members left at default values.
        /// </summary>
        [ProtoMember(  6), OptionalField(VersionAdded = 2)] public  string          ExtendedData;
        [ProtoMember(  7), OptionalField(VersionAdded = 3)] public  int             LookupRepositoryId;
        [ProtoMember(  8), OptionalField(VersionAdded = 4)] public  string          CommonName;
        [ProtoMember(  9), OptionalField(VersionAdded = 4)] public  string          ColumnName;
        [ProtoMember( 10), OptionalField(VersionAdded = 4)] public  int             LocID;
        [ProtoMember( 11), OptionalField(VersionAdded = 5)] public  bool            ReadOnly;
        [ProtoMember( 12), OptionalField(VersionAdded = 5)] public  bool            SystemField;
        [ProtoMember( 13), OptionalField(VersionAdded = 6)] public  int             MaxLength;
        [ProtoMember( 14), OptionalField(VersionAdded = 8)] public  bool            IsMultipleSelection;
        [ProtoMember( 15), OptionalField(VersionAdded = 8)] public  Char            SeparatorChar;
        [ProtoMember( 16), OptionalField(VersionAdded = 9)] public  bool            ExcludeGlobalSearch;
        /// <summary>
        /// Obsolete with the error flag, so any use fails to compile; it takes no part in equality,
        /// hashing, copying or protobuf tags.
        /// </summary>
        [Obsolete("Use IsVisible() or the VisibilityExtensions to access the visibilit settings!", true)] public bool Visible { get; set; }

        public override bool Equals(object obj) { if (obj == null) { return false; } FieldViewSettings a = obj as FieldViewSettings; return Equals(a); }
        /// <summary>
        /// Strings compare by value through the string == operator, and two null strings count as
        /// equal.
        /// </summary>
        public          bool Equals(FieldViewSettings toCompare) {
            if (toCompare == null) { return false; } return
                MaxLength == toCompare.MaxLength &&
                 IsRequired == toCompare.IsRequired &&
                 Order == toCompare.Order &&
                 Format == toCompare.Format &&
                 Caption == toCompare.Caption &&
                 ColumnWidth == toCompare.ColumnWidth &&
                 IsSearchField == toCompare.IsSearchField &&
                 ExtendedData == toCompare.ExtendedData &&
                 LookupRepositoryId == toCompare.LookupRepositoryId &&
                 CommonName == toCompare.CommonName &&
                 ColumnName == toCompare.ColumnName &&
                 LocID == toCompare.LocID &&
                 ReadOnly == toCompare.ReadOnly &&
                 SystemField == toCompare.SystemField &&
                 IsMultipleSelection == toCompare.IsMultipleSelection &&
                 SeparatorChar == toCompare.SeparatorChar &&
                 ExcludeGlobalSearch == toCompare.ExcludeGlobalSearch;
        }
        /// <summary>
        /// Casting to object makes these checks compare references; comparing the parameters to
        /// null directly would re-enter this operator and recurse without end.
        /// </summary>
        public static bool operator ==(FieldViewSettings emp1, FieldViewSettings emp2) {
            if ((object) emp1 == null && (object) emp2 == null) { return true; }

            if ((object) emp1 == null) { return false; }

            if ((object) emp2 == null) { return false; }

            if ((object) emp1 == (object) emp2) { return true; }

            return emp1.Equals(emp2);
        }
        /// <summary>
        /// Mirrors == with every result negated, including both null cases.
        /// </summary>
        public static bool operator !=(FieldViewSettings emp1, FieldViewSettings emp2) {
            if ((object) emp1 == null && (object) emp2 == null) { return false; }

            if ((object) emp1 == null) { return true; }

            if ((object) emp2 == null) { return true; }

            if ((object) emp1 == (object) emp2) { return false; }

            return !emp1.Equals(emp2);
        }
        /// <summary>
        /// XORs the same seventeen values Equals compares, with strings and the separator going
        /// through SafeHashCodeIfNotNull; as all are settable, an instance must not change while
        /// used as a key.
        /// </summary>
        public override int GetHashCode() { return MaxLength.GetHashCode() ^ IsRequired.GetHashCode() ^ Order.GetHashCode() ^ Format.GetHashCode() ^ Caption.SafeHashCodeIfNotNull() ^ ColumnWidth.GetHashCode() ^ IsSearchField.GetHashCode() ^ ExtendedData.SafeHashCodeIfNotNull() ^ LookupRepositoryId.GetHashCode() ^ CommonName.SafeHashCodeIfNotNull() ^ ColumnName.SafeHashCodeIfNotNull() ^ LocID.GetHashCode() ^ ReadOnly.GetHashCode() ^ SystemField.GetHashCode() ^ IsMultipleSelection.GetHashCode() ^ SeparatorChar.SafeHashCodeIfNotNull() ^ ExcludeGlobalSearch.GetHashCode(); }
        /// <summary>
        /// Builds an anonymous object whose property names and values FormatParameters prints; a
        /// default '\0' separator is written as the two characters backslash and zero.
        /// </summary>
        protected object ToStringArguments() { return new { ColumnName = ColumnName.ToStringEx(), CommonName = CommonName.ToStringEx(), Caption = Caption.ToStringEx(), Format, ColumnWidth, MaxLength, Order, IsRequired, LocID, LookupRepositoryId, ReadOnly, SystemField, IsMultipleSelection, SeparatorChar = SeparatorChar == default(Char) ? @"\0" : SeparatorChar.ToString(), ExcludeGlobalSearch, ExtendedData = ExtendedData.ToStringEx() }; }
        public override string ToString() { return GetType().Name + "(" + ToStringArguments().FormatParameters() + ")"; }
        public FieldViewSettings() {}

        /// <summary>
        /// Copies each of the seventeen compared values, so the result equals the source; a null
        /// argument throws NullReferenceException on the first read.
        /// </summary>
        public FieldViewSettings(FieldViewSettings fieldViewSettings) {
            Caption = fieldViewSettings.Caption;
            ColumnWidth = fieldViewSettings.ColumnWidth;
            Format = fieldViewSettings.Format;
            IsRequired = fieldViewSettings.IsRequired;
            IsSearchField = fieldViewSettings.IsSearchField;
            Order = fieldViewSettings.Order;
            MaxLength = fieldViewSettings.MaxLength;
            ExtendedData = fieldViewSettings.ExtendedData;
            LookupRepositoryId = fieldViewSettings.LookupRepositoryId;
            CommonName = fieldViewSettings.CommonName;
            ColumnName = fieldViewSettings.ColumnName;
            LocID = fieldViewSettings.LocID;
            ReadOnly = fieldViewSettings.ReadOnly;
            SystemField = fieldViewSettings.SystemField;
            IsMultipleSelection = fieldViewSettings.IsMultipleSelection;
            SeparatorChar = fieldViewSettings.SeparatorChar;
            ExcludeGlobalSearch = fieldViewSettings.ExcludeGlobalSearch;
        }
    }
}
