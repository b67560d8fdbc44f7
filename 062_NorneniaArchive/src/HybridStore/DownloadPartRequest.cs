using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperName = "DownloadPart", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class DownloadPartRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public string ClientId;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)] public long Id;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)] public long Offset;
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 3)] public int Length;
    }
}
