/*
 * Turns enum values from the search, site hierarchy, reminder, formatting and security types into
 * display text taken from the Resources.Localization string properties. Each public static method
 * is a switch that maps one enum type to one resource string, with no shared state and no required
 * call order. Values without a case give an empty string, except in LabelForSearchOperator, which
 * falls back to the operator's enum name. Two kinds of member build on the others: the
 * FormatNoRightMessage overloads insert a right's label into a message template, and the
 * forwarding members pass their arguments on to their replacements. Members marked Obsolete with
 * the error flag set turn any call into a compile error.
 */
using System;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using ItemType = Nornenia.Unify.Common.Search.ItemType;

namespace cyroRel.Common.WPF
{
    // ReSharper disable once InconsistentNaming
    public class Localizations
    {
        /// <summary>
        /// Obsolete with the error flag set, so any reference fails to compile; the body only
        /// forwards to ValueFromElementType in Resources.LocalizationExtensions.
        /// </summary>
        [Obsolete("Use cyroRel.Common.Resources.LocalizationExtensions", true)]
        public static string ValueFromElementType(ElementType elementType) => cyroRel.Common.Resources.LocalizationExtensions.ValueFromElementType(elementType);

        /// <summary>
        /// Maps a site category of the hierarchy to its combo-box label. Each of the six listed
        /// values has its own resource, and any other value, such as a number cast to the enum with
        /// no name, gives an empty string, so callers that bind the result get "" rather than null.
        /// </summary>
        public static string ValueFromHierarchySiteType(HierarchySiteType hierarchySite) => hierarchySite switch
        {
            HierarchySiteType.GlobalSites => cyroRel.Resources.Localization.ComboBox_GlobalSite,
            HierarchySiteType.MySites => cyroRel.Resources.Localization.ComboBox_MySite,
            HierarchySiteType.RecycleBin => cyroRel.Resources.Localization.ComboBox_RecycleBin,
            HierarchySiteType.SharedSites => cyroRel.Resources.Localization.ComboBox_SharedSite,
            HierarchySiteType.MailBox => cyroRel.Resources.Localization.ComboBox_MailBox,
            HierarchySiteType.AUSites => cyroRel.Resources.Localization.ComboBox_AUSites,
            _ => ""
        };

        /// <summary>
        /// Overload for the RelativeDate in the Common namespace, chosen over the Search overload
        /// by parameter type. Today through LastYear use the same ribbon-button resources as the
        /// Search overload, so shared names render identically; the switch has no NotSet arm, so
        /// anything else gives "".
        /// </summary>
        public static string ValueFromRelativeDate(Nornenia.Unify.Common.RelativeDate relativeDate) => relativeDate switch
        {
            Nornenia.Unify.Common.RelativeDate.Today => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_Today,
            Nornenia.Unify.Common.RelativeDate.Yesterday => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_Yesterday,
            Nornenia.Unify.Common.RelativeDate.ThisWeek => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_ThisWeek,
            Nornenia.Unify.Common.RelativeDate.LastWeek => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_LastWeek,
            Nornenia.Unify.Common.RelativeDate.ThisMonth => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_ThisMonth,
            Nornenia.Unify.Common.RelativeDate.LastMonth => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_LastMonth,
            Nornenia.Unify.Common.RelativeDate.ThisYear => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_ThisYear,
            Nornenia.Unify.Common.RelativeDate.LastYear => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_LastYear,
            _ => ""
        };

