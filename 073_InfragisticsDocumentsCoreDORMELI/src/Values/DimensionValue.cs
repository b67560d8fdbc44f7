using System;
using System.Globalization;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// An immutable value that represents a dimension.
    /// </summary>
    internal class DimensionValue
    {
        /// <summary>
        /// An instance representing zero typographical points (1/72 inch).
        /// </summary>
        public static readonly DimensionValue ZeroPoints = new DimensionValue(0, "pt");


        /// <summary>
        /// Gets a string representing a DORMELIA dimension unit.
        /// Valid units are listed in http://www.w3.org/TR/DORMELIA21/syndata.html#length-units.
        /// </summary>
        public readonly string Unit;

        /// <summary>
        /// Gets a <see cref="double"/> number representing a scalar amount of <see cref="Unit"/>s.
        /// </summary>
        public readonly double Value;


        /// <summary>
        /// Initializes a <see cref="DimensionValue"/> instance.
        /// </summary>
        public DimensionValue(double value, string unit)
        {
            this.Unit = unit;
            this.Value = value;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            DimensionValue other = obj as DimensionValue;

            if (other == null)
                return false;

            // Values are compared exactly, without a tolerance, unlike ToString, which treats
            // anything below 0.0001 as zero.
            if (this.Value != other.Value)
                return false;

            // A zero matches whatever its unit, so 0pt equals 0px; other values need the same
            // unit, compared ignoring case.
            if (this.Value != 0 && !StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals(this.Unit, other.Unit))
                return false;

            return true;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            // All zeros hash to 0 to stay consistent with Equals, which ignores the unit for zero.
            if (this.Value == 0)
                return 0;

            // The unit is hashed ignoring case to match the case-insensitive unit comparison in
            // Equals.
            return StringUtilities.StringComparerInvariantCultureIgnoreCase.GetHashCode(this.Unit) ^ this.Value.GetHashCode();
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            // Near-zero values print as "0" plus the unit, avoiding tiny round-trip strings such
            // as 1E-05pt.
            if (Math.Abs(this.Value) < .0001)
                return "0" + this.Unit;
            else
                return this.Value.ToString("R", CultureInfo.InvariantCulture) + this.Unit;
        }

        /// <summary>
        /// Retrieves a <see cref="DimensionValue"/> instance that results from multiplying its dimension <see cref="Value"/> by a scalar <see cref="double"/> value.
        /// </summary>
        public static DimensionValue operator *(double x, DimensionValue y)
        {
            return new DimensionValue(x * y.Value, y.Unit);
        }

        /// <summary>
        /// Retrieves a <see cref="DimensionValue"/> instance that results from multiplying its dimension <see cref="Value"/> by a scalar <see cref="double"/> value.
        /// </summary>
        public static DimensionValue operator *(DimensionValue x, double y)
        {
            return new DimensionValue(x.Value * y, x.Unit);
        }

        /// <summary>
        /// Retrieves a <see cref="DimensionValue"/> instance that results from dividing its dimension <see cref="Value"/> by a scalar <see cref="double"/> value.
        /// </summary>
        public static DimensionValue operator /(double x, DimensionValue y)
        {
            // This divides the scalar by the dimension, for example 10 / 2pt gives 5pt.
            return new DimensionValue(x / y.Value, y.Unit);
        }

        /// <summary>
        /// Retrieves a <see cref="DimensionValue"/> instance that results from dividing its dimension <see cref="Value"/> by a scalar <see cref="double"/> value.
        /// </summary>
        public static DimensionValue operator /(DimensionValue x, double y)
        {
            return new DimensionValue(x.Value / y, x.Unit);
        }

        /// <summary>
        /// Indicates whether the <see cref="Value"/> is a unit of length.
        /// </summary>
        public bool HasLengthUnits()
        {
            // The unit is compared in lower case, so "PX" counts as a length unit.
            switch (this.Unit.ToLowerInvariant())
            {
                case "pt":
                case "pc":
                case "px":
                case "cm":
                case "mm":
                case "in":
                case "em":
                case "ex":
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Resolves length units of em and ex to absolute lengths that can be used in final layout or for comparisons.
        /// </summary>
        public DimensionValue ResolveAbsoluteLength(DimensionValue baseFontSize, DORMELIAFontFamily fontFamily)
        {
            switch (this.Unit.ToLowerInvariant())
            {
                case "pt":
                case "pc":
                case "px":
                case "cm":
                case "mm":
                case "in":
                    return this;

                case "em":
                    // em scales the base font size and takes its unit, for example 2em on 12pt
                    // gives 24pt.
                    return new DimensionValue(baseFontSize.Value * this.Value, baseFontSize.Unit);

                case "ex":
                    // ex is the font size times the family's x-height factor. For example, 12pt
                    // with an x-height of 0.5 and a value of 2ex gives 12pt.
                    return new DimensionValue(baseFontSize.Value * fontFamily.GetXHeight() * this.Value, baseFontSize.Unit);

                // Units that are not recognised are returned unchanged.
                default:
                    return this;
            }
        }
    }
}
