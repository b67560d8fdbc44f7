using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobStartScheduler", IsWrapped = true)]
  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class TenantJobStartSchedulerRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public int jobId;

    public TenantJobStartSchedulerRequest() {
    }

    public TenantJobStartSchedulerRequest(Guid clientId, int jobId) {
      this.clientId = clientId;
      this.jobId = jobId;
    }
  }
}
