using System.ServiceModel;

namespace Nornenia.Archive.HybridStore
{
    [MessageContract(WrapperName = "ListSchemesResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    internal class ListSchemesResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)] public HybridStoreScheme[] ListSchemesResult;

        public ListSchemesResponse()
        {
        }

        public ListSchemesResponse(HybridStoreScheme[] ListSchemesResult)
        {
            this.ListSchemesResult = ListSchemesResult;
        }
    }
}
