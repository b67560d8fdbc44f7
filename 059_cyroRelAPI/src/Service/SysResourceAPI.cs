namespace cyroRel.API.Service {
    using System.Runtime.Serialization;
    using cyroRel.API.UnifyWcfService;
    using NameValue = Nornenia.Unify.CommonItemURI.NameValue;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupUpdateMultipleRows", Namespace="http://schemas.datacontract.org/2004/07/")]
    public class LookupUpdateMultipleRows {
        
        private bool InsertField;
        
        private int SeqIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool Insert {
            get {
                return this.InsertField;
            }
            set {
                this.InsertField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int SeqId {
            get {
                return this.SeqIdField;
            }
            set {
                this.SeqIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RepositoryField", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    public class RepositoryField : AbstractRepositoryField {
        
        private string RepositoryInternalIDk__BackingFieldField;
        
        private System.Collections.Generic.List<DependentObject> dependentObjectsField;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<RepositoryInternalID>k__BackingField", IsRequired=true)]
        public string RepositoryInternalIDk__BackingField {
            get {
                return this.RepositoryInternalIDk__BackingFieldField;
            }
            set {
                this.RepositoryInternalIDk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.Generic.List<DependentObject> dependentObjects {
            get {
                return this.dependentObjectsField;
            }
            set {
                this.dependentObjectsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AbstractRepositoryField", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RepositoryField))]
    public class AbstractRepositoryField {
        
        private int AclIDk__BackingFieldField;
        
        private int ClassifLevelIDk__BackingFieldField;
        
        private string ColumnNamek__BackingFieldField;
        
        private string ComponentIDk__BackingFieldField;
        
        private int DataLengthk__BackingFieldField;
        
        private int DataPrecisionk__BackingFieldField;
        
        private cyroRel.API.UnifyWcfService.DBAccessFieldType DataTypek__BackingFieldField;
        
        private cyroRel.API.UnifyWcfService.DbType DbTypek__BackingFieldField;
        
        private bool ExcludeFromFTk__BackingFieldField;
        
        private bool Indexedk__BackingFieldField;
        
        private bool IsPrimaryKeyk__BackingFieldField;
        
        private bool Nullablek__BackingFieldField;
        
        private int RepositoryFieldIDk__BackingFieldField;
        
        private int RepositoryIDk__BackingFieldField;
        
        private System.Nullable<int> Scalek__BackingFieldField;
        
        private bool Tokenizek__BackingFieldField;
        
        private string WebLinkNamek__BackingFieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<AclID>k__BackingField", IsRequired=true)]
        public int AclIDk__BackingField {
            get {
                return this.AclIDk__BackingFieldField;
            }
            set {
                this.AclIDk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ClassifLevelID>k__BackingField", IsRequired=true)]
        public int ClassifLevelIDk__BackingField {
            get {
                return this.ClassifLevelIDk__BackingFieldField;
            }
            set {
                this.ClassifLevelIDk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ColumnName>k__BackingField", IsRequired=true)]
        public string ColumnNamek__BackingField {
            get {
                return this.ColumnNamek__BackingFieldField;
            }
            set {
                this.ColumnNamek__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ComponentID>k__BackingField", IsRequired=true)]
        public string ComponentIDk__BackingField {
            get {
                return this.ComponentIDk__BackingFieldField;
            }
            set {
                this.ComponentIDk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DataLength>k__BackingField", IsRequired=true)]
        public int DataLengthk__BackingField {
            get {
                return this.DataLengthk__BackingFieldField;
            }
            set {
                this.DataLengthk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DataPrecision>k__BackingField", IsRequired=true)]
        public int DataPrecisionk__BackingField {
            get {
                return this.DataPrecisionk__BackingFieldField;
            }
            set {
                this.DataPrecisionk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DataType>k__BackingField", IsRequired=true)]
        public cyroRel.API.UnifyWcfService.DBAccessFieldType DataTypek__BackingField {
            get {
                return this.DataTypek__BackingFieldField;
            }
            set {
                this.DataTypek__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DbType>k__BackingField", IsRequired=true)]
        public cyroRel.API.UnifyWcfService.DbType DbTypek__BackingField {
            get {
                return this.DbTypek__BackingFieldField;
            }
            set {
                this.DbTypek__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ExcludeFromFT>k__BackingField", IsRequired=true)]
        public bool ExcludeFromFTk__BackingField {
            get {
                return this.ExcludeFromFTk__BackingFieldField;
            }
            set {
                this.ExcludeFromFTk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Indexed>k__BackingField", IsRequired=true)]
        public bool Indexedk__BackingField {
            get {
                return this.Indexedk__BackingFieldField;
            }
            set {
                this.Indexedk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<IsPrimaryKey>k__BackingField", IsRequired=true)]
        public bool IsPrimaryKeyk__BackingField {
            get {
                return this.IsPrimaryKeyk__BackingFieldField;
            }
            set {
                this.IsPrimaryKeyk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Nullable>k__BackingField", IsRequired=true)]
        public bool Nullablek__BackingField {
            get {
                return this.Nullablek__BackingFieldField;
            }
            set {
                this.Nullablek__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<RepositoryFieldID>k__BackingField", IsRequired=true)]
        public int RepositoryFieldIDk__BackingField {
            get {
                return this.RepositoryFieldIDk__BackingFieldField;
            }
            set {
                this.RepositoryFieldIDk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<RepositoryID>k__BackingField", IsRequired=true)]
        public int RepositoryIDk__BackingField {
            get {
                return this.RepositoryIDk__BackingFieldField;
            }
            set {
                this.RepositoryIDk__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Scale>k__BackingField", IsRequired=true)]
        public System.Nullable<int> Scalek__BackingField {
            get {
                return this.Scalek__BackingFieldField;
            }
            set {
                this.Scalek__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Tokenize>k__BackingField", IsRequired=true)]
        public bool Tokenizek__BackingField {
            get {
                return this.Tokenizek__BackingFieldField;
            }
            set {
                this.Tokenizek__BackingFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<WebLinkName>k__BackingField", IsRequired=true)]
        public string WebLinkNamek__BackingField {
            get {
                return this.WebLinkNamek__BackingFieldField;
            }
            set {
                this.WebLinkNamek__BackingFieldField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DependentObject", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Loader")]
    public class DependentObject {
        
        private string assemblyQualifiedNameField;
        
        private string componentIDField;
        
        private string fullNameField;
        
        private int idField;
        
        private string internalIDField;
        
        private string memberNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string assemblyQualifiedName {
            get {
                return this.assemblyQualifiedNameField;
            }
            set {
                this.assemblyQualifiedNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string componentID {
            get {
                return this.componentIDField;
            }
            set {
                this.componentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string fullName {
            get {
                return this.fullNameField;
            }
            set {
                this.fullNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string internalID {
            get {
                return this.internalIDField;
            }
            set {
                this.internalIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string memberName {
            get {
                return this.memberNameField;
            }
            set {
                this.memberNameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FolderDocumentRights", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    public class FolderDocumentRights {
        
        private cyroRel.API.Service.DocumentRightList DocumentRightListField;
        
        private cyroRel.API.Service.FolderItemRightList FolderItemRightListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.DocumentRightList DocumentRightList {
            get {
                return this.DocumentRightListField;
            }
            set {
                this.DocumentRightListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.FolderItemRightList FolderItemRightList {
            get {
                return this.FolderItemRightListField;
            }
            set {
                this.FolderItemRightListField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentRightList", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    public class DocumentRightList {
        
        private int RightsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Rights {
            get {
                return this.RightsField;
            }
            set {
                this.RightsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FolderItemRightList", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    public class FolderItemRightList {
        
        private int RightsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Rights {
            get {
                return this.RightsField;
            }
            set {
                this.RightsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AclInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    public class AclInfo {
        
        private AclAssignmentType AclAssignmentTypeField;
        
        private int AclIdField;
        
        private Nornenia.Security.SecurityRule AssignedFromRuleField;
        
        private int CurrentAclIdField;
        
        private string ItemUriField;
        
        private System.Collections.Generic.List<Nornenia.Security.AssignedRights> RightsField;
        
        private Nornenia.Security.AclSource SourceField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AclAssignmentType AclAssignmentType {
            get {
                return this.AclAssignmentTypeField;
            }
            set {
                this.AclAssignmentTypeField = value;
            }
        }
        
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
        public Nornenia.Security.SecurityRule AssignedFromRule {
            get {
                return this.AssignedFromRuleField;
            }
            set {
                this.AssignedFromRuleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrentAclId {
            get {
                return this.CurrentAclIdField;
            }
            set {
                this.CurrentAclIdField = value;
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
        public System.Collections.Generic.List<Nornenia.Security.AssignedRights> Rights {
            get {
                return this.RightsField;
            }
            set {
                this.RightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nornenia.Security.AclSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DavHierarchyItem", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public struct DavHierarchyItem {
        
        private string UriField;
        
        private string WebDavNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Uri {
            get {
                return this.UriField;
            }
            set {
                this.UriField = value;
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WebDavDocument", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public struct WebDavDocument {
        
        private int ContentCountField;
        
        private short DeletedStateField;
        
        private CheckOutStatus DocCheckOutStatusField;
        
        private string DocumentNameField;
        
        private string EidField;
        
        private string WebDavNameField;
        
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
        public short DeletedState {
            get {
                return this.DeletedStateField;
            }
            set {
                this.DeletedStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CheckOutStatus DocCheckOutStatus {
            get {
                return this.DocCheckOutStatusField;
            }
            set {
                this.DocCheckOutStatusField = value;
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
        public string WebDavName {
            get {
                return this.WebDavNameField;
            }
            set {
                this.WebDavNameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UserDetails))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GroupDetails))]
    public class PrincipalInfo {
        
        private UserDeletionState DeletedField;
        
        private string DisplayNameField;
        
        private bool HiddenField;
        
        private int IdField;
        
        private string LogonNameField;
        
        private string NameField;
        
        private PrincipalSource PrincipalSourceField;
        
        private PrincipalType PrincipalTypeField;
        
        private System.Nullable<int> TenantIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public UserDeletionState Deleted {
            get {
                return this.DeletedField;
            }
            set {
                this.DeletedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                this.DisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool Hidden {
            get {
                return this.HiddenField;
            }
            set {
                this.HiddenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string LogonName {
            get {
                return this.LogonNameField;
            }
            set {
                this.LogonNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public PrincipalSource PrincipalSource {
            get {
                return this.PrincipalSourceField;
            }
            set {
                this.PrincipalSourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public PrincipalType PrincipalType {
            get {
                return this.PrincipalTypeField;
            }
            set {
                this.PrincipalTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<int> TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserDetails", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public class UserDetails : PrincipalInfo {
        
        private System.Collections.Generic.List<NameValueEx> CustomPropertiesField;
        
        private string DescriptionField;
        
        private string EmailField;
        
        private UserLocalLoginInfo ExternalInfoField;
        
        private string FirstNameField;
        
        private string FullNameField;
        
        private System.Nullable<System.Guid> GuidField;
        
        private System.DateTime LastAdUpdateField;
        
        private string LastNameField;
        
        private string LdapPathField;
        
        private string SidField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<NameValueEx> CustomProperties {
            get {
                return this.CustomPropertiesField;
            }
            set {
                this.CustomPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                this.EmailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public UserLocalLoginInfo ExternalInfo {
            get {
                return this.ExternalInfoField;
            }
            set {
                this.ExternalInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string FirstName {
            get {
                return this.FirstNameField;
            }
            set {
                this.FirstNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string FullName {
            get {
                return this.FullNameField;
            }
            set {
                this.FullNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<System.Guid> Guid {
            get {
                return this.GuidField;
            }
            set {
                this.GuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime LastAdUpdate {
            get {
                return this.LastAdUpdateField;
            }
            set {
                this.LastAdUpdateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string LastName {
            get {
                return this.LastNameField;
            }
            set {
                this.LastNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string LdapPath {
            get {
                return this.LdapPathField;
            }
            set {
                this.LdapPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Sid {
            get {
                return this.SidField;
            }
            set {
                this.SidField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NameValueEx", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public class NameValueEx : NameValue {
        
        private int DataLengthField;
        
        private int DataPrecisionField;
        
        private int DataScaleField;
        
        private cyroRel.API.UnifyWcfService.DbType DbTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DataLength {
            get {
                return this.DataLengthField;
            }
            set {
                this.DataLengthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DataPrecision {
            get {
                return this.DataPrecisionField;
            }
            set {
                this.DataPrecisionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DataScale {
            get {
                return this.DataScaleField;
            }
            set {
                this.DataScaleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.UnifyWcfService.DbType DbType {
            get {
                return this.DbTypeField;
            }
            set {
                this.DbTypeField = value;
            }
        }
    }
}
