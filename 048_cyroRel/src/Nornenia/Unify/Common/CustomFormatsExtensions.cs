/*
 * Maps each CustomFormats value to a definition that holds its technical and UI format strings,
 * the matching composite masks, an edit mask, a currency sign and a description read on demand
 * from Localization. The lookup table is built on first access and cached in a static field. Every
 * public method goes through GetCustomFormatDefinition. FormattedValue turns a value into text
 * with the UI or technical mask, and ParseValue switches on the format to turn text back into a
 * long, ulong, decimal, DateTime, file size or the unchanged string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using cyroRel.Common;
using cyroRel.Common.Resources;

namespace Nornenia.Unify.Common
{
    public static class CustomFormatsExtensions
    {
        /// <summary>
        /// Basic definition of a data format - how values are represented in different layers and contexts
        /// </summary>
        public class CustomFormatDefinition
        {
            /// <summary>
            /// Format used for technical representation of the field value
            /// e.g. inside dynamic queries
            /// </summary>
            public string TechFormat { get; }

            /// <summary>
            /// Format used for UI representation of the field value
            /// </summary>
            public string UiFormat { get; }

            /// <summary>
            /// Composite format string that can be used with string.Format
            /// using the technical format
            /// </summary>
            public string TechMask { get; }

            /// <summary>
            /// Composite format string that can be used with string.Format
            /// using the UI format
            /// </summary>
            public string UiMask { get; }

            /// <summary>
            /// Human-readable descriptive name of the format
            /// </summary>
            public string Description => DescriptionGetter?.Invoke();

            /// <summary>
            /// Invoked on every read of Description, so the text comes from Localization at that
            /// moment rather than being stored. Description is null when no getter is set.
            /// </summary>
            public Func<string> DescriptionGetter { get; internal set; }

            /// <summary>
            /// Edit mask to be used with a masked edit control
            /// </summary>
            public string EditMask { get; set; }

            /// <summary>
            /// Currency sign that should be shown with the value
            /// </summary>
            public string CurrencySign { get; set; }

            /// <summary>
            /// Each mask wraps its format in a composite placeholder, e.g. "#,##0.00" becomes
            /// "{0:#,##0.00}". A null format leaves its mask null, which FormattedValue handles by
            /// falling back to plain "{0}".
            /// </summary>
            internal CustomFormatDefinition(string techFormat, string uiFormat)
            {
                TechFormat = techFormat;
                UiFormat = uiFormat;
                TechMask = techFormat == null ? null : "{0:" + techFormat + "}";
                UiMask = uiFormat == null ? null : "{0:" + uiFormat + "}";
            }
        }

        /// <summary>
        /// Built once, on first read, into __enumToFormatDefinition. The nl arguments are, in
        /// order: description, technical format, UI format, edit mask and currency sign. The Text_
        /// entries pass no formats, so their masks are null. Formats not listed here, such as
        /// System_Number_FileSize, have no definition.
        /// </summary>
        private static Dictionary<CustomFormats, CustomFormatDefinition> _enumToFormatDefinition => __enumToFormatDefinition ??= new Dictionary<CustomFormats, CustomFormatDefinition>
        {
            {CustomFormats.Number_IntegerNumber,               nl(() => Localization.Format_Number_IntegerNumber              , "0",         "#,##0",       "{double:-15.0:c}") },
            {CustomFormats.Number_IntegerNumberNotFormatted,   nl(() => Localization.Format_Number_IntegerNumberNotFormatted  , "0",         "0",           @"-nnnnnnnnnnnnnnn")},
            {CustomFormats.Number_DecimalNumberOneDecimal,     nl(() => Localization.Format_Number_DecimalNumberOneDecimal    , "0.0",       "#,##0.0",     "{double:-15.1:c}") },
            {CustomFormats.Number_DecimalNumberTwoDecimal,     nl(() => Localization.Format_Number_DecimalNumberTwoDecimal    , "0.00",      "#,##0.00",    "{double:-15.2:c}") },
            {CustomFormats.Number_DecimalNumberThreeDecimal,   nl(() => Localization.Format_Number_DecimalNumberThreeDecimal  , "0.000",     "#,##0.000",   "{double:-15.3:c}") },
            {CustomFormats.Number_CurrencyEuroTwoDecimal,      nl(() => Localization.Format_Number_CurrencyEuroTwoDecimal     , "0.00 €",    "#,##0.00 €",  "{double:-15.2:c}", "€") },
            {CustomFormats.Number_CurrencyEuroThreeDecimal,    nl(() => Localization.Format_Number_CurrencyEuroThreeDecimal   , "0.000 €",   "#,##0.000 €", "{double:-15.3:c}", "€") },
            {CustomFormats.Number_CurrencyDollarTwoDecimal,    nl(() => Localization.Format_Number_CurrencyDollarTwoDecimal   , "0.00 $",    "#,##0.00 $",  "{double:-15.2:c}", "$") },
            {CustomFormats.Number_CurrencyDollarThreeDecimal,  nl(() => Localization.Format_Number_CurrencyDollarThreeDecimal , "0.000 $",   "#,##0.000 $", "{double:-15.3:c}", "$") },

            {CustomFormats.Date_Date,               nl(() => Localization.Format_Date_Date, "d", "d", "{date:s}")},
            {CustomFormats.Date_Time,               nl(() => Localization.Format_Date_Time, "G", "G", "{date} {longtime}")},

            {CustomFormats.Text_Text,               nl(() => Localization.Format_Text_Text)},
            {CustomFormats.Text_Lookup,             nl(() => Localization.Format_Text_Lookup)},
            {CustomFormats.Text_LookupRep,          nl(() => Localization.Format_Text_LookupRep)},
            {CustomFormats.Text_GeoPoint,           nl(() => Localization.Format_Text_GeoPoint)},
            {CustomFormats.Text_GeoArea,            nl(() => Localization.Format_Text_GeoArea)},
            {CustomFormats.Text_GeoRaster,          nl(() => Localization.Format_Text_GeoRaster)},
            {CustomFormats.Text_EMail,              nl(() => Localization.Format_Text_EMail)},
            {CustomFormats.Text_TelNumber,          nl(() => Localization.Format_Text_TelNumber)},
            {CustomFormats.Text_Link,               nl(() => Localization.Format_Text_Link)},
        };

        /// <summary>
        /// Returns null for any format missing from the table, which is why every caller uses
        /// null-conditional access.
        /// </summary>
        public static CustomFormatDefinition GetCustomFormatDefinition(this CustomFormats format)
        {
            return _enumToFormatDefinition.TryGetValue(format, out var result)
                ? result
                : null;
        }

        public static string GetCustomFormatDefinition_EditMask(this CustomFormats format) => GetCustomFormatDefinition(format)?.EditMask;

        public static string GetCustomFormatDefinition_CurrencySign(this CustomFormats format) => GetCustomFormatDefinition(format)?.CurrencySign;

        public static string GetCustomFormatDefinition_Description(this CustomFormats format) => GetCustomFormatDefinition(format)?.Description;

        /// <summary>
        /// Always uses the technical mask with a null provider, so string.Format falls back to the
        /// current culture.
        /// </summary>
        [Obsolete("Better use FormattedValue(CustomFormats, object, bool, CultureInfo)")]
        public static string FormattedValue(this CustomFormats format, object value) => FormattedValue(format, value, false, null);

        /// <summary>
        /// Example: Number_DecimalNumberTwoDecimal with 1234.5 gives "1,234.50" under an en-US
        /// culture with forUi set, and "1234.50" with the technical mask "{0:0.00}".
        /// </summary>
        public static string FormattedValue(this CustomFormats format, object value, bool forUi, CultureInfo cultureInfo = null)
        {
            if (value == null || value == DBNull.Value) return string.Empty;

            // File sizes have no table entry, so they are handed straight to FileSizeTool before
            // the lookup.
            if (format == CustomFormats.System_Number_FileSize) return string.Format(cultureInfo, "{0}", FileSizeTool.Format(value, cultureInfo));

            var formatDefinition = GetCustomFormatDefinition(format);
            var mask = forUi
                ? formatDefinition?.UiMask
                : formatDefinition?.TechMask;

            // Unknown formats and text formats without a mask are rendered with plain "{0}".
            if (formatDefinition == null || mask == null)
                return string.Format(cultureInfo, "{0}", value);

            return string.Format(cultureInfo, mask, value);
        }

        /// <summary>
        /// Unlike FormattedValue, this takes the raw UiFormat or TechFormat rather than the
        /// composite mask. Only the date cases use it, as the exact pattern.
        /// </summary>
        public static object ParseValue(this CustomFormats format, string formattedValue, bool forUi, CultureInfo cultureInfo)
        {
            var formatDefinition = GetCustomFormatDefinition(format);
            var mask = forUi
                ? formatDefinition?.UiFormat
                : formatDefinition?.TechFormat;

            switch (format)
            {
                // Parsing tries long first. Only an OverflowException moves on to ulong, so
                // "18446744073709551615" comes back as a ulong. A FormatException propagates
                // unchanged. With AllowThousands and an en-US culture, "1,234" gives 1234L.
                case CustomFormats.Number_IntegerNumber:
                case CustomFormats.Number_IntegerNumberNotFormatted:
                    try
                    {
                        return long.Parse(formattedValue,
                            NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite |
                            NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowThousands,cultureInfo);
                    }
                    catch (OverflowException)
                    {
                        return ulong.Parse(formattedValue,
                            NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite |
                            NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowThousands, cultureInfo);
                    }

                // NumberStyles.Number accepts leading and trailing white space, a leading or
                // trailing sign, a decimal point and thousands separators.
                case CustomFormats.Number_DecimalNumberOneDecimal:
                case CustomFormats.Number_DecimalNumberTwoDecimal:
                case CustomFormats.Number_DecimalNumberThreeDecimal:
                    return decimal.Parse(formattedValue,
                        NumberStyles.Number, cultureInfo);

                case CustomFormats.Number_CurrencyEuroTwoDecimal:
                case CustomFormats.Number_CurrencyDollarTwoDecimal:
                case CustomFormats.Number_CurrencyEuroThreeDecimal:
                case CustomFormats.Number_CurrencyDollarThreeDecimal:
                    // Removes the last two characters, a space plus a one-character sign, before
                    // parsing. For example, "1.234,50 €" under de-DE becomes "1.234,50" and then
                    // 1234.50m. If there is no definition, the sign defaults to "€". Text without
                    // that suffix is parsed whole, using only the culture.
                    if (formattedValue.EndsWith(" " + (formatDefinition?.CurrencySign ?? "€")))
                        return decimal.Parse(formattedValue.Substring(0, formattedValue.Length - 2),
                            NumberStyles.Number, cultureInfo);
                    else
                        return decimal.Parse(formattedValue, cultureInfo);

                case CustomFormats.Date_Date:
                case CustomFormats.Date_Time:
                    // Both date entries use the same pattern, "d" or "G", in both layers, so forUi
                    // makes no difference for them.
                    return DateTime.ParseExact(formattedValue, mask ?? string.Empty, cultureInfo);

                case CustomFormats.System_Number_FileSize:
                    return FileSizeTool.Parse(formattedValue, cultureInfo);

                // Text and any other formats are returned as the original string.
                default:
                    return formattedValue;
            }
        }

        /// <summary>
        /// The cache behind _enumToFormatDefinition, filled on its first read.
        /// </summary>
        internal static Dictionary<CustomFormats, CustomFormatDefinition> __enumToFormatDefinition;
        /// <summary>
        /// The parameters named techMask and uiMask are passed to the constructor as the formats,
        /// and the constructor derives the composite masks from them. The remaining values are set
        /// through the object initializer.
        /// </summary>
        internal static CustomFormatDefinition nl(Func<string> description, string techMask = null, string uiMask = null, string editMask = null, string currencySign = null)
            => new CustomFormatDefinition(techMask, uiMask) { DescriptionGetter = description, EditMask = editMask, CurrencySign = currencySign };
    }
}
