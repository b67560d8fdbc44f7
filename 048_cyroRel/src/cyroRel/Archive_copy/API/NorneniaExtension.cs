using System.Runtime.Serialization;
using Nornenia.Archive;
using ProtoBuf;

namespace cyroRel.Archive_copy.API
{
    /// <summary>
    /// Attached file belonging to a content item. ExtId is null or empty for an extension that has
    /// not been saved yet.
    /// </summary>
    [System.Obsolete("TODO This is a clone from cyroRel.API.Service.NorneniaExtension which is a clone of cyroRel.Archive.API.NorneniaExtension")]
    [DataContract]
    [ProtoContract]
    public class NorneniaExtension
    {
        /// <summary>
        /// Contains the URI of the extension.
        /// Starting with Archive 5.0 the attribute gets a file path extend (e.g. U1/L3/F62) to ensure, that extension IDs are unique.
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public string ExtId { get; set; }

        /// <summary>
        /// Content file
        /// </summary>
        [ProtoMember(2)]
        [DataMember]
        public NorneniaFile File { get; set; }

        /// <summary>
        /// Type of extension
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public ExtensionType ExType { get; set; }

        /// <summary>
        /// Logging text, formatted like NorneniaContent. A missing ExtId shows as "&lt;new&gt;".
        /// </summary>
        public override string ToString()
        {
            return $"NorneniaExtension:{(string.IsNullOrEmpty(ExtId)?"<new>":ExtId)}|{ExType}|{(File==null?"<no file>":File.ToString())}";
        }
    }
}
