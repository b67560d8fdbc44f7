using System.Runtime.Serialization;

namespace Nornenia.WCF
{
    [DataContract]
    public class RetrieveOptions
    {
        /// <summary>Deliver the stored bytes without conversion.</summary>
        [DataMember]
        public bool RawMode { get; set; }
    }
}
