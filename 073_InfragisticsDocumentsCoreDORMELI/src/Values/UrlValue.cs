using System;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A value that represents a DORMELIA level url as used by property values, url function in DORMELIA, and @import at-rules.
    /// </summary>
    internal class UrlValue
    {
        /// <summary>
        /// An <see cref="UrlValue"/> instance representing a DORMELIA url function that does not contain a valid address.
        /// </summary>
        public static readonly UrlValue None = new UrlValue(string.Empty);


        /// <summary>
        /// A <see cref="string"/> representing the value of the <c>href</c> or <c>src</c> attribute for a DORMELIA url function.
        /// </summary>
        public readonly string Url;

        /// <summary>
        /// Gets the name of the DORMELIA function in lowercase, ie. <c>url</c>.
        /// </summary>
        public const string FunctionNameLower = "url";


        /// <summary>
        /// Initializes a <see cref="UrlValue"/> instance.
        /// </summary>
        public UrlValue(string url)
        {
            this.Url = url;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            UrlValue other = obj as UrlValue;

            if (other == null)
                return false;

            return this.Url == other.Url;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            return this.Url.GetHashCode();
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            // The empty URL is the None value and prints as the keyword instead of url('').
            if (this.Url == string.Empty)
                return "none";

            return string.Format("{0}({1})", FunctionNameLower, DORMELIAUtilities.CreateStringLiteral(this.Url, '\''));
        }

        /// <summary>
        /// Retrieves the calculated value for the given <see cref="SinglePropertyDefinition{TValue}"/> and specified value for the given <see cref="DORMELIACascader"/>.
        /// </summary>
        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Code/Related[@name="GetComputedValueTwoPhase"]/*'/>
        public static UrlValue GetComputedValue(DORMELIACascader cascader, SinglePropertyDefinition<UrlValue> property, UrlValue specifiedValue)
        {
            return GetComputedValue(cascader, specifiedValue);
        }

        /// <summary>
        /// Retrieves the calculated value for the given <see cref="UrlValue"/> specified value for the given <see cref="DORMELIACascader"/>.
        /// </summary>
        public static UrlValue GetComputedValue(DORMELIACascader cascader, UrlValue specifiedValue)
        {
            // A null or empty URL becomes the shared None instance, so computed values compare
            // equal to None.
            if (string.IsNullOrEmpty(specifiedValue.Url))
                return None;

            return specifiedValue;
        }

        /// <summary>
        /// Attempts to parse the given DORMELIA value as an instance of this class.
        /// </summary>
        public static bool TryParse(object value, out UrlValue url)
        {
            // The 'none' keyword ignores case; any other value must already be a parsed UrlValue
            // token.
            if (StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals(value as string, "none"))
            {
                url = None;
                return true;
            }

            url = value as UrlValue;
            return url != null;
        }
    }
}
