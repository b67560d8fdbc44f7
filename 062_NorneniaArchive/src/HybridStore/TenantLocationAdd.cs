using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationAdd", IsWrapped = true)]
  [DebuggerStepThrough]
  internal class TenantLocationAddRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public HybridStoreLocation location;

    public TenantLocationAddRequest() {
    }

    public TenantLocationAddRequest(Guid clientId, HybridStoreLocation location) {
      this.clientId = clientId;
      this.location = location;
    }
  }

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationAddResponse", IsWrapped = true)]
  internal class TenantLocationAddResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public int TenantLocationAddResult;

    public TenantLocationAddResponse() {
    }

    public TenantLocationAddResponse(int TenantLocationAddResult) {
      this.TenantLocationAddResult = TenantLocationAddResult;
    }
  }
}
