using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobFind", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  internal class TenantJobFindRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public int jobId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
    public bool refresh;

    public TenantJobFindRequest() {
    }

    public TenantJobFindRequest(Guid clientId, int jobId, bool refresh) {
      this.clientId = clientId;
      this.jobId = jobId;
      this.refresh = refresh;
    }
  }

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobFindResponse", IsWrapped = true)]
  internal class TenantJobFindResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public HybridStoreJob TenantJobFindResult;

    public TenantJobFindResponse() {
    }

    public TenantJobFindResponse(HybridStoreJob TenantJobFindResult) {
      this.TenantJobFindResult = TenantJobFindResult;
    }
  }
}
