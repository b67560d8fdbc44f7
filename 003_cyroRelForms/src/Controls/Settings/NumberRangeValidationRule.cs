/*
 * Checks that typed text is a whole number within Min to Max, both ends included, and reports the
 * formatted ErrorMessage when it is not.
 */
using System.Globalization;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Settings
{
    public class NumberRangeValidationRule : ValidationRule
    {
        public long Min { get; set; }
        public long Max { get; set; }
        public string? ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            long outVal = 0;
            // Empty text, text that is not a number and numbers beyond the range of long all fail
            // here; the value must be a string or null, since it is cast directly.
            if (string.IsNullOrEmpty((string)value) || !long.TryParse((string)value, out outVal))
            {
                return new ValidationResult(false, String.Format(ErrorMessage!, this.Min, this.Max));
            }

            // With Min 1 and Max 100, "0" and "101" fail while "1" and "100" pass.
            if (outVal < Min || outVal > Max)
            {
                return new ValidationResult(false, String.Format(ErrorMessage!, this.Min, this.Max));
            }

            return new ValidationResult(true, null);
        }
    }
}
