/*
 * Matches the link, visited, hover, active and focus pseudo-classes by reading state flags kept on
 * the HTML node. Equivalence depends only on the pseudo-class type.
 */
using System;
using Infragistics.Documents.Core.Html;

namespace Infragistics.Documents.Core.DORMELIA.Selectors
{
    internal sealed class DynamicPseudoClassSelector : PseudoClassSelector
    {
        public DynamicPseudoClassSelector(DynamicPseudoClassType type)
        {
            this.Type = type;
        }

        public override void Accept(SelectorVisitor visitor)
        {
            visitor.VisitDynamicPseudoClassSelector(this);
        }

        public override bool DoesApplyTo(SelectorQueryInfo info)
        {
            if (info.PseudoElementType != null)
                return false;

            switch (this.Type)
            {
                case DynamicPseudoClassType.Link:
                    // Link and visited split the same set of elements by the IsVisited flag, so a
                    // link satisfies exactly one of them.
                    return !info.Element.IsVisited && IsLink(info.Element);

                case DynamicPseudoClassType.Visited:
                    return info.Element.IsVisited && IsLink(info.Element);

                case DynamicPseudoClassType.Hover:
                    // Hover, active and focus apply to any element, not only to links.
                    return info.Element.IsHovered;

                case DynamicPseudoClassType.Active:
                    return info.Element.IsActive;

                case DynamicPseudoClassType.Focus:
                    return info.Element.IsFocused;
            }

            // Any other type value matches nothing.
            return false;
        }

        private static bool IsLink(HtmlNode element)
        {
            // An element counts as a link when its original name is 'a' in any case and it has an
            // href attribute, even an empty one.
            return string.Equals(element.OriginalName, "a",
                StringUtilities.StringComparisonInvariantCultureIgnoreCase)
                && element.GetAttributeValue("href", null) != null;
        }

        public override bool IsEquivalentTo(Selector other)
        {
            DynamicPseudoClassSelector pseudoClass = other as DynamicPseudoClassSelector;

            return pseudoClass != null && this.Type == pseudoClass.Type;
        }

        public DynamicPseudoClassType Type { get; private set; }
    }
}
