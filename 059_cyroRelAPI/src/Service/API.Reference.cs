namespace cyroRel.API.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GroupColumn", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public class GroupColumn : object {
        
        private string ColumnCaptionField;
        
        private string ColumnNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ColumnCaption {
            get {
                return this.ColumnCaptionField;
            }
            set {
                this.ColumnCaptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ColumnName {
            get {
                return this.ColumnNameField;
            }
            set {
                this.ColumnNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SortColumn", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public class SortColumn : object {
        
        private string ColumnNameField;
        
        private ListSortDirection SortOrderField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ColumnName {
            get {
                return this.ColumnNameField;
            }
            set {
                this.ColumnNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ListSortDirection SortOrder {
            get {
                return this.SortOrderField;
            }
            set {
                this.SortOrderField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public class DocumentResult : object {
        
        private System.Collections.Generic.Dictionary<string, DocumentInfo> DocumentInfosField;
        
        private System.Collections.Generic.List<DocumentRow> DocumentsField;
        
        private System.Collections.Generic.List<GroupColumn> GroupColumnsField;
        
        private bool MoreDataAvailableField;
        
        private int PageCountField;
        
        private double SearchTimeField;
        
        private System.Collections.Generic.List<SortColumn> SortColumnsField;
        
        private long TotalRowCountField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, DocumentInfo> DocumentInfos {
            get {
                return this.DocumentInfosField;
            }
            set {
                this.DocumentInfosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DocumentRow> Documents {
            get {
                return this.DocumentsField;
            }
            set {
                this.DocumentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<GroupColumn> GroupColumns {
            get {
                return this.GroupColumnsField;
            }
            set {
                this.GroupColumnsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MoreDataAvailable {
            get {
                return this.MoreDataAvailableField;
            }
            set {
                this.MoreDataAvailableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PageCount {
            get {
                return this.PageCountField;
            }
            set {
                this.PageCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SearchTime {
            get {
                return this.SearchTimeField;
            }
            set {
                this.SearchTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<SortColumn> SortColumns {
            get {
                return this.SortColumnsField;
            }
            set {
                this.SortColumnsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TotalRowCount {
            get {
                return this.TotalRowCountField;
            }
            set {
                this.TotalRowCountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentRow", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public class DocumentRow : object {
        
        private int AclIdField;
        
        private CheckOutStatus CheckOutStatusField;
        
        private bool CheckedField;
        
        private string CheckoutMachineField;
        
        private string CheckoutNameField;
        
        private int ContentCountField;
        
        private System.DateTime CreatedDateField;
        
        private int CreatorIdField;
        
        private string CreatorNameField;
        
        private short DeletedStateField;
        
        private string DocIdField;
        
        private string DocumentNameField;
        
        private string EidField;
        
        private bool ExplicitAclField;
        
        private int HierarchyIdField;
        
        private string HierarchyNameField;
        
        private System.Nullable<bool> IndexedField;
        
        private System.Collections.Generic.List<string> ItemUrisField;
        
        private string LastModifiedByField;
        
        private System.DateTime LastModifiedDateField;
        
        private int LevelIdField;
        
        private System.Collections.Generic.Dictionary<string, ColumnValue> PropertiesField;
        
        private System.Collections.Generic.List<ColumnValue> PropertiesListField;
        
        private int RepositoryIdField;
        
        private string TextUriField;
        
        private int VersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AclId {
            get {
                return this.AclIdField;
            }
            set {
                this.AclIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CheckOutStatus CheckOutStatus {
            get {
                return this.CheckOutStatusField;
            }
            set {
                this.CheckOutStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Checked {
            get {
                return this.CheckedField;
            }
            set {
                this.CheckedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckoutMachine {
            get {
                return this.CheckoutMachineField;
            }
            set {
                this.CheckoutMachineField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckoutName {
            get {
                return this.CheckoutNameField;
            }
            set {
                this.CheckoutNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContentCount {
            get {
                return this.ContentCountField;
            }
            set {
                this.ContentCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CreatorId {
            get {
                return this.CreatorIdField;
            }
            set {
                this.CreatorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CreatorName {
            get {
                return this.CreatorNameField;
            }
            set {
                this.CreatorNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short DeletedState {
            get {
                return this.DeletedStateField;
            }
            set {
                this.DeletedStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocId {
            get {
                return this.DocIdField;
            }
            set {
                this.DocIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocumentName {
            get {
                return this.DocumentNameField;
            }
            set {
                this.DocumentNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Eid {
            get {
                return this.EidField;
            }
            set {
                this.EidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExplicitAcl {
            get {
                return this.ExplicitAclField;
            }
            set {
                this.ExplicitAclField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int HierarchyId {
            get {
                return this.HierarchyIdField;
            }
            set {
                this.HierarchyIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HierarchyName {
            get {
                return this.HierarchyNameField;
            }
            set {
                this.HierarchyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> Indexed {
            get {
                return this.IndexedField;
            }
            set {
                this.IndexedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> ItemUris {
            get {
                return this.ItemUrisField;
            }
            set {
                this.ItemUrisField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastModifiedBy {
            get {
                return this.LastModifiedByField;
            }
            set {
                this.LastModifiedByField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastModifiedDate {
            get {
                return this.LastModifiedDateField;
            }
            set {
                this.LastModifiedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LevelId {
            get {
                return this.LevelIdField;
            }
            set {
                this.LevelIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, ColumnValue> Properties {
            get {
                return this.PropertiesField;
            }
            set {
                this.PropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<ColumnValue> PropertiesList {
            get {
                return this.PropertiesListField;
            }
            set {
                this.PropertiesListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RepositoryId {
            get {
                return this.RepositoryIdField;
            }
            set {
                this.RepositoryIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextUri {
            get {
                return this.TextUriField;
            }
            set {
                this.TextUriField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ObjectPosition", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public class ObjectPosition : object {
        
        private int PositionField;
        
        private string UriField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Position {
            get {
                return this.PositionField;
            }
            set {
                this.PositionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Uri {
            get {
                return this.UriField;
            }
            set {
                this.UriField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserGroupDTO", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF.DTO.User")]
    public class UserGroupDTO : object {
        
        private string DisplayNameField;
        
        private int IdField;
        
        private UserType TypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                this.DisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UserType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AdSyncGetJob", WrapperNamespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", IsWrapped=true)]
    public class AdSyncGetJobRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=0)]
        public string jobId;
        
        public AdSyncGetJobRequest() {
        }
        
        public AdSyncGetJobRequest(string jobId) {
            this.jobId = jobId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AdSyncGetJobResponse", WrapperNamespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", IsWrapped=true)]
    public class AdSyncGetJobResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=0)]
        public JobDescription AdSyncGetJobResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=1)]
        public AdSyncJobSettings jobSettings;
        
        public AdSyncGetJobResponse() {
        }
        
        public AdSyncGetJobResponse(JobDescription AdSyncGetJobResult, AdSyncJobSettings jobSettings) {
            this.AdSyncGetJobResult = AdSyncGetJobResult;
            this.jobSettings = jobSettings;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FileDownloadPartAndCheckSum", WrapperNamespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", IsWrapped=true)]
    public class FileDownloadPartAndCheckSumRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=0)]
        public NorneniaFileHandle id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=1)]
        public long offset;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=2)]
        public int length;
        
        public FileDownloadPartAndCheckSumRequest() {
        }
        
        public FileDownloadPartAndCheckSumRequest(NorneniaFileHandle id, long offset, int length) {
            this.id = id;
            this.offset = offset;
            this.length = length;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FileDownloadPartAndCheckSumResponse", WrapperNamespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", IsWrapped=true)]
    public class FileDownloadPartAndCheckSumResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=0)]
        public byte[] FileDownloadPartAndCheckSumResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Order=1)]
        public string checkSum;
        
        public FileDownloadPartAndCheckSumResponse() {
        }
        
        public FileDownloadPartAndCheckSumResponse(byte[] FileDownloadPartAndCheckSumResult, string checkSum) {
            this.FileDownloadPartAndCheckSumResult = FileDownloadPartAndCheckSumResult;
            this.checkSum = checkSum;
        }
    }
}