        /// <summary>
        /// Overload for the Search namespace RelativeDate. Unlike the Common overload it has an arm
        /// for NotSet, which gets its own UnRibbonButtonTimeFromTo_NotSet label instead of an empty
        /// string; the other eight arms share their resources with the Common overload.
        /// </summary>
        public static string ValueFromRelativeDate(Nornenia.Unify.Common.Search.RelativeDate relativeDate) => relativeDate switch
        {
            Nornenia.Unify.Common.Search.RelativeDate.NotSet => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_NotSet,
            Nornenia.Unify.Common.Search.RelativeDate.Today => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_Today,
            Nornenia.Unify.Common.Search.RelativeDate.Yesterday => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_Yesterday,
            Nornenia.Unify.Common.Search.RelativeDate.ThisWeek => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_ThisWeek,
            Nornenia.Unify.Common.Search.RelativeDate.LastWeek => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_LastWeek,
            Nornenia.Unify.Common.Search.RelativeDate.ThisMonth => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_ThisMonth,
            Nornenia.Unify.Common.Search.RelativeDate.LastMonth => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_LastMonth,
            Nornenia.Unify.Common.Search.RelativeDate.ThisYear => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_ThisYear,
            Nornenia.Unify.Common.Search.RelativeDate.LastYear => cyroRel.Resources.Localization.UnRibbonButtonTimeFromTo_LastYear,
            _ => ""
        };

        /// <summary>
        /// Obsolete with the error flag set, so calls fail to compile. Maps the Common FileSize
        /// from Empty to VeryHuge onto the same resources the Search overload below uses.
        /// </summary>
        [Obsolete("Unused?", true)]
        public static string ValueFromFileSize(Nornenia.Unify.Common.FileSize fileSize) => fileSize switch
        {
            Nornenia.Unify.Common.FileSize.Empty => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Empty,
            Nornenia.Unify.Common.FileSize.Tiny => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Tiny,
            Nornenia.Unify.Common.FileSize.Small => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Small,
            Nornenia.Unify.Common.FileSize.Medium => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Medium,
            Nornenia.Unify.Common.FileSize.Large => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Large,
            Nornenia.Unify.Common.FileSize.Huge => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Huge,
            Nornenia.Unify.Common.FileSize.VeryHuge => cyroRel.Resources.Localization.UnRibbonButtonFileSize_VeryHuge,
            _ => ""
        };

        /// <summary>
        /// Overload for the Search FileSize, selected by parameter type. NotSet has its own label
        /// here, Empty through VeryHuge reuse the resources shared with the Common overload, and
        /// unlisted values give "".
        /// </summary>
        public static string ValueFromFileSize(Nornenia.Unify.Common.Search.FileSize fileSize) => fileSize switch
        {
            Nornenia.Unify.Common.Search.FileSize.NotSet => cyroRel.Resources.Localization.UnRibbonButtonFileSize_NotSet,
            Nornenia.Unify.Common.Search.FileSize.Empty => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Empty,
            Nornenia.Unify.Common.Search.FileSize.Tiny => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Tiny,
            Nornenia.Unify.Common.Search.FileSize.Small => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Small,
            Nornenia.Unify.Common.Search.FileSize.Medium => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Medium,
            Nornenia.Unify.Common.Search.FileSize.Large => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Large,
            Nornenia.Unify.Common.Search.FileSize.Huge => cyroRel.Resources.Localization.UnRibbonButtonFileSize_Huge,
            Nornenia.Unify.Common.Search.FileSize.VeryHuge => cyroRel.Resources.Localization.UnRibbonButtonFileSize_VeryHuge,
            _ => ""
        };

        /// <summary>
        /// Obsolete with the error flag set. Maps the two ResultType values Documents and Folders;
        /// the ItemType overload below gives the same two labels and adds one for Unknown.
        /// </summary>
        [Obsolete("Unused?", true)]
        public static string ValueFromResultType(ResultType resultType) => resultType switch
        {
            ResultType.Documents => cyroRel.Resources.Localization.UnRibbonButtonResultType_Documents,
            ResultType.Folders => cyroRel.Resources.Localization.UnRibbonButtonResultType_Folders,
            _ => ""
        };

        /// <summary>
        /// Maps a search ItemType to a result-type label. The patterns use the ItemType alias from
        /// the using directives, which names the same Search.ItemType as the parameter. Document
        /// and Folder reuse the plural Documents and Folders resources, and Unknown has its own
        /// label.
        /// </summary>
        public static string ValueFromResultType(Nornenia.Unify.Common.Search.ItemType resultType) => resultType switch
        {
            ItemType.Unknown => cyroRel.Resources.Localization.UnRibbonButtonResultType_Unknown,
            ItemType.Document => cyroRel.Resources.Localization.UnRibbonButtonResultType_Documents,
            ItemType.Folder => cyroRel.Resources.Localization.UnRibbonButtonResultType_Folders,
            _ => ""
        };

