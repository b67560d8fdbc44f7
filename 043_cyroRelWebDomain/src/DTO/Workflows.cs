/*
 * Workflow data tagged with the provider that produced it: WorkflowProviderDTO describes a
 * provider, WorkflowInfoDTO carries a workflow's status, progress and attributes, and WorkflowDTO
 * carries a workflow with its start link, mode, dates and current task. Each type takes the
 * provider in its public constructor, so the Provider value is set from creation.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public class WorkflowProviderDTO
{
    // Uses for identify the provider
    public string Provider { get; set; }

    public string Caption { get; set; }

    public string Icon { get; set; }

    /// <summary>
    /// This is the only constructor, so a provider value has to be supplied for every instance.
    /// </summary>
    public WorkflowProviderDTO(string provider) => Provider = provider;
}

public class WorkflowInfoDTO
{
    /// <summary>
    /// Private, so code outside the class has to use the provider-taking constructor below.
    /// </summary>
    private WorkflowInfoDTO() { }

    public WorkflowInfoDTO(string provider) => Provider = provider;

    // Uses for identify the provider
    public string Provider { get; set; }

    // This a workflow ID
    public string Id { get; set; }

    public string Name { get; set; }

    public string Status { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int? Progress { get; set; }

    public IEnumerable<SummaryAttributeDTO> Attributes { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<object> Actions { get; set; }
}

public class WorkflowDTO
{
    private WorkflowDTO() { }

    public WorkflowDTO(string provider) => Provider = provider;

    // Uses for identify the provider
    public string Provider { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Icon { get; set; }

    public string Id { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string StartLink { get; set; }

    /// <summary>
    /// Written as a camel-cased name; an unset value is Window, the first member, and Mode likewise
    /// defaults to Unset.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), true)]
    public WorkflowStartLinkMode StartLinkMode { get; set; }

    [JsonConverter(typeof(StringEnumConverter), true)]
    public WorkflowMode Mode { get; set; }

    public string Name { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Description { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? Deadline { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? Created { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int? Progress { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ItemUri { get; set; }

    /// <summary>
    /// Unlike StartLinkMode and Mode there is no StringEnumConverter here, so Type is written as a
    /// number, and as a non-nullable enum it is never null and is always written; with the declared
    /// order Routing is sent as 2 and Common as 4.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public WorkflowType Type { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string CurrentTask { get; set; }

    public bool HasUserActions { get; set; }

    /// <summary>
    /// Members are numbered by position from 0, and Type is serialized as a number, so inserting a
    /// member anywhere but the end changes the numbers already stored or sent.
    /// </summary>
    public enum WorkflowType
    {
        Unknown,
        Process,
        Routing,
        ToDo,
        // names that 031 (cyroRelWorkflowProvider) uses
        Common,
        Specific
    }

    public enum WorkflowStartLinkMode
    {
        Window,
        Modal,
        Docked,
        // name that 031 (cyroRelWorkflowProvider) uses
        Range
    }

    public enum WorkflowMode
    {
        Unset,
        Start,
        Pending,
        // name that 031 (cyroRelWorkflowProvider) uses
        Task,
        // members cyroRel.Web.EnterpriseServices (065) names (WorkflowService, AxonIvyWorkflowProvider)
        Massprocessing,
        Portal,
        Pop
    }
}
