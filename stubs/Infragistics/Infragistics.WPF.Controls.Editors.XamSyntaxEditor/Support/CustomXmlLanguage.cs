// Stand-in for the Infragistics syntax parsing sample language CustomXMLLanguage (IGSyntaxParsingEngine.Samples.Languages),
// not served by any registry; used by the product's ConfigWindow (046/066) and SearchFormWizardViewModel (003) for layout XML.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors.Primitives")]

namespace IGSyntaxParsingEngine.Samples.Languages
{
    using Infragistics.Documents;
    using Infragistics.Documents.Parsing;

    /// <summary>A small XML language: element and attribute names are identifiers, quoted values strings, &lt;!-- --&gt; comments.</summary>
    public sealed class CustomXMLLanguage : LanguageBase
    {
        private CustomXMLLanguage()
        {
        }

        public static CustomXMLLanguage Instance { get; } = new CustomXMLLanguage();

        public override ClassificationType Classify(string text, int offsetInLine, string lineText)
        {
            if (IsInComment(lineText, offsetInLine))
                return ClassificationType.Comment;
            if (text.Length > 0 && (text[0] == '<' || text[0] == '>' || text[0] == '/' || text[0] == '=' || text[0] == '?'))
                return ClassificationType.Punctuation;
            if (text.Length > 0 && (char.IsLetter(text[0]) || text[0] == '_'))
                return IsInsideTag(lineText, offsetInLine) ? ClassificationType.Identifier : ClassificationType.Undefined;
            return base.Classify(text, offsetInLine, lineText);
        }

        private static bool IsInComment(string line, int offset)
        {
            int open = line.LastIndexOf("<!--", offset < line.Length ? offset : line.Length - 1, System.StringComparison.Ordinal);
            if (open < 0)
                return false;
            int close = line.IndexOf("-->", open, System.StringComparison.Ordinal);
            return close < 0 || offset <= close + 2;
        }

        private static bool IsInsideTag(string line, int offset)
        {
            int lt = line.LastIndexOf('<', offset > 0 ? offset - 1 : 0);
            int gt = offset > 0 ? line.LastIndexOf('>', offset - 1) : -1;
            return lt >= 0 && lt > gt;
        }
    }
}
