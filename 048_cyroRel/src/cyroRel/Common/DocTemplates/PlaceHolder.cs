/*
 * A key/value pair stored on old-style templates, serializable by both data contracts and
 * protobuf.
 */
using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace  cyroRel.Common.DocTemplates
{
    [DataContract]
    [Obsolete("Only used by old style templates")]
    [ProtoContract]
    public class PlaceHolder
    {
        [DataMember]
        [ProtoMember(1)]
        public string Key { get; set; }
        
        [DataMember]
        [ProtoMember(2)]
        public string Value { get; set; }
    }
}
