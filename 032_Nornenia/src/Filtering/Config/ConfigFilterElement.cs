/*
 * Maps one configured filter: whether it includes or excludes, its order, and an optional
 * collection of conditions. Its element key joins Include, Order and the key of each condition,
 * with a comma after each condition key. The key therefore changes whenever any setting of the
 * filter or of its conditions changes.
 */
using System.Text;
using System.Configuration;
using Nornenia.Archive;
using Nornenia.Config;

namespace Nornenia.Filtering.Config
{
	public class ConfigFilterElement : Nornenia.Config.ConfigurationElementForCollection
	{
		public ConfigFilterElement()
		{
		}

		[ConfigurationProperty("include", IsRequired = true)]
		public bool Include
		{
			get { return (bool)this["include"]; }
			set { this["include"] = value; }
		}

		[ConfigurationProperty("order", IsRequired = true)]
		public int Order
		{
			get { return (int)this["order"]; }
			set { this["order"] = value; }
		}

		[ConfigurationProperty("filterConditions", IsRequired = false, IsDefaultCollection = false)]
		[ConfigurationCollection(typeof(ConfigurationElementCollection<ConfigFilterCondition>))]
		public ConfigurationElementCollection<ConfigFilterCondition> FilterConditions
		{
			get { return (ConfigurationElementCollection<ConfigFilterCondition>)this["filterConditions"]; }
			set { this["filterConditions"] = value; }
		}

		public override object GetElementKey()
		{
			return string.Format("{0}{1}{2}", Include, Order, emitConditions(FilterConditions));
		}

		/// <summary>
		/// Example: conditions with keys A and B give "A,B,", keeping the trailing comma, and an
		/// empty collection gives "".
		/// </summary>
		private static string emitConditions(ConfigurationElementCollection<ConfigFilterCondition> conditions)
		{
			var result = new StringBuilder();

			foreach (var condition in conditions)
				result.Append(condition.GetElementKey()).Append(',');

			return result.ToString();
		}
	}
}
