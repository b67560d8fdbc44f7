/*
 * Wraps one value, drawn from a fixed set of primitive, list and search-related types, in a single
 * object-typed slot, Values, so it can pass through both DataContract and protobuf serialization.
 * DataContract serialization writes Values directly, relying on the KnownType list above for its
 * runtime type. Protobuf instead sees one property per supported type, each reading Values through
 * Get<T> and writing it through Set<T>. Only the property whose type matches the stored value
 * reads as non-null, so a single protobuf field carries the value. Equality and hashing look only
 * at Values.
 */
using System;
using ProtoBuf;
using System.Runtime.Serialization;
using Nornenia.Security;
using Nornenia.Unify.Common;
using cyroRel.Common.Purge;
using GeoPointValue = Nornenia.Unify.Common.Search.Geo.GeoPointValue;
using GeoCircle = Nornenia.Unify.Common.Search.Geo.GeoCircle;
using GeoShape = Nornenia.Unify.Common.Search.Geo.GeoShape;
using MRelativeDate = Nornenia.Unify.Common.Search.RelativeDate;
using MFileSize = Nornenia.Unify.Common.Search.FileSize;
using ItemType = Nornenia.Unify.Common.Search.ItemType;
using SecItemType = Nornenia.Security.ItemType;
using SearchLookupValue = Nornenia.Unify.Common.Search.SearchLookupValue;
using cyroRel.Utils;

namespace cyroRel.Common
{
    /// <summary>
    /// Represents an object that can store any type of data.
    /// </summary>
    [ProtoContract]
    [DataContract]
    [KnownType(typeof(DBNull))]

    // Simple values. Do not use arrays at all!
    [KnownType(typeof(System.Collections.Generic.List<char>))]

    [KnownType(typeof(System.Collections.Generic.List<sbyte>))]
    [KnownType(typeof(System.Collections.Generic.List<byte>))]
    [KnownType(typeof(System.Collections.Generic.List<Int16>))]
    [KnownType(typeof(System.Collections.Generic.List<UInt16>))]
    [KnownType(typeof(System.Collections.Generic.List<Int32>))]
    [KnownType(typeof(System.Collections.Generic.List<UInt32>))]
    [KnownType(typeof(System.Collections.Generic.List<Int64>))]
    [KnownType(typeof(System.Collections.Generic.List<UInt64>))]
    [KnownType(typeof(System.Collections.Generic.List<float>))]
    [KnownType(typeof(System.Collections.Generic.List<double>))]
    [KnownType(typeof(System.Collections.Generic.List<decimal>))]
    [KnownType(typeof(System.Collections.Generic.List<string>))]
    [KnownType(typeof(System.Collections.Generic.List<bool>))]

    [KnownType(typeof(System.Collections.Generic.List<Guid>))]
    [KnownType(typeof(System.Collections.Generic.List<DateTime>))]
    [KnownType(typeof(System.Collections.Generic.List<TimeSpan>))]

    // custom
    [KnownType(typeof(RelativeDate))]
    [KnownType(typeof(MRelativeDate))]

    [KnownType(typeof(FileSize))]
    [KnownType(typeof(MFileSize))]

    [KnownType(typeof(ItemType))]
    [KnownType(typeof(SecItemType))]

    [KnownType(typeof(GeoPointValue))]
    [KnownType(typeof(GeoCircle))]
    [KnownType(typeof(GeoShape))]

    [KnownType(typeof(System.Collections.Generic.List<RelativeDate>))]
    [KnownType(typeof(System.Collections.Generic.List<MRelativeDate>))]
    [KnownType(typeof(System.Collections.Generic.List<FileSize>))]
    [KnownType(typeof(System.Collections.Generic.List<MFileSize>))]
    [KnownType(typeof(System.Collections.Generic.List<SecItemType>))]
    [KnownType(typeof(System.Collections.Generic.List<ItemType>))]
    [KnownType(typeof(System.Collections.Generic.List<GeoPointValue>))]
    [KnownType(typeof(System.Collections.Generic.List<GeoCircle>))]
    [KnownType(typeof(System.Collections.Generic.List<GeoShape>))]

