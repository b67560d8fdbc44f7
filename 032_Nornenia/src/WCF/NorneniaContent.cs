/*
 * Carries one archived content item across the WCF service boundary as a data contract: an
 * identifier, a main file, a list of name/value descriptors, a list of extension files, creator
 * and last-modifier names, ids and timestamps, and a content type. Every property is a plain
 * read/write wrapper over its field, so the serializer reads and fills them directly, and nothing
 * is checked or defaulted beyond the type defaults. ToString gives a short one-line text summary.
 */
namespace Nornenia.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Nornenia.Archive;
    using Nornenia.API;

    /// <summary>
    /// Only members marked DataMember belong to the wire contract; the private fields are reached
    /// only through their properties.
    /// </summary>
    [DataContract]
    public class NorneniaContent
    {
        private string _conid;
        private NorneniaFile _file;
        /// <summary>
        /// Both lists may be null after construction or deserialization, so check them before
        /// iterating.
        /// </summary>
        private List<NameValue> _desc;
        private List<NorneniaExtension> _exts;
        private string _lastModifiedUser;
        private int _lastModifiedId;
        private DateTime _lastModifiedDate;
        private string _creator;
        private int _creatorId;
        private DateTime _creationDate;
        private ContentType _contentType;

        /// <summary>
        /// Leaves every field at its default: strings and lists null, ids 0, dates
        /// DateTime.MinValue and the content type at its enum's zero value.
        /// </summary>
        public NorneniaContent()
        {
        }

        [DataMember]
        public string Conid
        {
            get { return _conid; }
            set { _conid = value; }
        }

        [DataMember]
        public NorneniaFile File
        {
            get { return _file; }
            set { _file = value; }
        }

        [DataMember]
        public List<NameValue> Desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        [DataMember]
        public List<NorneniaExtension> Exts
        {
            get { return _exts; }
            set { _exts = value; }
        }

        [DataMember]
        public string LastModifiedUser
        {
            get { return _lastModifiedUser; }
            set { _lastModifiedUser = value; }
        }

        [DataMember]
        public int LastModifiedId
        {
            get { return _lastModifiedId; }
            set { _lastModifiedId = value; }
        }

        [DataMember]
        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { _lastModifiedDate = value; }
        }

        [DataMember]
        public string Creator
        {
            get { return _creator; }
            set { _creator = value; }
        }

        [DataMember]
        public int CreatorId
        {
            get { return _creatorId; }
            set { _creatorId = value; }
        }

        [DataMember]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        [DataMember]
        public ContentType ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        /// <summary>
        /// Uses only the id, type and file; a null or empty Conid prints as &lt;empty&gt; and a
        /// null File as &lt;null&gt;, so a partly filled object still prints without throwing.
        /// </summary>
        public override string ToString()
        {
            string desc = string.Format("NorneniaContent - conId: {0} - Type: {1} - File: {2}",
                !string.IsNullOrEmpty(Conid) ? Conid : "<empty>",
                ContentType,
                File == null ? "<null>" : File.ToString());
            
            return desc;
        }
    }
}
