using System;
using System.Windows.Media;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// A DORMELIA value that specifies an object's 'outline-color' property.
    /// </summary>
    internal struct DORMELIAOutlineColor
    {
        /// <summary>
        /// Indicates the calculated color for an instance representing a defined color value;
        /// otherwise, <c>null</c>.
        /// </summary>
        public readonly Color? Color;

        /// <summary>
        /// Indicates whether this instance represents the 'invert' value.
        /// </summary>
        public readonly bool IsInverted;


        /// <summary>
        /// A <see cref="DORMELIAOutlineColor"/> instance representing the 'invert' value.
        /// </summary>
        public static readonly DORMELIAOutlineColor Invert = new DORMELIAOutlineColor(isInverted: true);

        /// <summary>
        /// Only used to build the shared Invert instance; Color stays null.
        /// </summary>
        private DORMELIAOutlineColor(bool isInverted)
        {
            this.Color = null;
            this.IsInverted = isInverted;
        }

        /// <summary>
        /// Initializes a <see cref="DORMELIAOutlineColor"/> instance.
        /// </summary>
        public DORMELIAOutlineColor(Color color)
        {
            this.Color = color;
            this.IsInverted = false;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="Equals"]/*'/>
        public override bool Equals(object obj)
        {
            // The nullable cast yields null for any object that is not a boxed DORMELIAOutlineColor, so
            // other types compare unequal.
            DORMELIAOutlineColor? value = obj as DORMELIAOutlineColor?;
            return value != null
                && this.IsInverted == value.Value.IsInverted
                && this.Color == value.Value.Color;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="GetHashCode"]/*'/>
        public override int GetHashCode()
        {
            // Invert hashes to 1 and the default instance to 0; explicit colors use the color's
            // own hash.
            if (this.IsInverted)
                return 1;

            if (this.Color != null)
                return this.Color.Value.GetHashCode();

            return 0;
        }

        /// <include file='DORMELIADocComments.xml' path='DORMELIADoc/Overrides[@name="ToString"]/*'/>
        public override string ToString()
        {
            return this.ToDORMELIAValue().ToString();
        }

        public object ToDORMELIAValue()
        {
            if (this.IsInverted)
                return "invert";
            else if (this.Color != null)
                return DORMELIAUtilities.ColorToDORMELIAValue(this.Color.Value);

            // Reached only by default(DORMELIAOutlineColor), which has no color and is not inverted.
            return string.Empty;
        }

        public static bool TryParse(object value, out DORMELIAOutlineColor outlineColor)
        {
            // The 'invert' keyword is checked before colors and ignores case.
            if (StringUtilities.StringComparerInvariantCultureIgnoreCase.Equals(value as string, "invert"))
            {
                outlineColor = Invert;
                return true;
            }

            Color color;
            if (DORMELIAUtilities.TryParseColor(value, out color))
            {
                outlineColor = new DORMELIAOutlineColor(color);
                return true;
            }

            // On failure the out value is the default instance, which has no color and is not
            // inverted.
            outlineColor = default(DORMELIAOutlineColor);
            return false;
        }
    }
}
