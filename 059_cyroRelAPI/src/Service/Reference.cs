namespace cyroRel.API.Service {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="AclObjectType", Namespace="http://schemas.datacontract.org/2004/07/workplace.AccessControlCom" +
        "mon")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum AclObjectType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Folder = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Document = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Content = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Annotation = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pool = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RepositoryField = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActionMenu = 7,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="AdSynchronizeSetting", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.FlagsAttribute()]
    public enum AdSynchronizeSetting : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Principal = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedProps = 1024,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountPicture = 2048,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Membership = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteDisabled = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateDeletedADUsers = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 134217727,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Alignment", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum Alignment : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Left = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Center = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Right = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Justify = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckOutStatus", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum CheckOutStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOut = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedIn = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOutDiffMachine = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOutByOther = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ColumnType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum ColumnType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Text = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Icon = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hyperlink = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperlinkedIcon = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserImage = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ContentType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum ContentType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserNote = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Metadata = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hidden = -3,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DBAccess.FieldType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.DB")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum DBAccessFieldType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTEGER = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGINT = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FLOAT = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BOOLEAN = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VARCHAR = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGVARCHAR = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHAR = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATE = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLDATE = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TEXT = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLINT = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CURSOR = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VARBINARY = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTEGER_IDENTITY = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGINT_IDENTITY = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLINT_IDENTITY = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NUMERIC_IDENTITY = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BLOB = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DECIMAL = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NVARCHAR = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NTEXT = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NCHAR = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GUID = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XML = 23,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Days", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.FlagsAttribute()]
    public enum Days : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monday = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tuesday = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wednesday = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thursday = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Friday = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Saturday = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sunday = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllDays = 127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekdays = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekend = 96,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DbType", Namespace="http://schemas.datacontract.org/2004/07/System.Data")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum DbType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnsiString = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Binary = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Byte = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Boolean = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Currency = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Date = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Decimal = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Double = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Guid = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int16 = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int32 = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int64 = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Object = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SByte = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Single = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UInt16 = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UInt32 = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UInt64 = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VarNumeric = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnsiStringFixedLength = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StringFixedLength = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Xml = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime2 = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTimeOffset = 27,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum DocumentType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowReport = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowReportHidden = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassificationImageHidden = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlwaysHidden = -1000,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtensionType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum ExtensionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnnotationFile = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ocr = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pdf = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tiff = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thumbnail = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Jpeg = 6,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyType", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public enum HierarchyType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Classification = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XML = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AUView = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Share = 5,
    }
}
