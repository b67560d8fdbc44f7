using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperName = "DownloadPartResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class DownloadPartResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public byte[] Data;
    }
}
