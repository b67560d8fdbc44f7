#pragma warning disable 1591

namespace cyroRel.API.Service
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentDeleteResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class DocumentDeleteResult : object
    {
        private System.Collections.Generic.List<cyroRel.API.Service.DocumentDeleteResult.BaseItem> ItemsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<cyroRel.API.Service.DocumentDeleteResult.BaseItem> Items
        {
            get
            {
                return this.ItemsField;
            }
            set
            {
                this.ItemsField = value;
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="DocumentDeleteResult.FailedPurgedItem", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
        public partial class FailedPurgedItem : cyroRel.API.Service.DocumentDeleteResult.BaseItem
        {
            private System.DateTime ProtectedUntilField;
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public System.DateTime ProtectedUntil
            {
                get
                {
                    return this.ProtectedUntilField;
                }
                set
                {
                    this.ProtectedUntilField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="DocumentDeleteResult.BaseItem", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
        [System.Runtime.Serialization.KnownTypeAttribute(typeof(cyroRel.API.Service.DocumentDeleteResult.DeletedItem))]
        [System.Runtime.Serialization.KnownTypeAttribute(typeof(cyroRel.API.Service.DocumentDeleteResult.PurgedItem))]
        [System.Runtime.Serialization.KnownTypeAttribute(typeof(cyroRel.API.Service.DocumentDeleteResult.FailedPurgedItem))]
        public partial class BaseItem : object
        {
            private string ItemUriField;
            private string WebDavNameField;
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string ItemUri
            {
                get
                {
                    return this.ItemUriField;
                }
                set
                {
                    this.ItemUriField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            public string WebDavName
            {
                get
                {
                    return this.WebDavNameField;
                }
                set
                {
                    this.WebDavNameField = value;
                }
            }
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="DocumentDeleteResult.DeletedItem", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
        public partial class DeletedItem : cyroRel.API.Service.DocumentDeleteResult.BaseItem
        {
        }
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="DocumentDeleteResult.PurgedItem", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
        public partial class PurgedItem : cyroRel.API.Service.DocumentDeleteResult.BaseItem
        {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RetrieveAsPdfResult", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF")]
    public partial class RetrieveAsPdfResult : object
    {
        private string ContinueIdField;
        private cyroRel.API.Service.NorneniaFileHandle FileIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContinueId
        {
            get
            {
                return this.ContinueIdField;
            }
            set
            {
                this.ContinueIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public cyroRel.API.Service.NorneniaFileHandle FileId
        {
            get
            {
                return this.FileIdField;
            }
            set
            {
                this.FileIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AclAssignmentType", Namespace="http://schemas.datacontract.org/2004/07/workplace.AccessControlCommon")]
    public enum AclAssignmentType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ItemRule = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormatRule = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Explicit = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomActionMode", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum CustomActionMode
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Link = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModalLarge = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModalMedium = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModalSmall = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JavaScript = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomActionPage", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum CustomActionPage
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResultPage = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollection = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContentList = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserTaskForm = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaskList = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaskPane = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchFormPage = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollectionTask = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollectionAU = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollectionVer = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OfficeApplication = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessControl = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchBoxModule = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaskModule = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Desk = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchResult = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JumpList = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WinClient = 100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = -1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormType2", Namespace="http://schemas.datacontract.org/2004/07/SearchBoxCommon")]
    public enum FormType2
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasterItemForm = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowForm = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocPropertiesForm = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassificationForm = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MySearchform = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicSearchform = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SavedSearchform = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecentQueryForm = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HiddenSearchForm = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IP_SearchForm = 10,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSearchScope", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [System.FlagsAttribute()]
    public enum PrincipalSearchScope
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DisplayName = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fqdn = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mail = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Guid = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sid = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DownlevelLogonName = 32,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSource", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum PrincipalSource
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        cyroRel = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AD = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        External = 3,
    }
}

#pragma warning restore 1591