    [KnownType(typeof(PurgeItemStatus))]
    [KnownType(typeof(System.Collections.Generic.List<PurgeItemStatus>))]

    [KnownType(typeof(SearchLookupValue))]
    [KnownType(typeof(System.Collections.Generic.List<SearchLookupValue>))]



    public sealed class AnyType : IEquatable<AnyType>
    {
        /// <summary>
        /// Leaves Values null, so every typed property reads as null (TDbNull included) until
        /// something is assigned.
        /// </summary>
        public AnyType()
        {
        }

        /// <summary>
        /// The single slot shared by every typed property below and the only DataContract member;
        /// its runtime type must be one of the KnownType entries for DataContract serialization to
        /// handle it.
        /// </summary>
        [DataMember]
        public object Values { get; set; }

        /// <summary>
        /// Hashes Values alone, which keeps it consistent with Equals comparing Values alone.
        /// </summary>
        public override int GetHashCode()
        {
            return CommonHelper.SafeHashCodeIfNotNull(Values);
        }

        /// <summary>
        /// Any object that is not an AnyType becomes null through the as cast and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as AnyType);
        }

        /// <summary>
        /// A null other is never equal; otherwise the result is whatever
        /// CommonHelper.ObjectValueEquals decides for the two stored values, including when both
        /// are null.
        /// </summary>
        public bool Equals(AnyType other)
        {
            return (other != null && CommonHelper.ObjectValueEquals(Values, other.Values));
        }

        #region Fields

        #region singles
        /// <summary>
        /// Tags 1001 to 1018 number the single values; the tag, not the property name, identifies
        /// the field on the wire, so existing tags cannot be renumbered or reused without breaking
        /// data already serialized. This one reads as null unless Values holds a boxed sbyte.
        /// </summary>
        [ProtoMember(1001)]
        public sbyte?  Psbyte  { get { return Get<sbyte?>(); }  set { Set<sbyte?>(value); } }

        [ProtoMember(1002)]
        public byte?   Pbyte   { get { return Get<byte?> (); }  set { Set<byte?> (value); } }

        [ProtoMember(1003)]
        public short?  Pshort  { get { return Get<short?>(); }  set { Set<short?>(value); } }

        [ProtoMember(1004)]
        public UInt16? Pushort { get { return Get<UInt16?>(); } set { Set<UInt16?>(value); } }

        /// <summary>
        /// A stored int shows only here: Get&lt;long?&gt; or Get&lt;short?&gt; on a boxed int fails
        /// the type test and yields null, so no widening or narrowing between these properties ever
        /// happens.
        /// </summary>
        [ProtoMember(1005)]
        public int?    Pint    { get { return Get<int?>(); }    set { Set<int?>(value); } }

        [ProtoMember(1006)]
        public UInt32? Puint   { get { return Get<UInt32?>(); } set { Set<UInt32?>(value); } }

        [ProtoMember(1007)]
        public long?   Plong   { get { return Get<long?>(); }   set { Set<long?>(value); } }

        [ProtoMember(1008)]
        public UInt64? Pulong  { get { return Get<UInt64?>(); } set { Set<UInt64?>(value); } }

        [ProtoMember(1009)]
        public float?  Pfloat  { get { return Get<float?>(); }  set { Set<float?>(value); } }

        [ProtoMember(1010)]
        public double? Pdouble { get { return Get<double?>(); } set { Set<double?>(value); } }

        [ProtoMember(1011)]
        public decimal? Pdecimal { get { return Get<decimal?>(); } set { Set<decimal?>(value); } }

        [ProtoMember(1012)]
        public bool?   Pbool   { get { return Get<bool?>(); }   set { Set<bool?>(value); } }

        [ProtoMember(1013)]
        public char?   Pchar   { get { return Get<char?>(); }   set { Set<char?>(value); } }

        // nullable since classes are nullable by default
        [ProtoMember(1014)]
        public string  Pstring { get { return Get<string>(); }  set { Set<string>(value); } }

        [ProtoMember(1015)]
        public DateTime? PDateTime { get { return Get<DateTime?>(); } set { Set<DateTime?>(value); } }

