/*
 * Names the configurable settings. Members up to AlternateMirrorForLongPathNames,
 * cyroRelArchiveDisplayFilesLongPathAlternateMirror, cyroRelWebApiUrl and LOGIN_CACHE carry a
 * SettingInfo attribute. That attribute holds a description, the ORed SettingsLevel values the
 * member is tagged with, and a boolean. The attributed run up to PurgeRequestAuditLocation is
 * numbered implicitly from 0 to 71. Every member after it has an explicit number, and some values
 * between them are unused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nornenia.Unify.Common
{
    public enum SettingsName
    {
        /// <summary>
        /// Implicitly 0 and there is no NotSet member, so default(SettingsName) and any unassigned
        /// field of this type read as this setting.
        /// </summary>
        [SettingInfo("Visibility of GlobalSite Area", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        GlobalSiteAreaVisibility,
        [SettingInfo("Visibility of MySite Area", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        MySiteAreaVisibility,
        [SettingInfo("Visibility of RecycleBin Area", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        RecycleBinAreaVisibility,
        [SettingInfo("Visibility of SharedSite Area", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SharedSiteAreaVisibility,
        /// <summary>
        /// Value 4; the five area visibility members share identical levels, Admin and Tenant, and
        /// differ only in their descriptions.
        /// </summary>
        [SettingInfo("Visibility of Mailbox Area", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        MailBoxAreaVisibility,

        /// <summary>
        /// The path members take 5 to 7 and are tagged Admin and Tenant only; ShellSyncInterval at
        /// 8 is the first member that also carries SettingsLevel.User.
        /// </summary>
        [SettingInfo("Local Watch Path, where the Sync watches for changes", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        LocalWatchPath,
        [SettingInfo("Local Mirror Path, where all locally downloaded files are stored", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        LocalMirrorPath,
        [SettingInfo("Template for the Local Plugins Path, where all Plugins which are loaded from the Client are saved", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        LocalPluginsPath,
        [SettingInfo("Shell Sync Interval, how long the Sync should sleep before checking again if there should be something synced", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ShellSyncInterval,

        /// <summary>
        /// The WebDav group takes 9 to 11. The member names mix WebDav and Webdav, and Enum.Parse
        /// without ignoreCase treats those spellings as different.
        /// </summary>
        [SettingInfo("File types which should be opened with webdav", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WebDavExtensions,
        [SettingInfo("File types which should be opened with webdav directly using the associated application", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WebdavDirectOpen,
        [SettingInfo("If the URL to open that file with webdav should use the QuickEdit function", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WebDavShortUrl,

        /// <summary>
        /// Offline_DiskUsageLimit (12) and Offline_DiskCleanupFrequency (13) are both tagged down
        /// to User level. Per their descriptions, one value is in megabytes and the other in
        /// minutes.
        /// </summary>
        [SettingInfo("ShellSync Max. disk space to use (MB) when syncing offline files", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        Offline_DiskUsageLimit,
        [SettingInfo("Frequency in minutes, in which Sync calls the Disk Cleanup", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        Offline_DiskCleanupFrequency,

        /// <summary>
        /// The branding pair takes 14 and 15 and is tagged Admin and Tenant only.
        /// </summary>
        [SettingInfo("Branding Logo Hyperlink", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        BrandingLogoHyperlink,
        [SettingInfo("Branding Logo Image", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        BrandingLogoFileName,

        /// <summary>
        /// The reporting members take 16 to 18, all Admin and Tenant only.
        /// </summary>
        [SettingInfo("Visibility of the RibbonGroup Reporting", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        ReportGroupVisibility,
        [SettingInfo("Report URL which is opened", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        ReportPortalUrl,
        [SettingInfo("Checkbox if the report URL should be opened in the default browser", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        ReportOpenPortalUrlExternal,

        /// <summary>
        /// SearchResultPageSize (19) is the only member of the search block tagged with User. The
        /// two Default members below add Site instead, and the remaining search members stay Admin
        /// and Tenant.
        /// </summary>
        [SettingInfo("How many results to return in search result (FT)", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        SearchResultPageSize,
        [SettingInfo("Default contextors, are shown during typing in the searchbox", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site, false)]
        SearchDefaultContextors,
        [SettingInfo("Default sort by common names, are shown in the ribbon group Sorting", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site, false)]
        SearchDefaultSorting,
        [SettingInfo("Maximum number of search contextors which are shown during typing in the searchbox", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SearchMaxContextorValues,
        /// <summary>
        /// SearchIndexUser, SearchIndexPass and SearchIndexUrl take 23 to 25; SearchIndexNames is
        /// 26 and SearchTimeResolution 27.
        /// </summary>
        [SettingInfo("The user which is used to connect to elasticsearch.", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SearchIndexUser,
        [SettingInfo("The password of the user which is used to connect to elasticsearch", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SearchIndexPass,
        [SettingInfo("The URL to the elasticsearch server", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SearchIndexUrl,
        [SettingInfo("All configured indexnames. Mapping between indexname and hierarchyids", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SearchIndexNames,
        [SettingInfo("Precision of all dates when indexed", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        SearchTimeResolution,

        /// <summary>
        /// The archive dialog block takes 28 to 31. The selected form and apply-to-all members add
        /// User, while ArchiveDialogAsyncClassification adds Site instead.
        /// </summary>
        [SettingInfo("Show ArchiveDialog or always directly archive to specified ItemUri", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        ArchiveDialogDirectItemUri,
        [SettingInfo("The preselected form in the ArchiveDialog", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ArchiveDialogSelectedSearchForm,
        [SettingInfo("If the Apply To All Checkbox in the Assignment Window should be checked by default", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ArchiveDialogApplyToAll,
        [SettingInfo("When multiple files are archived together, if the classification should be done asynchronously", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site, false)]
        ArchiveDialogAsyncClassification,

        /// <summary>
        /// The classification block takes 32 to 34, each member tagged Admin, Tenant and User.
        /// </summary>
        [SettingInfo("If the Apply To All Checkbox in the Classification and Assignment Window should be checked by default", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ClassificationApplyToAll,
        [SettingInfo("If the Apply To All Checkbox in the Classification Window should be checked by default", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ClassificationPostDelete,
        [SettingInfo("If the Classification Window should be shown when the folder have the default format applied", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ClassificationShowDefaultFormatForCreate,

        /// <summary>
        /// DocListPagingEnabled (35) is the first member in declaration order tagged with
        /// SettingsLevel.Format.
        /// </summary>
        [SettingInfo("If the DocList should be with Paging(Virtualized)", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format, false)]
        DocListPagingEnabled,

        /// <summary>
        /// FileComparerPath and FileComparerParam take 36 and 37, both tagged down to User.
        /// </summary>
        [SettingInfo("FileComparer Tool Path", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        FileComparerPath,
        [SettingInfo("FileComparer Tool Parameters", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        FileComparerParam,

        /// <summary>
        /// LayoutSaveUserFolder (38) is the only member tagged with both Site and User.
        /// </summary>
        [SettingInfo("If the Layout for each folder and user should be automatically saved", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.User, false)]
        LayoutSaveUserFolder,

        [SettingInfo("If checked then the RibbonGroup Skype is hidden", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        HideSkypeInRibbonGroup,

        /// <summary>
        /// The workflow block starts here at 40. Members 40 to 47 are tagged Admin and Tenant only.
        /// </summary>
        [SettingInfo("Visibility of the Workflow Ribbon Group", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFActivate,
        [SettingInfo("HSService URL which the cyroRel Server uses to connect to Axon.ivy HSService", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFHSServiceUrl,
        [SettingInfo("Server URL where the Axon.ivy Webserver is running", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFServerUrl,
        /// <summary>
        /// Per their descriptions, WFApps and WFNoSecurityCheck store comma separated lists in one
        /// value.
        /// </summary>
        [SettingInfo("All Apps as a comma separated list", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFApps,
        [SettingInfo("PortalConnector URL which the cyroRel Server uses to connect to Axon.ivy PortalConnector", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFPortalConnectorUrl,
        [SettingInfo("Complete URL to the Workflow Portal", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFPortal,
        [SettingInfo("When checked, then all Workflow related URLs are opened in the locally configured default browser", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFOpenInDefaultBrowser,
        [SettingInfo("Comma separated list of GUID's for which no rights check should be done", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        WFNoSecurityCheck,

        /// <summary>
        /// WFMenuVisibility (48) is the one workflow member that also takes Site and Format. Per
        /// its description, leaving it unset applies no filter to the menu.
        /// </summary>
        [SettingInfo("Comma separated list of Workflow GUID's, if set only this Workflows will be shown in the Context menu", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format, false)]
        WFMenuVisibility,

        /// <summary>
        /// The tree block takes 49 to 52; the sort field and direction carry every level from Admin
        /// down to Format.
        /// </summary>
        [SettingInfo("Tree sort field: a Columnname from the *_FOLDERS table", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format, false)]
        TreeSortFieldName,
        [SettingInfo("Tree sort direction for the defined field", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format, false)]
        TreeSortIsAscending,
        /// <summary>
        /// TreeLoadChildren (51) is tagged only Format and Folder. It is the first member without
        /// Admin and Tenant.
        /// </summary>
        [SettingInfo("If the folder children should be loaded automatically", SettingsLevel.Format | SettingsLevel.Folder, false)]
        TreeLoadChildren,

        /// <summary>
        /// TreeFolderVisibility (52) is the only member whose third SettingInfo argument is true.
        /// It is tagged Site, Format and Folder, again without Admin or Tenant.
        /// </summary>
        [SettingInfo("If the folder can be expanded by the chosen group", SettingsLevel.Site | SettingsLevel.Format | SettingsLevel.Folder, true)]
        TreeFolderVisibility,

        /// <summary>
        /// UriPreferredClient and EmailPreferredClient take 53 and 54, each tagged down to User.
        /// </summary>
        [SettingInfo("Which Client should be preferred opened", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        UriPreferredClient,

        [SettingInfo("Which Mail Client should be used when doing any Send E-Mail action", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        EmailPreferredClient,

        /// <summary>
        /// CleanupKeepVersionType (55) and CleanupKeepVersionCount (56) form a pair, since the
        /// count is read according to the type per their descriptions. Both carry all five levels
        /// from Admin to Folder.
        /// </summary>
        [SettingInfo("Type of how many x(CleanupKeepVersionCount) should be kept", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format | SettingsLevel.Folder, false)]
        CleanupKeepVersionType,
        [SettingInfo("Number for type (CleanupKeepVersionType) of how many should be kept", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format | SettingsLevel.Folder, false)]
        CleanupKeepVersionCount,

        /// <summary>
        /// The email archive block takes 57 to 60; the first three add User, while
        /// EmailRestoreEnvironments stays Admin and Tenant.
        /// </summary>
        [SettingInfo("Show ArchiveDialog after eMail was sent", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        EmailArchiveOnSent,
        [SettingInfo("List of Domains where ArchiveDialog should not be shown after eMail was sent", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        EmailArchiveOnSentDomains,
        [SettingInfo("Category for ArchiveDialog for eMails", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        EmailPostArchiveCategory,
        [SettingInfo("List of different Environments, where the client searches for the mail to restore", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        EmailRestoreEnvironments,

        /// <summary>
        /// The preview block takes 61 to 63; only the file-type list omits User.
        /// </summary>
        [SettingInfo("File types which should be opened in the integrated Image viewer in the Preview window", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        PreviewFileTypesOpenInImageViewer,

        [SettingInfo("Whether the Preview window should close automatically on focus lost", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        PreviewPinned,
        [SettingInfo("Whether the Preview window shows the notes or hides them", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        PreviewShowNotes,

        /// <summary>
        /// The reminder flags take 64 to 66, each tagged down to User.
        /// </summary>
        [SettingInfo("If a reminder should be sent by email", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ReminderByMail,
        [SettingInfo("If a new created reminder should be added to the outlook tasks", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ReminderByTask,
        [SettingInfo("If a new created reminder should be added to the outlook calendar", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        ReminderByCalendar,

        /// <summary>
        /// DBQueryHints (67) and DBQueryFolderHints (68) are the document and folder counterparts
        /// and carry the same five levels.
        /// </summary>
        [SettingInfo("List of hints for default/custom sorts and for getting the document count used in the document DB search", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format | SettingsLevel.Folder, false)]
        DBQueryHints,

        [SettingInfo("List of hints for default/custom sorts and for getting the folder count used in the folder DB search", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.Site | SettingsLevel.Format | SettingsLevel.Folder, false)]
        DBQueryFolderHints,

        /// <summary>
        /// The purge request block takes 69 to 71; PurgeRequestAuditLocation ends the implicit run
        /// at 71.
        /// </summary>
        [SettingInfo("The folder (itemUri) where purge requests are created", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        PurgeRequestFolder,
        [SettingInfo("The workflow to confirm a purge request", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        PurgeRequestWorkflow,
        [SettingInfo("The default audit location (itemUri) of a purge requests.", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        PurgeRequestAuditLocation,

        /// <summary>
        /// The explicit 72 equals the next implicit value. Adding one member anywhere above would
        /// make PurgeRequestAuditLocation 72 as well, so two names would share a value. Removing
        /// one would leave 71 unused.
        /// </summary>
        [SettingInfo("True to use the alternate(short) path for long paths in the cyroRel.Mirror.", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        AlternateMirrorForLongPathNames = 72,

        // members 035 (AlternativeMirrorForLongPathNamesReader, Extensions) uses
        [SettingInfo("The alternate mirror setting for long path names that the cyroRel archive display reads.", SettingsLevel.Admin | SettingsLevel.Tenant | SettingsLevel.User, false)]
        cyroRelArchiveDisplayFilesLongPathAlternateMirror = 73,
        /// <summary>
        /// Value 74; 72 to 75 are the only members with both an explicit number and a SettingInfo
        /// attribute.
        /// </summary>
        [SettingInfo("The base url of the cyroRel web api.", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        cyroRelWebApiUrl = 74,

        // member 049 (cyroRel.Sync /cleanup) reads: the folder of the login cache that the cleanup batch removes
        [SettingInfo("Folder of the login cache (environment variables allowed) that cyroRel.Sync /cleanup removes; empty = none", SettingsLevel.Admin | SettingsLevel.Tenant, false)]
        LOGIN_CACHE = 75,
        // members cyroRel.Forms (003) names (AdminFolderViewModel, ArchiveProcessor, AssignmentViewModel, AssignmentWindow.xaml, DisplayContextorDDViewModel, DocumentShare, DocumentStartWFQuick, DuplicatesViewModel, ElementTreeNodeVisual, FolderEditAttributes, FolderShare, FolderStartWFQuick and 9 more)
        SkyBoxWFPortalURL = 76,
        /// <summary>
        /// Like SkyBoxWFPortalURL above, this member and every later one has no SettingInfo, so a
        /// reflection lookup of that attribute on them returns null.
        /// </summary>
        SearchViewFields = 77,
        BucketCountInDropDown = 78,
        /// <summary>
        /// Value 82; 79 to 81 are skipped. Casting those numbers yields an unnamed value for which
        /// Enum.IsDefined returns false.
        /// </summary>
        ApprovalFeedbackNotifications = 82,
        NotificationsOnAssignment = 83,
        /// <summary>
        /// SettingsNameHo, SettingsNameInbox and SettingsNameSentMail take 87 to 89 after 84 to 86
        /// are skipped.
        /// </summary>
        SettingsNameHo = 87,
        SettingsNameInbox = 88,
        SettingsNameSentMail = 89,
        DuplicateDocumentsSearchPaths = 90,
        FilterForWorkflows = 91,
        ReRightWorkflows = 92,
        DocManagement = 93,
        /// <summary>
        /// IMPORT_TARGET (98) and DIRECT_DOWNLOAD_EXTENSIONS keep their upper-case spelling, so
        /// ToString() and case-sensitive parsing use it exactly as written.
        /// </summary>
        IMPORT_TARGET = 98,
        Import_TemporaryFolder_Path = 99,
        PredefinedTargetItemUri = 101,
        /// <summary>
        /// The Ribbon_Home members are not contiguous: 102 to 104 here, then 109 after
        /// PurgeMailAfterwards, ArchiveMultipleSaveAsZip and ShowClassificationWindowForEachFolder
        /// take 105 to 107.
        /// </summary>
        Ribbon_Home_Create_Group = 102,
        Ribbon_Home_Organize_Group = 103,
        Ribbon_Home_Share_Element_Button = 104,
        PurgeMailAfterwards = 105,
        ArchiveMultipleSaveAsZip = 106,
        ShowClassificationWindowForEachFolder = 107,
        Ribbon_Home_Open_Offline_Mail_Button = 109,
        /// <summary>
        /// Jumps from 109 to 116, leaving 110 to 115 unused.
        /// </summary>
        WF_Home_Url = 116,
        SwitchWorkflowStartComponentPath = 117,
        SwitchWorkflowProposalsComponentPath = 118,
        HideShare = 119,
        /// <summary>
        /// VirtualizeUI (124) and Virtualization (126) are separate values despite the similar
        /// names.
        /// </summary>
        VirtualizeUI = 124,
        DeleteSource = 125,
        Virtualization = 126,
        ItemExpander = 128,
        DIRECT_DOWNLOAD_EXTENSIONS = 131,
        MaximumResultsPopout = 135,
        Search_TermsAggregation_Categories = 136,
        SortingFields = 137,
        // members cyroRel.Web.EnterpriseServices (065) names (Provider, FolderService, SearchService, SidebarService, SidebarItemService, AxonIvyWorkflowProvider)
        CalendarSettings = 140,
        /// <summary>
        /// Value 142; 141 is skipped after CalendarSettings at 140, and 143 and 144 are skipped
        /// before HIERARCHY_EXPAND_LOCK.
        /// </summary>
        DashboardSettings = 142,
        HIERARCHY_EXPAND_LOCK = 145,
        RecycleBinSettings = 146,
        ReportsSettings = 147,
        SORT_BUCKETS = 148,
        SORT_BUCKET_COUNT = 149,
        SearchScopeData = 150,
        TasksSettings = 151,
        WfReportUri = 152,
        WorkflowReport = 153,
        /// <summary>
        /// The leading underscore is part of these two names (154 and 155), so ToString() returns
        /// it too.
        /// </summary>
        _AxonIvyPortalUrl = 154,
        _AxonIvyStartCriteria = 155,
        // members cyroRel.Shell (052) names (Root)
        eAllGSFolders = 156,
        eConfFolder = 157,
        eAllProcessFolders = 158,
        /// <summary>
        /// Value 159 is the highest in the enum, so an appended member needs at least 160 to stay
        /// unique.
        /// </summary>
        eAllGSRFileTypes = 159,

    }
}