        /// <summary>
        /// Obsolete with the error flag set, so any call fails to compile. Maps the five attribute
        /// operators From, To, Contains, StartsWith and EndsWith to SearchAttributeOperator_
        /// resources.
        /// </summary>
        [Obsolete("Unused?", true)]
        public static string ValueFromSearchAttributeOperator(SearchAttributeOperator op) => op switch
        {
            SearchAttributeOperator.From => cyroRel.Resources.Localization.SearchAttributeOperator_From,
            SearchAttributeOperator.To => cyroRel.Resources.Localization.SearchAttributeOperator_To,
            SearchAttributeOperator.Contains => cyroRel.Resources.Localization.SearchAttributeOperator_Contains,
            SearchAttributeOperator.StartsWith => cyroRel.Resources.Localization.SearchAttributeOperator_StartsWith,
            SearchAttributeOperator.EndsWith => cyroRel.Resources.Localization.SearchAttributeOperator_EndsWith,
            _ => ""
        };

        /// <summary>
        /// Obsolete with the error flag set; forwards both arguments unchanged to
        /// LabelForSearchOperator, so its output is identical.
        /// </summary>
        [Obsolete("Replaced by LabelForSearchOperator, Will be removed 2024!", true)]
        public static string ValueFromSearchOperator(SearchOperator op, Nornenia.Unify.Common.Search.ValueType valType) => LabelForSearchOperator(op, valType);
        /// <summary>
        /// Builds the label for a search operator where the text for the range operators depends on
        /// the field's value type. Date-like and numeric types are checked first, each with its own
        /// switch, and only GreaterOrEqual and LessOrEqual are special there; every other
        /// combination drops through to the type-independent switch at the end. Unlike the rest of
        /// the class, an operator with no label returns its enum name, not an empty string.
        /// </summary>
        public static string LabelForSearchOperator(SearchOperator op, Nornenia.Unify.Common.Search.ValueType valType)
        {
            // Date and DateTime share the date wording, so GreaterOrEqual on a Date field gives
            // SearchOperator_Date_From and LessOrEqual on a DateTime field gives
            // SearchOperator_Date_To.
            if (valType is Nornenia.Unify.Common.Search.ValueType.DateTime or Nornenia.Unify.Common.Search.ValueType.Date)
            {
                // This switch has no default arm; any other operator, such as Equal on a date
                // field, leaves it without returning and goes on to the checks below.
                switch (op)
                {
                    // Returning inside the case ends the method, so the generic switch below never
                    // sees GreaterOrEqual for date types.
                    case SearchOperator.GreaterOrEqual:
                        return cyroRel.Resources.Localization.SearchOperator_Date_From;
                    case SearchOperator.LessOrEqual:
                        return cyroRel.Resources.Localization.SearchOperator_Date_To;
                }
            }

            // Number and Decimal share the numeric wording. The value types tested here and in the
            // date check do not overlap, so at most one of the two blocks can return and their
            // order does not change the result.
            if (valType is Nornenia.Unify.Common.Search.ValueType.Number or Nornenia.Unify.Common.Search.ValueType.Decimal)
            {
                // Same shape as the date switch: only the two range operators return here, while
                // Between or Equal on a numeric field fall through.
                switch (op)
                {
                    case SearchOperator.GreaterOrEqual:
                        return cyroRel.Resources.Localization.SearchOperator_Number_From;
                    case SearchOperator.LessOrEqual:
                        return cyroRel.Resources.Localization.SearchOperator_Number_To;
                }
            }
            
            // Type-independent labels. Worked case: GreaterOrEqual with a String value type
            // matches neither block above and has no arm here, so the result is the enum name
            // "GreaterOrEqual". In the same way, any operator without an arm shows its identifier
            // rather than a blank entry.
            return op switch
            {
                SearchOperator.Equal => cyroRel.Resources.Localization.SearchOperator_Equals,
                SearchOperator.Between => cyroRel.Resources.Localization.SearchOperator_Between,
                SearchOperator.SearchAsYouTypeContains => cyroRel.Resources.Localization.SearchOperator_SearchAsYouTypeContains,
                SearchOperator.SearchAsYouTypeStartsWith => cyroRel.Resources.Localization.SearchOperator_SearchAsYouTypeStartsWith,
                _ => op.ToString()
            };
        }