        [ProtoMember(1016)]
        public TimeSpan? PTimeSpan { get { return Get<TimeSpan?>(); } set { Set<TimeSpan?>(value); } }

        [ProtoMember(1017)]
        public Guid? PGuid { get { return Get<Guid?>(); } set { Set<Guid?>(value); } }

        /// <summary>
        /// DBNull is carried as a one-member enum so protobuf has a value to write; reading gives
        /// Null exactly when Values is DBNull and null otherwise.
        /// </summary>
        [ProtoMember(1018)]
        public MyDbNull? TDbNull
        {
            get { return Values is DBNull ? MyDbNull.Null : null; }
            // Assigning Null stores DBNull.Value; assigning null sets Values to null whatever it
            // held, unlike the Set<T>-based properties, which ignore a null.
            set { Values = value == MyDbNull.Null ? DBNull.Value : null; }
        }
        /// <summary>
        /// Its only member, Null, is 0.
        /// </summary>
        public enum MyDbNull { Null = 0 }
        #endregion singles


        // Arrays must be stored as List<T> and NEVER as array! Proto might return null when collection becomes empty.

        #region arrays

        [ProtoMember(1201)]
        public System.Collections.Generic.List<sbyte> Lsbyte { get { return Get<System.Collections.Generic.List<sbyte>>(); } set { Set<System.Collections.Generic.List<sbyte>>(value); } }

        /// <summary>
        /// Tags 1201 to 1217 number the lists. Get returns the stored list instance itself, so
        /// adding to the list read from a property changes Values in place.
        /// </summary>
        [ProtoMember(1202)]
        public System.Collections.Generic.List<byte> Lbyte { get { return Get<System.Collections.Generic.List<byte>>(); } set { Set<System.Collections.Generic.List<byte>>(value); } }

        [ProtoMember(1203)]
        public System.Collections.Generic.List<Int16> Lshort { get { return Get<System.Collections.Generic.List<Int16>>(); } set { Set<System.Collections.Generic.List<Int16>>(value); } }

        [ProtoMember(1204)]
        public System.Collections.Generic.List<UInt16> Lushort { get { return Get<System.Collections.Generic.List<UInt16>>(); } set { Set<System.Collections.Generic.List<UInt16>>(value); } }

        [ProtoMember(1205)]
        public System.Collections.Generic.List<Int32> Lint { get { return Get<System.Collections.Generic.List<Int32>>(); } set { Set<System.Collections.Generic.List<Int32>>(value); } }

        [ProtoMember(1206)]
        public System.Collections.Generic.List<UInt32> Luint { get { return Get<System.Collections.Generic.List<UInt32>>(); } set { Set<System.Collections.Generic.List<UInt32>>(value); } }

        [ProtoMember(1207)]
        public System.Collections.Generic.List<Int64> Llong { get { return Get<System.Collections.Generic.List<Int64>>(); } set { Set<System.Collections.Generic.List<Int64>>(value); } }

        [ProtoMember(1208)]
        public System.Collections.Generic.List<UInt64> Lulong { get { return Get<System.Collections.Generic.List<UInt64>>(); } set { Set<System.Collections.Generic.List<UInt64>>(value); } }

        [ProtoMember(1209)]
        public System.Collections.Generic.List<float> Lfloat { get { return Get<System.Collections.Generic.List<float>>(); } set { Set<System.Collections.Generic.List<float>>(value); } }

        [ProtoMember(1210)]
        public System.Collections.Generic.List<double> Ldouble { get { return Get<System.Collections.Generic.List<double>>(); } set { Set<System.Collections.Generic.List<double>>(value); } }

        [ProtoMember(1211)]
        public System.Collections.Generic.List<decimal> Ldecimal { get { return Get<System.Collections.Generic.List<decimal>>(); } set { Set<System.Collections.Generic.List<decimal>>(value); } }

        [ProtoMember(1212)]
        public System.Collections.Generic.List<bool> Lbool { get { return Get<System.Collections.Generic.List<bool>>(); } set { Set<System.Collections.Generic.List<bool>>(value); } }

