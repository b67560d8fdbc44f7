using System.Runtime.Serialization;
using System.Xml.Serialization;
using Nornenia.API.Loader;
using ProtoBuf;

namespace SearchBoxCommon
{
    /// <summary>
    /// Basic form
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SearchBoxCommon")]
    [ProtoContract]
    public class BasicForm
    {
        /// <summary>
        /// Gets or sets the form identifier
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public int FormID { get; set; }

        /// <summary>
        /// Gets or sets the user identifier
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public int UserID { get; set; }

        /// <summary>
        /// Gets or sets the type of the form
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public FormType2 FormType { get; set; }

        /// <summary>
        /// Gets or sets the form name
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the form description
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the XML structure definition of the form
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public string XmlDefinition { get; set; }

        /// <summary>
        /// Kept in wire order 7; a new member must take a new ProtoMember number so existing
        /// payloads still read.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public string ItemUri { get; set; }
    }
}
