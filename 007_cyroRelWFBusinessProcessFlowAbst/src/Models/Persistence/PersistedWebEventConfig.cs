/*
 * Storage shape of one web call for a named event, tied by attribute to WebEventConfig, defaulting
 * to method "post" and to HaltOnError true.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(WebEventConfig))]
public class PersistedWebEventConfig
{
    public string Event { get; set; }
    public Uri Url { get; set; }
    public string Method { get; set; } = "post";

    public bool HaltOnError { get; set; } = true;
}
