/*
 * WPF value converter that turns a file extension string such as ".pdf" into its system icon. Any
 * value that is not a well-formed extension, has no icon, or makes the icon lookup throw is
 * returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using System.Linq;

using System.IO;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class ExtensionsToIconConverter : IValueConverter
    {
        #region Fields
        /// <summary>
        /// Invalid file name characters plus '.', so the part after the leading dot must be a
        /// single segment.
        /// </summary>
        private static List<char> invalidExtensionsChars = new List<char>(Path.GetInvalidFileNameChars()) { '.' };
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string extension && isValidFileExtension(extension))
            {
                try
                {
                    // Exceptions from the icon reader are swallowed so a bad lookup never breaks
                    // the binding.
                    var iconSource = cyroRel.Common.WPF.CommonServices.CommonService.IconReader.GetIconFromExtension(extension);
                    if (iconSource != null)
                        return iconSource;
                }
                catch { }
            }
            return value;
        }

        private static bool isValidFileExtension(string extension)
        {
            if(invalidExtensionsChars == null)
                invalidExtensionsChars = new List<char>(Path.GetInvalidFileNameChars()) { '.' };

            // ".pdf" passes; "." fails the length check, "pdf" lacks the leading dot, and
            // ".tar.gz" fails because of its second dot.
            return 
                extension !=  null && 
                extension.Length > 1 &&
                extension.StartsWith(".") &&
                extension.Substring(1).All(c => !invalidExtensionsChars.Contains(c)); ;
        }

        /// <summary>
        /// One-way only: Binding.DoNothing leaves the source untouched.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
