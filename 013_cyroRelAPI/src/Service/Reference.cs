namespace cyroRel.API.Service {
    /// <summary>
    /// Specifies the constraints for matching principals when searching.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSearchOptions", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [System.SerializableAttribute()]
    public class PrincipalSearchOptions : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<UserDeletionState> DeletedStatesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<int> IDsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> IncludeAfterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludeCustomFieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludeExternalInfoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludeGroupsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludeReferencesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IncludeUsersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SearchCriteriaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<PrincipalSearchScope> SearchScopeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<UserDeletionState> DeletedStates {
            get {
                return this.DeletedStatesField;
            }
            set {
                if ((object.ReferenceEquals(this.DeletedStatesField, value) != true)) {
                    this.DeletedStatesField = value;
                    this.RaisePropertyChanged("DeletedStates");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<int> IDs {
            get {
                return this.IDsField;
            }
            set {
                if ((object.ReferenceEquals(this.IDsField, value) != true)) {
                    this.IDsField = value;
                    this.RaisePropertyChanged("IDs");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<System.DateTime> IncludeAfter {
            get {
                return this.IncludeAfterField;
            }
            set {
                if ((this.IncludeAfterField.Equals(value) != true)) {
                    this.IncludeAfterField = value;
                    this.RaisePropertyChanged("IncludeAfter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeCustomFields {
            get {
                return this.IncludeCustomFieldsField;
            }
            set {
                if ((this.IncludeCustomFieldsField.Equals(value) != true)) {
                    this.IncludeCustomFieldsField = value;
                    this.RaisePropertyChanged("IncludeCustomFields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool IncludeExternalInfo {
            get {
                return this.IncludeExternalInfoField;
            }
            set {
                if ((this.IncludeExternalInfoField.Equals(value) != true)) {
                    this.IncludeExternalInfoField = value;
                    this.RaisePropertyChanged("IncludeExternalInfo");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeGroups {
            get {
                return this.IncludeGroupsField;
            }
            set {
                if ((this.IncludeGroupsField.Equals(value) != true)) {
                    this.IncludeGroupsField = value;
                    this.RaisePropertyChanged("IncludeGroups");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeSystemTenant { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeReferences {
            get {
                return this.IncludeReferencesField;
            }
            set {
                if ((this.IncludeReferencesField.Equals(value) != true)) {
                    this.IncludeReferencesField = value;
                    this.RaisePropertyChanged("IncludeReferences");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IncludeUsers {
            get {
                return this.IncludeUsersField;
            }
            set {
                if ((this.IncludeUsersField.Equals(value) != true)) {
                    this.IncludeUsersField = value;
                    this.RaisePropertyChanged("IncludeUsers");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SearchCriteria {
            get {
                return this.SearchCriteriaField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchCriteriaField, value) != true)) {
                    this.SearchCriteriaField = value;
                    this.RaisePropertyChanged("SearchCriteria");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<PrincipalSearchScope> SearchScope {
            get {
                return this.SearchScopeField;
            }
            set {
                if ((object.ReferenceEquals(this.SearchScopeField, value) != true)) {
                    this.SearchScopeField = value;
                    this.RaisePropertyChanged("SearchScope");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Represents the output generated in a principal search.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSearchResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [System.SerializableAttribute()]
    public class PrincipalSearchResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<GroupGroupRef> GroupReferencesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<GroupDetails> GroupsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime LatestGroupField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime LatestUserField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<UserGroupRef> UserReferencesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.List<UserDetails> UsersField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<GroupGroupRef> GroupReferences {
            get {
                return this.GroupReferencesField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupReferencesField, value) != true)) {
                    this.GroupReferencesField = value;
                    this.RaisePropertyChanged("GroupReferences");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<GroupDetails> Groups {
            get {
                return this.GroupsField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupsField, value) != true)) {
                    this.GroupsField = value;
                    this.RaisePropertyChanged("Groups");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime LatestGroup {
            get {
                return this.LatestGroupField;
            }
            set {
                if ((this.LatestGroupField.Equals(value) != true)) {
                    this.LatestGroupField = value;
                    this.RaisePropertyChanged("LatestGroup");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime LatestUser {
            get {
                return this.LatestUserField;
            }
            set {
                if ((this.LatestUserField.Equals(value) != true)) {
                    this.LatestUserField = value;
                    this.RaisePropertyChanged("LatestUser");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<UserGroupRef> UserReferences {
            get {
                return this.UserReferencesField;
            }
            set {
                if ((object.ReferenceEquals(this.UserReferencesField, value) != true)) {
                    this.UserReferencesField = value;
                    this.RaisePropertyChanged("UserReferences");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.List<UserDetails> Users {
            get {
                return this.UsersField;
            }
            set {
                if ((object.ReferenceEquals(this.UsersField, value) != true)) {
                    this.UsersField = value;
                    this.RaisePropertyChanged("Users");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
