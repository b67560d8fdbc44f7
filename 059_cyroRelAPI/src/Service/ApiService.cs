namespace cyroRel.API.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserLocalLoginInfo", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class UserLocalLoginInfo {
        
        private int AccessFailedCountField;
        
        private System.DateTime CreationDateField;
        
        private int CreatorIdField;
        
        private bool EmailConfirmedField;
        
        private bool LockoutEnabledField;
        
        private System.DateTime LockoutEndField;
        
        private string LoginTokenField;
        
        private string PasswordHashField;
        
        private string SecurityStampField;
        
        private bool TwoFactorEnabledField;
        
        private string TwoFactorKeyField;
        
        private string TwoFactorRecoveryCodesField;
        
        private int UserIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AccessFailedCount {
            get {
                return this.AccessFailedCountField;
            }
            set {
                this.AccessFailedCountField = value;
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
        public bool EmailConfirmed {
            get {
                return this.EmailConfirmedField;
            }
            set {
                this.EmailConfirmedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LockoutEnabled {
            get {
                return this.LockoutEnabledField;
            }
            set {
                this.LockoutEnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LockoutEnd {
            get {
                return this.LockoutEndField;
            }
            set {
                this.LockoutEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoginToken {
            get {
                return this.LoginTokenField;
            }
            set {
                this.LoginTokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PasswordHash {
            get {
                return this.PasswordHashField;
            }
            set {
                this.PasswordHashField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityStamp {
            get {
                return this.SecurityStampField;
            }
            set {
                this.SecurityStampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TwoFactorEnabled {
            get {
                return this.TwoFactorEnabledField;
            }
            set {
                this.TwoFactorEnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TwoFactorKey {
            get {
                return this.TwoFactorKeyField;
            }
            set {
                this.TwoFactorKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TwoFactorRecoveryCodes {
            get {
                return this.TwoFactorRecoveryCodesField;
            }
            set {
                this.TwoFactorRecoveryCodesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserId {
            get {
                return this.UserIdField;
            }
            set {
                this.UserIdField = value;
            }
        }
    }
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GroupDetails", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class GroupDetails : PrincipalInfo {

        private System.Collections.Generic.List<NameValueEx> CustomPropertiesField;

        private string DescriptionField;

        private string EmailField;

        private string GroupNameField;

        private System.Nullable<System.Guid> GuidField;

        private string LdapPathField;

        private int OwnerUserIdField;

        private bool PredefinedField;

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
        public string GroupName {
            get {
                return this.GroupNameField;
            }
            set {
                this.GroupNameField = value;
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
        public string LdapPath {
            get {
                return this.LdapPathField;
            }
            set {
                this.LdapPathField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int OwnerUserId {
            get {
                return this.OwnerUserIdField;
            }
            set {
                this.OwnerUserIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool Predefined {
            get {
                return this.PredefinedField;
            }
            set {
                this.PredefinedField = value;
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SearchOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class SearchOptions {
        
        private int PageField;
        
        private int PageSizeField;
        
        private System.Collections.Generic.List<SortOptions> SortedColumnsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Page {
            get {
                return this.PageField;
            }
            set {
                this.PageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PageSize {
            get {
                return this.PageSizeField;
            }
            set {
                this.PageSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<SortOptions> SortedColumns {
            get {
                return this.SortedColumnsField;
            }
            set {
                this.SortedColumnsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SortOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class SortOptions {
        
        private string ColumnNameField;
        
        private ListSortDirection SortDirectionField;
        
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
        public ListSortDirection SortDirection {
            get {
                return this.SortDirectionField;
            }
            set {
                this.SortDirectionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSearchOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class PrincipalSearchOptions {

        private System.Collections.Generic.List<UserDeletionState> DeletedStatesField;

        private System.Collections.Generic.List<int> IDsField;

        private System.Nullable<System.DateTime> IncludeAfterField;

        private bool IncludeCustomFieldsField;

        private bool IncludeExternalInfoField;

        private bool IncludeGroupsField;

        private bool IncludeReferencesField;

        private bool IncludeUsersField;

        private string SearchCriteriaField;

        private System.Collections.Generic.List<PrincipalSearchScope> SearchScopeField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<UserDeletionState> DeletedStates {
            get {
                return this.DeletedStatesField;
            }
            set {
                this.DeletedStatesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<int> IDs {
            get {
                return this.IDsField;
            }
            set {
                this.IDsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<System.DateTime> IncludeAfter {
            get {
                return this.IncludeAfterField;
            }
            set {
                this.IncludeAfterField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeCustomFields {
            get {
                return this.IncludeCustomFieldsField;
            }
            set {
                this.IncludeCustomFieldsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool IncludeExternalInfo {
            get {
                return this.IncludeExternalInfoField;
            }
            set {
                this.IncludeExternalInfoField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeGroups {
            get {
                return this.IncludeGroupsField;
            }
            set {
                this.IncludeGroupsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeReferences {
            get {
                return this.IncludeReferencesField;
            }
            set {
                this.IncludeReferencesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeUsers {
            get {
                return this.IncludeUsersField;
            }
            set {
                this.IncludeUsersField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SearchCriteria {
            get {
                return this.SearchCriteriaField;
            }
            set {
                this.SearchCriteriaField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<PrincipalSearchScope> SearchScope {
            get {
                return this.SearchScopeField;
            }
            set {
                this.SearchScopeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSearchResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class PrincipalSearchResult {
        
        private System.Collections.Generic.List<GroupGroupRef> GroupReferencesField;
        
        private System.Collections.Generic.List<GroupDetails> GroupsField;
        
        private System.DateTime LatestGroupField;
        
        private System.DateTime LatestUserField;
        
        private System.Collections.Generic.List<UserGroupRef> UserReferencesField;
        
        private System.Collections.Generic.List<UserDetails> UsersField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<GroupGroupRef> GroupReferences {
            get {
                return this.GroupReferencesField;
            }
            set {
                this.GroupReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<GroupDetails> Groups {
            get {
                return this.GroupsField;
            }
            set {
                this.GroupsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime LatestGroup {
            get {
                return this.LatestGroupField;
            }
            set {
                this.LatestGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime LatestUser {
            get {
                return this.LatestUserField;
            }
            set {
                this.LatestUserField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<UserGroupRef> UserReferences {
            get {
                return this.UserReferencesField;
            }
            set {
                this.UserReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<UserDetails> Users {
            get {
                return this.UsersField;
            }
            set {
                this.UsersField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GroupGroupRef", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class GroupGroupRef {
        
        private int GroupIdField;
        
        private string GroupNameField;
        
        private System.Nullable<int> GroupTenantIdField;
        
        private int MemberLevelField;
        
        private int ParentGroupIdField;
        
        private string ParentGroupNameField;
        
        private System.Nullable<int> ParentGroupTenantIdField;
        
        private int TenantIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int GroupId {
            get {
                return this.GroupIdField;
            }
            set {
                this.GroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string GroupName {
            get {
                return this.GroupNameField;
            }
            set {
                this.GroupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<int> GroupTenantId {
            get {
                return this.GroupTenantIdField;
            }
            set {
                this.GroupTenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int MemberLevel {
            get {
                return this.MemberLevelField;
            }
            set {
                this.MemberLevelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int ParentGroupId {
            get {
                return this.ParentGroupIdField;
            }
            set {
                this.ParentGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ParentGroupName {
            get {
                return this.ParentGroupNameField;
            }
            set {
                this.ParentGroupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<int> ParentGroupTenantId {
            get {
                return this.ParentGroupTenantIdField;
            }
            set {
                this.ParentGroupTenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserGroupRef", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class UserGroupRef {
        
        private int MemberLevelField;
        
        private int ParentGroupIdField;
        
        private string ParentGroupNameField;
        
        private System.Nullable<int> ParentGroupTenantIdField;
        
        private int TenantIdField;
        
        private int UserIdField;
        
        private string UserNameField;
        
        private System.Nullable<int> UserTenantIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int MemberLevel {
            get {
                return this.MemberLevelField;
            }
            set {
                this.MemberLevelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int ParentGroupId {
            get {
                return this.ParentGroupIdField;
            }
            set {
                this.ParentGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ParentGroupName {
            get {
                return this.ParentGroupNameField;
            }
            set {
                this.ParentGroupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<int> ParentGroupTenantId {
            get {
                return this.ParentGroupTenantIdField;
            }
            set {
                this.ParentGroupTenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int UserId {
            get {
                return this.UserIdField;
            }
            set {
                this.UserIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                this.UserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<int> UserTenantId {
            get {
                return this.UserTenantIdField;
            }
            set {
                this.UserTenantIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomAction", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class CustomAction {
        private bool aclEnabledField;

        private int aclIdField;

        private string aclNameField;

        private string componentIDField;

        private string conditionField;

        private int departmentIdField;

        private System.Collections.Generic.List<DependentObject> dependentObjectsField;

        private int guidField;

        private string html_idField;

        private string iconField;

        private int idField;

        private string linkField;

        private short menuItemOrderField;

        private CustomActionMode modeField;

        private bool onlyForTBButtonField;

        private CustomActionPage pageField;

        private string pageletField;

        private bool predefinedField;

        private bool showAsButtonField;

        private short tbButtonOrderField;

        private int tenantIdField;

        private string titleField;

        private bool visibleField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool aclEnabled {
            get {
                return this.aclEnabledField;
            }
            set {
                this.aclEnabledField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int aclId {
            get {
                return this.aclIdField;
            }
            set {
                this.aclIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string aclName {
            get {
                return this.aclNameField;
            }
            set {
                this.aclNameField = value;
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
        public string condition {
            get {
                return this.conditionField;
            }
            set {
                this.conditionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int departmentId {
            get {
                return this.departmentIdField;
            }
            set {
                this.departmentIdField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string html_id {
            get {
                return this.html_idField;
            }
            set {
                this.html_idField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string icon {
            get {
                return this.iconField;
            }
            set {
                this.iconField = value;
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
        public string link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public short menuItemOrder {
            get {
                return this.menuItemOrderField;
            }
            set {
                this.menuItemOrderField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public CustomActionMode mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool onlyForTBButton {
            get {
                return this.onlyForTBButtonField;
            }
            set {
                this.onlyForTBButtonField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public CustomActionPage page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string pagelet {
            get {
                return this.pageletField;
            }
            set {
                this.pageletField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool predefined {
            get {
                return this.predefinedField;
            }
            set {
                this.predefinedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool showAsButton {
            get {
                return this.showAsButtonField;
            }
            set {
                this.showAsButtonField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public short tbButtonOrder {
            get {
                return this.tbButtonOrderField;
            }
            set {
                this.tbButtonOrderField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int tenantId {
            get {
                return this.tenantIdField;
            }
            set {
                this.tenantIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool visible {
            get {
                return this.visibleField;
            }
            set {
                this.visibleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class LookupOptions {
        
        private string FilterStringField;
        
        private System.Collections.Generic.List<string> SearchInColumnsField;
        
        private SearchOptions SearchOptionsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilterString {
            get {
                return this.FilterStringField;
            }
            set {
                this.FilterStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<string> SearchInColumns {
            get {
                return this.SearchInColumnsField;
            }
            set {
                this.SearchInColumnsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SearchOptions SearchOptions {
            get {
                return this.SearchOptionsField;
            }
            set {
                this.SearchOptionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupOptionsWithFilters", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class LookupOptionsWithFilters {
        
        private string FilterStringField;
        
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> FiltersField;
        
        private SearchOptions SearchOptionsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilterString {
            get {
                return this.FilterStringField;
            }
            set {
                this.FilterStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> Filters {
            get {
                return this.FiltersField;
            }
            set {
                this.FiltersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SearchOptions SearchOptions {
            get {
                return this.SearchOptionsField;
            }
            set {
                this.SearchOptionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BasicForm", Namespace="http://schemas.datacontract.org/2004/07/SearchBoxCommon")]
    public partial class BasicForm {
        
        private string DescriptionField;
        
        private int FormIDField;
        
        private FormType2 FormTypeField;
        
        private string ItemUriField;
        
        private string NameField;
        
        private int UserIDField;
        
        private string XmlDefinitionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FormID {
            get {
                return this.FormIDField;
            }
            set {
                this.FormIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormType2 FormType {
            get {
                return this.FormTypeField;
            }
            set {
                this.FormTypeField = value;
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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserID {
            get {
                return this.UserIDField;
            }
            set {
                this.UserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XmlDefinition {
            get {
                return this.XmlDefinitionField;
            }
            set {
                this.XmlDefinitionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ElementLink", Namespace="http://schemas.datacontract.org/2004/07/workplace.server.docdeskmodule")]
    public partial class ElementLink {
        
        private int AclIDField;
        
        private System.DateTime CreatedOnField;
        
        private int CreatorIDField;
        
        private int DeskGroupIDField;
        
        private int DeskUserIDField;
        
        private System.DateTime ExpirationField;
        
        private int IDField;
        
        private LinkItemType LinkItemTypeField;
        
        private LinkType LinkTypeField;
        
        private string NameField;
        
        private System.DateTime StartField;
        
        private string UrlField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AclID {
            get {
                return this.AclIDField;
            }
            set {
                this.AclIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreatedOn {
            get {
                return this.CreatedOnField;
            }
            set {
                this.CreatedOnField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CreatorID {
            get {
                return this.CreatorIDField;
            }
            set {
                this.CreatorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DeskGroupID {
            get {
                return this.DeskGroupIDField;
            }
            set {
                this.DeskGroupIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DeskUserID {
            get {
                return this.DeskUserIDField;
            }
            set {
                this.DeskUserIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Expiration {
            get {
                return this.ExpirationField;
            }
            set {
                this.ExpirationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LinkItemType LinkItemType {
            get {
                return this.LinkItemTypeField;
            }
            set {
                this.LinkItemTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LinkType LinkType {
            get {
                return this.LinkTypeField;
            }
            set {
                this.LinkTypeField = value;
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
        public System.DateTime Start {
            get {
                return this.StartField;
            }
            set {
                this.StartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Url {
            get {
                return this.UrlField;
            }
            set {
                this.UrlField = value;
            }
        }
    }
}
