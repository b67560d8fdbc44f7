using System.Runtime.Serialization;

namespace Nornenia.Archive.HybridStore
{
    /// <summary>Fault detail of IHybridStore operations.</summary>
    [DataContract(Name = "HybridStoreFault", Namespace = "http://schemas.datacontract.org/2004/07/HybridStore.API")]
    public class HybridStoreFault
    {
        [DataMember] public HybridStoreStatus? ErrorCode { get; set; }
        [DataMember] public HybridStoreOperation Operation { get; set; }
        [DataMember] public string ErrorMessage { get; set; }

        public override string ToString() => $"{Operation}: {ErrorCode} {ErrorMessage}";
    }
}
