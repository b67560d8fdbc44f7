namespace cyroRel.API.Service {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Data.SqlTypes;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using System.ServiceModel;


    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyInfo", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    public class HierarchyInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DocumentRepositoryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FolderRepositoryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RecursiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RuleEvaluationEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private cyroRel.API.Service.ComponentStatus StateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string archiveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string componentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string descriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool globalSearchAllowedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int hierarchyIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string hierarchyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private HierarchyType hierarchyTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private HierarchyInfo.FtIndex indexForFulltextField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string internalIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int levelCountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Nornenia.Unify.Common.HierarchySiteType siteTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int tenantIdField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DocumentRepositoryId {
            get {
                return this.DocumentRepositoryIdField;
            }
            set {
                if ((this.DocumentRepositoryIdField.Equals(value) != true)) {
                    this.DocumentRepositoryIdField = value;
                    this.RaisePropertyChanged("DocumentRepositoryId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FolderRepositoryId {
            get {
                return this.FolderRepositoryIdField;
            }
            set {
                if ((this.FolderRepositoryIdField.Equals(value) != true)) {
                    this.FolderRepositoryIdField = value;
                    this.RaisePropertyChanged("FolderRepositoryId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Recursive {
            get {
                return this.RecursiveField;
            }
            set {
                if ((this.RecursiveField.Equals(value) != true)) {
                    this.RecursiveField = value;
                    this.RaisePropertyChanged("Recursive");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RuleEvaluationEnabled {
            get {
                return this.RuleEvaluationEnabledField;
            }
            set {
                if ((this.RuleEvaluationEnabledField.Equals(value) != true)) {
                    this.RuleEvaluationEnabledField = value;
                    this.RaisePropertyChanged("RuleEvaluationEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.ComponentStatus State {
            get {
                return this.StateField;
            }
            set {
                if ((this.StateField.Equals(value) != true)) {
                    this.StateField = value;
                    this.RaisePropertyChanged("State");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string archive {
            get {
                return this.archiveField;
            }
            set {
                if ((object.ReferenceEquals(this.archiveField, value) != true)) {
                    this.archiveField = value;
                    this.RaisePropertyChanged("archive");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string componentID {
            get {
                return this.componentIDField;
            }
            set {
                if ((object.ReferenceEquals(this.componentIDField, value) != true)) {
                    this.componentIDField = value;
                    this.RaisePropertyChanged("componentID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.descriptionField, value) != true)) {
                    this.descriptionField = value;
                    this.RaisePropertyChanged("description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool globalSearchAllowed {
            get {
                return this.globalSearchAllowedField;
            }
            set {
                if ((this.globalSearchAllowedField.Equals(value) != true)) {
                    this.globalSearchAllowedField = value;
                    this.RaisePropertyChanged("globalSearchAllowed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int hierarchyID {
            get {
                return this.hierarchyIDField;
            }
            set {
                if ((this.hierarchyIDField.Equals(value) != true)) {
                    this.hierarchyIDField = value;
                    this.RaisePropertyChanged("hierarchyID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string hierarchyName {
            get {
                return this.hierarchyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.hierarchyNameField, value) != true)) {
                    this.hierarchyNameField = value;
                    this.RaisePropertyChanged("hierarchyName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HierarchyType hierarchyType {
            get {
                return this.hierarchyTypeField;
            }
            set {
                if ((this.hierarchyTypeField.Equals(value) != true)) {
                    this.hierarchyTypeField = value;
                    this.RaisePropertyChanged("hierarchyType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HierarchyInfo.FtIndex indexForFulltext {
            get {
                return this.indexForFulltextField;
            }
            set {
                if ((this.indexForFulltextField.Equals(value) != true)) {
                    this.indexForFulltextField = value;
                    this.RaisePropertyChanged("indexForFulltext");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string internalID {
            get {
                return this.internalIDField;
            }
            set {
                if ((object.ReferenceEquals(this.internalIDField, value) != true)) {
                    this.internalIDField = value;
                    this.RaisePropertyChanged("internalID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int levelCount {
            get {
                return this.levelCountField;
            }
            set {
                if ((this.levelCountField.Equals(value) != true)) {
                    this.levelCountField = value;
                    this.RaisePropertyChanged("levelCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nornenia.Unify.Common.HierarchySiteType siteType {
            get {
                return this.siteTypeField;
            }
            set {
                if ((this.siteTypeField.Equals(value) != true)) {
                    this.siteTypeField = value;
                    this.RaisePropertyChanged("siteType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int tenantId {
            get {
                return this.tenantIdField;
            }
            set {
                if ((this.tenantIdField.Equals(value) != true)) {
                    this.tenantIdField = value;
                    this.RaisePropertyChanged("tenantId");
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
        
        [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyInfo.FtIndex", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
        public enum FtIndex {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            No = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Yes = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Prohibited = 2,
        }
    }


    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AbstractRepositoryField", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(cyroRel.API.Service.RepositoryField))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    public class AbstractRepositoryField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int AclIDk__BackingFieldField;
        
        private int ClassifLevelIDk__BackingFieldField;
        
        private string ColumnNamek__BackingFieldField;
        
        private string ComponentIDk__BackingFieldField;
        
        private int DataLengthk__BackingFieldField;
        
        private int DataPrecisionk__BackingFieldField;
        
        private cyroRel.API.Service.DBAccessFieldType DataTypek__BackingFieldField;
        
        private System.Data.DbType DbTypek__BackingFieldField;
        
        private bool ExcludeFromFTk__BackingFieldField;
        
        private bool Indexedk__BackingFieldField;
        
        private bool IsPrimaryKeyk__BackingFieldField;
        
        private bool Nullablek__BackingFieldField;
        
        private int RepositoryFieldIDk__BackingFieldField;
        
        private int RepositoryIDk__BackingFieldField;
        
        private System.Nullable<int> Scalek__BackingFieldField;
        
        private bool Tokenizek__BackingFieldField;
        
        private string WebLinkNamek__BackingFieldField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name="<AclID>k__BackingField", IsRequired=true)]
        public int AclIDk__BackingField {
            get {
                return this.AclIDk__BackingFieldField;
            }
            set {
                if ((this.AclIDk__BackingFieldField.Equals(value) != true)) {
                    this.AclIDk__BackingFieldField = value;
                    this.RaisePropertyChanged("AclIDk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ClassifLevelID>k__BackingField", IsRequired=true)]
        public int ClassifLevelIDk__BackingField {
            get {
                return this.ClassifLevelIDk__BackingFieldField;
            }
            set {
                if ((this.ClassifLevelIDk__BackingFieldField.Equals(value) != true)) {
                    this.ClassifLevelIDk__BackingFieldField = value;
                    this.RaisePropertyChanged("ClassifLevelIDk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ColumnName>k__BackingField", IsRequired=true)]
        public string ColumnNamek__BackingField {
            get {
                return this.ColumnNamek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.ColumnNamek__BackingFieldField, value) != true)) {
                    this.ColumnNamek__BackingFieldField = value;
                    this.RaisePropertyChanged("ColumnNamek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ComponentID>k__BackingField", IsRequired=true)]
        public string ComponentIDk__BackingField {
            get {
                return this.ComponentIDk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.ComponentIDk__BackingFieldField, value) != true)) {
                    this.ComponentIDk__BackingFieldField = value;
                    this.RaisePropertyChanged("ComponentIDk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DataLength>k__BackingField", IsRequired=true)]
        public int DataLengthk__BackingField {
            get {
                return this.DataLengthk__BackingFieldField;
            }
            set {
                if ((this.DataLengthk__BackingFieldField.Equals(value) != true)) {
                    this.DataLengthk__BackingFieldField = value;
                    this.RaisePropertyChanged("DataLengthk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DataPrecision>k__BackingField", IsRequired=true)]
        public int DataPrecisionk__BackingField {
            get {
                return this.DataPrecisionk__BackingFieldField;
            }
            set {
                if ((this.DataPrecisionk__BackingFieldField.Equals(value) != true)) {
                    this.DataPrecisionk__BackingFieldField = value;
                    this.RaisePropertyChanged("DataPrecisionk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DataType>k__BackingField", IsRequired=true)]
        public cyroRel.API.Service.DBAccessFieldType DataTypek__BackingField {
            get {
                return this.DataTypek__BackingFieldField;
            }
            set {
                if ((this.DataTypek__BackingFieldField.Equals(value) != true)) {
                    this.DataTypek__BackingFieldField = value;
                    this.RaisePropertyChanged("DataTypek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<DbType>k__BackingField", IsRequired=true)]
        public System.Data.DbType DbTypek__BackingField {
            get {
                return this.DbTypek__BackingFieldField;
            }
            set {
                if ((this.DbTypek__BackingFieldField.Equals(value) != true)) {
                    this.DbTypek__BackingFieldField = value;
                    this.RaisePropertyChanged("DbTypek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<ExcludeFromFT>k__BackingField", IsRequired=true)]
        public bool ExcludeFromFTk__BackingField {
            get {
                return this.ExcludeFromFTk__BackingFieldField;
            }
            set {
                if ((this.ExcludeFromFTk__BackingFieldField.Equals(value) != true)) {
                    this.ExcludeFromFTk__BackingFieldField = value;
                    this.RaisePropertyChanged("ExcludeFromFTk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Indexed>k__BackingField", IsRequired=true)]
        public bool Indexedk__BackingField {
            get {
                return this.Indexedk__BackingFieldField;
            }
            set {
                if ((this.Indexedk__BackingFieldField.Equals(value) != true)) {
                    this.Indexedk__BackingFieldField = value;
                    this.RaisePropertyChanged("Indexedk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<IsPrimaryKey>k__BackingField", IsRequired=true)]
        public bool IsPrimaryKeyk__BackingField {
            get {
                return this.IsPrimaryKeyk__BackingFieldField;
            }
            set {
                if ((this.IsPrimaryKeyk__BackingFieldField.Equals(value) != true)) {
                    this.IsPrimaryKeyk__BackingFieldField = value;
                    this.RaisePropertyChanged("IsPrimaryKeyk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Nullable>k__BackingField", IsRequired=true)]
        public bool Nullablek__BackingField {
            get {
                return this.Nullablek__BackingFieldField;
            }
            set {
                if ((this.Nullablek__BackingFieldField.Equals(value) != true)) {
                    this.Nullablek__BackingFieldField = value;
                    this.RaisePropertyChanged("Nullablek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<RepositoryFieldID>k__BackingField", IsRequired=true)]
        public int RepositoryFieldIDk__BackingField {
            get {
                return this.RepositoryFieldIDk__BackingFieldField;
            }
            set {
                if ((this.RepositoryFieldIDk__BackingFieldField.Equals(value) != true)) {
                    this.RepositoryFieldIDk__BackingFieldField = value;
                    this.RaisePropertyChanged("RepositoryFieldIDk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<RepositoryID>k__BackingField", IsRequired=true)]
        public int RepositoryIDk__BackingField {
            get {
                return this.RepositoryIDk__BackingFieldField;
            }
            set {
                if ((this.RepositoryIDk__BackingFieldField.Equals(value) != true)) {
                    this.RepositoryIDk__BackingFieldField = value;
                    this.RaisePropertyChanged("RepositoryIDk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Scale>k__BackingField", IsRequired=true)]
        public System.Nullable<int> Scalek__BackingField {
            get {
                return this.Scalek__BackingFieldField;
            }
            set {
                if ((this.Scalek__BackingFieldField.Equals(value) != true)) {
                    this.Scalek__BackingFieldField = value;
                    this.RaisePropertyChanged("Scalek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Tokenize>k__BackingField", IsRequired=true)]
        public bool Tokenizek__BackingField {
            get {
                return this.Tokenizek__BackingFieldField;
            }
            set {
                if ((this.Tokenizek__BackingFieldField.Equals(value) != true)) {
                    this.Tokenizek__BackingFieldField = value;
                    this.RaisePropertyChanged("Tokenizek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<WebLinkName>k__BackingField", IsRequired=true)]
        public string WebLinkNamek__BackingField {
            get {
                return this.WebLinkNamek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.WebLinkNamek__BackingFieldField, value) != true)) {
                    this.WebLinkNamek__BackingFieldField = value;
                    this.RaisePropertyChanged("WebLinkNamek__BackingField");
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
