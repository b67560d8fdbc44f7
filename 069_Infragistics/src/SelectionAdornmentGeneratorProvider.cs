/*
 * Factory that creates a SelectionAdornmentGenerator, passing null when the view is not an
 * EditorDocumentView.
 */
namespace 
    Infragistics.Controls.Editors
{
    internal class SelectionAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
         internal SelectionAdornmentGeneratorProvider()
        {
        }

        public override  SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator( DocumentViewBase documentView)
        {
            return new SelectionAdornmentGenerator((documentView as EditorDocumentView));
        }
    }
}