        /// <summary>
        /// Obsolete with the error flag set; despite its name it takes a display type, not an
        /// operator, and forwards to LabelFromFieldDisplayType.
        /// </summary>
        [Obsolete("Replaced by LabelFromFieldDisplayType", true)]
        public static string ValueFromSearchOperator(SearchFormFieldDisplayTypeEnum val) => LabelFromFieldDisplayType(val);
        /// <summary>
        /// Gives the operator-style label for a form field display type, unlike
        /// ValueFromSearchFormFieldDisplayTypeEnum, which gives the display type's own name.
        /// Several geo values collapse to one label: GeoRadiusIntersect and GeoAreaIntersect both
        /// give SearchOperator_Intersects, the two Within values give SearchOperator_Within, and
        /// GeoAreaPoint reuses SearchOperator_Contains. Display types with no arm here, such as
        /// From, To or Contextor, give string.Empty.
        /// </summary>
        public static string LabelFromFieldDisplayType(SearchFormFieldDisplayTypeEnum val) => val switch
        {
            SearchFormFieldDisplayTypeEnum.Equals => cyroRel.Resources.Localization.SearchOperator_Equals,
            SearchFormFieldDisplayTypeEnum.Contains => cyroRel.Resources.Localization.SearchOperator_Contains,
            SearchFormFieldDisplayTypeEnum.StartsWith => cyroRel.Resources.Localization.SearchOperator_StartsWith,
            SearchFormFieldDisplayTypeEnum.EndsWith => cyroRel.Resources.Localization.SearchOperator_EndsWith,
            SearchFormFieldDisplayTypeEnum.GeoRadius => cyroRel.Resources.Localization.SearchOperator_InRadius,
            SearchFormFieldDisplayTypeEnum.GeoArea => cyroRel.Resources.Localization.SearchOperator_InArea,
            SearchFormFieldDisplayTypeEnum.GeoRadiusIntersect => cyroRel.Resources.Localization.SearchOperator_Intersects,
            SearchFormFieldDisplayTypeEnum.GeoRadiusWithin => cyroRel.Resources.Localization.SearchOperator_Within,
            SearchFormFieldDisplayTypeEnum.GeoAreaIntersect => cyroRel.Resources.Localization.SearchOperator_Intersects,
            SearchFormFieldDisplayTypeEnum.GeoAreaWithin => cyroRel.Resources.Localization.SearchOperator_Within,
            SearchFormFieldDisplayTypeEnum.GeoAreaPoint => cyroRel.Resources.Localization.SearchOperator_Contains,
            _ => string.Empty
        };

