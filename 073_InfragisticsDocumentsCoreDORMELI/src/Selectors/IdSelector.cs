/*
 * Matches an element whose Id equals the selector's name and gives the selector a specificity of
 * (1,0,0).
 */
using System;
namespace Infragistics.Documents.Core.DORMELIA.Selectors
{
    internal sealed class IdSelector : SimpleSelector
    {
        public IdSelector(string idName)
            : base(new SelectorSpecificity(1, 0, 0))
        {
            this.IdName = idName;
        }

        public override void Accept(SelectorVisitor visitor)
        {
            visitor.VisitIdSelector(this);
        }

        public override bool DoesApplyTo(SelectorQueryInfo info)
        {
            // Pseudo-element queries never match.
            if (info.PseudoElementType != null)
                return false;

            // The match is case-sensitive, while IsEquivalentTo ignores case. Selectors for 'Main'
            // and 'main' therefore count as equivalent, yet they match different elements.
            return this.IdName == info.Element.Id;
        }

        public override bool IsEquivalentTo(Selector other)
        {
            IdSelector idSelector = other as IdSelector;

            return idSelector != null
                && string.Equals(this.IdName, idSelector.IdName, StringUtilities.StringComparisonInvariantCultureIgnoreCase);
        }

        public string IdName { get; private set; }
    }
}
