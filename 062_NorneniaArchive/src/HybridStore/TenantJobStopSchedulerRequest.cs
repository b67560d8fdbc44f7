using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobStopScheduler", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class TenantJobStopSchedulerRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public int jobId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
    public bool wait;

    public TenantJobStopSchedulerRequest() {
    }

    public TenantJobStopSchedulerRequest(Guid clientId, int jobId, bool wait) {
      this.clientId = clientId;
      this.jobId = jobId;
      this.wait = wait;
    }
  }
}
