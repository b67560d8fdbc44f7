/*
 * Combines two single-element selectors. An element matches when it satisfies the descendant side
 * and its parent, or any ancestor, satisfies the ancestor side. Specificity is the sum of both
 * sides. Equivalence requires the same combinator type and equivalent selectors on each side.
 */
using System;
namespace Infragistics.Documents.Core.DORMELIA.Selectors
{
    internal sealed class DescendantCombinatorSelector : SingleElementSelector
    {
        public DescendantCombinatorSelector(SingleElementSelector ancestorSelector, SingleElementSelector descendantSelector, DescendantCombinatorType type)
            : base(ancestorSelector.Specificity + descendantSelector.Specificity)
        {
            this.AncestorSelector = ancestorSelector;
            this.DescendantSelector = descendantSelector;
            this.Type = type;
        }

        public override void Accept(SelectorVisitor visitor)
        {
            visitor.VisitDescendantCombinatorSelector(this);
        }

        public override bool DoesApplyTo(SelectorQueryInfo info)
        {
            // An element without a parent can have no ancestor, so it fails before the descendant
            // side is even tested.
            var element = info.Element.ParentNode;
            if (element == null)
                return false;

            // The descendant side receives the original query, including any pseudo-element. The
            // ancestor checks below use a fresh query with no pseudo-element.
            if (!this.DescendantSelector.DoesApplyTo(info))
                return false;

            switch (this.Type)
            {
                case DescendantCombinatorType.Direct:
                    // Direct tests only the immediate parent.
                    return this.AncestorSelector.DoesApplyTo(new SelectorQueryInfo(info.ParentStyleSheet, element, null));

                case DescendantCombinatorType.General:
                    // General walks up through each ParentNode until null and succeeds on the
                    // first ancestor that matches.
                    while (element != null)
                    {
                        if (this.AncestorSelector.DoesApplyTo(new SelectorQueryInfo(info.ParentStyleSheet, element, null)))
                            return true;

                        element = element.ParentNode;
                    }
                    return false;
            }

            return false;
        }

        public override bool IsEquivalentTo(Selector other)
        {
            DescendantCombinatorSelector combinatorSelector = other as DescendantCombinatorSelector;

            return combinatorSelector != null
                && this.Type == combinatorSelector.Type
                && this.AncestorSelector.IsEquivalentTo(combinatorSelector.AncestorSelector)
                && this.DescendantSelector.IsEquivalentTo(combinatorSelector.DescendantSelector);
        }

        public SingleElementSelector AncestorSelector { get; private set; }
        public SingleElementSelector DescendantSelector { get; private set; }
        public DescendantCombinatorType Type { get; private set; }
    }
}