        /// <summary>
        /// Names each display type itself with a SearchFormFieldDisplayTypeEnum_ resource, one
        /// distinct resource per listed value. Equals here gives
        /// SearchFormFieldDisplayTypeEnum_Equals, not the SearchOperator_Equals text that
        /// LabelFromFieldDisplayType returns. Unlisted values give "".
        /// </summary>
        public static string ValueFromSearchFormFieldDisplayTypeEnum(SearchFormFieldDisplayTypeEnum val) => val switch
        {
            SearchFormFieldDisplayTypeEnum.Contextor => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_Contextor,
            SearchFormFieldDisplayTypeEnum.From => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_From,
            SearchFormFieldDisplayTypeEnum.To => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_To,
            SearchFormFieldDisplayTypeEnum.FromTo => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_FromTo,
            SearchFormFieldDisplayTypeEnum.FromToWithTime => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_FromToWithTime,
            SearchFormFieldDisplayTypeEnum.FromWithTime => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_FromWithTime,
            SearchFormFieldDisplayTypeEnum.ToWithTime => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_ToWithTime,
            SearchFormFieldDisplayTypeEnum.Equals => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_Equals,
            SearchFormFieldDisplayTypeEnum.EqualsWithTime => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_EqualsWithTime,
            SearchFormFieldDisplayTypeEnum.RelativeDate => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_RelativeDate,
            SearchFormFieldDisplayTypeEnum.FromRelative => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_FromRelative,
            SearchFormFieldDisplayTypeEnum.ToRelative => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_ToRelative,
            SearchFormFieldDisplayTypeEnum.Contains => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_Contains,
            SearchFormFieldDisplayTypeEnum.StartsWith => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_StartsWith,
            SearchFormFieldDisplayTypeEnum.EndsWith => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_EndsWith,
            SearchFormFieldDisplayTypeEnum.GeoRadius => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoRadius,
            SearchFormFieldDisplayTypeEnum.GeoArea => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoArea,
            SearchFormFieldDisplayTypeEnum.GeoRadiusIntersect => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoRadiusIntersect,
            SearchFormFieldDisplayTypeEnum.GeoRadiusWithin => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoRadiusWithin,
            SearchFormFieldDisplayTypeEnum.GeoAreaIntersect => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoAreaIntersect,
            SearchFormFieldDisplayTypeEnum.GeoAreaWithin => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoAreaWithin,
            SearchFormFieldDisplayTypeEnum.GeoAreaPoint => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_GeoAreaPoint,
            SearchFormFieldDisplayTypeEnum.ContextorContains => cyroRel.Resources.Localization.SearchFormFieldDisplayTypeEnum_ContextorContains,
            _ => ""
        };

        /// <summary>
        /// Maps a search attribute type to its label. NotSet is written out but returns the same ""
        /// as the default arm, so a caller cannot tell it apart from an unmapped value.
        /// ModifiedDate uses the SearchAttributeType_LastModifiedDate resource.
        /// </summary>
        public static string ValueFromSearchAttributeType(SearchAttributeType attributeType) => attributeType switch
        {
            SearchAttributeType.NotSet => "",
            SearchAttributeType.FileSize => cyroRel.Resources.Localization.SearchAttributeType_FileSize,
            SearchAttributeType.ModifiedDate => cyroRel.Resources.Localization.SearchAttributeType_LastModifiedDate,
            SearchAttributeType.CreationDate => cyroRel.Resources.Localization.SearchAttributeType_CreationDate,
            SearchAttributeType.Type => cyroRel.Resources.Localization.SearchAttributeType_Type,
            _ => ""
        };

        /// <summary>
        /// Labels the data type of a form field; StringFieldOnly and DecimalFieldOnly have
        /// resources separate from String and Decimal. Unlisted values give string.Empty, which
        /// compares equal to the "" used elsewhere in the class.
        /// </summary>
        public static string ValueFromSearchFormFieldTypeEnum(SearchFormFieldTypeEnum typeEnum) => typeEnum switch
        {
            SearchFormFieldTypeEnum.String => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_String,
            SearchFormFieldTypeEnum.DateTime => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_DateTime,
            SearchFormFieldTypeEnum.Decimal => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_Decimal,
            SearchFormFieldTypeEnum.Mixed => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_Mixed,
            SearchFormFieldTypeEnum.GeoPoint => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_GeoPoint,
            SearchFormFieldTypeEnum.GeoArea => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_GeoArea,
            SearchFormFieldTypeEnum.StringFieldOnly => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_StringFieldOnly,
            SearchFormFieldTypeEnum.DecimalFieldOnly => cyroRel.Resources.Localization.SearchFormFieldTypeEnum_DecimalFieldOnly,
            _ => string.Empty
        };

        /// <summary>
        /// Obsolete with the error flag set. Maps the ReminderAs kinds Mail, Calendar and Task,
        /// nested in the ReminderList control, to FollowUp_ resources.
        /// </summary>
        [Obsolete("Unused?", true)]
        public static string ValueFromFollowUpAs(Controls.ReminderList.ReminderAs followUpAs) => followUpAs switch
        {
            Controls.ReminderList.ReminderAs.Mail => cyroRel.Resources.Localization.FollowUp_Mail,
            Controls.ReminderList.ReminderAs.Calendar => cyroRel.Resources.Localization.FollowUp_Calendar,
            Controls.ReminderList.ReminderAs.Task => cyroRel.Resources.Localization.FollowUp_Task,
            _ => ""
        };

