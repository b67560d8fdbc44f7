/*
 * Defines the messages for creating a document from a template and for replacing placeholders,
 * each serializable both as a DataContract and with protobuf-net. Both requests and the response
 * carry an AutoIdSource. Protobuf-net identifies members by their ProtoMember tag numbers, while
 * the DataContract serializer matches them by member name.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace cyroRel.Common.DocTemplates
{
    [DataContract]
    [ProtoContract]
    public class AutoIdSource
    {
        /// <summary>
        /// Tag numbers are the protobuf wire identity, so renumbering or reusing one breaks reading
        /// data written with the old numbers.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string HierarchyElementItemUri { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public Nornenia.Unify.Common.ElementField NumberExtraField { get; set; }

        public override string ToString()
        {
            // A null property interpolates as empty text, so an instance with both properties null
            // prints as "AutoId(, )".
            return $"AutoId({HierarchyElementItemUri}, {NumberExtraField})";
        }
    }

    [DataContract]
    [ProtoContract]
    public class CreateDocumentRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string PluginVersion { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string DocTemplateId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string TargetDocumentName { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string TargetElementItemUri { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public bool DetailedErrorMessages { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public AutoIdSource AutoIdSource { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class CreateDocumentResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public string FileName { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public NorneniaFileHandle NorneniaFileHandle { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public List<ErrorValues> Errors { get; set; }

        /// <summary>
        /// This is the same type as the requests' AutoIdSource, but it is named AutoId for
        /// DataContract and uses protobuf tag 4 rather than 6 or 5.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public AutoIdSource AutoId { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class ReplacePlaceholderRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string PluginVersion { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string DocTemplateId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public List<string> AttachmentFileNames { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string ArchivedDocItemUri { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public AutoIdSource AutoIdSource { get; set; }

        /// <summary>
        /// This is TargetDocName, whereas CreateDocumentRequest uses TargetDocumentName;
        /// DataContract matches by these names, so the two are not interchangeable.
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public string TargetDocName { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public string TargetElementItemUri { get; set; }
    }
}
