/*
 * Holds string name/value pairs for protobuf, data-contract and binary serialization. It also
 * turns a list of pairs into one primary-key string for item URIs: a single pair yields its value
 * alone, and several pairs yield marked name/value elements built from ItemURI.HierarchyLevel's
 * markers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Nornenia.Unify.CommonItemURI
{
#pragma warning disable 1591

    [Serializable()]
    [ProtoContract, DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [KnownType(typeof(DBNull))]
    public class NameValueStringList : List<NameValueString>
    {
        public NameValueStringList()
        {
        }
        /// <summary>
        /// Copies each NameValue, converting its value with ToString and keeping a null value as
        /// null.
        /// </summary>
        public NameValueStringList(List<NameValue> nameValues)
        {
            foreach (NameValue nv in nameValues)
            {
                Add(new NameValueString(nv.Name, nv.Value?.ToString()));
            }
        }

        /// <summary>
        /// With exactly one entry the name is ignored and only the value is returned. Otherwise
        /// every entry needs a name, or ArgumentException is thrown. Each pair is written as start
        /// marker, name, end marker, start marker, value, end marker, with pkSeparator before every
        /// pair but the first. An empty list yields an empty string.
        /// </summary>
        public override string ToString()
        {
            string result = String.Empty;

            if (Count == 1)
            {
                result = this[0].Value;
            }
            else
            {
                // Multiple Primary Keys => Convert to URI
                int i = 0;
                foreach (NameValueString vnp in this)
                {
                    if (String.IsNullOrEmpty(vnp.Name))
                        throw new ArgumentException(String.Format("Primary key definition has to contain the primarykeyid for URIs with multiple primary keys. Syntax: levelid{0}primarykeyvalue or levelid{0}[primarykeyid1][primarykeyvalue1]{1}...{1}[primarykeyidN][primarykeyvalueN", ItemURI.HierarchyLevel.separator, ItemURI.HierarchyLevel.pkSeparator));

                    i++;
                    result += String.Format("{0}{1}{2}{3}{1}{4}{3}", i == 1 ? "" : ItemURI.HierarchyLevel.pkSeparator.ToString(), ItemURI.HierarchyLevel.pkElementStart, vnp.Name, ItemURI.HierarchyLevel.pkElementEnd, vnp.Value);
                }
            }
            return result;
        }
    }

    [Serializable()]
    [ProtoContract, DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [KnownType(typeof(DBNull))]
    public class NameValueString
    {
        [DataMember, ProtoMember(1)]
        public string Name { get; set; }
        [DataMember, ProtoMember(2)]
        public string Value { get; set; }
        public NameValueString()
        {
        }
        public NameValueString(string name, string value)
        {
            Name = name;
            Value = value;
        }
        public override string ToString()
        {
            return string.Format("{0}={1}", Name, Value);
        }
        /// <summary>
        /// Only null counts as having no value; an empty string has a value.
        /// </summary>
        public bool HasValue
        {
            get { return Value != null; }
        }
        public bool IsEmpty
        {
            get { return Value == null; }
        }
        /// <summary>
        /// Names compare with ordinal, case-sensitive string equality. Two null values are equal,
        /// while a null and a non-null value are not.
        /// </summary>
        public override bool Equals(object obj)
        {
            NameValueString Other = obj as NameValueString;
            if (Other == null)
                return false;
            if (!string.Equals(Name, Other.Name))
                return false;
            if (IsEmpty)
                return Other.IsEmpty;
            if (Other.IsEmpty)
                return false;
            return object.Equals(Value, Other.Value);
        }
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (string.IsNullOrEmpty(Name))
                hashCode ^= Name?.GetHashCode() ?? 0;
            if (HasValue)
                hashCode ^= Value?.GetHashCode() ?? 0;
            return hashCode;
        }

    }


#pragma warning restore 1591
}
