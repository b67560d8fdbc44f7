using System;
namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A <see cref="String"/> token value.
    /// </summary>
    internal class StringLiteral
    {
        /// <summary>
        /// Gets the value of the string.
        /// </summary>
        public readonly string Value;

        /// <summary>
        /// Initializes a <see cref="StringLiteral"/> instance.
        /// </summary>
        public StringLiteral(string value)
        {
            this.Value = value;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            StringLiteral other = obj as StringLiteral;

            if (other == null)
                return false;

            // Comparison is ordinal and case-sensitive, because string content is significant.
            return this.Value == other.Value;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            // The output is always written in single quotes, whatever quotes the source used.
            return DORMELIAUtilities.CreateStringLiteral(this.Value, '\'');
        }
    }
}
