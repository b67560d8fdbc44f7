namespace cyroRel.API.UnifyWcfService {
    using System.ServiceModel;
    using cyroRel.API.Service;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserNote", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public class UserNote {
        
        private System.Collections.Generic.List<cyroRel.API.UnifyWcfService.UserNote> childrensField;
        
        private int comment_idField;
        
        private int created_byField;
        
        private System.Collections.Generic.Dictionary<string, object> extrasField;
        
        private string formatField;
        
        private string fullnameField;
        
        private System.DateTime modified_dateField;
        
        private int parent_idField;
        
        private string pictureField;
        
        private System.DateTime posted_dateField;
        
        private string textField;
        
        private string typeField;


        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<cyroRel.API.UnifyWcfService.UserNote> childrens {
            get {
                return this.childrensField;
            }
            set {
                this.childrensField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int comment_id {
            get {
                return this.comment_idField;
            }
            set {
                this.comment_idField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int created_by {
            get {
                return this.created_byField;
            }
            set {
                this.created_byField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, object> extras {
            get {
                return this.extrasField;
            }
            set {
                this.extrasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fullname {
            get {
                return this.fullnameField;
            }
            set {
                this.fullnameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime modified_date {
            get {
                return this.modified_dateField;
            }
            set {
                this.modified_dateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int parent_id {
            get {
                return this.parent_idField;
            }
            set {
                this.parent_idField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string picture {
            get {
                return this.pictureField;
            }
            set {
                this.pictureField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime posted_date {
            get {
                return this.posted_dateField;
            }
            set {
                this.posted_dateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BuildTokenResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class BuildTokenResult {
        
        private string TokenField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Token {
            get {
                return this.TokenField;
            }
            set {
                this.TokenField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PluginInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class PluginInfo {
        
        private string FileDownloadUrlField;
        
        private string FileNameField;
        
        private long FileSizeField;
        
        private System.DateTime LastWriteTimeUtcField;
        
        private string PathNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileDownloadUrl {
            get {
                return this.FileDownloadUrlField;
            }
            set {
                this.FileDownloadUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                this.FileNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long FileSize {
            get {
                return this.FileSizeField;
            }
            set {
                this.FileSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastWriteTimeUtc {
            get {
                return this.LastWriteTimeUtcField;
            }
            set {
                this.LastWriteTimeUtcField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PathName {
            get {
                return this.PathNameField;
            }
            set {
                this.PathNameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentLockInfos", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class DocumentLockInfos {
        
        private System.Collections.Generic.List<DocumentLockInfos.Lock> LocksField;
        
        private bool ResultClippedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DocumentLockInfos.Lock> Locks {
            get {
                return this.LocksField;
            }
            set {
                this.LocksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ResultClipped {
            get {
                return this.ResultClippedField;
            }
            set {
                this.ResultClippedField = value;
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="DocumentLockInfos.Lock", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
        public class Lock {
            
            private string BreadcrumbField;
            
            private string ItemUriField;
            
            private string LockMachineField;
            
            private System.DateTime LockTimestampField;
            
            private int LockUserIdField;
            
            private string WebDavNameField;
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string Breadcrumb {
                get {
                    return this.BreadcrumbField;
                }
                set {
                    this.BreadcrumbField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ItemUri {
                get {
                    return this.ItemUriField;
                }
                set {
                    this.ItemUriField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string LockMachine {
                get {
                    return this.LockMachineField;
                }
                set {
                    this.LockMachineField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime LockTimestamp {
                get {
                    return this.LockTimestampField;
                }
                set {
                    this.LockTimestampField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public int LockUserId {
                get {
                    return this.LockUserIdField;
                }
                set {
                    this.LockUserIdField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string WebDavName {
                get {
                    return this.WebDavNameField;
                }
                set {
                    this.WebDavNameField = value;
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PagingOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public class PagingOptions {
        
        private System.Nullable<int> PageNumField;
        
        private System.Nullable<int> PageSizeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PageNum {
            get {
                return this.PageNumField;
            }
            set {
                this.PageNumField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PageSize {
            get {
                return this.PageSizeField;
            }
            set {
                this.PageSizeField = value;
            }
        }
    }
}
