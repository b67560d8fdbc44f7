/*
 * Runtime form of one user action button, built from a TaskActionConfig; enabled by default, with
 * empty caption and description maps rather than the en/de placeholders.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class UserTaskAction
{
    public bool Enabled { get; set; } = true;

    public Dictionary<string, string> Caption { get; set; } = [];

    public Dictionary<string, string> Description { get; set; } = [];

    public string? Color { get; set; }

    public string? Icon { get; set; }

    /// <summary>
    /// Reads each config member directly, with no null check on config.
    /// </summary>
    public static UserTaskAction FromConfig(TaskActionConfig config) => new()
    {
        Enabled = config.Enabled,
        Caption = config.Caption,
        Description = config.Description,
        Color = config.Color,
        Icon = config.Icon
    };
}
