/*
 * Carries a free-text filter, the columns it should be matched against, and paging/sort settings,
 * serialized both as a data contract and as protobuf fields 1 to 3.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [ProtoContract]
    public class LookupOptions
    {
        public LookupOptions()
        {
            // SearchOptions starts non-null, while SearchInColumns stays null until it is set.
            SearchOptions = new SearchOptions();
        }

        [DataMember]
        [ProtoMember(1)]
        public string FilterString { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public List<string> SearchInColumns { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public SearchOptions SearchOptions { get; set; }
    }
}
