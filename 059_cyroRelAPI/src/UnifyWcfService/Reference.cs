namespace cyroRel.API.UnifyWcfService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReloadResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class ReloadResult {
        
        private ConfigurationFileManagerLoadingStateValue StateField;
        
        private string HashField;
        
        private string PathField;
        
        private System.DateTime TimeStampField;
        
        private string ConfigField;

        private System.Guid IdField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public ConfigurationFileManagerLoadingStateValue State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Hash {
            get {
                return this.HashField;
            }
            set {
                this.HashField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public System.DateTime TimeStamp {
            get {
                return this.TimeStampField;
            }
            set {
                this.TimeStampField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Config {
            get {
                return this.ConfigField;
            }
            set {
                this.ConfigField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PurgeRequestDetailsResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class PurgeRequestDetailsResult {
        
        private System.Collections.Generic.List<PurgeRequestDetailsResult.BreadCrumbInfo> BreadcrumbInfosField;
        
        private System.Collections.Generic.List<PurgeRequestDetailsResult.CreatorInfo> CreatorInfosField;
        
        private System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest> ItemsField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<PurgeRequestDetailsResult.BreadCrumbInfo> BreadcrumbInfos {
            get {
                return this.BreadcrumbInfosField;
            }
            set {
                this.BreadcrumbInfosField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<PurgeRequestDetailsResult.CreatorInfo> CreatorInfos
        {
            get {
                return this.CreatorInfosField;
            }
            set {
                this.CreatorInfosField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<cyroRel.Common.Purge.PurgeRequest> Items
        {
            get {
                return this.ItemsField;
            }
            set {
                this.ItemsField = value;
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="PurgeRequestDetailsResult.BreadCrumbInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
        public class BreadCrumbInfo {
            
            private string AuditLocationField;
            
            private string BreadcrumbField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string AuditLocation {
                get {
                    return this.AuditLocationField;
                }
                set {
                    this.AuditLocationField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string Breadcrumb {
                get {
                    return this.BreadcrumbField;
                }
                set {
                    this.BreadcrumbField = value;
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="PurgeRequestDetailsResult.CreatorInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
        public class CreatorInfo {
            
            private int CreatorIdField;
            
            private string DisplayNameField;
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public int CreatorId {
                get {
                    return this.CreatorIdField;
                }
                set {
                    this.CreatorIdField = value;
                }
            }
            
            [global::System.Runtime.Serialization.DataMemberAttribute()]
            public string DisplayName {
                get {
                    return this.DisplayNameField;
                }
                set {
                    this.DisplayNameField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PurgeJob_ListRequest", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class PurgeJob_ListRequest {
        
        private System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> FilterField;
        
        private int PageNumberField;
        
        private int PageSizeField;
        
        private string RequestIdField;
        
        private System.Collections.Generic.List<Nornenia.Unify.Common.DocListSort> SortField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Nornenia.Unify.Common.DocListFilter> Filter {
            get {
                return this.FilterField;
            }
            set {
                this.FilterField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PageNumber {
            get {
                return this.PageNumberField;
            }
            set {
                this.PageNumberField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PageSize {
            get {
                return this.PageSizeField;
            }
            set {
                this.PageSizeField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RequestId {
            get {
                return this.RequestIdField;
            }
            set {
                this.RequestIdField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Nornenia.Unify.Common.DocListSort> Sort {
            get {
                return this.SortField;
            }
            set {
                this.SortField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UnifyWcfService.Operation))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OperationBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.AspNetCore.JsonPatch.Op" +
        "erations")]
    public class OperationBase {
        
        private string fromField;
        
        private string opField;
        
        private string pathField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string from {
            get {
                return this.fromField;
            }
            set {
                this.fromField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string op {
            get {
                return this.opField;
            }
            set {
                this.opField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
    }
}

namespace cyroRel.API.UnifyWcfService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ServiceVersionCheck", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ServiceVersionCheckRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Nornenia.Unify.Common.ServiceVersion clientVersion;
        
        public ServiceVersionCheckRequest() {
        }
        
        public ServiceVersionCheckRequest(Nornenia.Unify.Common.ServiceVersion clientVersion) {
            this.clientVersion = clientVersion;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ServiceVersionCheckResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ServiceVersionCheckResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool ServiceVersionCheckResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Nornenia.Unify.Common.ServiceVersion serverVersion;
        
        public ServiceVersionCheckResponse() {
        }
        
        public ServiceVersionCheckResponse(bool ServiceVersionCheckResult, Nornenia.Unify.Common.ServiceVersion serverVersion) {
            this.ServiceVersionCheckResult = ServiceVersionCheckResult;
            this.serverVersion = serverVersion;
        }
    }
}
