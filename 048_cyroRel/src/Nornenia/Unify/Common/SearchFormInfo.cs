/*
 * A short reference to a search form, only its id and header, in the same protobuf and
 * DataContract form as SearchForm.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class SearchFormInfo
    {
        [DataMember, ProtoMember(1)] public int FormID { get; set; }
        [DataMember, ProtoMember(2)] public string Header { get; set; }

        public override string ToString() => $"SearchFormInfo: FormID='{FormID}', Header='{Header.ToStringEx()}'";
    }
}
