/*
 * Declares the data-contract set of field display formats. No Name or Namespace is given, so the
 * contract name is CustomFormats under the default namespace built from Nornenia.Unify.Common.
 * Members serialize by name, while stored or cast values use the explicit numbers. Renaming a
 * member therefore changes the wire form, and renumbering one changes stored data. Numbers run
 * from 0 to 121 with gaps, such as 22, 29, 90 and 98. A cast from a gap number gives a value with
 * no name.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
public enum CustomFormats
{
    /// <summary>
    /// None at zero is the value that an uninitialized field of this type holds.
    /// </summary>
    [EnumMember]
    None = 0,
    /// <summary>
    /// Members 1 to 21 carry a category prefix such as Number_, Date_, Text_ or System_Number_.
    /// </summary>
    [EnumMember]
    Number_IntegerNumber = 1,
    [EnumMember]
    Number_DecimalNumberOneDecimal = 2,
    /// <summary>
    /// The decimal variants differ by decimal places: one place is 2, two places is 3 and three
    /// places is 18.
    /// </summary>
    [EnumMember]
    Number_DecimalNumberTwoDecimal = 3,
    /// <summary>
    /// The currency variants differ by places: euro is 4 with two places and 19 with three, and
    /// dollar is 5 and 20.
    /// </summary>
    [EnumMember]
    Number_CurrencyEuroTwoDecimal = 4,
    [EnumMember]
    Number_CurrencyDollarTwoDecimal = 5,
    [EnumMember]
    Date_Date = 6,
    [EnumMember]
    Date_Time = 7,
    [EnumMember]
    Text_Text = 8,
    [EnumMember]
    Text_Lookup = 9,
    [EnumMember]
    Text_LookupRep = 10,
    [EnumMember]
    System_Number_FileSize = 11,
    [EnumMember]
    Text_GeoPoint = 12,
    [EnumMember]
    Text_GeoArea = 13,
    [EnumMember]
    Text_EMail = 14,
    [EnumMember]
    Text_TelNumber = 15,
    [EnumMember]
    Text_GeoRaster = 16,
    [EnumMember]
    Text_Link = 17,
    [EnumMember]
    Number_DecimalNumberThreeDecimal = 18,
    [EnumMember]
    Number_CurrencyEuroThreeDecimal = 19,
    [EnumMember]
    Number_CurrencyDollarThreeDecimal = 20,
    [EnumMember]
    Number_IntegerNumberNotFormatted = 21,
    // members cyroRel.Forms (003) names (ClassificationDefaultDocumentViewModel, DocumentHistoryViewModel, ElementAttributeDefaultDescription, ElementAttributeTextEx, FieldViewSettingsVisual, HeadersAndElementFormatManager, HighlightTextBlock, ModifyFieldViewModel, TokenViewModel, UnifyDateTimeEditor)
    [EnumMember]
    DateLong = 23,
    [EnumMember]
    WorkflowDueDate = 24,
    [EnumMember]
    CheckBoxOnOff = 25,
    /// <summary>
    /// 26 is unassigned before URL, and 29 and 30 are unassigned before MultiLookup.
    /// </summary>
    [EnumMember]
    URL = 27,
    [EnumMember]
    Memo = 28,
    [EnumMember]
    MultiLookup = 31,
    [EnumMember]
    MemoWithText = 32,
    [EnumMember]
    MultiLookupWithText = 33,
    /// <summary>
    /// File jumps from 33 to 38, which leaves 34 to 37 unassigned, and LocalTime then skips 39 to
    /// 41.
    /// </summary>
    [EnumMember]
    File = 38,
    [EnumMember]
    LocalTime = 42,
    [EnumMember]
    RawValue = 43,
    /// <summary>
    /// 44 is unassigned before LookupRepositoryList, and 47 is unassigned before
    /// FullTextSearchField.
    /// </summary>
    [EnumMember]
    LookupRepositoryList = 45,
    [EnumMember]
    LookupTable = 46,
    [EnumMember]
    FullTextSearchField = 48,
    [EnumMember]
    UserGroupsList = 49,
    [EnumMember]
    UsersList = 50,
    [EnumMember]
    BigFileTextOrDB = 51,
    [EnumMember]
    Text_Bitmap = 52,
    [EnumMember]
    Text_JpegImage = 53,
    [EnumMember]
    Options = 54,
    [EnumMember]
    Lookup = 55,
    [EnumMember]
    FullText = 56,
    // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
    [EnumMember] AccessType5Options = 57,
    /// <summary>
    /// The one-line members continue without gaps from 57 to 89.
    /// </summary>
    [EnumMember] AnnotationResourceTag = 58,
    [EnumMember] CollectionResourceTag = 59,
    [EnumMember] CollectionStatementOptionPrivateSafe = 60,
    [EnumMember] DateSortType = 61,
    [EnumMember] DateTimeResourceType = 62,
    [EnumMember] DecimalScale = 63,
    [EnumMember] DisplayFormDesignForAll = 64,
    [EnumMember] DistributionType = 65,
    [EnumMember] EntityDirectoryDomainMembership = 66,
    [EnumMember] EntityDirectoryParticipantScoping = 67,
    [EnumMember] FileSizeInKb = 68,
    [EnumMember] Height = 69,
    [EnumMember] IsDocumentLocalized = 70,
    [EnumMember] LoginNamingConvention = 71,
    [EnumMember] MyInformationToolState = 72,
    [EnumMember] NumericScale = 73,
    [EnumMember] PagePositionOnPrintedSheet = 74,
    [EnumMember] ResourceTemplateTypes = 75,
    [EnumMember] SubscriptionMethod = 76,
    [EnumMember] Width = 77,
    // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
    [EnumMember] ExplicitLink = 78,
    [EnumMember] FileExtension = 79,
    [EnumMember] MailTo = 80,
    [EnumMember] VersionCombo = 81,
    // members cyroRel.Web.EnterpriseServices (065) names (DocumentService, FormService)
    [EnumMember] ShortDateTime = 82,
    [EnumMember] TextList = 83,
    // members cyroRel.Web.EnterpriseServices (065) names (ItemFields, HierarchyDocumentExtensions)
    [EnumMember] Number2_EUR = 84,
    /// <summary>
    /// Number2_EUR at 84 and Number_CurrencyEuroTwoDecimal at 4 are separate members with separate
    /// wire names, and nothing here maps one to the other.
    /// </summary>
    [EnumMember] Number2_USD = 85,
    [EnumMember] Number3_USD = 86,
    [EnumMember] Number4_EUR = 87,
    [EnumMember] Number4_USD = 88,
    [EnumMember] LookupSingleValue = 89,
    /// <summary>
    /// 90 is unassigned, so LookupReference follows LookupSingleValue at 89 with 91.
    /// </summary>
    [EnumMember] LookupReference = 91,
    [EnumMember] LookupTranslation = 92,
    [EnumMember] FileSizeFormatClasification = 93,
    // members cyroRel.Shell (052) names (Element)
    [EnumMember] Single = 94,
    [EnumMember] Integer = 95,
    [EnumMember] Int64 = 96,
    [EnumMember] Double = 97,
    /// <summary>
    /// Boolean takes 99 after Double at 97, which leaves 98 unassigned.
    /// </summary>
    [EnumMember] Boolean = 99,
    [EnumMember] Number = 100,
    [EnumMember] BoolYesless = 101,
    [EnumMember] BoolNoless = 102,
    [EnumMember] BoilerplateDocPart = 103,
    [EnumMember] BoilerplateDocTemplatePart = 104,
    [EnumMember] BoilerplateDocSystemLocation = 105,
    /// <summary>
    /// The serialized name keeps this exact lower-case spelling.
    /// </summary>
    [EnumMember] gsrTemplatePart = 106,
    [EnumMember] FolderBrowser = 107,
    [EnumMember] FolderValidatedBrowser = 108,
    [EnumMember] OpenFileBrowser = 109,
    [EnumMember] SaveFileBrowser = 110,
    [EnumMember] ElementTypeFolder = 111,
    [EnumMember] unify4ItemuriTemplatePart = 112,
    [EnumMember] EncryptedText = 113,
    // member cyroRel.Web.EnterpriseServices (065) names (ItemNoteExtensions)
    [EnumMember] DateTimeCommonWithSeconds = 114,
    // members cyroRel.Web.EnterpriseServices (065) names (FieldViewSettingsExtensions: not sortable; FolderService: lookup formats)
    [EnumMember] Photo = 116,
    /// <summary>
    /// 115 is unassigned between DateTimeCommonWithSeconds at 114 and Photo at 116.
    /// </summary>
    [EnumMember] QRCode = 117,
    [EnumMember] StaticPhoto = 118,
    [EnumMember] Rating = 119,
    [EnumMember] PLUGINPROCEDURE_LOOKUP = 120,
    /// <summary>
    /// TEMPLATE_LOOKUP holds the highest number in use, so the next free number is 122.
    /// </summary>
    [EnumMember] TEMPLATE_LOOKUP = 121,
}
