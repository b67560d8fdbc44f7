/*
 * One-way binding converter that shortens a path to fit a character limit using the Windows shell
 * function PathCompactPathEx, which replaces parts of the path with an ellipsis.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Data;

namespace cyroRel.Sync
{
    public class FileNameConverter : IValueConverter
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        private static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = (string)value;

            // The limit arrives from XAML as a string parameter, e.g. "40"; a null or non-string
            // parameter becomes null here and converts to 0.
            int length = System.Convert.ToInt32(parameter as string);

            return PathShortener(path, length);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        private string PathShortener(string path, int length)
        {
            // One extra slot leaves room for the terminating null the native call writes; its
            // boolean result is discarded, so the builder contents are returned either way.
            var builder = new StringBuilder(length + 1);

            _ = PathCompactPathEx(builder, path, length, 0);

            return builder.ToString();
        }
    }
}
