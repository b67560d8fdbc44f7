namespace cyroRel.Plugins.WPF
{
    /// <summary>
    /// Formats a localized text with "text".Format(args): string.Format with the text as the format
    /// (ExportFilesViewModel).
    /// </summary>
    internal static class StringFormatExtensions
    {
        public static string Format(this string format, params object[] args) => string.Format(format, args);
    }
}
