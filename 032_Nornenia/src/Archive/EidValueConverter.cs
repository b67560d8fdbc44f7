/*
 * Lets TypeConverter-based tools turn an EID into its text form and back. It handles strings only
 * and hands any other type to the base converter, which refuses conversions it does not support.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Nornenia.Archive
{
    /// <summary>Converts an EID from and to its text form (property grids, configuration).</summary>
    public class EidValueConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // An empty string becomes null rather than an EID, so a blank field clears the value.
            // Any other string goes to the EID constructor, which does the parsing.
            if (value is string s)
                return string.IsNullOrEmpty(s) ? null : new EID(s);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only EID-to-string is handled here, and the text comes from TextEid.
            if (destinationType == typeof(string) && value is EID eid)
                return eid.TextEid;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
