using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class Workflow
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public string Description { get; set; }
        [DataMember, ProtoMember(3)] public string StartLink { get; set; }
        // The workflow's request path (WorkflowList/…StartWFQuick and PurgeRequestFinish filter workflows by it).
        [DataMember, ProtoMember(4)] public string FullRequestPath { get; set; }
        // The process start's id and display name (AxonIvyWorkflowProvider.GetNewWorkflows).
        [DataMember, ProtoMember(5)] public long Id { get; set; }
        [DataMember, ProtoMember(6)] public string DisplayName { get; set; }

        /// <summary>The start URL of the workflow for an item: StartLink with the item URI appended as query value.</summary>
        public string GetWorkflowStartURL(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri) || string.IsNullOrEmpty(StartLink))
                return StartLink;
            var separator = StartLink.Contains('?') ? "&" : "?";
            return StartLink + separator + "itemUri=" + Uri.EscapeDataString(itemUri);
        }

        public override string ToString() => $"Workflow: Name='{Name.ToStringEx()}', StartLink='{StartLink.ToStringEx()}'";
    }
}
