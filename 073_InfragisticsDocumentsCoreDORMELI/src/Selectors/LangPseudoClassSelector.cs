/*
 * Matches the lang pseudo-class by finding the nearest element, starting with the element itself,
 * that carries a lang attribute, and testing that attribute's value. If no such element exists,
 * the owning document's default language is used instead. A value matches when it equals the
 * selector's language, or begins with it followed by a dash, ignoring case.
 */
using System;
using Infragistics.Documents.Core.Html;

namespace Infragistics.Documents.Core.DORMELIA.Selectors
{
    internal sealed class LangPseudoClassSelector : PseudoClassSelector
    {
        public const String FunctionNameLower = "lang";

        public LangPseudoClassSelector(string langName)
        {
            this.LangName = langName;
        }

        public override void Accept(SelectorVisitor visitor)
        {
            visitor.VisitLangPseudoClassSelector(this);
        }

        public override bool DoesApplyTo(SelectorQueryInfo info)
        {
            // note that elements can only match pseudo-classes, not pseudo-elements
            if (info.PseudoElementType != null)
                return false;

            // The first element node with a lang attribute decides the result even when it does
            // not match, so ancestors above it are not consulted. Nodes that are not elements are
            // skipped.
            for (HtmlNode element = info.Element; element != null; element = element.ParentNode)
            {
                if (element.NodeType == HtmlNodeType.Element)
                {
                    // FunctionNameLower also serves as the name of the attribute read here.
                    string lang = element.GetAttributeValue(LangPseudoClassSelector.FunctionNameLower, null);
                    if (lang != null)
                        return this.DoesLangMatch(lang);
                }
            }

            string defaultLang = info.Element.OwnerDocument.DefaultLang;
            if (defaultLang != null)
                return this.DoesLangMatch(defaultLang);

            // With no lang attribute anywhere and no document default, nothing matches.
            return false;
        }

        private bool DoesLangMatch(string lang)
        {
            // For a selector of 'en', the values 'EN' and 'en-GB' match, while 'eng' does not.
            return string.Equals(lang, this.LangName,
                StringUtilities.StringComparisonInvariantCultureIgnoreCase)
                || lang.StartsWith(this.LangName + "-", StringUtilities.StringComparisonInvariantCultureIgnoreCase);
        }

        public override bool IsEquivalentTo(Selector other)
        {
            LangPseudoClassSelector pseudoClass = other as LangPseudoClassSelector;

            return pseudoClass != null && string.Equals(this.LangName, pseudoClass.LangName,
                StringUtilities.StringComparisonInvariantCultureIgnoreCase);
        }

        public string LangName { get; private set; }
    }
}
