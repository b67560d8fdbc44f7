/*
 * Describes one extension attached to a content item as a WCF data contract: an id string, the
 * file that holds it and its extension type, with a ToString summary that prints <empty> for a
 * missing id and <null> for a missing file.
 */
namespace Nornenia.WCF
{
    using System.Runtime.Serialization;
    using Nornenia.Archive;
    using Nornenia.API;

    [DataContract]
    public class NorneniaExtension
    {
        private string _extId;
        private NorneniaFile _file;
        /// <summary>
        /// Stays at the enum's zero value when it is never set or not sent.
        /// </summary>
        private ExtensionType _exType;

        public NorneniaExtension()
        {
        }

        [DataMember]
        public string ExtId
        {
            get { return _extId; }
            set { _extId = value; }
        }

        [DataMember]
        public NorneniaFile File
        {
            get { return _file; }
            set { _file = value; }
        }

        [DataMember]
        public ExtensionType ExType
        {
            get { return _exType; }
            set { _exType = value; }
        }

        public override string ToString()
        {
            string desc = string.Format("NorneniaExtension - ID: {0}  ExType: {1} - File: {2}",
                string.IsNullOrEmpty(ExtId) ? "<empty>" : ExtId,
                ExType,
                File == null ? "<null>" : File.ToString());


            return desc;
        }
    }
}
