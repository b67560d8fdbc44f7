namespace cyroRel.API.Service {
    
    
    /// <summary>
    /// These enumeration values specify the synchronization behavior with Active Directory.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AdSynchronizeSetting", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [System.FlagsAttribute()]
    public enum AdSynchronizeSetting {
        
        /// <summary>
        /// Applies the default synchronization behavior.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        /// <summary>
        /// Synchronizes the user properties that are stored in the SAM database.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Principal = 1,
        
        /// <summary>
        /// Synchronize the extended user properties.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedProps = 1024,
        
        /// <summary>
        /// Synchronize the picture properties.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountPicture = 2048,
        
        /// <summary>
        /// Synchronizes the user memberships.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Membership = 4,
        
        /// <summary>
        /// Deletes disabled accounts.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteDisabled = 8,
        
        /// <summary>
        /// Updates deleted Active Directory users.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateDeletedADUsers = 16,
        
        /// <summary>
        /// Synchronizes all the Active Directory objects.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 134217727,
    }
    
    /// <summary>
    /// This enumeration values specify alignment.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Alignment", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public enum Alignment {
        
        /// <summary>
        /// Alignment is not set.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        /// <summary>
        /// Align content to the left.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Left = 1,
        
        /// <summary>
        /// Align the content in the center of the cell.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Center = 2,
        
        /// <summary>
        /// Align content to the right.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Right = 3,
        
        /// <summary>
        /// Alignment is set to both left and right margins.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Justify = 4,
    }
    
    /// <summary>
    /// This enumeration values specify the check-out status of a file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CheckOutStatus", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    public enum CheckOutStatus {
        
        /// <summary>
        /// File has not been checked in or out.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        /// <summary>
        /// File has been checked out.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOut = 1,
        
        /// <summary>
        /// File has been checked in.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedIn = 2,
        
        /// <summary>
        /// File has been checked out on a different machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOutDiffMachine = 3,
        
        /// <summary>
        /// File has been checked out by another user.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckedOutByOther = 4,
    }
    
    /// <summary>
    /// This enumeration values specify the type of column displayed in the search results list.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ColumnType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API.Result")]
    public enum ColumnType {
        
        /// <summary>
        /// Text column type.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Text = 0,
        
        /// <summary>
        /// Icon column type.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Icon = 1,
        
        /// <summary>
        /// Hyperlink column type.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hyperlink = 2,
        
        /// <summary>
        /// Hyperlinked icon column type.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperlinkedIcon = 3,
        
        /// <summary>
        /// User image column type.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserImage = 4,
    }
    
    /// <summary>
    /// This enumeration values specify the mode in which a custom action is opened.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomActionMode", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum CustomActionMode {
        
        /// <summary>
        /// Link mode in which a new window will be opened.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Link = 0,
        
        /// <summary>
        /// Modal large size.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModalLarge = 1,
        
        /// <summary>
        /// Modal medium size.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModalMedium = 2,
        
        /// <summary>
        /// Modal small size.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModalSmall = 3,
        
        /// <summary>
        /// Javascript action.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JavaScript = 4,
    }
    
    /// <summary>
    /// This enumeration values indicate where a custom action can be seen.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomActionPage", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum CustomActionPage {
        
        /// <summary>
        /// Search results page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResultPage = 0,
        
        /// <summary>
        /// Document collection page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollection = 1,
        
        /// <summary>
        /// Content list page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContentList = 2,
        
        /// <summary>
        /// User task form page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserTaskForm = 3,
        
        /// <summary>
        /// Task list page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaskList = 4,
        
        /// <summary>
        /// Task pane page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaskPane = 5,
        
        /// <summary>
        /// Search page.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchFormPage = 6,
        
        /// <summary>
        /// Document collection of a task.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollectionTask = 7,
        
        /// <summary>
        /// Document collection of an archive unit.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollectionAU = 8,
        
        /// <summary>
        /// Document collection of a version.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocCollectionVer = 9,
        
        /// <summary>
        /// Office application.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OfficeApplication = 10,
        
        /// <summary>
        /// Access control.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessControl = 11,
        
        /// <summary>
        /// Search box module.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchBoxModule = 12,
        
        /// <summary>
        /// Tasks module.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaskModule = 13,
        
        /// <summary>
        /// Desk.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Desk = 14,
        
        /// <summary>
        /// Search results.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SearchResult = 15,
        
        /// <summary>
        /// Shortcuts in JumpList.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JumpList = 16,
        
        /// <summary>
        /// Windows client.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WinClient = 100,
        
        /// <summary>
        /// undefined.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = -1,
    }
    
    /// <summary>
    /// These enumeration values specifies a data type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DBAccess.FieldType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.DB")]
    public enum DBAccessFieldType {
        
        /// <summary>
        /// Integer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTEGER = 0,
        
        /// <summary>
        /// 64 Bit Integer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGINT = 1,
        
        /// <summary>
        /// Float
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FLOAT = 2,
        
        /// <summary>
        /// Boolean
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BOOLEAN = 3,
        
        /// <summary>
        /// Non-Unicode variable length string
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VARCHAR = 4,
        
        /// <summary>
        /// Virtually unlimited length string (non-unicode)
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGVARCHAR = 5,
        
        /// <summary>
        /// Non-unicode fixed length string
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHAR = 6,
        
        /// <summary>
        /// Date
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATE = 7,
        
        /// <summary>
        /// Small Date
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLDATE = 8,
        
        /// <summary>
        /// Text
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TEXT = 9,
        
        /// <summary>
        /// Small Integer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLINT = 10,
        
        /// <summary>
        /// CURSOR
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CURSOR = 11,
        
        /// <summary>
        /// BINARY
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VARBINARY = 12,
        
        /// <summary>
        /// AUTONUMERIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTEGER_IDENTITY = 13,
        
        /// <summary>
        /// 64 Bit AUTONUMERIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGINT_IDENTITY = 14,
        
        /// <summary>
        /// Small Integer AUTONUMERIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLINT_IDENTITY = 15,
        
        /// <summary>
        /// Decimal AUTONUMERIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NUMERIC_IDENTITY = 16,
        
        /// <summary>
        /// BINARY Large Object
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BLOB = 17,
        
        /// <summary>
        /// Decimal
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DECIMAL = 18,
        
        /// <summary>
        /// String
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NVARCHAR = 19,
        
        /// <summary>
        /// Text
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NTEXT = 20,
        
        /// <summary>
        /// Fixed Length String
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NCHAR = 21,
        
        /// <summary>
        /// Globally unique identifier
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GUID = 22,
        
        /// <summary>
        /// XML
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XML = 23,
    }
    
    /// <summary>
    /// This enumeration values specify the days of a week.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Days", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    [System.FlagsAttribute()]
    public enum Days {
        
        /// <summary>
        /// Monday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monday = 1,
        
        /// <summary>
        /// Tuesday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tuesday = 2,
        
        /// <summary>
        /// Wednesday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wednesday = 4,
        
        /// <summary>
        /// Thursday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thursday = 8,
        
        /// <summary>
        /// Friday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Friday = 16,
        
        /// <summary>
        /// Saturday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Saturday = 32,
        
        /// <summary>
        /// Sunday.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sunday = 64,
        
        /// <summary>
        /// All the days of the week.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllDays = 127,
        
        /// <summary>
        /// Weekdays of the week.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekdays = 31,
        
        /// <summary>
        /// Weekends of the week.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weekend = 96,
    }
    
    /// <summary>
    /// This enumeration values specify a document type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocumentType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    public enum DocumentType {
        
        /// <summary>
        /// Normal document.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 0,
        
        /// <summary>
        /// Workflow report.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowReport = 1,
        
        /// <summary>
        /// Workflow report hidden.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowReportHidden = -1,
        
        /// <summary>
        /// Classification image hidden.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassificationImageHidden = -2,
        
        /// <summary>
        /// Indicates a hidden document.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlwaysHidden = -1000,
    }
    
    /// <summary>
    /// This enumeration values specify the type of an associated file.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtensionType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    public enum ExtensionType {
        
        /// <summary>
        /// Annotation file.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnnotationFile = 1,
        
        /// <summary>
        /// OCR file.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ocr = 2,
        
        /// <summary>
        /// PDF document.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pdf = 3,
        
        /// <summary>
        /// TIFF document.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tiff = 4,
        
        /// <summary>
        /// Thumbnail document.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thumbnail = 5,
        
        /// <summary>
        /// JPEG document.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Jpeg = 6,
    }
    
    /// <summary>
    /// This enumeration values indicate a form type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormType2", Namespace="http://schemas.datacontract.org/2004/07/SearchBoxCommon")]
    public enum FormType2 {
        
        /// <summary>
        /// Not Set.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        /// <summary>
        /// Dynamic MasterItem form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasterItemForm = 1,
        
        /// <summary>
        /// Dynamic Workflow form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkflowForm = 2,
        
        /// <summary>
        /// Dynamic Document Properties form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocPropertiesForm = 3,
        
        /// <summary>
        /// Dynamic Classification form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClassificationForm = 4,
        
        /// <summary>
        /// MySearchForm form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MySearchform = 5,
        
        /// <summary>
        /// PublicSearchForm form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicSearchform = 6,
        
        /// <summary>
        /// SavedSearchForm form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SavedSearchform = 7,
        
        /// <summary>
        /// Recent Query form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecentQueryForm = 8,
        
        /// <summary>
        /// HiddenSearchForm form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HiddenSearchForm = 9,
        
        /// <summary>
        /// IP search form.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IP_SearchForm = 10,
    }
    
    /// <summary>
    /// This enumeration values specifies a hierarchy type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyType", Namespace="http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    public enum HierarchyType {
        
        /// <summary>
        /// NotSet
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        /// <summary>
        /// Standard
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 1,
        
        /// <summary>
        /// Classification
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Classification = 2,
        
        /// <summary>
        /// XML
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XML = 3,
        
        /// <summary>
        /// AUView
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AUView = 4,
        
        /// <summary>
        /// Share
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Share = 5,
    }
}
