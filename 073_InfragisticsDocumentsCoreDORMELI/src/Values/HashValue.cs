namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A value that represents a DORMELIA hash.
    /// </summary>
    internal class HashValue
    {
        /// <summary>
        /// The string representation of an id name that is stored in the value of the hash 
        /// </summary>
        public readonly string Value;

        /// <summary>
        /// Initializes a <see cref="HashValue"/> instance.
        /// </summary>
        public HashValue(string value)
        {
            this.Value = value;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            HashValue other = obj as HashValue;

            if (other == null)
                return false;

            // Ids are compared with ordinal, case-sensitive string equality.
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
            // Value holds the name without '#', so it is added back here.
            return "#" + this.Value;
        }
    }
}
