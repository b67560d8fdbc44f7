/*
 * Holds one attribute name and an ordered list of flow steps, and converts them to and from the
 * string dictionary used as plugin configuration. The step list is stored as one serialized string
 * under "FlowSteps". Each step keeps its actions, and each action keeps its parameters, as byte
 * arrays. Read-only properties marked XmlIgnore deserialize those bytes on every read, so only the
 * byte form takes part in XML serialization.
 */
using System;
using System.Collections.Generic;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    [Serializable]
    public class Config
    {
        public Config()
        {
            this.AttributeName = string.Empty;
            this.FlowSteps = new List<FlowStep>();
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            // A null dictionary leaves both properties null, unlike the parameterless constructor,
            // which sets an empty name and an empty list.
            if (pluginConfig != null)
            {
                this.AttributeName = pluginConfig.ContainsKey("AttributeName") ? pluginConfig["AttributeName"] : string.Empty;
                try
                {
                    // A missing key and unreadable data both give an empty list instead of an
                    // exception.
                    this.FlowSteps = pluginConfig.ContainsKey("FlowSteps") ? Storage.Deserialize<List<FlowStep>>(pluginConfig["FlowSteps"]) : new List<FlowStep>();
                }
                catch { this.FlowSteps = new List<FlowStep>(); }
            }
        }

        /// <summary>
        /// Writes the same two keys the dictionary constructor reads, so a Config can be rebuilt
        /// from the result.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                {"AttributeName",this.AttributeName},
                {"FlowSteps",Storage.Serialize(this.FlowSteps, false)}
            };
        }

        public string AttributeName { get; set; }
        public List<FlowStep> FlowSteps { get; set; }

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
        /// With no stored bytes this returns a new empty list on every read, so adding to that list
        /// stores nothing; to change the actions, StepActionsStorage itself must be replaced.
        /// </summary>
        [XmlIgnore]
        public List<FlowStepAction> StepActions
        {
            get
            {
                var result = new List<FlowStepAction>();
                if (StepActionsStorage != null) result = Storage.DeserializeByte<List<FlowStepAction>>(StepActionsStorage);
                return result;
            }
        }

    }

    public class FlowStepAction
    {
        public Guid ID { get; set; }
        public string StepActionName { get; set; }

        public byte[] ActionParamsStorage { get; set; }
        /// <summary>
        /// Deserialized from ActionParamsStorage on each read; when no bytes are stored it returns
        /// an empty dictionary.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, Object> ActionParams
        {
            get
            {
                var result = new Dictionary<string, object>();
                if (ActionParamsStorage != null) result = Storage.FromByteArray(ActionParamsStorage);
                return result;
            }
        }
    }
}
