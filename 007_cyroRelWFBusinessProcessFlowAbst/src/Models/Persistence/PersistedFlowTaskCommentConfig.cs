/*
 * Storage shape of a task's comment field, tied by attribute to FlowTaskCommentConfig: localized
 * title and placeholder maps and whether a comment is required.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(FlowTaskCommentConfig))]
public class PersistedFlowTaskCommentConfig
{
    public Dictionary<string, string> Title { get; set; }
    public Dictionary<string, string> Placeholder { get; set; }
    public bool Required { get; set; }
}
