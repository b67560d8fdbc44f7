/*
 * A list of web event configs, tied by attribute to WebEventsConfig, adding no members.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(WebEventsConfig))]
public class PersistedWebEventsConfig : List<PersistedWebEventConfig>
{
}
