using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobAdd", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  internal class TenantJobAddRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public HybridStoreJob job;

    public TenantJobAddRequest() {
    }

    public TenantJobAddRequest(Guid clientId, HybridStoreJob job) {
      this.clientId = clientId;
      this.job = job;
    }
  }

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobAddResponse", IsWrapped = true)]
  internal class TenantJobAddResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public int TenantJobAddResult;

    public TenantJobAddResponse() {
    }

    public TenantJobAddResponse(int TenantJobAddResult) {
      this.TenantJobAddResult = TenantJobAddResult;
    }
  }
}
