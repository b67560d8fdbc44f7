/*
 * Storage shape of a task's three reactions, tied by attribute to TaskReactionsConfig; each of
 * complete, cancel and timeout may be null.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(TaskReactionsConfig))]
public class PersistedTaskReactionsConfig
{
    public PersistedFlowReactionConfig? Complete { get; set; }

    public PersistedFlowReactionConfig? Cancel { get; set; }

    public PersistedFlowReactionConfig? TimeOut { get; set; }
}
