/*
 * Describes one form field for serialization by DataContract and protobuf: a field name, a common
 * name and the element format descriptions that go with it.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class FormField
    {
        public FormField() { }

        /// <summary>A field by name and common name (003 search form wizard / common name selector).</summary>
        public FormField(string fieldName, string fieldCommonName)
        {
            FieldName = fieldName;
            FieldCommonName = fieldCommonName;
        }

        [DataMember, ProtoMember(1)] public string FieldName { get; set; }
        [DataMember, ProtoMember(2)] public string FieldCommonName { get; set; }
        /// <summary>
        /// Starts as an empty list, so a FormField built by either constructor can take
        /// descriptions without a null check.
        /// </summary>
        [DataMember, ProtoMember(3)] public List<ElementFormatFieldDescription> FieldDescriptions { get; set; } = new List<ElementFormatFieldDescription>();
    }
}
