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

    workflowService,

    // Members that 031 and 065 name.
    // The names are configuration keys ("FeatureManagement:<name>"), which are read without regard
    // to case, so e.g. Offline and offline name the same toggle.

    Notes,

    Mail,

    Offline,

    Reminders,

    MapSnapshots,

    Sharing,

    Subscriptions,

    Templates,

    Workflows,

    RecentSearchCount,

    CHANGE,

    InflightSharing,

    Subscribe,

    Share,

    SET_SHOW_TOTAL_COUNT_WHILE_TYPING,

    UserHome_GetCardActionCards,

    UserHome_GetCardWithLatestChanges
}
