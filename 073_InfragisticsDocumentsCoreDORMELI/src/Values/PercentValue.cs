namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A value that represents a percentage.
    /// </summary>
    internal class PercentValue
    {
        /// <summary>
        /// Gets a <see cref="double"/> number representing the scalar percentage.
        /// </summary>
        public readonly double Value;

        /// <summary>
        /// Initializes a <see cref="PercentValue"/> instance.
        /// </summary>
        public PercentValue(double value)
        {
            this.Value = value;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            PercentValue other = obj as PercentValue;

            if (other == null)
                return false;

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
            // "R" uses the invariant culture here, like DimensionValue.ToString.
            return this.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "%";
        }

        /// <summary>
        /// Resolves the given <see cref="PercentValue"/> into an absolute value based on a specified baseline <see cref="DimensionValue"/>.
        /// </summary>
        public DimensionValue ResolveAbsoluteLength(DimensionValue baseAbsoluteLength)
        {
            // Value is stored as a percentage, not a fraction, for example 150 times 12pt divided
            // by 100 gives 18pt.
            return new DimensionValue(baseAbsoluteLength.Value * this.Value / 100, baseAbsoluteLength.Unit);
        }

        /// <summary>
        /// Resolves the given <see cref="PercentValue"/> into an absolute value based on a specified <see cref="DORMELIALineHeight"/> 
        /// baseline value and <see cref="DimensionValue"/> font size for fallback when that value is not specified.
        /// </summary>
        public DimensionValue ResolveAbsoluteLength(DORMELIALineHeight lineHeight, DimensionValue fontSize)
        {
            if (lineHeight.Length != null)
            {
                // An absolute line height is used directly, for example 50% of 20pt gives 10pt.
                return new DimensionValue(lineHeight.Length.Value * this.Value / 100, lineHeight.Length.Unit);
            }
            else if (lineHeight.FontSizeFactor != null)
            {
                // A factor line height is taken through the font size, for example 50% of 1.5
                // times 12pt gives 9pt.
                return new DimensionValue(fontSize.Value * lineHeight.FontSizeFactor.Value * this.Value / 100,
                    fontSize.Unit);
            }
            else if (lineHeight.IsNormal)
            {
                // 'normal' uses the fixed factor, for example 100% of 1.17 times 10pt gives
                // 11.7pt.
                return new DimensionValue(fontSize.Value * DORMELIALineHeight.NormalFontSizeFactor * this.Value / 100,
                    fontSize.Unit);
            }

            // When no line height kind is set, the full font size is returned and the percentage
            // is ignored.
            return fontSize;
        }
    }
}
