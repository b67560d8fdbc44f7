/*
 * Factory that creates a SyntaxErrorAdornmentGenerator for each document view it is handed.
 */
namespace Infragistics.Controls.Editors
{
    internal class SyntaxErrorAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
       internal SyntaxErrorAdornmentGeneratorProvider()
        {
        }

        public override  SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator( DocumentViewBase documentView)
        {
            return new SyntaxErrorAdornmentGenerator(documentView);
        }
    }
}
