/*
 * Holds a font size in one of four forms: absolute keyword, length, percentage or relative
 * keyword, with exactly one field set by each constructor. TryParse tries the forms in a fixed
 * order. GetComputedValue turns any form into a length-form size: absolute keywords are scaled
 * from the context's normal point size, and relative keywords, percentages and lengths are
 * resolved against a base font size. For the font-size property itself that base comes from the
 * parent's computed style; for any other property using this type it comes from the element's own
 * computed style.
 */
using System ;
using Infragistics.Documents.Core.DORMELIA;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
	internal struct DORMELIAFontSize
	{
		public static readonly DORMELIAFontSize Medium = new DORMELIAFontSize(DORMELIAAbsoluteSize.Medium);

		public readonly DORMELIAAbsoluteSize? AbsoluteSize;
		public readonly DimensionValue Length;
		public readonly PercentValue Percentage;
		public readonly DORMELIARelativeSize? RelativeSize;

		public DORMELIAFontSize(DORMELIAAbsoluteSize absoluteSize)
		{
			this.AbsoluteSize = absoluteSize;
			this.Length = null;
			this.Percentage = null;
			this.RelativeSize = null;
		}

		public DORMELIAFontSize(DimensionValue length)
		{
			this.AbsoluteSize = null;
			this.Length = length;
			this.Percentage = null;
			this.RelativeSize = null;
		}

		public DORMELIAFontSize(PercentValue percentage)
		{
			this.AbsoluteSize = null;
			this.Length = null;
			this.Percentage = percentage;
			this.RelativeSize = null;
		}

		public DORMELIAFontSize(DORMELIARelativeSize relativeSize)
		{
			this.AbsoluteSize = null;
			this.Length = null;
			this.Percentage = null;
			this.RelativeSize = relativeSize;
		}

		public override bool Equals(object obj)
		{
			DORMELIAFontSize? fontSize = obj as DORMELIAFontSize?;

			// Length and Percentage are reference types that may be null, so object.Equals
			// compares them.
			return fontSize != null &&
				this.AbsoluteSize == fontSize.Value.AbsoluteSize &&
				object.Equals(this.Length, fontSize.Value.Length) &&
				object.Equals(this.Percentage, fontSize.Value.Percentage) &&
				this.RelativeSize == fontSize.Value.RelativeSize;
		}

		public override int GetHashCode()
		{
			// Each form uses a different shift, so forms with equal inner hashes rarely collide.
			if (this.AbsoluteSize != null)
				return this.AbsoluteSize.GetHashCode() << 4;

			if (this.Length != null)
				return this.Length.GetHashCode() << 8;

			if (this.Percentage != null)
				return this.Percentage.GetHashCode() << 12;

			if (this.RelativeSize != null)
				return this.RelativeSize.GetHashCode() << 16;

			return 0;
		}

		public override string ToString()
		{
			return ToDORMELIAValue().ToString();
		}

		public static bool TryParse(object value, out DORMELIAFontSize width)
		{
			DimensionValue dimension;

			// Lengths are tried first, then percentages, absolute keywords and relative keywords;
			// the first match wins.
			if (DORMELIAUtilities.TryParseLength(value, false, out dimension))
			{
				width = new DORMELIAFontSize(dimension);
				return true;
			}

			PercentValue percentage = value as PercentValue;

			if (percentage != null)
			{
				width = new DORMELIAFontSize(percentage);
				return true;
			}

			DORMELIAAbsoluteSize absoluteSize;

			if (DORMELIAUtilities.TryParseAbsoluteSize(value, out absoluteSize))
			{
				width = new DORMELIAFontSize(absoluteSize);
				return true;
			}

			DORMELIARelativeSize relativeSize;

			if (DORMELIAUtilities.TryParseRelativeSize(value, out relativeSize))
			{
				width = new DORMELIAFontSize(relativeSize);
				return true;
			}

			// On failure the default struct is returned, with all four fields null.
			width = new DORMELIAFontSize();
			return false;
		}

		public static DORMELIAFontSize GetComputedValue(DORMELIACascader cascader, SinglePropertyDefinition<DORMELIAFontSize> property, DORMELIAFontSize specifiedValue)
		{
			// font-size resolves against the parent, since the element's own size is the value
			// being computed; a 150% size under a parent computed at 12pt resolves against 12pt.
			if (property == DORMELIAPropertyTable.FontSize)
				return specifiedValue.GetComputedValue(cascader, DORMELIAUtilities.GetAbsoluteFontSizeLength(cascader.FinalizingComputedStyleParent, cascader));

			return specifiedValue.GetComputedValue(cascader, DORMELIAUtilities.GetAbsoluteFontSizeLength(cascader.FinalizingComputedStyle, cascader));
		}

		private DORMELIAFontSize GetComputedValue(DORMELIACascader cascader, DimensionValue baseFontSize)
		{
			if (this.AbsoluteSize != null)
				return new DORMELIAFontSize(DORMELIAUtilities.ToPtSize(this.AbsoluteSize.Value, cascader.Context.NormalFontSizePoints));

			if (this.RelativeSize != null)
				return new DORMELIAFontSize(DORMELIAUtilities.ToAbsoluteSize(this.RelativeSize.Value, baseFontSize));

			if (this.Percentage != null)
				return new DORMELIAFontSize(this.Percentage.ResolveAbsoluteLength(baseFontSize));

			// Along with the base size, the element's computed font family is passed to length
			// resolution.
			if (this.Length != null)
				return new DORMELIAFontSize(this.Length.ResolveAbsoluteLength(baseFontSize, DORMELIAUtilities.GetFontFamily(cascader.FinalizingComputedStyle)));

			// A default instance with no field set computes as the medium size.
			return new DORMELIAFontSize(DORMELIAUtilities.ToPtSize(DORMELIAAbsoluteSize.Medium, cascader.Context.NormalFontSizePoints));
		}

		/// <summary>
		/// Forms are serialized in field order, and a default instance gives an empty string.
		/// </summary>
		public object ToDORMELIAValue()
		{
			if (this.AbsoluteSize != null)
				return DORMELIAUtilities.ToDORMELIAText(this.AbsoluteSize.Value);

			if (this.Length != null)
				return this.Length;

			if (this.Percentage != null)
				return this.Percentage;

			if (this.RelativeSize != null)
				return DORMELIAUtilities.ToDORMELIAText(this.RelativeSize.Value);

			return String.Empty;
		}
	}
}
