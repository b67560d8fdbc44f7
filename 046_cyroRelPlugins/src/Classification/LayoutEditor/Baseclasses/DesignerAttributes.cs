/*
 * Plain holders for the attributes of a designed field. DesignAttribute pairs key-name constants
 * with public string fields, and DesignAttributes collects instances in a list that Reset empties
 * through IClearable.
 */
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.LayoutEditor.Baseclasses
{
	public class DesignAttribute
	{
		public const string NameKey = "Name";
		public const string HeaderKey = "Header";
		public const string FormatKey = "Format";
		public const string FormatParamKey = "FormatParam";
		public const string IsReadonlyKey = "IsReadonly";
		public const string IsRequiredKey = "IsRequired";
		public string Name;
		public string Format;
		public string Header;
		public string FormatParam;
		/// <summary>
		/// The read-only and required flags are held as strings, not bools.
		/// </summary>
		public string IsReadonly;
		public string IsRequired;
	}
	public class DesignAttributes : IClearable
	{
		public List<DesignAttribute> DAttributes = new List<DesignAttribute>();

		public void Reset()
		{
			DAttributes.Clear();
		}
	}
}
