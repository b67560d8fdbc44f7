using System;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A DORMELIA value that specifies an object's 'line-height' property.
    /// </summary>
    internal struct DORMELIALineHeight
    {
        /// <summary>
        /// The factor of the font size to use when calculating an element's 'normal' line height.
        /// </summary>
        public const double NormalFontSizeFactor = 1.17;


        /// <summary>
        /// Indicates whether this instance represents the 'normal' value.
        /// </summary>
        public readonly bool IsNormal;

        /// <summary>
        /// Gets the font size factor for an instance representing a variable line height value;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly double? FontSizeFactor;

        /// <summary>
        /// Gets the absolute <see cref="DimensionValue"/> for an instance representing an absolute line height length;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly DimensionValue Length;

        /// <summary>
        /// Gets the absolute <see cref="PercentValue"/> for an instance representing a fluid absolute line height length;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly PercentValue Percentage;


        /// <summary>
        /// A <see cref="DORMELIALineHeight"/> instance representing the 'normal' value.
        /// </summary>
        public static readonly DORMELIALineHeight Normal = new DORMELIALineHeight(isNormal: true);

        /// <summary>
        /// Only used to build the shared Normal instance; all three value fields stay null.
        /// </summary>
        private DORMELIALineHeight(bool isNormal)
        {
            this.IsNormal = isNormal;
            this.FontSizeFactor = null;
            this.Length = null;
            this.Percentage = null;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIALineHeight"/> instance.
        /// </summary>
        public DORMELIALineHeight(double fontSizeFactor)
        {
            this.IsNormal = false;
            this.FontSizeFactor = fontSizeFactor;
            this.Length = null;
            this.Percentage = null;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIALineHeight"/> instance.
        /// </summary>
        public DORMELIALineHeight(DimensionValue length)
        {
            this.IsNormal = false;
            this.FontSizeFactor = null;
            this.Length = length;
            this.Percentage = null;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIALineHeight"/> instance.
        /// </summary>
        public DORMELIALineHeight(PercentValue percentage)
        {
            this.IsNormal = false;
            this.FontSizeFactor = null;
            this.Length = null;
            this.Percentage = percentage;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            DORMELIALineHeight? value = obj as DORMELIALineHeight?;
            return value != null
                && this.IsNormal == value.Value.IsNormal
                && this.FontSizeFactor == value.Value.FontSizeFactor
                && object.Equals(this.Length, value.Value.Length)
                && object.Equals(this.Percentage, value.Value.Percentage);
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            if (this.IsNormal)
                return 1;

            if (this.FontSizeFactor != null)
                return this.FontSizeFactor.Value.GetHashCode();

            if (this.Length != null)
                return this.Length.GetHashCode();

            if (this.Percentage != null)
                return this.Percentage.GetHashCode();

            return 0;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            return this.ToDORMELIAValue().ToString();
        }

        /// <summary>
        /// Lengths and percentages both resolve against the absolute font size of the finalizing
        /// style. For example, 150% of 12pt gives 18pt, and 2em on 12pt gives 24pt. A font size
        /// factor and 'normal' stay relative.
        /// </summary>
        public static DORMELIALineHeight GetComputedValue(DORMELIACascader cascader, SinglePropertyDefinition<DORMELIALineHeight> property, DORMELIALineHeight specifiedValue)
        {
            if (specifiedValue.Length != null || specifiedValue.Percentage != null)
            {
                DimensionValue baseFontSizeLength = DORMELIAUtilities.GetAbsoluteFontSizeLength(cascader.FinalizingComputedStyle, cascader);

                if (specifiedValue.Length != null)
                {
                    return new DORMELIALineHeight(specifiedValue.Length.ResolveAbsoluteLength(baseFontSizeLength, DORMELIAUtilities.GetFontFamily(cascader.FinalizingComputedStyle)));
                }
                else if (specifiedValue.Percentage != null)
                {
                    return new DORMELIALineHeight(specifiedValue.Percentage.ResolveAbsoluteLength(baseFontSizeLength));
                }
            }

            return specifiedValue;
        }

        public static bool TryParse(object value, out DORMELIALineHeight lineHeight)
        {
            if (StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals(value as string, "normal"))
            {
                lineHeight = Normal;
                return true;
            }

            // A bare number is a factor of the font size, for example 1.5 means 1.5 times the font
            // size. It is checked before lengths, so an int or double is never read as a unitless
            // length.
            if (value is int || value is double)
            {
                double fontSizeFactor = Convert.ToDouble(value);
                // Negative factors are rejected; zero is accepted.
                if (fontSizeFactor < 0)
                {
                    lineHeight = default(DORMELIALineHeight);
                    return false;
                }

                lineHeight = new DORMELIALineHeight(fontSizeFactor);
                return true;
            }

            DimensionValue length;
            // The false flag passed here differs from letter-spacing, which passes true for the
            // same argument.
            if (DORMELIAUtilities.TryParseLength(value, false, out length))
            {
                lineHeight = new DORMELIALineHeight(length);
                return true;
            }

            // Percentages are tried last, after numbers and lengths.
            PercentValue percentage = value as PercentValue;
            if (percentage != null)
            {
                lineHeight = new DORMELIALineHeight(percentage);
                return true;
            }

            lineHeight = default(DORMELIALineHeight);
            return false;
        }

        public object ToDORMELIAValue()
        {
            if (this.IsNormal)
                return "normal";
            else if (this.FontSizeFactor != null)
                return this.FontSizeFactor.Value;
            else if (this.Length != null)
                return this.Length;
            else if (this.Percentage != null)
                return this.Percentage;

            // Reached only by default(DORMELIALineHeight), where no field is set.
            return string.Empty;
        }
    }
}
