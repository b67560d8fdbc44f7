/*
 * A document as a WCF data contract, with its descriptors as name/value pairs, its contents, and
 * its check-out and modification data. The EID itself is not serialized: it travels as text
 * through EidText, which builds a new EID when the document is read back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Nornenia.Archive;

namespace Nornenia.WCF
{
    [DataContract]
    public class NorneniaDocument
    {
        /// <summary>Travels as <see cref="EidText"/>.</summary>
        [IgnoreDataMember]
        public EID Eid { get; set; }

        /// <summary>
        /// The wire name "Eid" keeps the contract member named after the document id, even though
        /// the property holding the text has another name.
        /// </summary>
        [DataMember(Name = "Eid")]
        public string EidText
        {
            // A document without an Eid sends null text.
            get => Eid?.TextEid;
            // Null or empty text leaves Eid null, so the EID constructor is called only with
            // non-empty text.
            set => Eid = string.IsNullOrEmpty(value) ? null : new EID(value);
        }

        [DataMember] public int Version { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public List<NameValue> Desc { get; set; }
        [DataMember] public List<NorneniaContent> Contents { get; set; }
        [DataMember] public CheckOutStatus CheckOutStatus { get; set; }
        [DataMember] public string CheckOutUser { get; set; }
        [DataMember] public string CheckOutMachine { get; set; }
        [DataMember] public int? CheckOutUserId { get; set; }
        [DataMember] public DateTime? CheckOutDate { get; set; }
        [DataMember] public string LastModifiedMachine { get; set; }
        [DataMember] public string LastModifiedUser { get; set; }
        [DataMember] public int LastModifiedId { get; set; }
        [DataMember] public DateTime LastModifiedDate { get; set; }
        [DataMember] public string CreatorName { get; set; }
        [DataMember] public int CreatorId { get; set; }
        [DataMember] public DateTime CreationDate { get; set; }
        [DataMember] public bool IsShelvedVersion { get; set; }
        [DataMember] public int DeletedState { get; set; }
        [DataMember] public DocumentType DocumentType { get; set; }
        /// <summary>
        /// This is set on its own and is not derived from Contents.
        /// </summary>
        [DataMember] public int ContentCount { get; set; }

        /// <summary>
        /// For example, with no Eid and Version 3, this gives "NorneniaDocument:&lt;new&gt;|3".
        /// </summary>
        public override string ToString() => string.Format("NorneniaDocument:{0}|{1}", Eid == null ? "<new>" : Eid.ToString(), Version);
    }
}