        /// <summary>
        /// Maps a reminder priority to the FollowUp_High, FollowUp_Normal or FollowUp_Low text; any
        /// other value gives "".
        /// </summary>
        public static string ValueFromPriority(ReminderPriority priority) => priority switch
        {
            ReminderPriority.High => cyroRel.Resources.Localization.FollowUp_High,
            ReminderPriority.Normal => cyroRel.Resources.Localization.FollowUp_Normal,
            ReminderPriority.Low => cyroRel.Resources.Localization.FollowUp_Low,
            _ => ""
        };

        /// <summary>
        /// Labels the scope a format assignment applies to, from a single element up to the whole
        /// site, using AssignElementFormat_ resources; unlisted scopes give "".
        /// </summary>
        public static string ValueFromElementFormatScope(ElementFormatScope scope) => scope switch
        {
            ElementFormatScope.ApplyToElement => cyroRel.Resources.Localization.AssignElementFormat_ApplyToElement,
            ElementFormatScope.ApplyToElementAndChildren => cyroRel.Resources.Localization.AssignElementFormat_ApplyToElementAndChildren,
            ElementFormatScope.ApplyToLevel => cyroRel.Resources.Localization.AssignElementFormat_ApplyToLevel,
            ElementFormatScope.ApplyToSite => cyroRel.Resources.Localization.AssignElementFormat_ApplyToSite,
            _ => ""
        };

        /// <summary>
        /// Inserts the label from ValueFromDocumentRight into the DocumentRights_NoRight template
        /// as the single format argument. A right without a label inserts an empty string, so the
        /// message still formats but names no right. string.Format throws FormatException if the
        /// template refers to an argument index above zero.
        /// </summary>
        public static string FormatNoRightMessage(DocumentRights documentRight) => string.Format(cyroRel.Resources.Localization.DocumentRights_NoRight, ValueFromDocumentRight(documentRight));
        /// <summary>
        /// Folder counterpart: the FolderRights_NoRight template gets the label from
        /// ValueFromFolderRight in the same way, so both overloads behave alike for unmapped
        /// rights.
        /// </summary>
        public static string FormatNoRightMessage(FolderRights folderRight) => string.Format(cyroRel.Resources.Localization.FolderRights_NoRight, ValueFromFolderRight(folderRight));

        /// <summary>
        /// Maps each listed document right to its Security_Doc_ resource. Resource names do not
        /// always follow the enum names: SaveIsAllowed gives Security_Doc_Save and CopyIsAllowed
        /// gives Security_Doc_CopyAllowed. Any value without its own arm gives "", which
        /// FormatNoRightMessage then inserts.
        /// </summary>
        public static string ValueFromDocumentRight(DocumentRights right) => right switch
        {
            DocumentRights.DeleteAllowed => cyroRel.Resources.Localization.Security_Doc_Delete,
            DocumentRights.ModifyAllowed => cyroRel.Resources.Localization.Security_Doc_Modify,
            DocumentRights.ModifyAnnotation => cyroRel.Resources.Localization.Security_Doc_ModifyAnnotation,
            DocumentRights.PrintAllowed => cyroRel.Resources.Localization.Security_Doc_Print,
            DocumentRights.SaveIsAllowed => cyroRel.Resources.Localization.Security_Doc_Save,
            DocumentRights.SendByEmailIsAllowed => cyroRel.Resources.Localization.Security_Doc_SendByEmail,
            DocumentRights.ViewContents => cyroRel.Resources.Localization.Security_Doc_ViewContents,
            DocumentRights.ViewAnnotation => cyroRel.Resources.Localization.Security_Doc_ViewAnnotation,
            DocumentRights.OcrAllowed => cyroRel.Resources.Localization.Security_Doc_Ocr,
            DocumentRights.ViewPdf => cyroRel.Resources.Localization.Security_Doc_ViewPDF,
            DocumentRights.ViewTiff => cyroRel.Resources.Localization.Security_Doc_ViewTiff,
            DocumentRights.Create => cyroRel.Resources.Localization.Security_Doc_Create,
            DocumentRights.Read => cyroRel.Resources.Localization.Security_Doc_Read,
            DocumentRights.ChangePermission => cyroRel.Resources.Localization.Security_Doc_ChangePermission,
            DocumentRights.CopyIsAllowed => cyroRel.Resources.Localization.Security_Doc_CopyAllowed,
            DocumentRights.CutIsAllowed => cyroRel.Resources.Localization.Security_Doc_Cut,
            DocumentRights.StartWorkflow => cyroRel.Resources.Localization.Security_Doc_StartWorkflow,
            DocumentRights.SetReminder => cyroRel.Resources.Localization.Security_Doc_SetReminder,
            DocumentRights.Share => cyroRel.Resources.Localization.Security_Doc_Share,
            _ => ""
        };

