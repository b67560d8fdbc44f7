/*
 * Converts configuration text to a ComponentStatus and back. Text is trimmed and parsed by
 * Enum.Parse ignoring case; Enum.Parse also accepts a numeric string. Unknown or empty text throws
 * ArgumentException rather than giving null. Writing uses ToString, which gives the member name,
 * or the number for an undefined value.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Nornenia.Archive
{
    /// <summary>"status" attribute text (member name, any case, or its number) to ComponentStatus.</summary>
    public class ComponentStatusTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                return (ComponentStatus)Enum.Parse(typeof(ComponentStatus), text.Trim(), true);
            }
            // Values that are not strings, including null, go to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ComponentStatus status)
            {
                return status.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
