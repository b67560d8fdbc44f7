using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperName = "HsWriteRequest", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class HsWriteRequest
    {
        [MessageHeader(Namespace = "http://tempuri.org/")] public string CheckSum;
        [MessageHeader(Namespace = "http://tempuri.org/")] public string ClientId;
        [MessageHeader(Namespace = "http://tempuri.org/")] public string Name;
        [MessageHeader(Namespace = "http://tempuri.org/")] public DateTime RetentionDate;
        [MessageHeader(Namespace = "http://tempuri.org/")] public int Scheme;
        [MessageHeader(Namespace = "http://tempuri.org/")] public long Size;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public System.IO.Stream Data;

        public HsWriteRequest()
        {
        }

        public HsWriteRequest(string CheckSum, string ClientId, string Name, DateTime RetentionDate, int Scheme, long Size, System.IO.Stream Data)
        {
            this.CheckSum = CheckSum;
            this.ClientId = ClientId;
            this.Name = Name;
            this.RetentionDate = RetentionDate;
            this.Scheme = Scheme;
            this.Size = Size;
            this.Data = Data;
        }
    }
}
