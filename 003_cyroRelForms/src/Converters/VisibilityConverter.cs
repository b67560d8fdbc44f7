using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using cyroRel.Utils;

namespace cyroRel.Forms.Converters;

/// <summary>
///   A converter for visibility based on the bound instance.
///
///   The mode must be specified with the <c>parameter</c>-argument:
///     - Set the mode to <c>"NullVisibleElseCollapsed"</c> to get <see cref="null"/> as <see cref="Visibility.Visible"/> and anything else as <see cref="Visibility.Collapsed"/>.
///     - Set the mode to <c>"NullCollapsedElseVisible"</c> to get <see cref="null"/> as <see cref="Visibility.Collapsed"/> and anything else as <see cref="Visibility.Visible"/>.
///     - Set the mode to <c>"NullOrEmptyVisibleElseCollapsed"</c> to get <see cref="null"/> or <c>""</c> as <see cref="Visibility.Visible"/> and anything else as <see cref="Visibility.Collapsed"/>.
///     - Set the mode to <c>"NullOrEmptyCollapsedElseVisible"</c> to get <see cref="null"/> or <c>""</c> as <see cref="Visibility.Collapsed"/> and anything else as <see cref="Visibility.Visible"/>.
///
///   If the parameter does not match any of the above, an <see cref="ArgumentException"/> is thrown.
/// </summary>
public class VisibilityConverter : IValueConverter
{
    /// <summary>
    ///   Supported converter modes.
    /// </summary>
    internal enum ConverterMode
    {
        /// <summary>
        ///   | <see langword="null"/> | Visible |
        ///   | --- | --- |
        ///   | <see langword="string"/> | Collapsed |
        /// </summary>
        NullVisibleElseCollapsed = default,

        /// <summary>
        ///   | <see langword="null"/> | Collapsed |
        ///   | --- | --- |
        ///   | <see langword="string"/> | Visible |
        /// </summary>
        NullCollapsedElseVisible,

        /// <summary>
        ///   | <see langword="null"/> | Visible |
        ///   | --- | --- |
        ///   | <c>""</c> | Visible |
        ///   | <see langword="string"/>, not empty | Collapsed |
        /// </summary>
        NullOrEmptyVisibleElseCollapsed,

        /// <summary>
        ///   | <see langword="null"/> | Collapsed |
        ///   | --- | --- |
        ///   | <c>""</c> | Collapsed |
        ///   | <see langword="string"/>, not empty | Visible |
        /// </summary>
        NullOrEmptyCollapsedElseVisible,
    }

    // ReSharper disable once MemberCanBePrivate.Global // Part of the public API
    /// <summary>
    ///   Initializes a new instance of <see cref="VisibilityConverter"/>.
    /// </summary>
    public VisibilityConverter()
    { }

    /// <inheritdoc />
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The mode comes only from the parameter; a missing parameter is a setup error and throws
        // instead of guessing a mode.
        if (parameter == null)
            throw new ArgumentNullException(nameof(parameter), $"The {nameof(VisibilityConverter)} requires a string-parameter");

        if (parameter is not string modeString)
            throw new ArgumentException($"The {nameof(VisibilityConverter)} requires a string-{nameof(parameter)} but got {parameter.GetType()}", nameof(parameter));

        // Matching ignores case, so "nullvisibleelsecollapsed" selects NullVisibleElseCollapsed.
        if (modeString.TryParseEnum<ConverterMode>(ignoreCase: true) is { } mode)
        {
            switch (mode)
            {
                // These two modes check only for null, so an empty string counts as present.
                case ConverterMode.NullVisibleElseCollapsed:
                    return value == null ? Visibility.Visible : Visibility.Collapsed;
                case ConverterMode.NullCollapsedElseVisible:
                    return value == null ? Visibility.Collapsed : Visibility.Visible;
            }

            // Only null and a zero-length string count as empty; whitespace strings and non-string
            // values such as 0 count as present.
            bool isNullOrEmpty = value is null or string { Length: 0 };
            // Every mode returns in one of the two switches; reaching the throw below means the
            // parameter did not parse to any mode.
            switch (mode)
            {
                case ConverterMode.NullOrEmptyVisibleElseCollapsed:
                    return isNullOrEmpty ? Visibility.Visible : Visibility.Collapsed;
                case ConverterMode.NullOrEmptyCollapsedElseVisible:
                    return isNullOrEmpty ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        // Lists the valid mode names in the error message so a wrong parameter can be corrected
        // from it.
        string modeNameList = string.Join(", ", typeof (ConverterMode).GetEnumNames());
        throw new ArgumentException($"The {nameof(VisibilityConverter)} requires a string-{nameof(parameter)} of one of [{modeNameList}] but got: {parameter.FormatValue()}", nameof(parameter));
    }

    /// <inheritdoc />
    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Visibility cannot be turned back into the bound value, so the source is left unchanged.
        return Binding.DoNothing;
    }
}
