using System;

using Nornenia.Unify.Common;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Specifies how a searchable field is dipslayed at the search customisation panel and how the field can be used in searching.
    /// </summary>
    public enum SearchFormFieldDisplayTypeEnum
    {
        /// <summary>
        /// undefined value
        /// </summary>
        NotSet = 0,
        
        /// <summary>
        /// should be used if the field is a text and used to search inside a context (arbitrary field)
        /// </summary>
        Contextor = 1,
        
        /// <summary>
        /// should be used if the field vlaue is a datetime field
        /// </summary>
        From = 2,
        
        /// <summary>
        /// should be used if the field vlaue is a datetime field
        /// </summary>
        To = 3,
        
        /// <summary>
        /// should be used if the field vlaue is a datetime field
        /// </summary>
        FromTo = 4,
        
        /// <summary>
        /// Values are explicit, so the gaps left by obsolete members do not shift the later
        /// numbers.
        /// </summary>
        FromToWithTime = 5,
        FromWithTime = 6,
        ToWithTime = 7,
        Equals = 8,
        EqualsWithTime = 9,
        RelativeDate = 10,
        /// <summary>
        /// Marked with error true, so any reference fails to compile; the numbers 11 to 14 stay
        /// reserved and should not be reused.
        /// </summary>
        [Obsolete("Not supported anymore!", error: true)]
        FromRelativeTo = 11,
        [Obsolete("Not supported anymore!", error: true)]
        FromRelativeToWithTime = 12,
        [Obsolete("Not supported anymore!", error: true)]
        FromToRelative = 13,
        [Obsolete("Not supported anymore!", error: true)]
        FromWithTimeToRelative = 14,
        FromRelative = 15,
        ToRelative = 16,
        Contains = 17,
        StartsWith = 18,
        EndsWith = 19,
        GeoRadius = 20,
        GeoArea = 21,
        GeoRadiusIntersect = 22,
        GeoRadiusWithin = 23,
        GeoAreaIntersect = 24,
        GeoAreaWithin = 25,
        GeoAreaPoint = 26,
        ContextorContains = 27,
        // members cyroRel.Forms (003) names (MoreButtonViewModel, SearchFormAttributeDetailViewModel, SearchFormAttributeViewModel, SearchFormAttributeWizardViewModel, SearchFormFieldTypeEnumHelper)
        List = 28,
        Date_Equal = 32,
        Date_LessThan = 33,
        Date_Relative = 34,
        Date_Rel_LT = 35,
        Date_Rel_GT = 36,
        Date_GreaterThan = 37,
        DateTime_Equal = 38,
        DateTime_LessThan = 39,
        DateTime_GreaterThan = 40,
        Text_EqualsTS = 41,
        Text_Like = 42,
        Text_Search = 43,
        Text_EqualsTP = 45,
        Json_Search = 46,
        Date_Between = 47,
        DateTime_Between = 48,
        Number_Equal = 49,
        Number_LessThan = 50,
        Number_GreaterThan = 51,
        Number_Between = 52,
        Map_Radius = 53,
        Map_Area = 54,
        Map_Radius_InOut = 55,
        Map_Radius_Geo2 = 56,
        Map_Area_InOut = 57,
        Map_Area_Geo2 = 58,
        Map_Area_GeoPoly2Stpl = 59,
        Text = 60,
        CheckBoxesControl = 61,
        CheckBoxesControlHorizontal = 62,
        RadioButtonsControl = 63,
        RadioButtonsControlHorizontal = 64,
        Picture = 65,
        SwitchControl = 66,
        RawBox = 67,
        ThreeStateControl = 68,
        NoControl = 69,
        ToggleButtonControl = 70,
        ImageToggleControl = 71,
        View = 72,
        ComboBox = 73,
        CustomControl = 74,
        ContentAddOn = 75,
        Numeric = 76,
        Slider = 77,
        DatePicker = 78,
        DropDownCalendar = 79,
        FlyoutCalendar = 80,
        MaskedDate = 81,
        TimeControl = 82,
        Any = 83,
        TextEntry = 84,
        MultiLineText = 85,
        Textbox = 86,
        Boolean = 87,
        ComparableRange = 88,
        BooleanWithComplement = 90,
        BooleanWithComplementAndNull = 91,
        YearDatepicker = 92,
        YearRangeDatepicker = 93,
        ComparableDatepicker = 94,
        DateAndTimepicker = 95,
        DateTimePicker = 96,
        YearDateAndTimepicker = 97,
        FromToDatepicker = 98,
        FromToDateAndTimepicker = 99,
        RelativeDateMinus = 140,
        RelativeDateAbsolute = 101,
        RelativeDatePlus = 102,
        LessOrEqual = 103,
        GreaterOrEqual = 104,
        FromToRange = 105,
        PointByRadius = 106,
        PointInArea = 107,
        OverlapsRadius = 108,
        EncloseRadius = 109,
        OverlapsArea = 110,
        WithinArea = 111,
        AreaInArea = 112,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions, SearchParamConversion(Base), the *SearchParam helpers)
        Category = 113,
        DateTimeRangeFrom = 114,
        DateTimeRangeTo = 115,
        DoesNotContain = 117,
        ExactMatch = 118,
        ExcludeCategory = 119,
        ExcludeUser = 120,
        InStoreEquals = 121,
        InStoreNotEquals = 122,
        Lifecyclestatus = 123,
        Lookup = 124,
        MultiSelect = 125,
        NumberDaysAbsolute = 126,
        NumberDaysAbsoluteChangeTimestamp = 127,
        NumberOfPreceedingDays = 128,
        NumberOfPreceedingDaysAttachment = 129,
        NumberOfPreceedingDaysChangeTimestamp = 130,
        NumberOfSucceedingDays = 131,
        NumberOfSucceedingDaysAttachment = 132,
        NumberOfSucceedingDaysChangeTimestamp = 133,
        OnlyDate = 134,
        Range = 135,
        UnequalAttachment = 137,
        UnequalChangeTimestamp = 138,
        User = 139,
        // same number as SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotEquals (065 DtoExtensions casts by number)
        NotEquals = 100,
    }
}