        /// <summary>
        /// Folder rights use Security_Folder_ resources. ChangePermissions, Export, ChangeFormat
        /// and CreateExternalUser appear here but not among the document rights. Unlisted values
        /// give "".
        /// </summary>
        public static string ValueFromFolderRight(FolderRights right) => right switch
        {
            FolderRights.Delete => cyroRel.Resources.Localization.Security_Folder_Delete,
            FolderRights.Modify => cyroRel.Resources.Localization.Security_Folder_Modify,
            FolderRights.Create => cyroRel.Resources.Localization.Security_Folder_Create,
            FolderRights.Read => cyroRel.Resources.Localization.Security_Folder_Read,
            FolderRights.ChangePermissions => cyroRel.Resources.Localization.Security_Folder_ChangePermissions,
            FolderRights.Export => cyroRel.Resources.Localization.Security_Folder_Export,
            FolderRights.ChangeFormat => cyroRel.Resources.Localization.Security_Folder_ChangeFormat,
            FolderRights.SetReminder => cyroRel.Resources.Localization.Security_Folder_SetReminder,
            FolderRights.Share => cyroRel.Resources.Localization.Security_Folder_Share,
            FolderRights.StartWorkflow => cyroRel.Resources.Localization.Security_Folder_StartWorkflow,
            FolderRights.CreateExternalUser => cyroRel.Resources.Localization.Security_Folder_CreateExternalUser,
            _ => ""
        };

        /// <summary>
        /// Obsolete with the error flag set. Turns a language code into a language name, comparing
        /// case-insensitively under the invariant culture, so "DE" and "de" both match.
        /// </summary>
        [Obsolete("Unused?", true)]
        public static string ValueFromLanguage(string language)
        {
            // The null check comes first, so a null code skips Equals and reaches the final
            // return.
            if (language != null && language.Equals("de", StringComparison.InvariantCultureIgnoreCase))
                return cyroRel.Resources.Localization.Language_German;
            // "en" in any letter case gives the English label.
            if (language != null && language.Equals("en", StringComparison.InvariantCultureIgnoreCase))
                return cyroRel.Resources.Localization.Language_English;
            // Null, empty and every other code, such as "fr", get the German label, so this method
            // never returns an empty string.
            return cyroRel.Resources.Localization.Language_German;
        }

        /// <summary>
        /// Obsolete with the error flag set. Maps each mail field, including NotSet, to its
        /// UnRibbonButtonSortingMail_ resource; unlisted values give "".
        /// </summary>
        [Obsolete("Unused?", true)]
        public static string ValueFromMailField(MailField field) => field switch
        {
            MailField.NotSet => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_NotSet,
            MailField.AttachmentCount => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_AttachmentCount,
            MailField.BCC => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_BCC,
            MailField.CC => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_CC,
            MailField.From => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_From,
            MailField.ReceivedDate => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_ReceivedDate,
            MailField.SentDate => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_SentDate,
            MailField.Subject => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_Subject,
            MailField.To => cyroRel.Resources.Localization.UnRibbonButtonSortingMail_To,
            _ => ""
        };
    }
}
