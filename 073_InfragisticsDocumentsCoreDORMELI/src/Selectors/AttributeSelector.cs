/*
 * Decides whether an element matches one attribute condition of a selector. DoesApplyTo first
 * resolves NamespacePrefix through the parent style sheet. It then scans the element's attributes
 * for a matching local name, filters that attribute by namespace and tests its value with the
 * chosen comparison. The first attribute that passes the name and namespace checks decides the
 * result. IsEquivalentTo compares two selectors by their fields rather than by matching.
 */
using System;
using Infragistics.Documents.Core.Html;

namespace Infragistics.Documents.Core.DORMELIA.Selectors
{
    internal sealed class AttributeSelector : SimpleSelector
    {
        private static readonly char[] _spaceSeparator = new char[] { ' ' };

        /// <summary>
        /// Specificity is always (0,1,0), whatever the comparison or value.
        /// </summary>
        public AttributeSelector(string attributeName, string namespacePrefix = null,
            AttributeValueComparison comparison = AttributeValueComparison.AnyValue,
            string conditionalValue = null)
            : base(new SelectorSpecificity(0, 1, 0))
        {
            this.AttributeName = attributeName;
            this.Comparison = comparison;
            this.ConditionalValue = conditionalValue;
            this.NamespacePrefix = namespacePrefix;
        }

        public override void Accept(SelectorVisitor visitor)
        {
            visitor.VisitAttributeSelector(this);
        }

        public override bool DoesApplyTo(SelectorQueryInfo info)
        {
            // A query for a pseudo-element never matches an attribute selector.
            if (info.PseudoElementType != null)
                return false;

            // If the style sheet returns null for this prefix, no attribute can match.
            string namespaceUri = info.ParentStyleSheet.GetNamespace(this.NamespacePrefix);
            if (namespaceUri == null)
                return false;

            foreach (HtmlAttribute attribute in info.Element.Attributes)
            {
                string prefix;
                string name;
                HtmlUtilities.ParsePrefixedName(attribute.Name, out prefix, out name);

                // The name part from ParsePrefixedName is compared with AttributeName, and the
                // prefix part with NamespacePrefix. Only the current culture, ignoring case, is used
                // here, unlike IsEquivalentTo.
                if (string.Equals(name, this.AttributeName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // With an empty URI, only a selector without a prefix matches. A "*" URI
                    // accepts any prefix. Any other URI needs the parsed prefix to equal
                    // NamespacePrefix exactly, with case counted.
                    if (namespaceUri == string.Empty)
                    {
                        if (this.NamespacePrefix != null)
                            continue;
                    }
                    else if (namespaceUri != "*")
                    {
                        if (!string.Equals(prefix, this.NamespacePrefix))
                            continue;
                    }

                    if (this.Comparison == AttributeValueComparison.AnyValue)
                        return true;

                    // A value comparison without a value never matches, even if the attribute is
                    // present.
                    if (this.ConditionalValue == null)
                        return false;

                    string elementValue = attribute.Value;

                    switch (this.Comparison)
                    {
                        case AttributeValueComparison.EqualsValue:
                            return this.ConditionalValue == elementValue;

                        case AttributeValueComparison.ContainsSpaceSeparatedValue:
                            // For example, "b" matches the value "a  b" but not "ab".
                            return IsConditionalInSpaceSeparatedValue(elementValue, this.ConditionalValue);

                        case AttributeValueComparison.EqualsValueOrStartsWithValueDash:
                            // For example, "en" matches "en" and "en-US" but not "english".
                            return this.ConditionalValue == elementValue || elementValue.StartsWith(this.ConditionalValue + "-");

                        case AttributeValueComparison.StartsWithValue:
                            // An empty ConditionalValue would match every value under StartsWith,
                            // EndsWith or Contains, so the length test makes these comparisons
                            // fail instead.
                            return this.ConditionalValue.Length != 0 && elementValue.StartsWith(this.ConditionalValue);

                        case AttributeValueComparison.EndsWithValue:
                            return this.ConditionalValue.Length != 0 && elementValue.EndsWith(this.ConditionalValue);

                        case AttributeValueComparison.ContainsValue:
                            return this.ConditionalValue.Length != 0 && elementValue.Contains(this.ConditionalValue);

                        default:
                            return false;
                    }
                }
            }

            return false;
        }

        public override bool IsEquivalentTo(Selector other)
        {
            AttributeSelector attributeSelector = other as AttributeSelector;

            // Prefix and name are compared ignoring case under the invariant culture, while
            // ConditionalValue must match exactly.
            return attributeSelector != null
                && string.Equals(this.NamespacePrefix, attributeSelector.NamespacePrefix, StringUtilities.StringComparisonInvariantCultureIgnoreCase)
                && string.Equals(this.AttributeName, attributeSelector.AttributeName, StringUtilities.StringComparisonInvariantCultureIgnoreCase)
                && this.Comparison == attributeSelector.Comparison
                && this.ConditionalValue == attributeSelector.ConditionalValue;
        }

        /// <summary>
        /// Only the space character separates items, and empty entries are dropped. So an empty
        /// conditionalValue never matches, and tab-separated items count as one item.
        /// </summary>
        public static bool IsConditionalInSpaceSeparatedValue(string value, string conditionalValue)
        {
            foreach (string item in value.Split(_spaceSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                if (conditionalValue == item)
                    return true;
            }
            return false;
        }

        public string AttributeName { get; private set; }
        public AttributeValueComparison Comparison { get; private set; }
        public string ConditionalValue { get; private set; }
        public string NamespacePrefix { get; private set; }
    }
}