        [ProtoMember(1213)]
        public System.Collections.Generic.List<char> Lchar { get { return Get<System.Collections.Generic.List<char>>(); } set { Set<System.Collections.Generic.List<char>>(value); } }


        /// <summary>
        /// A string list is stored as List&lt;string&gt;, distinct from a single string in Pstring,
        /// so the two never read each other's value.
        /// </summary>
        [ProtoMember(1214)]
        public System.Collections.Generic.List<string> Lstring { get { return Get<System.Collections.Generic.List<string>>(); } set { Set<System.Collections.Generic.List<string>>(value); } }

        [ProtoMember(1215)]
        public System.Collections.Generic.List<DateTime> LDateTime { get { return Get<System.Collections.Generic.List<DateTime>>(); } set { Set<System.Collections.Generic.List<DateTime>>(value); } }

        [ProtoMember(1216)]
        public System.Collections.Generic.List<TimeSpan> LTimeSpan { get { return Get<System.Collections.Generic.List<TimeSpan>>(); } set { Set<System.Collections.Generic.List<TimeSpan>>(value); } }

        [ProtoMember(1217)]
        public System.Collections.Generic.List<Guid> LGuid { get { return Get<System.Collections.Generic.List<Guid>>(); } set { Set<System.Collections.Generic.List<Guid>>(value); } }

        #endregion arrays
        #endregion Fields

        #region custom

        /// <summary>
        /// Tags 2001 to 2011 cover custom single values. Each 1/2 pair holds two distinct types
        /// sharing a simple name, resolved through the using directives and aliases, so a value
        /// stored through one member of a pair reads as null through the other.
        /// </summary>
        [ProtoMember(2001)]
        public RelativeDate? TRelativeDate1 { get { return Get<RelativeDate?>(); } set { Set<RelativeDate?>(value); } }
        [ProtoMember(2002)]
        public MRelativeDate? TRelativeDate2 { get { return Get<MRelativeDate?>(); } set { Set<MRelativeDate?>(value); } }

        [ProtoMember(2003)]
        public FileSize? TFileSize1 { get { return Get<FileSize?>(); } set { Set<FileSize?>(value); } }
        [ProtoMember(2004)]
        public MFileSize? TFileSize2 { get { return Get<MFileSize?>(); } set { Set<MFileSize?>(value); } }

        [ProtoMember(2005)]
        public SecItemType? TItemType1 { get { return Get<SecItemType?>(); } set { Set<SecItemType?>(value); } }
        [ProtoMember(2006)]
        public ItemType? TItemType2 { get { return Get<ItemType?>(); } set { Set<ItemType?>(value); } }

        /// <summary>
        /// Declared without ?, so when Values holds something else this reads as
        /// default(GeoPointValue).
        /// </summary>
        [ProtoMember(2007)]
        public GeoPointValue TGeoPointValue { get { return Get<GeoPointValue>(); } set { Set<GeoPointValue>(value); } }
        [ProtoMember(2008)]
        public GeoCircle TGeoCircle { get { return Get<GeoCircle>(); } set { Set<GeoCircle>(value); } }
        [ProtoMember(2009)]
        public GeoShape TGeoShape { get { return Get<GeoShape>(); } set { Set<GeoShape>(value); } }

        [ProtoMember(2010)]
        public PurgeItemStatus? TPurgeItemStatus { get { return Get<PurgeItemStatus?>(); } set { Set<PurgeItemStatus?>(value); } }

        /// <summary>
        /// Reads as default(SearchLookupValue) unless Values holds that exact type.
        /// </summary>
        [ProtoMember(2011)]
        public SearchLookupValue  TSearchLookupValue { get { return Get<SearchLookupValue>(); } set { Set<SearchLookupValue>(value); } }


        /// <summary>
        /// Tags 2201 to 2211 are the list forms of the custom types, stored under the same
        /// List&lt;T&gt; rule as the plain lists.
        /// </summary>
        [ProtoMember(2201)]
        public System.Collections.Generic.List<RelativeDate> LRelativeDate1 { get { return Get<System.Collections.Generic.List<RelativeDate>>(); } set { Set<System.Collections.Generic.List<RelativeDate>>(value); } }

