using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "AdminCreateTenant", IsWrapped = true)]
  [DebuggerStepThrough]
  internal class AdminCreateTenantRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public HybridStoreTenantFull tenantId;

    public AdminCreateTenantRequest() {
    }

    public AdminCreateTenantRequest(HybridStoreTenantFull tenantId) {
      this.tenantId = tenantId;
    }
  }

  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "AdminCreateTenantResponse", IsWrapped = true)]
  internal class AdminCreateTenantResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid AdminCreateTenantResult;

    public AdminCreateTenantResponse() {
    }

    public AdminCreateTenantResponse(Guid AdminCreateTenantResult) {
      this.AdminCreateTenantResult = AdminCreateTenantResult;
    }
  }
}
