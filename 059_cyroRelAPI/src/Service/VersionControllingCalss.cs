namespace cyroRel.API.Service {
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyInfo", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    public partial class HierarchyInfo : object {
        
        private int DocumentRepositoryIdField;

        private int FolderRepositoryIdField;

        private bool RecursiveField;

        private bool RuleEvaluationEnabledField;

        private ComponentStatus StateField;

        private string archiveField;

        private string componentIDField;

        private string descriptionField;

        private bool globalSearchAllowedField;

        private int hierarchyIDField;

        private string hierarchyNameField;

        private HierarchyType hierarchyTypeField;

        private FtIndex indexForFulltextField;

        private string internalIDField;

        private int levelCountField;

        private Nornenia.Unify.Common.HierarchySiteType siteTypeField;

        private int tenantIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DocumentRepositoryId {
            get {
                return this.DocumentRepositoryIdField;
            }
            set {
                this.DocumentRepositoryIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FolderRepositoryId {
            get {
                return this.FolderRepositoryIdField;
            }
            set {
                this.FolderRepositoryIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Recursive {
            get {
                return this.RecursiveField;
            }
            set {
                this.RecursiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RuleEvaluationEnabled {
            get {
                return this.RuleEvaluationEnabledField;
            }
            set {
                this.RuleEvaluationEnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ComponentStatus State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string archive {
            get {
                return this.archiveField;
            }
            set {
                this.archiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string componentID {
            get {
                return this.componentIDField;
            }
            set {
                this.componentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool globalSearchAllowed {
            get {
                return this.globalSearchAllowedField;
            }
            set {
                this.globalSearchAllowedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int hierarchyID {
            get {
                return this.hierarchyIDField;
            }
            set {
                this.hierarchyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string hierarchyName {
            get {
                return this.hierarchyNameField;
            }
            set {
                this.hierarchyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HierarchyType hierarchyType {
            get {
                return this.hierarchyTypeField;
            }
            set {
                this.hierarchyTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FtIndex indexForFulltext {
            get {
                return this.indexForFulltextField;
            }
            set {
                this.indexForFulltextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string internalID {
            get {
                return this.internalIDField;
            }
            set {
                this.internalIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int levelCount {
            get {
                return this.levelCountField;
            }
            set {
                this.levelCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nornenia.Unify.Common.HierarchySiteType siteType {
            get {
                return this.siteTypeField;
            }
            set {
                this.siteTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int tenantId {
            get {
                return this.tenantIdField;
            }
            set {
                this.tenantIdField = value;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyInfo.FtIndex", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
        public enum FtIndex {

            [System.Runtime.Serialization.EnumMemberAttribute()]
            No,

            [System.Runtime.Serialization.EnumMemberAttribute()]
            Yes,

            [System.Runtime.Serialization.EnumMemberAttribute()]
            Prohibited,
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SecurityInfoForArchiveUnit", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class SecurityInfoForArchiveUnit : object {
        
        private int TenantIdField;

        private short ArchiveIdField;

        private short ArchiveUnitIdField;

        private System.Collections.Generic.List<RepositoryDTO> UsedByRepositoriesField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public short ArchiveId {
            get {
                return this.ArchiveIdField;
            }
            set {
                this.ArchiveIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public short ArchiveUnitId {
            get {
                return this.ArchiveUnitIdField;
            }
            set {
                this.ArchiveUnitIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public System.Collections.Generic.List<RepositoryDTO> UsedByRepositories {
            get {
                return this.UsedByRepositoriesField;
            }
            set {
                this.UsedByRepositoriesField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaFileHandle", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class NorneniaFileHandle : object {
        
        private byte[] DataField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RetrieveOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class RetrieveOptions : object {
        
        private bool RawModeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RawMode {
            get {
                return this.RawModeField;
            }
            set {
                this.RawModeField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaDocument", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class NorneniaDocument : object {
        
        private System.Nullable<System.DateTime> CheckOutDateField;

        private string CheckOutMachineField;

        private CheckOutStatus CheckOutStatusField;

        private string CheckOutUserField;

        private System.Nullable<int> CheckOutUserIdField;

        private int ContentCountField;

        private System.Collections.Generic.List<NorneniaContent> ContentsField;

        private System.DateTime CreationDateField;

        private int CreatorIdField;

        private string CreatorNameField;

        private int DeletedStateField;

        private System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> DescField;

        private DocumentType DocumentTypeField;

        private string EidField;

        private bool IsShelvedVersionField;

        private System.DateTime LastModifiedDateField;

        private int LastModifiedIdField;

        private string LastModifiedMachineField;

        private string LastModifiedUserField;

        private string NameField;

        private int VersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CheckOutDate {
            get {
                return this.CheckOutDateField;
            }
            set {
                this.CheckOutDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckOutMachine {
            get {
                return this.CheckOutMachineField;
            }
            set {
                this.CheckOutMachineField = value;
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
        public string CheckOutUser {
            get {
                return this.CheckOutUserField;
            }
            set {
                this.CheckOutUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CheckOutUserId {
            get {
                return this.CheckOutUserIdField;
            }
            set {
                this.CheckOutUserIdField = value;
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
        public System.Collections.Generic.List<NorneniaContent> Contents {
            get {
                return this.ContentsField;
            }
            set {
                this.ContentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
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
        public int DeletedState {
            get {
                return this.DeletedStateField;
            }
            set {
                this.DeletedStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Desc {
            get {
                return this.DescField;
            }
            set {
                this.DescField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DocumentType DocumentType {
            get {
                return this.DocumentTypeField;
            }
            set {
                this.DocumentTypeField = value;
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
        public bool IsShelvedVersion {
            get {
                return this.IsShelvedVersionField;
            }
            set {
                this.IsShelvedVersionField = value;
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
        public int LastModifiedId {
            get {
                return this.LastModifiedIdField;
            }
            set {
                this.LastModifiedIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastModifiedMachine {
            get {
                return this.LastModifiedMachineField;
            }
            set {
                this.LastModifiedMachineField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastModifiedUser {
            get {
                return this.LastModifiedUserField;
            }
            set {
                this.LastModifiedUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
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
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaContent", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class NorneniaContent : object {
        
        private string ConidField;

        private ContentType ContentTypeField;

        private System.DateTime CreationDateField;

        private string CreatorField;

        private int CreatorIdField;

        private System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> DescField;

        private System.Collections.Generic.List<NorneniaExtension> ExtsField;

        private NorneniaFile FileField;

        private System.DateTime LastModifiedDateField;

        private int LastModifiedIdField;

        private string LastModifiedUserField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Conid {
            get {
                return this.ConidField;
            }
            set {
                this.ConidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ContentType ContentType {
            get {
                return this.ContentTypeField;
            }
            set {
                this.ContentTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Creator {
            get {
                return this.CreatorField;
            }
            set {
                this.CreatorField = value;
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
        public System.Collections.Generic.List<Nornenia.Unify.CommonItemURI.NameValue> Desc {
            get {
                return this.DescField;
            }
            set {
                this.DescField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<NorneniaExtension> Exts {
            get {
                return this.ExtsField;
            }
            set {
                this.ExtsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NorneniaFile File {
            get {
                return this.FileField;
            }
            set {
                this.FileField = value;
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
        public int LastModifiedId {
            get {
                return this.LastModifiedIdField;
            }
            set {
                this.LastModifiedIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastModifiedUser {
            get {
                return this.LastModifiedUserField;
            }
            set {
                this.LastModifiedUserField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaExtension", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class NorneniaExtension : object {
        
        private ExtensionType ExTypeField;

        private string ExtIdField;

        private NorneniaFile FileField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ExtensionType ExType {
            get {
                return this.ExTypeField;
            }
            set {
                this.ExTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExtId {
            get {
                return this.ExtIdField;
            }
            set {
                this.ExtIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NorneniaFile File {
            get {
                return this.FileField;
            }
            set {
                this.FileField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaFile", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class NorneniaFile : object {
        
        private NorneniaFile.ActionFlag ActionField;

        private string CheckSumField;

        private NorneniaFile.NorneniaFileInfo ExternalIdField;

        private string FileNameField;

        private byte[] InlineBytesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NorneniaFile.ActionFlag Action {
            get {
                return this.ActionField;
            }
            set {
                this.ActionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CheckSum {
            get {
                return this.CheckSumField;
            }
            set {
                this.CheckSumField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NorneniaFile.NorneniaFileInfo ExternalId {
            get {
                return this.ExternalIdField;
            }
            set {
                this.ExternalIdField = value;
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
        public byte[] InlineBytes {
            get {
                return this.InlineBytesField;
            }
            set {
                this.InlineBytesField = value;
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaFile.NorneniaFileInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
        public partial class NorneniaFileInfo : object {
            
            private NorneniaFileHandle ExternalIdField;

            private long SizeField;
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public NorneniaFileHandle ExternalId {
                get {
                    return this.ExternalIdField;
                }
                set {
                    this.ExternalIdField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public long Size {
                get {
                    return this.SizeField;
                }
                set {
                    this.SizeField = value;
                }
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="NorneniaFile.ActionFlag", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
        public enum ActionFlag {

            [System.Runtime.Serialization.EnumMemberAttribute()]
            none,

            [System.Runtime.Serialization.EnumMemberAttribute()]
            upload,

            [System.Runtime.Serialization.EnumMemberAttribute()]
            download,

            [System.Runtime.Serialization.EnumMemberAttribute()]
            delete,
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ArchiveOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class ArchiveOptions : object {
        
        private System.Nullable<int> ExplicitRetentionTimeMonthsField;

        private int ExplicitStorageSchemeIdField;

        private bool RawModeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ExplicitRetentionTimeMonths {
            get {
                return this.ExplicitRetentionTimeMonthsField;
            }
            set {
                this.ExplicitRetentionTimeMonthsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExplicitStorageSchemeId {
            get {
                return this.ExplicitStorageSchemeIdField;
            }
            set {
                this.ExplicitStorageSchemeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RawMode {
            get {
                return this.RawModeField;
            }
            set {
                this.RawModeField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VerifyLevelCountResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class VerifyLevelCountResult : object {
        
        private System.Collections.Generic.List<string> DeepElementsField;

        private System.Collections.Generic.List<string> DeletedElementsField;

        private System.Collections.Generic.List<string> HiddenElementsField;

        private int SourceLevelCountField;

        private System.Collections.Generic.List<VerifyLevelCountStatus> StatusField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> DeepElements {
            get {
                return this.DeepElementsField;
            }
            set {
                this.DeepElementsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> DeletedElements {
            get {
                return this.DeletedElementsField;
            }
            set {
                this.DeletedElementsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> HiddenElements {
            get {
                return this.HiddenElementsField;
            }
            set {
                this.HiddenElementsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourceLevelCount {
            get {
                return this.SourceLevelCountField;
            }
            set {
                this.SourceLevelCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<VerifyLevelCountStatus> Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ColumnInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.DB")]
    public partial class ColumnInfo : object {
        
        private DbType DataTypeField;

        private string DefaultValueField;

        private int Len1Field;

        private int Len2Field;

        private LenType LenTypeField;

        private string NameField;

        private bool NullableField;

        private string TypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public DbType DataType {
            get {
                return this.DataTypeField;
            }
            set {
                this.DataTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string DefaultValue {
            get {
                return this.DefaultValueField;
            }
            set {
                this.DefaultValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Len1 {
            get {
                return this.Len1Field;
            }
            set {
                this.Len1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Len2 {
            get {
                return this.Len2Field;
            }
            set {
                this.Len2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public LenType LenType {
            get {
                return this.LenTypeField;
            }
            set {
                this.LenTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool Nullable {
            get {
                return this.NullableField;
            }
            set {
                this.NullableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobDescription", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public partial class JobDescription : object {
        
        private bool ActiveField;

        private string AppBaseField;

        private string AppConfigField;

        private int CurErrorsField;

        private int ElapsedCountField;

        private System.TimeSpan ElapsedTimeField;

        private bool FinishedField;

        private string JobClassField;

        private string JobIdField;

        private string JobNameField;

        private JobType JobTypeField;

        private System.DateTime LastRunField;

        private int MaxErrorsField;

        private System.DateTime ModifiedAtField;

        private int ModifiedByField;

        private int ProcessedField;

        private Product ProductField;

        private System.Collections.Generic.List<DailySchedule> SchedulesField;

        private byte[] SettingsField;

        private System.DateTime StartedAtField;

        private JobStatus StatusField;

        private int TenantField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Active {
            get {
                return this.ActiveField;
            }
            set {
                this.ActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AppBase {
            get {
                return this.AppBaseField;
            }
            set {
                this.AppBaseField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AppConfig {
            get {
                return this.AppConfigField;
            }
            set {
                this.AppConfigField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurErrors {
            get {
                return this.CurErrorsField;
            }
            set {
                this.CurErrorsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ElapsedCount {
            get {
                return this.ElapsedCountField;
            }
            set {
                this.ElapsedCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan ElapsedTime {
            get {
                return this.ElapsedTimeField;
            }
            set {
                this.ElapsedTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Finished {
            get {
                return this.FinishedField;
            }
            set {
                this.FinishedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobClass {
            get {
                return this.JobClassField;
            }
            set {
                this.JobClassField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobId {
            get {
                return this.JobIdField;
            }
            set {
                this.JobIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobName {
            get {
                return this.JobNameField;
            }
            set {
                this.JobNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public JobType JobType {
            get {
                return this.JobTypeField;
            }
            set {
                this.JobTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastRun {
            get {
                return this.LastRunField;
            }
            set {
                this.LastRunField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxErrors {
            get {
                return this.MaxErrorsField;
            }
            set {
                this.MaxErrorsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ModifiedAt {
            get {
                return this.ModifiedAtField;
            }
            set {
                this.ModifiedAtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ModifiedBy {
            get {
                return this.ModifiedByField;
            }
            set {
                this.ModifiedByField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Processed {
            get {
                return this.ProcessedField;
            }
            set {
                this.ProcessedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Product Product {
            get {
                return this.ProductField;
            }
            set {
                this.ProductField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<DailySchedule> Schedules {
            get {
                return this.SchedulesField;
            }
            set {
                this.SchedulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Settings {
            get {
                return this.SettingsField;
            }
            set {
                this.SettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartedAt {
            get {
                return this.StartedAtField;
            }
            set {
                this.StartedAtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public JobStatus Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Tenant {
            get {
                return this.TenantField;
            }
            set {
                this.TenantField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DailySchedule", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public partial class DailySchedule : object {
        
        private int RecurSecondsField;

        private Days ScheduleDaysField;

        private Time StartTimeField;

        private Time StopTimeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RecurSeconds {
            get {
                return this.RecurSecondsField;
            }
            set {
                this.RecurSecondsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Days ScheduleDays {
            get {
                return this.ScheduleDaysField;
            }
            set {
                this.ScheduleDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Time StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Time StopTime {
            get {
                return this.StopTimeField;
            }
            set {
                this.StopTimeField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Time", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public partial class Time : object {
        
        private int HoursField;

        private int MinutesField;

        private int SecondsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Hours {
            get {
                return this.HoursField;
            }
            set {
                this.HoursField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Minutes {
            get {
                return this.MinutesField;
            }
            set {
                this.MinutesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Seconds {
            get {
                return this.SecondsField;
            }
            set {
                this.SecondsField = value;
            }
        }
    }
}
