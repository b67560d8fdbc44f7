using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationList", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  internal class TenantLocationListRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public bool refresh;

    public TenantLocationListRequest() {
    }

    public TenantLocationListRequest(Guid clientId, bool refresh) {
      this.clientId = clientId;
      this.refresh = refresh;
    }
  }

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantLocationListResponse", IsWrapped = true)]
  internal class TenantLocationListResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public List<HybridStoreLocation> TenantLocationListResult;

    public TenantLocationListResponse() {
    }

    public TenantLocationListResponse(List<HybridStoreLocation> TenantLocationListResult) {
      this.TenantLocationListResult = TenantLocationListResult;
    }
  }
}
