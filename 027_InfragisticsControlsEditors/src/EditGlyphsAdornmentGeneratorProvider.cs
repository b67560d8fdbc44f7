/*
 * Creates a new EditGlyphsAdornmentGenerator for each rich document view passed to it.
 */
namespace Infragistics.Controls.Editors
{
    internal class EditGlyphsAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
        internal EditGlyphsAdornmentGeneratorProvider()
        { }

        public override RichTextAdornmentGeneratorBase CreateAdornmentGenerator(RichDocumentView documentView)
        {
            return new EditGlyphsAdornmentGenerator(documentView);
        }
    }
}
