using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationChange", IsWrapped = true)]
  internal class TenantLocationChangeRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public HybridStoreLocation location;

    public TenantLocationChangeRequest() {
    }

    public TenantLocationChangeRequest(Guid clientId, HybridStoreLocation location) {
      this.clientId = clientId;
      this.location = location;
    }
  }
}
