// ExportFiles/ExportFilesViewModel.cs formats its localized texts with "text".Format(args): string.Format with the
// text as the format.
namespace cyroRel.Plugins.WPF
{
    internal static class StringFormatExtensions
    {
        public static string Format(this string format, params object[] args) => string.Format(format, args);
    }
}
