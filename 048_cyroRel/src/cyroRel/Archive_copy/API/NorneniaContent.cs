using System.Runtime.Serialization;
using Nornenia.Archive;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace cyroRel.Archive_copy.API
{
    /// <summary>
    /// Transfer object for one stored content item. The ProtoMember numbers are the wire identity,
    /// so existing numbers must never be renumbered or reused.
    /// </summary>
    [System.Obsolete("TODO This is a clone from cyroRel.API.Service.NorneniaContent which is a clone of cyroRel.Archive.API.NorneniaContent")]
    [DataContract]
    [ProtoContract]
    public class NorneniaContent
    {
        /// <summary>
        /// The ID of the content object, e.g. "U123", or null, if the content is new and unsaved (used with CreateContent)
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public string Conid { get; set; }

        /// <summary>
        /// Content file
        /// </summary>
        [ProtoMember(2)]
        [DataMember]
        public NorneniaFile File { get; set; }

        /// <summary>
        /// Description of the file.
        /// Contents should be according to ContentDescription spec.
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Desc { get; set; }

        /// <summary>
        /// Additional files attached to the content.
        /// </summary>
        [ProtoMember(4)]
        [DataMember]
        public System.Collections.Generic.List<NorneniaExtension> Exts { get; set; }

        /// <summary>
        /// Name of the last user who modified contentObject
        /// </summary>
        [ProtoMember(5)]
        [DataMember]
        public string LastModifiedUser { get; set; }

        /// <summary>
        /// ID of the last user who modified contentObject
        /// </summary>
        [ProtoMember(6)]
        [DataMember]
        public int LastModifiedId { get; set; }

        /// <summary>
        /// Date of the last modification of the contentObject
        /// </summary>
        [ProtoMember(7)]
        [DataMember]
        public System.DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Name of the content creator
        /// </summary>
        [ProtoMember(8)]
        [DataMember]
        public string Creator { get; set; }

        /// <summary>
        /// ID of the content creator
        /// </summary>
        [ProtoMember(9)]
        [DataMember]
        public int CreatorId { get; set; }

        /// <summary>
        /// Creation date of the content object
        /// </summary>
        [ProtoMember(10)]
        [DataMember]
        public System.DateTime CreationDate { get; set; }
        
        /// <summary>
        /// Content type.
        /// Determines, what file extenstion will be attached to the NorneniaContent File.
        /// </summary>
        [ProtoMember(11)]
        [DataMember]
        public ContentType ContentType { get; set; }

        /// <summary>
        /// Used for logging. This method never throws on a new item or one with no file.
        /// </summary>
        public override string ToString()
        {
            // An unsaved item (null or empty Conid) shows as "<new>". A missing File shows as "<no
            // file>" rather than throwing.
            return $"NorneniaContent:{(string.IsNullOrEmpty(Conid)?"<new>":Conid)}|{ContentType}|{(File==null?"<no file>":File.ToString())}";
        }
    }
}
