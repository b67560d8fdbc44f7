/*
 * Holds the names of the property tabs chosen for a format and converts them to and from the
 * plugin's string dictionary, joining the names with '|'.
 */
using cyroRel.API.Plugins;
using System;
using System.Collections.Generic;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs
{
	[Serializable]
	public class Config
	{
		public string[] TabNames { get; set; }

		public Config()
		{
			TabNames = Array.Empty<string>();
		}

		public Config(Dictionary<string, string> pluginConfig)
		{
			if (pluginConfig == null)
			{
				return;
			}

			// The TabNames entry is split on '|', so "A|B" gives ["A","B"]. A missing key gives an
			// empty array.
			TabNames = pluginConfig.ContainsKey(nameof(TabNames)) ? pluginConfig[nameof(TabNames)].Split('|') : Array.Empty<string>();
		}

		internal Dictionary<string, string> ConvertToPluginConfig()
		{
			return new Dictionary<string, string>() { { nameof(TabNames), string.Join("|", TabNames) } };
		}
	}
}
