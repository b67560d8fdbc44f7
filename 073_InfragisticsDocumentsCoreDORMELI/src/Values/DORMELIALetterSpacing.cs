using System;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A DORMELIA value that specifies an object's 'letter-spacing' property.
    /// </summary>
    internal struct DORMELIALetterSpacing
    {
        /// <summary>
        /// Indicates whether this instance represents the 'normal' value.
        /// </summary>
        public readonly bool IsNormal;

        /// <summary>
        /// Gets the absolute <see cref="DimensionValue"/> for an instance representing a fixed spacing value;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly DimensionValue Length;


        /// <summary>
        /// A <see cref="DORMELIALetterSpacing"/> instance representing the 'normal' value.
        /// </summary>
        public static readonly DORMELIALetterSpacing Normal = new DORMELIALetterSpacing(isNormal: true);

        /// <summary>
        /// Only used to build the shared Normal instance; Length stays null so Equals and
        /// GetHashCode see this case through IsNormal alone.
        /// </summary>
        private DORMELIALetterSpacing(bool isNormal)
        {
            this.IsNormal = isNormal;
            this.Length = null;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIALetterSpacing"/> instance.
        /// </summary>
        public DORMELIALetterSpacing(DimensionValue length)
        {
            this.IsNormal = false;
            this.Length = length;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            // The nullable cast yields null for any object that is not a boxed DORMELIALetterSpacing,
            // so unrelated types compare unequal instead of throwing.
            DORMELIALetterSpacing? value = obj as DORMELIALetterSpacing?;
            return value != null
                && this.IsNormal == value.Value.IsNormal
                && object.Equals(this.Length, value.Value.Length);
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            // Normal hashes to 1 and default(DORMELIALetterSpacing) to 0, so the two never collide even
            // though both have a null Length.
            if (this.IsNormal)
                return 1;

            if (this.Length != null)
                return this.Length.GetHashCode();

            return 0;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            return this.ToDORMELIAValue().ToString();
        }

        /// <summary>
        /// Only fixed lengths are resolved, through the finalizing computed style, so em and ex
        /// become absolute units; 'normal' passes through unchanged.
        /// </summary>
        public static DORMELIALetterSpacing GetComputedValue(Cascading.DORMELIACascader cascader, SinglePropertyDefinition<DORMELIALetterSpacing> property, DORMELIALetterSpacing specifiedValue)
        {
            if (specifiedValue.Length != null)
            {
                return new DORMELIALetterSpacing(DORMELIAUtilities.GetAbsoluteLength(
                    cascader.FinalizingComputedStyle, specifiedValue.Length, cascader));
            }
            else
            {
                return specifiedValue;
            }
        }

        public static bool TryParse(object value, out DORMELIALetterSpacing letterSpacing)
        {
            // Keyword matching ignores case, so "NORMAL" and "Normal" both parse; a non-string
            // value fails this test and falls through to length parsing.
            if (StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals(value as string, "normal"))
            {
                letterSpacing = Normal;
                return true;
            }

            DimensionValue length;
            if (DORMELIAUtilities.TryParseLength(value, true, out length))
            {
                letterSpacing = new DORMELIALetterSpacing(length);
                return true;
            }

            // On failure the out value is still set to Normal, so callers must check the return
            // value rather than the out value.
            letterSpacing = Normal;
            return false;
        }

        public object ToDORMELIAValue()
        {
            if (this.IsNormal)
                return "normal";
            else if (this.Length != null)
                return this.Length;

            // Reached only by default(DORMELIALetterSpacing), where IsNormal is false and Length is
            // null.
            return string.Empty;
        }
    }
}
