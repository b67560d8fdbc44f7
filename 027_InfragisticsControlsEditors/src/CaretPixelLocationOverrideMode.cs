/*
 * Lists ways a caret's pixel location may be left alone or forced to a line's start or end.
 */
namespace Infragistics.Controls.Editors
{
    using Infragistics.Documents.RichText;

    internal enum CaretPixelLocationOverrideMode
    {
        None,
        ForceLocationToStartOfLine,
        ForceLocationToEndOfLine,
    }
}
