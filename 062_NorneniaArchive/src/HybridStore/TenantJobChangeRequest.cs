using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobChange", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class TenantJobChangeRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public HybridStoreJob job;

    public TenantJobChangeRequest() {
    }

    public TenantJobChangeRequest(Guid clientId, HybridStoreJob job) {
      this.clientId = clientId;
      this.job = job;
    }
  }
}
