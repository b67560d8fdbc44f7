/*
 * Holds a font-family list value: an ordered set of entries, each either a named family or a
 * generic family. It can be parsed from a single value or an object array, and turned back into
 * property values. It also picks the first usable entry. Generic families map to fixed font names,
 * and that resolved name feeds a WPF Typeface when the x-height is measured.
 */
using System ;
using System.Linq ;
using System.Windows.Media;
using Infragistics.Documents.Core.DORMELIA;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Properties;
using Infragistics.Documents.Core.Text;

namespace Infragistics.Documents.Core.DORMELIA.Values
{
	internal class DORMELIAFontFamilyCollection
	{
		/// <summary>
		/// The default is a single generic serif entry.
		/// </summary>
		public static readonly DORMELIAFontFamilyCollection Default = new DORMELIAFontFamilyCollection(DORMELIAFontFamily.Serif);

		public readonly DORMELIAFontFamily [] Families;

		public DORMELIAFontFamilyCollection(params DORMELIAFontFamily [] families)
		{
			this.Families = families;
		}

		public override bool Equals(object obj)
		{
			DORMELIAFontFamilyCollection familyCollection = obj as DORMELIAFontFamilyCollection;

			if (familyCollection == null)
				return false;

			// Equality depends on order: [Arial, serif] differs from [serif, Arial], because
			// entries are compared pairwise by index.
			if (this.Families.Length != familyCollection.Families.Length)
				return false;

			for (int i = 0; i < this.Families.Length; i++)
			{
				if (!this.Families[i].Equals(familyCollection.Families[i]))
					return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			int result = 0;

			for (int i = 0; i < this.Families.Length; i++)
				result = result ^ this.Families[i].GetHashCode() << (i % 16);

			return result;
		}

		public override string ToString()
		{
			if (this.Families.Length == 1)
				return this.Families[0].ToString();

			return String.Join(", ", this.Families.Select(f => f.ToString()));
		}

		public DORMELIAFontFamily GetFirstInstalledFontFamily()
		{
			for (int i = 0; i < this.Families.Length; i++)
			{
				DORMELIAFontFamily candidate = this.Families[i];

				// A generic family counts as usable without any install check, while a named
				// family must be installed.
				if (candidate.GenericFamily.HasValue || DORMELIAUtilities.IsFontInstalled(candidate.FamilyName))
					return candidate;
			}

			// If no entry qualifies, the last entry is returned anyway. An empty array falls back
			// to generic serif.
			if (this.Families.Length > 0)
				return this.Families[this.Families.Length - 1];

			return DORMELIAFontFamily.Serif;
		}

		public object ToDORMELIAValue()
		{
			// A single entry is unwrapped rather than wrapped in a one-element array. This matches
			// TryParse, which accepts either form.
			if (this.Families.Length == 1)
				return this.Families[0].ToDORMELIAValue();

			return this.Families.Select(v => v.ToDORMELIAValue()).ToArray();
		}

		public static bool TryParse(object value, out DORMELIAFontFamilyCollection fontFamilies)
		{
			fontFamilies = null;

			object [] values = value as object [];

			if (values != null)
			{
				DORMELIAFontFamily [] families = new DORMELIAFontFamily [values.Length];

				for (int i = 0; i < families.Length; i++)
				{
					// One unparseable element fails the whole array and leaves fontFamilies null,
					// even if earlier elements parsed.
					if (!DORMELIAFontFamily.TryParse(values[i], out families[i]))
						return false;
				}

				fontFamilies = new DORMELIAFontFamilyCollection(families);
				return true;
			}

			DORMELIAFontFamily font;

			// A non-array value is treated as one family and wrapped in a one-entry collection.
			if (DORMELIAFontFamily.TryParse(value, out font))
			{
				fontFamilies = new DORMELIAFontFamilyCollection(font);
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Each constructor sets exactly one of FamilyName or GenericFamily. The default struct value
	/// has neither, and several methods handle that case separately.
	/// </summary>
	internal struct DORMELIAFontFamily
	{
		public static readonly DORMELIAFontFamily Serif = new DORMELIAFontFamily(DORMELIAGenericFamily.Serif);

		public readonly string FamilyName;
		public readonly DORMELIAGenericFamily? GenericFamily;
		#region Private Constants

		// just for font being installed on the machine 

		private const string FontFamilyGenericCursive = "Comic Sans MS";
		private const string FontFamilyGenericFantasy = "Impact";
		private const string FontFamilyGenericMonospace = "Courier New";
		private const string FontFamilyGenericSansSerif = "Arial";
		private const string FontFamilyGenericSerif = "Times New Roman";

		#endregion //Private Constants

		public DORMELIAFontFamily(string familyName)
		{
			this.FamilyName = familyName;
			this.GenericFamily = null;
		}

		public DORMELIAFontFamily(DORMELIAGenericFamily genericFamily)
		{
			this.FamilyName = null;
			this.GenericFamily = genericFamily;
		}

		public override bool Equals(object obj)
		{
			// Anything that is not a DORMELIAFontFamily becomes null through the as cast, so the
			// result is false.
			DORMELIAFontFamily? family = obj as DORMELIAFontFamily?;
			return family != null && this.FamilyName == family.Value.FamilyName && this.GenericFamily == family.Value.GenericFamily;
		}

		public override int GetHashCode()
		{
			// Named entries hash by name, and generic entries by the enum hash shifted left 4. An
			// entry with neither field set hashes to 0.
			if (this.FamilyName != null)
				return this.FamilyName.GetHashCode();

			if (this.GenericFamily != null)
				return this.GenericFamily.Value.GetHashCode() << 4;

			return 0;
		}

		public override string ToString()
		{
			return ToDORMELIAValue().ToString();
		}

		/// <summary>
		/// Reverses GetResolvedFamilyName for the five fixed names: "Arial" yields generic
		/// SansSerif, and any other name stays a named family.
		/// </summary>
		public static DORMELIAFontFamily FromResolvedFamilyName(string familyName)
		{
			switch (familyName)
			{
				case FontFamilyGenericCursive:
					return new DORMELIAFontFamily(DORMELIAGenericFamily.Cursive);

				case FontFamilyGenericFantasy:
					return new DORMELIAFontFamily(DORMELIAGenericFamily.Fantasy);

				case FontFamilyGenericMonospace:
					return new DORMELIAFontFamily(DORMELIAGenericFamily.Monospace);

				case FontFamilyGenericSansSerif:
					return new DORMELIAFontFamily(DORMELIAGenericFamily.SansSerif);

				case FontFamilyGenericSerif:
					return new DORMELIAFontFamily(DORMELIAGenericFamily.Serif);

				default:
					return new DORMELIAFontFamily(familyName);
			}
		}

		#region GetResolvedFamilyName

		public string GetResolvedFamilyName()
		{
			// An empty name falls through to the generic mapping. A default struct value resolves
			// to the serif font name.
			if (!String.IsNullOrEmpty(this.FamilyName))
				return this.FamilyName;

			if (this.GenericFamily != null)
			{
				switch (this.GenericFamily.Value)
				{
					case DORMELIAGenericFamily.Cursive:
						return FontFamilyGenericCursive;

					case DORMELIAGenericFamily.Fantasy:
						return FontFamilyGenericFantasy;

					case DORMELIAGenericFamily.SansSerif:
						return FontFamilyGenericSansSerif;

					case DORMELIAGenericFamily.Serif:
						return FontFamilyGenericSerif;

					case DORMELIAGenericFamily.Monospace:
						return FontFamilyGenericMonospace;
				}
			}

			return FontFamilyGenericSerif;
		}

		#endregion //GetResolvedFamilyName

		public double GetXHeight()
		{
			// The x-height comes from a WPF Typeface built on the resolved name, so generic
			// entries are measured with their fixed substitute fonts.
			return new Typeface(GetResolvedFamilyName()).XHeight;
		}

		public static bool TryParse(object value, out DORMELIAFontFamily fontFamily)
		{
			DORMELIAGenericFamily genericFamily;

			// Generic keywords are checked first, so any value recognized as generic never becomes
			// a named family.
			if (DORMELIAUtilities.TryParseGenericFamily(value, out genericFamily))
			{
				fontFamily = new DORMELIAFontFamily(genericFamily);
				return true;
			}

			string familyName = value as string;

			if (familyName == null)
			{
				// A family name may arrive either as a plain string or wrapped in a StringLiteral.
				StringLiteral stringLiteral = value as StringLiteral;

				if (stringLiteral != null)
					familyName = stringLiteral.Value;
			}

			if (familyName != null)
			{
				fontFamily = new DORMELIAFontFamily(familyName);
				return true;
			}

			// On failure the out value is the default struct, with both fields null.
			fontFamily = new DORMELIAFontFamily();
			return false;
		}

		#region ToDORMELIAValue

		public object ToDORMELIAValue()
		{
			// Named families are emitted as a StringLiteral, which TryParse reads back into the
			// same name. An entry with neither field set yields an empty string.
			if (this.FamilyName != null)
				return new StringLiteral(this.FamilyName);

			if (this.GenericFamily != null)
				return DORMELIAUtilities.ToDORMELIAText(this.GenericFamily.Value);

			return string.Empty;
		}

		#endregion //ToDORMELIAValue

	}
}
