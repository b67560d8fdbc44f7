/*
 * Holds an attribute-flow plugin's settings and converts them to and from the flat string
 * dictionary used for plugin configuration. The dictionary constructor reads the attribute name
 * and a serialized list of flow steps, and ConvertToPluginConfig writes both back with the same
 * Storage serializer, so the two must stay in step. Steps keep their actions, and actions keep
 * their parameters, as byte blobs.
 */
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
	[Serializable]
	public class Config
	{
		public string AttributeName { get; set; }
		public List<FlowStep> FlowSteps { get; set; } = new List<FlowStep>();

		public Config()
		{
			AttributeName = string.Empty;
			FlowSteps = new List<FlowStep>();
		}

		/// <summary>
		/// A null dictionary leaves AttributeName null and keeps the empty FlowSteps list from the
		/// property initializer.
		/// </summary>
		public Config([AllowNull] Dictionary<string, string> pluginConfig)
		{
			if (pluginConfig != null)
			{
				AttributeName = pluginConfig.ContainsKey("AttributeName") ? pluginConfig["AttributeName"] : string.Empty;
				// A missing key, a null value, a null result or any deserialization error all give
				// an empty list, so FlowSteps is never null after this constructor.
				try
				{
					if (pluginConfig.TryGetValue("FlowSteps", out string flowSteps)
							&& flowSteps != null)
					{
						FlowSteps = (Storage.Deserialize<List<FlowStep>>(flowSteps, null, null)) ?? new List<FlowStep>();
					}
					else
					{
						FlowSteps = new List<FlowStep>();
					}
				}
				catch
				{
					FlowSteps = new List<FlowStep>();
				}
			}
		}

		internal Dictionary<string, string> ConvertToPluginConfig()
		{
			return new Dictionary<string, string>
			{
				{ "AttributeName", AttributeName },
				{ "FlowSteps", Storage.Serialize<List<FlowStep>>(FlowSteps, false, null) }
			};
		}
	}

	[Serializable]
	public class FlowStep
	{
		public Guid ID { get; set; }
		public string StepName { get; set; }
		public bool AllowSkipping { get; set; }
		public MessageRecipientById[] Targets { get; set; }
		public byte[] StepActionsStorage { get; set; }

		/// <summary>
		/// Marked XmlIgnore so only the byte storage is serialized; each read deserializes anew, so
		/// edits to the returned list never reach StepActionsStorage.
		/// </summary>
		[XmlIgnore]
		public List<FlowStepAction> StepActions
		{
			get
			{
				List<FlowStepAction> steps = new();
				if (StepActionsStorage != null)
				{
					steps = Storage.DeserializeByte<List<FlowStepAction>>(StepActionsStorage);
				}
				return steps;
			}
		}
	}

	public class FlowStepAction
	{
		public Guid ID { get; set; }
		public string StepActionName { get; set; }
		public byte[] ActionParamsStorage { get; set; }

		[XmlIgnore]
		public Dictionary<string, object> ActionParams
		{
			get
			{
				Dictionary<string, object> parameters = new();
				if (ActionParamsStorage != null)
				{
					parameters = Storage.FromByteArray(ActionParamsStorage) ?? new Dictionary<string, object>();
				}
				return parameters;
			}
		}
	}
}
