/*
 * Factory that creates an ImeClauseAdornmentGenerator for each document view it is handed.
 */
namespace 
    Infragistics.Controls.Editors
{
    internal class ImeClauseAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
        public ImeClauseAdornmentGeneratorProvider()
        {

        }

        public override  SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator( DocumentViewBase documentView)
        {
            return new ImeClauseAdornmentGenerator(documentView);
        }
    }
}
