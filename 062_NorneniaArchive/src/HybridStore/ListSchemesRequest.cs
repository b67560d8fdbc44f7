using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperName = "ListSchemes", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class ListSchemesRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public string clientId;

        public ListSchemesRequest()
        {
        }

        public ListSchemesRequest(string clientId)
        {
            this.clientId = clientId;
        }
    }
}
