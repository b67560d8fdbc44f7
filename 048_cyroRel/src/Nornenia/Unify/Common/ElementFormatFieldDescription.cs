using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A field of an element format as offered for search forms (caption, type, format).</summary>
    [ProtoContract, DataContract]
    public class ElementFormatFieldDescription
    {
        [DataMember, ProtoMember(1)] public int ElementFormatID { get; set; }
        [DataMember, ProtoMember(2)] public string ElementFormatCaption { get; set; }
        [DataMember, ProtoMember(3)] public TypeEnum FieldType { get; set; }
        [DataMember, ProtoMember(4)] public CustomFormats Format { get; set; }
        [DataMember, ProtoMember(5)] public int LocalizationID { get; set; }
    }
}
