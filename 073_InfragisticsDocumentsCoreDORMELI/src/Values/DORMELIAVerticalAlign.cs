using System;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A DORMELIA value that specifies an object's 'vertical-align' property.
    /// </summary>
    internal struct DORMELIAVerticalAlign
    {
        /// <summary>
        /// Indicates the absolute <see cref="DimensionValue"/> for an instance representing an absolute baseline value;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly DimensionValue Length;

        /// <summary>
        /// Indicates the absolute <see cref="PercentValue"/> for an instance representing a relative baseline value;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly PercentValue Percentage;

        /// <summary>
        /// Indicates the <see cref="DORMELIAVerticalAlignType"/> for an instance representing a named baseline value;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly DORMELIAVerticalAlignType? Type;


        /// <summary>
        /// Initializes a <see cref="DORMELIAVerticalAlign"/> instance.
        /// </summary>
        public DORMELIAVerticalAlign(DimensionValue length)
        {
            this.Length = length;
            // Each constructor sets exactly one field, and the other members pick the variant by
            // testing which field is non-null.
            this.Percentage = null;
            this.Type = null;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIAVerticalAlign"/> instance.
        /// </summary>
        public DORMELIAVerticalAlign(PercentValue percentage)
        {
            this.Length = null;
            this.Percentage = percentage;
            this.Type = null;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIAVerticalAlign"/> instance.
        /// </summary>
        public DORMELIAVerticalAlign(DORMELIAVerticalAlignType type)
        {
            this.Length = null;
            this.Percentage = null;
            this.Type = type;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            // The nullable cast yields null for anything that is not a boxed
            // DORMELIAVerticalAlign, so other types compare unequal.
            DORMELIAVerticalAlign? value = obj as DORMELIAVerticalAlign?;
            return value != null
                && object.Equals(this.Length, value.Value.Length)
                && object.Equals(this.Percentage, value.Value.Percentage)
                && this.Type == value.Value.Type;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            // Each variant shifts its inner hash by a different amount (8, 12 or 16 bits), so
            // equal inner hashes from different variants tend to give different results. The
            // default instance hashes to 0.
            if (this.Length != null)
                return this.Length.GetHashCode() << 8;

            if (this.Percentage != null)
                return this.Percentage.GetHashCode() << 12;

            if (this.Type != null)
                return this.Type.GetHashCode() << 16;

            return 0;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            return this.ToDORMELIAValue().ToString();
        }

        public static DORMELIAVerticalAlign GetComputedValue(DORMELIACascader cascader, SinglePropertyDefinition<DORMELIAVerticalAlign> property, DORMELIAVerticalAlign specifiedValue)
        {
            // Named types need no resolving and are returned unchanged; only lengths and
            // percentages are converted.
            if (specifiedValue.Type != null)
                return specifiedValue;

            // The element's absolute font size is computed once and serves both the percentage
            // branch and the length branch.
            DimensionValue baseFontSizeLength = DORMELIAUtilities.GetAbsoluteFontSizeLength(cascader.FinalizingComputedStyle, cascader);

            if (specifiedValue.Percentage != null)
            {
                // A percentage refers to the line height read from the style being finalized. For
                // 50% with a line-height factor of 1.5 and a 12pt font, PercentValue gives 12 ×
                // 1.5 × 50 / 100 = 9pt. With 'normal', the factor 1.17 gives 7.02pt.
                DORMELIALineHeight baseLineHeight = Infragistics.Documents.Core.DORMELIA.Properties.DORMELIAPropertyTable.LineHeight.GetValue(cascader.FinalizingComputedStyle);

                return new DORMELIAVerticalAlign(specifiedValue.Percentage.ResolveAbsoluteLength(baseLineHeight, baseFontSizeLength));
            }
            else if (specifiedValue.Length != null)
            {
                // An em length scales by the font size, so 2em at a 12pt font becomes 24pt. An ex
                // length is also scaled by the font family's x-height. Absolute units come back
                // unchanged.
                return new DORMELIAVerticalAlign(specifiedValue.Length.ResolveAbsoluteLength(baseFontSizeLength, DORMELIAUtilities.GetFontFamily(cascader.FinalizingComputedStyle)));
            }

            // Reached only by an instance with no field set, which is returned as it is.
            return specifiedValue;
        }

        public static bool TryParse(object value, out DORMELIAVerticalAlign width)
        {
            DimensionValue length;
            // Lengths are tried first, then percentages, then named types; the first parser to
            // succeed decides the variant.
            if (DORMELIAUtilities.TryParseLength(value, true, out length))
            {
                width = new DORMELIAVerticalAlign(length);
                return true;
            }

            PercentValue percentage = value as PercentValue;
            if (percentage != null)
            {
                width = new DORMELIAVerticalAlign(percentage);
                return true;
            }

            DORMELIAVerticalAlignType type;
            if (DORMELIAUtilities.TryParseVerticalAlignType(value, out type))
            {
                width = new DORMELIAVerticalAlign(type);
                return true;
            }

            // On failure the out value is the empty default instance.
            width = default(DORMELIAVerticalAlign);
            return false;
        }

        public object ToDORMELIAValue()
        {
            // Lengths and percentages are returned as value objects, while a named type is turned
            // into its text form through DORMELIAUtilities.
            if (this.Length != null)
                return this.Length;
            else if (this.Percentage != null)
                return this.Percentage;
            else if (this.Type != null)
                return DORMELIAUtilities.ToDORMELIAText(this.Type.Value);

            // Reached only by default(DORMELIAVerticalAlign), where no field is set.
            return string.Empty;
        }
    }
}