        [ProtoMember(2202)]
        public System.Collections.Generic.List<MRelativeDate> LRelativeDate2 { get { return Get<System.Collections.Generic.List<MRelativeDate>>(); } set { Set<System.Collections.Generic.List<MRelativeDate>>(value); } }

        [ProtoMember(2203)]
        public System.Collections.Generic.List<FileSize> LFileSize1 { get { return Get<System.Collections.Generic.List<FileSize>>(); } set { Set<System.Collections.Generic.List<FileSize>>(value); } }

        [ProtoMember(2204)]
        public System.Collections.Generic.List<MFileSize> LFileSize2 { get { return Get<System.Collections.Generic.List<MFileSize>>(); } set { Set<System.Collections.Generic.List<MFileSize>>(value); } }

        [ProtoMember(2205)]
        public System.Collections.Generic.List<SecItemType> LItemType1 { get { return Get<System.Collections.Generic.List<SecItemType>>(); } set { Set<System.Collections.Generic.List<SecItemType>>(value); } }

        [ProtoMember(2206)]
        public System.Collections.Generic.List<ItemType> LItemType2 { get { return Get<System.Collections.Generic.List<ItemType>>(); } set { Set<System.Collections.Generic.List<ItemType>>(value); } }

        [ProtoMember(2207)]
        public System.Collections.Generic.List<GeoPointValue> LGeoPointValue { get { return Get<System.Collections.Generic.List<GeoPointValue>>(); } set { Set<System.Collections.Generic.List<GeoPointValue>>(value); } }

        [ProtoMember(2208)]
        public System.Collections.Generic.List<GeoCircle> LGeoCircle { get { return Get<System.Collections.Generic.List<GeoCircle>>(); } set { Set<System.Collections.Generic.List<GeoCircle>>(value); } }

        [ProtoMember(2209)]
        public System.Collections.Generic.List<GeoShape> LGeoShape { get { return Get<System.Collections.Generic.List<GeoShape>>(); } set { Set<System.Collections.Generic.List<GeoShape>>(value); } }

        [ProtoMember(2210)]
        public System.Collections.Generic.List<PurgeItemStatus> LPPurgeItemStatus  { get { return Get<System.Collections.Generic.List<PurgeItemStatus>>(); } set { Set<System.Collections.Generic.List<PurgeItemStatus>>(value); } }

        [ProtoMember(2211)]
        public System.Collections.Generic.List<SearchLookupValue> LSearchLookupValue  { get { return Get<System.Collections.Generic.List<SearchLookupValue>>(); } set { Set<System.Collections.Generic.List<SearchLookupValue>>(value); } }
        #endregion custom

        #region helpers

        /// <summary>
        /// A type test on Values: a match returns the stored value, while a mismatch or null Values
        /// returns default(T), which is null for the nullable and List properties. Example: with
        /// Values a boxed 5, Get&lt;int?&gt;() gives 5 and Get&lt;long?&gt;() gives null.
        /// </summary>
        private T Get<T>()
        {
            var val = Values;
            if (val is T t) {
                return t;
            }
            return default(T);
        }
        /// <summary>
        /// Writes through a typed property. An equal value is ignored, and a value equal to
        /// default(T), which is null for nullable and List types, never overwrites the slot.
        /// Example: after Pint = 5, setting Pstring = null leaves Values at 5 and Pint still reads
        /// 5; a later Pstring = "a" replaces it, after which Pint reads null.
        /// </summary>
        private void Set<T>(T newValue)
        {
            // Skips the write when the value already matches. For lists, Object.Equals falls back
            // to List<T>.Equals, which compares references, so assigning the same instance changes
            // nothing, while an equal-content list that is a different instance replaces the
            // stored one.
            if (Object.Equals(Values, newValue)) {
                return;
            }
            // workaround to protobuf bug
            if (!Object.Equals(newValue, default(T))) {
                // Any non-default value replaces Values whatever type it held before, so the last
                // non-null assignment through any property decides which property reads as
                // non-null. A non-null 0 assigned to Pint is stored, since default(int?) is null
                // and not 0.
                Values = newValue;
            }
        }
        #endregion helpers
    }
}
