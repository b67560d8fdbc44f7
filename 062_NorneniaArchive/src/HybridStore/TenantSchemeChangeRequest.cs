using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace Nornenia.Archive.HybridStore {

  [MessageContract(WrapperNamespace = "http://tempuri.org/", WrapperName = "TenantSchemeChange", IsWrapped = true)]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [DebuggerStepThrough]
  internal class TenantSchemeChangeRequest {
    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
    public Guid clientId;

    [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 1)]
    public HybridStoreScheme scheme;

    public TenantSchemeChangeRequest() {
    }

    public TenantSchemeChangeRequest(Guid clientId, HybridStoreScheme scheme) {
      this.clientId = clientId;
      this.scheme = scheme;
    }
  }
}
