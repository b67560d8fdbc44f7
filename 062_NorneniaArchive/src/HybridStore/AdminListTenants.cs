using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "AdminListTenants", IsWrapped = true)]
  internal class AdminListTenantsRequest {
    public AdminListTenantsRequest() {
    }
  }

  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "AdminListTenantsResponse", IsWrapped = true)]
  internal class AdminListTenantsResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public List<HybridStoreTenant> AdminListTenantsResult;

    public AdminListTenantsResponse() {
    }

    public AdminListTenantsResponse(List<HybridStoreTenant> AdminListTenantsResult) {
      this.AdminListTenantsResult = AdminListTenantsResult;
    }
  }
}
