namespace cyroRel.API.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RepositorySecurityMode", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    public enum RepositorySecurityMode {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DefaultPermTable = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomPermTable = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CalculateOnDemand = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Preprocessed = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Static = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullPermission = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InheritedFromAncestor = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LinkType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.API")]
    public enum LinkType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Favorite = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Share = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocBasket = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recent = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Link = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Subscription = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 99,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LinkItemType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.API")]
    public enum LinkItemType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = -1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Item = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Document = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchForm = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowTask = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Reoccurrence", Namespace="http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public enum Reoccurrence {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Once = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Daily = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DailyWorkDays = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekly = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monthly = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Quarterly = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Yearly = 100,
    }
    
#if DUPLICATE_OF_059 // repeat of the 059 type (the built copy)
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSource", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum PrincipalSource {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        cyroRel = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AD = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        External = 3,
    }
#endif
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LenType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.DB")]
    public enum LenType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        none = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        len = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        prec = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        precAndScale = 3,
    }
    
#if DUPLICATE_OF_059 // repeat of the 059 type (the built copy)
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrincipalSearchScope", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum PrincipalSearchScope {
        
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
#endif
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SearchUserType", Namespace="http://schemas.datacontract.org/2004/07/workplace.AccessControlCommon")]
    public enum SearchUserType {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        User = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicGroup = 16,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrivateGroup = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredefinedGroup = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnyGroup = 112,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Any = 255,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SearchOperator", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    public enum SearchOperator {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Equal = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Like = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Greater = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterOrEqual = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreatherOrEqual = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Less = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessOrEqual = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        In = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Between = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsNull = 9,
    }
}

namespace cyroRel.API.UnifyWcfService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lormezo.com/webservices/NORNENIA-STORAGE/", ConfigurationName="UnifyWCF.IUnifyFeed")]
    public interface IUnifyFeed {
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyFeed/GetFeed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyFeed/GetFeedResponse")]
        System.ServiceModel.Syndication.SyndicationFeedFormatter GetFeed();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyFeed/GetFeed", ReplyAction="http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyFeed/GetFeedResponse")]
        System.Threading.Tasks.Task<System.ServiceModel.Syndication.SyndicationFeedFormatter> GetFeedAsync();
    }
}
