/*
 * Storage shape of one user action button, tied by attribute to TaskActionConfig; Enabled defaults
 * to true, and the optional caption, description, color and icon start null.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(TaskActionConfig))]
public class PersistedTaskActionConfig
{
    public bool Enabled { get; set; } = true;
    public Dictionary<string, string>? Caption { get; set; }

    public Dictionary<string, string>? Description { get; set; }

    public string? Color { get; set; }

    public string? Icon { get; set; }
}
