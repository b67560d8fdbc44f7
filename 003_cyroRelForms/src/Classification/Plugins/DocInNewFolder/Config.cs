/*
 * Holds the plugin's settings, a format id and an element type, and converts them to and from a
 * string dictionary keyed ElementFormatId and ElementType. A missing key falls back to 0 or Docs,
 * and a type string that Enum.TryParse rejects also falls back to Docs.
 */
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;

namespace cyroRel.Forms.Classification.Plugins.DocInNewFolder
{
	[Serializable]
	public class Config
	{
		private static readonly ILogger _log = Serilog.Log.ForContext<Config>();
		/// <summary>
		/// Default = 0
		/// </summary>
		public int ElementFormatId { get; set; }

		public ElementType ElementType { get; set; }

		public Config()
		{
			this.ElementFormatId = 0;
			this.ElementType = ElementType.Docs;
		}

		public Config(Dictionary<string, string> pluginConfig)
		{
			// With a null dictionary neither property is assigned, so both keep their type
			// defaults rather than the Docs value the parameterless constructor sets.
			if (pluginConfig != null)
			{
				this.ElementFormatId = pluginConfig.ContainsKey("ElementFormatId") ? Convert.ToInt32(pluginConfig["ElementFormatId"]) : 0;
				this.ElementType = pluginConfig.ContainsKey("ElementType") ? TryParseType(pluginConfig["ElementType"]) : ElementType.Docs;
				_log.Debug("Config loaded config ElementFormatId={ElementFormatId}, ElementType={ElementType}", this.ElementFormatId, ElementType);
			}
		}
		private ElementType TryParseType(string elementTypeString)
		{
			if (Enum.TryParse<ElementType>(elementTypeString, out var type))
			{
				return type;
			}

			return ElementType.Docs;
		}

		internal Dictionary<string, string> ConvertToPluginConfig()
		{
			var config = new Dictionary<string, string>()
			{
				{ "ElementFormatId" , this.ElementFormatId.ToString()  },
				{ "ElementType", this.ElementType.ToString() }
			};

			return config;
		}
	}
}
