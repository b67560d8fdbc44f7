/*
 * Holds one filter condition read from configuration: a name, a negation flag, a search operator,
 * a value type name and a raw string value. ValueType resolves the stored type name at runtime,
 * and Value uses that type to turn the raw string into a typed value or array each time it is
 * read. The collection key is built from all five attributes.
 */
using System;
using System.Configuration;
using Nornenia.Archive;
using System.Globalization;

namespace Nornenia.Filtering.Config
{
	public class ConfigFilterCondition : Nornenia.Config.ConfigurationElementForCollection
	{
		public ConfigFilterCondition()
		{
		}

		[ConfigurationProperty("name", IsRequired = true)]
		public string Name
		{
			get { return (string)this["name"]; }
			set { this["name"] = value; }
		}

		[ConfigurationProperty("not", IsRequired = false)]
		public bool Not
		{
			get { return (bool)this["not"]; }
			set { this["not"] = value; }
		}

		[ConfigurationProperty("operator", IsRequired = true)]
		public SearchOperator Operator
		{
			get { return (SearchOperator)this["operator"]; }
			set { this["operator"] = value; }
		}

		[ConfigurationProperty("type", IsRequired = false)]
		public string ValueTypeName
		{
			get { return (string)this["type"]; }
			set { this["type"] = value; }
		}

		[ConfigurationProperty("value", IsRequired = false)]
		public string StrValue
		{
			get { return (string)this["value"]; }
			set { this["value"] = value; }
		}
		
		/// <summary>
		/// Null or empty input yields null. One segment yields a single converted object, while
		/// "1|2|3" with Int32 yields an int array of three. Conversion uses the invariant culture.
		/// </summary>
		private static object ParseConfigString(string strValue, Type type)
		{
			if (string.IsNullOrEmpty(strValue))
				return null;

			string[] strValues = strValue.Split('|');
			if (strValues.Length == 0)
				return null;

			if (strValues.Length == 1)
				return Convert.ChangeType(strValues[0], type, CultureInfo.InvariantCulture);

			var values = Array.CreateInstance(type, strValues.Length);
			for (int i = 0; i < strValues.Length; i++)
			{
				var value = Convert.ChangeType(strValues[i], type, CultureInfo.InvariantCulture);
				values.SetValue(value, i);
			}
			return values;
		}

		public object Value
		{
			// Parsed anew on every read.
			get { return ParseConfigString(StrValue, ValueType); }
		}

		public Type ValueType
		{
			get { return Type.GetType(ValueTypeName); }
			set { ValueTypeName = value.FullName; }
		}

		public override object GetElementKey()
		{
			// Key uses every attribute, so conditions differing in any one of them get distinct
			// keys.
			return string.Format("{0}{1}{2}{3}{4}", Name, Not, Operator, ValueTypeName, StrValue);
		}
	}
}
