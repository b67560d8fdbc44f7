/*
 * Pairs the complete and cancel user actions, each new and enabled by default, and builds both
 * from a TaskActionsConfig.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class UserTaskActions
{
    public UserTaskAction Complete { get; set; } = new UserTaskAction();

    public UserTaskAction Cancel { get; set; } = new UserTaskAction();

    /// <summary>
    /// Passes config.Complete and config.Cancel straight to UserTaskAction.FromConfig.
    /// </summary>
    public static UserTaskActions FromConfig(TaskActionsConfig config) => new()
    {
        Complete = UserTaskAction.FromConfig(config.Complete),
        Cancel = UserTaskAction.FromConfig(config.Cancel)
    };
}
