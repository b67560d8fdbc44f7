/*
 * Maps the incoming TypeEnum values to search form field types, and lists which display types each
 * field type may use. AggregateFromTypeCollection removes repeated inputs and then sends each one
 * through FromTypeEnum. DisplayTypeFromType takes a field type produced that way and returns its
 * allowed display choices. All methods are static and keep no state, so callers can use them in
 * any order.
 */
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public static class SearchFormFieldTypeEnumHelper
    {
        /// <summary>
        /// Returns an empty list, never null, when the input is null or has no items. Duplicates
        /// are removed from the input TypeEnum values before they are mapped, not from the results.
        /// For example, [Int, Int, Bool] gives [Int, Bool]. But NotSet and a value that matches no
        /// case both map to Unknown, so both together give Unknown twice.
        /// </summary>
        public static List<SearchFormFieldTypeEnum> AggregateFromTypeCollection(IEnumerable<TypeEnum> collection)
        {
            var result = new List<SearchFormFieldTypeEnum>();
            // Any() is checked before Distinct so that null or empty input returns at once without
            // building the distinct sequence.
            if (collection == null || !collection.Any())
            {
                return result;
            }

            var distinctCollection = collection.Distinct();
            foreach (var type in distinctCollection)
            {
                result.Add(FromTypeEnum(type));
            }
            return result;
        }

        /// <summary>
        /// Every call builds a new list, so a caller may add or remove entries without changing
        /// what later calls return. A type that matches no case gets an empty list, meaning it has
        /// no display choices.
        /// </summary>
        public static List<SearchFormFieldDisplayTypeEnum> DisplayTypeFromType(SearchFormFieldTypeEnum type)
        {
            switch (type)
            {
                // Bool has the widest range of choices (twelve), including the three-state, switch
                // and toggle controls and the option of no control at all.
                case SearchFormFieldTypeEnum.Bool:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Text,
                        SearchFormFieldDisplayTypeEnum.CheckBoxesControl,
                        SearchFormFieldDisplayTypeEnum.CheckBoxesControlHorizontal,
                        SearchFormFieldDisplayTypeEnum.RadioButtonsControl,
                        SearchFormFieldDisplayTypeEnum.RadioButtonsControlHorizontal,
                        SearchFormFieldDisplayTypeEnum.Picture,
                        SearchFormFieldDisplayTypeEnum.SwitchControl,
                        SearchFormFieldDisplayTypeEnum.RawBox,
                        SearchFormFieldDisplayTypeEnum.ThreeStateControl,
                        SearchFormFieldDisplayTypeEnum.NoControl,
                        SearchFormFieldDisplayTypeEnum.ToggleButtonControl,
                        SearchFormFieldDisplayTypeEnum.ImageToggleControl,
                    };
                // String and Int return the same six display types; a change to one list is not
                // carried over to the other.
                case SearchFormFieldTypeEnum.String:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Text,
                        SearchFormFieldDisplayTypeEnum.View,
                        SearchFormFieldDisplayTypeEnum.ComboBox,
                        SearchFormFieldDisplayTypeEnum.RawBox,
                        SearchFormFieldDisplayTypeEnum.CustomControl,
                        SearchFormFieldDisplayTypeEnum.ContentAddOn,
                    };
                case SearchFormFieldTypeEnum.Int:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Text,
                        SearchFormFieldDisplayTypeEnum.View,
                        SearchFormFieldDisplayTypeEnum.ComboBox,
                        SearchFormFieldDisplayTypeEnum.RawBox,
                        SearchFormFieldDisplayTypeEnum.CustomControl,
                        SearchFormFieldDisplayTypeEnum.ContentAddOn,
                    };
                // Decimal offers only Numeric and Slider. Text is not among them, unlike String
                // and Int.
                case SearchFormFieldTypeEnum.Decimal:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Numeric,
                        SearchFormFieldDisplayTypeEnum.Slider,
                    };
                case SearchFormFieldTypeEnum.DateTime:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.DatePicker,
                        SearchFormFieldDisplayTypeEnum.DropDownCalendar,
                        SearchFormFieldDisplayTypeEnum.FlyoutCalendar,
                        SearchFormFieldDisplayTypeEnum.MaskedDate,
                        SearchFormFieldDisplayTypeEnum.TimeControl
                    };
                // Unknown gets the single entry Any rather than an empty list, so an unresolved
                // field type still has one display option.
                case SearchFormFieldTypeEnum.Unknown:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Any,
                    };
                // Collection and File share the same five display types, a shorter version of the
                // Bool list without the horizontal, switch or toggle variants.
                case SearchFormFieldTypeEnum.Collection:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Text,
                        SearchFormFieldDisplayTypeEnum.CheckBoxesControl,
                        SearchFormFieldDisplayTypeEnum.RadioButtonsControl,
                        SearchFormFieldDisplayTypeEnum.Picture,
                        SearchFormFieldDisplayTypeEnum.RawBox,
                    };
                case SearchFormFieldTypeEnum.File:
                    return new List<SearchFormFieldDisplayTypeEnum>
                    {
                        SearchFormFieldDisplayTypeEnum.Text,
                        SearchFormFieldDisplayTypeEnum.CheckBoxesControl,
                        SearchFormFieldDisplayTypeEnum.RadioButtonsControl,
                        SearchFormFieldDisplayTypeEnum.Picture,
                        SearchFormFieldDisplayTypeEnum.RawBox,
                    };
                default:
                    return new List<SearchFormFieldDisplayTypeEnum>();
            }
        }

        /// <summary>
        /// Maps each named TypeEnum member to the field type of the same name. NotSet has no match
        /// of its own and becomes Unknown.
        /// </summary>
        public static SearchFormFieldTypeEnum FromTypeEnum(TypeEnum type)
        {
            switch (type)
            {
                case TypeEnum.NotSet:
                    return SearchFormFieldTypeEnum.Unknown;
                case TypeEnum.Bool:
                    return SearchFormFieldTypeEnum.Bool;
                case TypeEnum.DateTime:
                    return SearchFormFieldTypeEnum.DateTime;
                case TypeEnum.Decimal:
                    return SearchFormFieldTypeEnum.Decimal;
                case TypeEnum.Int:
                    return SearchFormFieldTypeEnum.Int;
                case TypeEnum.String:
                    return SearchFormFieldTypeEnum.String;
                case TypeEnum.Collection:
                    return SearchFormFieldTypeEnum.Collection;
                case TypeEnum.File:
                    return SearchFormFieldTypeEnum.File;
                // Any value not listed above, such as an integer cast to TypeEnum, also becomes
                // Unknown instead of throwing.
                default:
                    return SearchFormFieldTypeEnum.Unknown;
            }
        }
    }
}
