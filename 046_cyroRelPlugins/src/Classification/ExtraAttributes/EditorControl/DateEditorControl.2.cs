using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text.RegularExpressions;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Provides a date editor control, where the format (i.e. DD.MM.YYYY or DD MMM YY or ...) is specified in the 
    /// <see cref="ExtraAttributeDefinition.FormatParam"/>.
    /// </summary>
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControl(
        name: "Date",
        description: "Stores dates and time",
        configTypes: new[] {typeof(DateEditorControlConfig) }
        )]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DateEditorControl : BaseEditorControl
    {

        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_Date_DisplayName; }
        }

        // Only fills an unset value. The tokenized default is parsed in the current culture.
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (string.IsNullOrEmpty(attributeDefinition.DefaultValue) || attributeDefinition.Value != null)
                return;
            DateTime value;
            if (DateTime.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), CultureInfo.CurrentCulture,
                DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite |
                DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault |
                DateTimeStyles.RoundtripKind, out value))
            {
                // NoCurrentDateDefault leaves a time-only input on 1 Jan 0001. Adding 1999 years
                // moves it to 1 Jan 2000 and keeps the time, so "14:30" becomes 2000-01-01 14:30.
                if (value.Day == 1 && value.Month == 1 && value.Year == 1)
                {
                    value = value.AddYears(1999);
                }
                attributeDefinition.Value = value;
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }
        // Returns the editor's mask tokens. Null or an unlisted value falls back to "{date}".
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
            }
            return "{date}";
        }

        // Returns standard .NET specifiers: "d" short date, "t" short time, "T" long time, "g"
        // short date and short time, "G" short date and long time. Null falls back to "d".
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
            }
            return "d";
        }

        // Maps a free-form format onto the enum by the letters it contains, and letter case
        // matters. For example, "dd.MM.yyyy HH:mm" gives DateTime, adding ":ss" gives
        // DateLongTime, and "HH:mm" alone gives Time. Returns null when no date or time letter
        // appears.
        private DateTimeFormatValues? ParseOldFormatString(string oldFormat)
        {
            // {date}	
            // {time}	
            // {longtime}	
            // d   A short date pattern.	
            // D   A long date pattern.	
            // F   A full date/time pattern (long date + long time).	
            // g   A General (short date + short time) pattern.	
            // G   A General (short date + long time) pattern.	
            // M   A month/day pattern.	
            // R   An RFC1123 pattern. (Read-only) The format provides for a fixed format that is independent of culture. The format is based on Coordinated Universal Time (UTC).	
            // s   A sortable date/time pattern. (Read-only) The format provides for a fixed format that is independent of culture.	
            // t   A short time pattern.	
            // T   A long time pattern.	
            // u   A"universal, sortable"date/time pattern. (Read-only) The format provides for a fixed format that is independent of culture. The format is based on Coordinated Universal Time (UTC).	
            // U   A full date/time pattern (long date + long time) using universal time.	
            // Y   A year/month pattern. 

            bool hasDate = ConfigHas(oldFormat, "{date}", "d", "F", "g", "M", "y");
            bool hasTime = ConfigHas(oldFormat, "{time}", "{longtime}", "f", "h", "H", "m", "s", "t");
            // "{longtime}" also counts for hasTime, so "{longtime}" alone yields LongTime.
            bool hasLongTime = ConfigHas(oldFormat, "{longtime}", "f", "s");

            if (hasDate)
            {
                if (hasTime)
                {
                    if (hasLongTime)
                    {
                        return DateTimeFormatValues.DateLongTime;
                    }
                    return DateTimeFormatValues.DateTime;
                }
                return DateTimeFormatValues.Date;
            }
            if (hasTime)
            {
                if (hasLongTime)
                {
                    return DateTimeFormatValues.LongTime;
                }
                return DateTimeFormatValues.Time;
            }
            return null;
        }

        // A stored config is reused. Otherwise one is built from FormatParam.
        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is DateEditorControlConfig cfg)
            {
                return cfg;
            }

            cfg = CreateAndMigrateNewConfig(attributeDefinition);

            return cfg;
        }

        private DateEditorControlConfig CreateAndMigrateNewConfig(ExtraAttributeDefinition attributeDefinition)
        {
            DateEditorControlConfig cfg = new DateEditorControlConfig();
            string oldFormat = attributeDefinition.FormatParam;
            if (!string.IsNullOrEmpty(oldFormat))
            {
                var format = ParseOldFormatString(oldFormat);
                // An unrecognized format leaves DateTimeFormat at its default, Date.
                if (format != null)
                {
                    cfg.DateTimeFormat = format.Value;
                }
            }
            
            return cfg;
        }

        // Braced tokens are matched against the full string. Single letters are matched only after
        // {...} spans are removed, so "{date}" does not count as "d" or "t".
        internal bool ConfigHas(string oldFormat, params string[] contains)
        {
            string cleanFormat = oldFormat;

            Regex repl = new Regex("{.*}");
            while (true)
            {
                Match match = repl.Match(cleanFormat);
                if (!match.Success) break;
                cleanFormat = cleanFormat.Remove(match.Index, match.Length);
            }

            foreach (string c in contains)
            {
                if (c.Contains("{"))
                {
                    if (oldFormat.Contains(c)) return true;
                }
                else
                {
                    if (cleanFormat.Contains(c)) return true;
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
         

            public override string ToString()
            {
                return $"{Localization.ExtraAttributes_Date_Format_DisplayName}: {DateTimeFormat}";
            }

        }

        // Date is the first member and therefore the default of a new config. Reordering the
        // members changes that default.
        public enum DateTimeFormatValues
        {
            Date, Time, LongTime, DateTime, DateLongTime
        }
    }
}
