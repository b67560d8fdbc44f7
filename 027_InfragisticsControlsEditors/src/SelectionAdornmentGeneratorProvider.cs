/*
 * Creates a new SelectionAdornmentGenerator for each rich document view passed to it.
 */
namespace Infragistics.Controls.Editors
{
    internal class SelectionAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
        internal SelectionAdornmentGeneratorProvider()
        { }

        public override RichTextAdornmentGeneratorBase CreateAdornmentGenerator(RichDocumentView documentView)
        {
            return new SelectionAdornmentGenerator(documentView);
        }
    }
}
