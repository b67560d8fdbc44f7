/*
 * Date/time editor exported as "Date" with a format choice in its config. ApplyDefaultValue turns
 * a token-expanded default into a DateTime. GetConfig returns the stored DateEditorControlConfig,
 * or builds one by classifying the older FormatParam string through ParseOldFormatString and
 * ConfigHas. The two static helpers map the chosen format to an editor mask or to a standard .NET
 * format specifier.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Nornenia.Unify.Common;
using cyroRel.API;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Date", "Stores dates and time", typeof(DateEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class DateEditorControl : BaseEditorControl
{
    public override string DisplayName => Localization.ExtraAttributes_Date_DisplayName;
    /// <summary>
    /// Runs only when a default exists and Value is still null. The expanded text is parsed in the
    /// current culture with whitespace tolerated anywhere.
    /// </summary>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        if (string.IsNullOrEmpty(attributeDefinition.DefaultValue) || attributeDefinition.Value is not null)
            return;
        if (DateTime.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition),
                             CultureInfo.CurrentCulture,
                             DateTimeStyles.AllowLeadingWhite |
                             DateTimeStyles.AllowTrailingWhite |
                             DateTimeStyles.AllowInnerWhite |
                             DateTimeStyles.RoundtripKind |
                             DateTimeStyles.NoCurrentDateDefault, out DateTime value))
        {
            // With NoCurrentDateDefault, a time-only default parses onto 0001-01-01. Adding 1999
            // years moves it to 2000-01-01. For example, "14:30" becomes 2000-01-01 14:30.
            if (value.Day == 1 && value.Month == 1 && value.Year == 1)
                value = value.AddYears(1999);
            attributeDefinition.Value = value;
        }
    }
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        => WPF?.GetFactoryControl(attributeDefinition);

    /// <summary>
    /// Maps each format to a placeholder mask. For example, DateLongTime gives "{date} {longtime}".
    /// Null or any unlisted value falls back to "{date}".
    /// </summary>
    public static string ToXamDateTimeEditorFormatString(DateTimeFormatValues? dateTimeFormatValues)
    {
        switch (dateTimeFormatValues)
        {
            case DateTimeFormatValues.Date:
                return "{date}";

            case DateTimeFormatValues.Time:
                return "{time}";

            case DateTimeFormatValues.LongTime:
                return "{longtime}";

            case DateTimeFormatValues.DateTime:
                return "{date} {time}";

            case DateTimeFormatValues.DateLongTime:
                return "{date} {longtime}";
            default:
                return "{date}";
        }
    }
    /// <summary>
    /// Returns standard specifiers: d short date, t short time, T long time, g short date plus
    /// short time, G short date plus long time. Null falls back to "d".
    /// </summary>
    public static string ToFormatString(DateTimeFormatValues? dateTimeFormatValues)
    {
        switch (dateTimeFormatValues)
        {
            case DateTimeFormatValues.Date:
                return "d";

            case DateTimeFormatValues.Time:
                return "t";

            case DateTimeFormatValues.LongTime:
                return "T";

            case DateTimeFormatValues.DateTime:
                return "g";

            case DateTimeFormatValues.DateLongTime:
                return "G";
            default:
                return "d";
        }
    }
    /// <summary>
    /// Classifies an old format string by which date, time and seconds markers it contains. For
    /// example, "dd.MM.yyyy HH:mm" has d and H/m but no s or f, so it gives DateTime. A string with
    /// neither date nor time markers gives null.
    /// </summary>
    private DateTimeFormatValues? ParseOldFormatString(string oldFormat)
    {
        // Single letters are matched case-sensitively: "M" counts as date, "m" as time.
        var hasDate = ConfigHas(oldFormat, "{date}", "d", "F", "g", "M", "y");
        var hasTime = ConfigHas(oldFormat, "{time}", "{longtime}", "f", "h", "H", "m", "s", "t");
        var hasLongTime = ConfigHas(oldFormat, "{longtime}", "f", "s");
        if (hasDate)
        {
            if (hasTime)
            {
                if (hasLongTime)
                    return DateTimeFormatValues.DateLongTime;
                else
                    return DateTimeFormatValues.DateTime;
            }
            else
            {
                return DateTimeFormatValues.Date;
            }
        }
        else
        {
            if (hasTime)
            {
                if (hasLongTime)
                    return DateTimeFormatValues.LongTime;
                else
                    return DateTimeFormatValues.Time;
            }
        }
        return null;
    }

    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        if (attributeDefinition.Config is DateEditorControlConfig config)
        {
            return config;
        }
        else
        {
            return CreateAndMigrateNewConfig(attributeDefinition);
        }

    }

    /// <summary>
    /// Create a new config and migrate previously done settings from FormatParam
    /// </summary>
    private DateEditorControlConfig CreateAndMigrateNewConfig(ExtraAttributeDefinition attributeDefinition)
    {
        var config = new DateEditorControlConfig();
        // Without a usable FormatParam, or when it cannot be classified, DateTimeFormat keeps its
        // default Date. The config is returned without being stored on the definition.
        if (attributeDefinition.FormatParam is string formatParam && !string.IsNullOrEmpty(formatParam))
        {
            var migratedDateTimeFormat = ParseOldFormatString(formatParam);
            if (migratedDateTimeFormat.HasValue)
                config.DateTimeFormat = migratedDateTimeFormat.Value;
        }
        return config;
    }

    /// <summary>
    /// Date is the first member, so it is the default value of DateTimeFormat.
    /// </summary>
    public enum DateTimeFormatValues
    {
        Date,
        Time,
        LongTime,
        DateTime,
        DateLongTime
    }

    /// <summary>
    /// Returns true if any candidate occurs. Candidates containing "{" are searched in the original
    /// string. Letters are searched only in the text outside braces, so "{date}" does not count as
    /// containing "d".
    /// </summary>
    internal bool ConfigHas(string oldFormat, params string[] contains)
    {
        var clean = oldFormat;
        // The greedy pattern removes everything from the first "{" to the last "}". For "{date}
        // {time}", the cleaned text becomes empty after one pass.
        Regex regex = new Regex("{.*}");
        while (true)
        {
            var match = regex.Match(clean);
            if (match.Success)
                clean = clean.Remove(match.Index, match.Length);
            else
                break;
        }
        foreach (var str in contains)
        {
            if (str.Contains("{"))
            {
                if (oldFormat.Contains(str))
                    return true;
            }
            else
            {
                if (clean.Contains(str))
                    return true;
            }
        }
        return false;
    }

    public class DateEditorControlConfig : ExtraAttributeConfigBase
    {

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_Date_Format_DisplayName")]
        [Description("$ExtraAttributes_Date_Format_Description")]
        public DateTimeFormatValues DateTimeFormat { get; set; }

        /// <summary>
        /// Shows the localized label followed by the enum member name.
        /// </summary>
        public override string ToString() => $"{Localization.ExtraAttributes_Date_Format_DisplayName}: {DateTimeFormat}";
    }
}
