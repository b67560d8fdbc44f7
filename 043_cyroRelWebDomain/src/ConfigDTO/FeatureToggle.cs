namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Member names are lower camel case, so their text form matches the names used in configuration
/// and JSON as written.
/// </summary>
public enum FeatureToggle
{
    archiveTargetsWithItemFlows,

    archiveFirstClassifyLater,

    homeActions,

    mailService,

    noteService,

    offline,

    rasterMapService,

    reminderService,

    retentionLabel,

    searchCalendar,

    searchAsYouType,

    searchStatistics,

    searchAdvanced,

    swagger,

    shareService,

    subscriptionService,

    templateService,

    uppyLexmark,

    workflowService
}
