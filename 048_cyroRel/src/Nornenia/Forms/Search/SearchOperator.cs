/*
 * A named search operator with a display caption and the number of values it takes, compared by
 * value. The two-argument constructor defaults ValueCount to One. The serialized name is
 * FormsSearchOperator for both the data contract and XML.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ProtoBuf;


namespace Nornenia.Forms.Search
{
    [Serializable]
    [DataContract(Name = "FormsSearchOperator", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Forms.Search")]
    [XmlType("FormsSearchOperator", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Forms.Search")]
    [ProtoContract]
    public class SearchOperator
    {
        [DataMember]
        [ProtoMember(1)]
        public string Name { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string Caption { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public SearchOperatorValueCount ValueCount { get; set; }

        public SearchOperator()
        {
        }

        public SearchOperator(string name, string caption)
            : this(name, caption, SearchOperatorValueCount.One)
        { 
        }

        public SearchOperator(string name, string caption, SearchOperatorValueCount valueCount)
        {
            this.Name = name;
            this.Caption = caption;
            this.ValueCount = valueCount;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SearchOperator);
        }

        public bool Equals(SearchOperator obj)
        {
            if (obj == null)
                return false;

            // All three fields must match; comparing with null returns false.
            return this.Name == obj.Name                    // string
                && this.Caption == obj.Caption              // string
                && this.ValueCount == obj.ValueCount;       // enum
        }

        public override int GetHashCode()
        {
            // Because ?? binds looser than ^, the result is Name's hash when Name is set,
            // otherwise Caption's hash, otherwise ValueCount's hash alone, since 0 ^ x is x.
            return Name?.GetHashCode() ?? Caption?.GetHashCode() ?? 0 ^ ValueCount.GetHashCode();
        }
    }
}
