using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "AdminGetTenant", IsWrapped = true)]
  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class AdminGetTenantRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid tenantId;

    public AdminGetTenantRequest() {
    }

    public AdminGetTenantRequest(Guid tenantId) {
      this.tenantId = tenantId;
    }
  }

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "AdminGetTenantResponse", IsWrapped = true)]
  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  internal class AdminGetTenantResponse {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public HybridStoreTenantFull AdminGetTenantResult;

    public AdminGetTenantResponse() {
    }

    public AdminGetTenantResponse(HybridStoreTenantFull AdminGetTenantResult) {
      this.AdminGetTenantResult = AdminGetTenantResult;
    }
  }
}
