namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A value that represents a range of Unicode singular or code points for a specific unicode-range property.
    /// </summary>
    internal class UnicodeRangeValue
    {
        /// <summary>
        /// Gets the Unicode value to use as the end of the range, using an
        /// integer value.
        /// </summary>
        /// <remarks>
        /// The maximum value represented by a unicode code point is 1114111, which is an absolute maximum.
        /// Apart from that maximum, most systems use system-dependent codepages when rendering encoded character mappings.
        /// </remarks>
        public readonly int RangeEnd;

        /// <summary>
        /// Gets the Unicode value to use as the start of the range, using an
        /// integer value.
        /// </summary>
        /// <remarks>
        /// The maximum value represented by a unicode code point is 1114111, which is an absolute maximum.
        /// Apart from that maximum, most systems use system-dependent codepages when rendering encoded character mappings.
        /// </remarks>
        public readonly int RangeStart;

        /// <summary>
        /// Initializes a <see cref="UnicodeRangeValue"/> instance.
        /// </summary>
        public UnicodeRangeValue(int rangeStart, int rangeEnd)
        {
            this.RangeEnd = rangeEnd;
            this.RangeStart = rangeStart;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            UnicodeRangeValue other = obj as UnicodeRangeValue;

            if (other == null)
                return false;

            return this.RangeStart == other.RangeStart && this.RangeEnd == other.RangeEnd;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            // Start fills the low bits and end is shifted 16 bits. Code points above 0xFFFF
            // overlap the shifted end, so the hash can collide; equality still checks both fields.
            return this.RangeStart | (this.RangeEnd << 16);
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            // X2 is only a minimum width, for example 0x41 to 0x5A prints as U+41-5A, and larger
            // code points print all their digits.
            return string.Format("U+{0:X2}-{1:X2}", this.RangeStart, this.RangeEnd);
        }
    }
}
