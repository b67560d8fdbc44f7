/*
 * Matches an element whose class attribute contains the selector's class name as a whole
 * space-separated token, with specificity (0,1,0). Equivalence with another class selector ignores
 * case.
 */
using System;
namespace Infragistics.Documents.Core.DORMELIA.Selectors
{
    internal sealed class ClassSelector : SimpleSelector
    {
        public const string ClassNameDelimiter = ".";

        public ClassSelector(string className)
            : base( new SelectorSpecificity( 0, 1, 0 ) )
        {
            this.ClassName = className;
        }

        public override void Accept(SelectorVisitor visitor)
        {
            visitor.VisitClassSelector(this);
        }

        public override bool DoesApplyTo(SelectorQueryInfo info)
        {
            // A query for a pseudo-element never matches a class selector.
            if (info.PseudoElementType != null)
                return false;

            // A missing class attribute yields null and means no match. The token test itself is
            // case-sensitive: 'Note' does not match a class of 'note big'.
            string elementClasses = info.Element.GetAttributeValue("class", null);
            return elementClasses != null && AttributeSelector.IsConditionalInSpaceSeparatedValue(elementClasses, this.ClassName);
        }

        public override bool IsEquivalentTo(Selector other)
        {
            ClassSelector classSelector = other as ClassSelector;

            return classSelector != null
                && string.Equals(this.ClassName, classSelector.ClassName, StringUtilities.StringComparisonInvariantCultureIgnoreCase);
        }

        public string ClassName { get; private set; }
    }
}
