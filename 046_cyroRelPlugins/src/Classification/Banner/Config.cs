/*
 * Holds the banner plugin's two image names and converts them to and from the plugin configuration
 * dictionary; a missing key, a null value or a null dictionary gives an empty string, so neither
 * name is null after either constructor.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.Banner
{
	[Serializable]
	public class Config
	{
		public string ImageName { get; set; }
		public string IconImageName { get; set; }

		public Config()
		{
			ImageName = string.Empty;
			IconImageName = string.Empty;
		}

		public Config(Dictionary<string, string> pluginConfig)
		{
			if (pluginConfig != null)
			{
				ImageName = pluginConfig.ContainsKey("ImageName") ? pluginConfig["ImageName"] : string.Empty;
				ImageName ??= string.Empty;
				IconImageName = pluginConfig.ContainsKey("IconImageName") ? pluginConfig["IconImageName"] : string.Empty;
				IconImageName ??= string.Empty;
			}
			ImageName ??= string.Empty;
			IconImageName ??= string.Empty;
		}

		internal Dictionary<string, string> ConvertToPluginConfig()
		{
			return new Dictionary<string, string>
			{
				{ "ImageName", ImageName },
				{ "IconImageName", IconImageName }
			};
		}
	}
}
