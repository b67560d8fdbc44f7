using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobGetStatus", IsWrapped = true)]
  internal class TenantJobGetStatusRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public int jobId;

    public TenantJobGetStatusRequest() {
    }

    public TenantJobGetStatusRequest(Guid clientId, int jobId) {
      this.clientId = clientId;
      this.jobId = jobId;
    }
  }

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobGetStatusResponse", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  internal class TenantJobGetStatusResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public JobStatus TenantJobGetStatusResult;

    public TenantJobGetStatusResponse() {
    }

    public TenantJobGetStatusResponse(JobStatus TenantJobGetStatusResult) {
      this.TenantJobGetStatusResult = TenantJobGetStatusResult;
    }
  }
}
