using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobList", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class TenantJobListRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public bool refresh;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 2)]
    public bool allDetails;

    public TenantJobListRequest() {
    }

    public TenantJobListRequest(Guid clientId, bool refresh, bool allDetails) {
      this.clientId = clientId;
      this.refresh = refresh;
      this.allDetails = allDetails;
    }
  }

  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantJobListResponse", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class TenantJobListResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public List<HybridStoreJob> TenantJobListResult;

    public TenantJobListResponse() {
    }

    public TenantJobListResponse(List<HybridStoreJob> TenantJobListResult) {
      this.TenantJobListResult = TenantJobListResult;
    }
  }
}
