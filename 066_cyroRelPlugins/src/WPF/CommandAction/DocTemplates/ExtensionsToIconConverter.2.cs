/*
 * Converts a file-extension string from a binding into the icon registered for that extension.
 * Anything that cannot be resolved passes through unchanged, so the binding still shows the raw
 * value. Conversion is one-way only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Windows.Data;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public class ExtensionsToIconConverter : IValueConverter
    {
        /// <summary>
        /// The dot is added to the invalid characters so that only single-part extensions pass the
        /// check.
        /// </summary>
        private static List<char> invalidExtensionsChars  = new List<char>(System.IO.Path.GetInvalidFileNameChars()) { '.' };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string extension && isValidFileExtension(extension))
            {
                try
                {
                    // Any exception from the icon lookup is swallowed, so a bad extension never
                    // breaks the binding.
                    var icon = CommonService.IconReader.GetIconFromExtension(extension);
                    if (icon != null)
                    {
                        return icon;
                    }
                }
                catch
                {
                }
            }
            
            return value;
        }
        
        /// <summary>
        /// ".docx" passes. "docx" fails because it has no leading dot, "." fails on length, and
        /// ".tar.gz" fails because of its second dot.
        /// </summary>
        private static bool isValidFileExtension(string extension) =>
            extension != null &&
            extension.Length > 1 &&
            extension.StartsWith(".") &&
            extension.Substring(1).All(c => !invalidExtensionsChars.Contains(c));

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched, so an icon is never written back.
            return Binding.DoNothing;
        }
    }
}
