#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

#endregion

namespace cyroRel.Forms.Converters;

/// <summary>
///   A converter to replace underscores with double-underscores in texts so that they are not interpreted as
///   accelerator mnemonics.
/// </summary>
public class QuoteMnemonicsConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        // A value that is not a string is treated as null and gives null.
        return Quote(value as string);
    }

    /// <summary>
    ///   Quotes underscores with double underscores.
    /// </summary>
    /// <param name="value">The text to convert.</param>
    /// <returns>The text with all underscores replaced with double underscores,</returns>
    /// <remarks>
    ///   It's redundant to do this if the text will be bound to the <see cref="System.Windows.Controls.ContentControl.Content"/>
    ///   property for instance, since that in itself is not interpreted for accelerator mnemonics. However this method is
    ///   provided for when it is needed.
    /// </remarks>
    public static string? Quote(string? value)
    {
        if (value == null)
            return null;

        // Each character is copied and every underscore is emitted twice, so "a_b" becomes "a__b"
        // and "__" becomes "____".
        return string.Join("", quote(value.AsEnumerable()));

        static IEnumerable<char> quote(IEnumerable<char> input)
        {
            foreach (var c in input)
            {
                yield return c;

                if (c == '_')
                    yield return '_';
            }
        }
    }

    /// <inheritdoc />
    public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        return Dequote(value as string);
    }

    /// <summary>
    ///   Dequotes double underscores.
    /// </summary>
    /// <param name="value">The text to convert.</param>
    /// <returns>The text with all double underscores replaced with one underscore,</returns>
    public static string? Dequote(string? value)
    {
        if (value == null)
            return null;

        // Each pair of consecutive underscores collapses to one; a lone underscore is kept, so
        // "a__b" gives "a_b" and "a___b" gives "a__b".
        return string.Join("", dequote(value.AsEnumerable()));

        static IEnumerable<char> dequote(IEnumerable<char> input)
        {
            char? previous = null;
            char current;

            foreach (var c in input)
            {
                // The second underscore of a pair is dropped and previous is reset, so a third
                // underscore starts a new pair instead of joining the dropped one.
                if (previous == '_' && c == '_')
                {
                    previous = null;
                    continue;
                }

                current = c;
                yield return current;

                previous = current;
            }
        }
    }
}
