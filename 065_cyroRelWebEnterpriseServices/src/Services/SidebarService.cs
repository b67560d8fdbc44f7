/*
 * Builds the sidebar for the current user: an ordered list of main navigation entries and a list
 * of sites. GetMainNavigation merges fixed default entries with configured entries by Id.
 * PrepareNavigationItems then hides entries by type, using the workflow flag, user settings,
 * feature toggles and licensing. The result goes through CheckConfigsAsync and is filtered by
 * Visible and sorted by Order. GetSites takes the items from ISidebarItemService and appends one
 * entry per offline folder, where an offline folder replaces any item with the same ItemUri.
 */
using cyroRel.API;
using cyroRel.Web.Common.Utils;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.FeatureManagement;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Services;

public class SidebarService : ISidebarService
{
    private static readonly ILogger logger = Log.ForContext<SidebarService>();
    /// <summary>
    /// The same array instance is given to the default upload entry and to every offline sidebar
    /// item, so a change to its contents through one item would show in all of them.
    /// </summary>
    private static readonly string[] shouldBeVisible = ["isAnyOnlineStatus"];
    private readonly IProvider provider;
    private readonly IConfigService configService;
    private readonly IPrincipalService principalService;
    private readonly ILocalizationService localizationService;
    private readonly IUserResolverService userResolverService;
    private readonly IOfflineService offlineService;
    private readonly IFeatureManager featureManager;
    private readonly ILicensingService licensingService;
    private readonly ISidebarItemService sidebarItemService;

    public SidebarService(IProvider provider, 
        IConfigService configService, 
        IPrincipalService principalService,
        ILocalizationService localizationService,
        IUserResolverService userResolverService,
        IOfflineService offlineService,
        IFeatureManager featureManager,
        ILicensingService licensingService,
        ISidebarItemService sidebarItemService)
    {
        this.provider = provider;
        this.configService = configService;
        this.principalService = principalService;
        this.localizationService = localizationService;
        this.userResolverService = userResolverService;
        this.offlineService = offlineService;
        this.featureManager = featureManager;
        this.licensingService = licensingService;
        this.sidebarItemService = sidebarItemService;
    }

    #region Navigation

    /// <summary>
    /// Return NavigationItem configuration. 
    /// Configuration can contains properties to overwrite default definition of NavigationItem.
    /// NavigationItem is show only if it is set for User.
    /// </summary>
    public async Task<IEnumerable<NavigationItemDTO>> GetMainNavigation(bool isWfEnabled, CancellationToken cancellationToken = default)
    {
        // NavigationItem definitions from Config
        var settings = new List<NavigationItemConfig>(configService.GeneralConfig.Sidebar?.MainNavigation?.Count ?? 0);
        // If Sidebar or MainNavigation is null, settings stays empty and only the defaults below
        // are used. Entries are taken through Clone() rather than added directly.
        configService.GeneralConfig.Sidebar?.MainNavigation?.ForEach(item => settings.Add(item.Clone()));

        // Default NavigationItem configuration
        var menuItem = new List<NavigationItemConfig>
        {
            new()
            {
                // These Ids are the keys that configured entries match on to override a default. A
                // configured entry with any other Id is added as an extra item.
                Id = "home",
                Type = NavigationItemType.Home
            },
            new()
            {
                Id = "news",
                Type = NavigationItemType.News
            },
            new()
            {
                Id = "wf",
                Type = NavigationItemType.Wf
            },
            new()
            {
                Id = "search",
                Type = NavigationItemType.Search,
            },
            new()
            {
                Id = "searchResult",
                Type = NavigationItemType.SearchResult,
            },
            new()
            {
                Id = "upload",
                Type = NavigationItemType.Upload,
                ShouldBeVisible = shouldBeVisible
            },
            new()
            {
                Id = "report",
                Type = NavigationItemType.Report
            },
            new()
            {
                Id = "review",
                Type = NavigationItemType.Review,
            }
        };

        // Merge default configuration with configuration from configService 
        var navigationSetting = menuItem.ToDictionary(config => config.Id);
        // Configured entries with the same Id are applied in list order, so the last one wins for
        // each copied property. A null Id makes TryGetValue throw ArgumentNullException.
        foreach (var setting in settings)
        {
            if (!navigationSetting.TryGetValue(setting.Id, out var navigationItem))
            {
                // An unknown Id adds the configured entry as is, keeping its own Type. Only types
                // handled in PrepareNavigationItems get extra checks.
                navigationItem = setting;
                navigationSetting.Add(setting.Id, setting);
            }
            else
            {
                // On a match, Id and Type stay from the default, and the properties below are
                // copied as they are, nulls included. For example, a configured "upload" entry
                // without ShouldBeVisible clears the default's shouldBeVisible.
                navigationItem.Visible = setting.Visible;
                navigationItem.Order = setting.Order;
                navigationItem.Icon = setting.Icon;
                navigationItem.Title = setting.Title;
                navigationItem.Description = setting.Description;
                navigationItem.Href = setting.Href;
                navigationItem.CommandAction = setting.CommandAction;
                navigationItem.ShouldBeVisible = setting.ShouldBeVisible;
                navigationItem.Groups = setting.Groups;
            }
        }

        // Prepare visible Items
        var items = await (await PrepareNavigationItems(navigationSetting.Values.ToList(), isWfEnabled)).CheckConfigsAsync(localizationService, principalService, cancellationToken: cancellationToken);
        // The DTO's Title and Description come from Name and Desc, not from the config's Title and
        // Description properties.
        return items.Where(navigationItem => navigationItem.Visible)
            .OrderBy(navigationItem => navigationItem.Order)
            .Select(navigationConfig =>
                new NavigationItemDTO
                {
                    Id = navigationConfig.Id,
                    Type = navigationConfig.Type,
                    Icon = navigationConfig.Icon,
                    Title = navigationConfig.Name,
                    Description = navigationConfig.Desc,
                    Href = navigationConfig.Href,
                    CommandAction = navigationConfig.CommandAction,
                    ShouldBeVisible = navigationConfig.ShouldBeVisible
                })
            .ToList();
    }

    /// <summary>
    /// Check visibility of Navigation items and prepare them based on type.
    /// </summary>
    private async Task<IList<NavigationItemConfig>> PrepareNavigationItems(List<NavigationItemConfig> items, bool isWfEnabled)
    {
        logger.LogDebug("Prepare {count} NavigationItems", items.Count);
        var returnList = new List<NavigationItemConfig>();
        // Visible and Href are changed on the Clone() results collected in returnList, and that
        // list is what is returned.
        items.ForEach(i => returnList.Add(i.Clone()));
        // The user is used only in the log messages below.
        var currentUser = await provider.U.GetCurrentUser();
        // Entries that configuration already hid are skipped, so their feature, license and
        // setting checks are not run. Types without a case, such as home, news or search, pass
        // through unchanged.
        foreach (var navigationItem in returnList.Where(a => a.Visible))
        {
            switch (navigationItem.Type)
            {
                case NavigationItemType.Wf:
                    // Workflows depend only on the caller's flag; no user or feature check is made
                    // here.
                    if (!isWfEnabled)
                    {
                        logger.LogInformation("Hiding {navigationItem}. Workflows are not visible for User {user}.", navigationItem, currentUser.Name);
                        navigationItem.Visible = false;
                    }
                    break;
                // Both conditions must hold: the user's WorkflowReport setting and the Subscribe
                // feature. The feature is queried only when the setting already allows the report.
                case NavigationItemType.Report:
                    var userSetting = provider.GetUserSettings(userResolverService.User);
                    var isWfReportVisible = userSetting.IsVisible(Nornenia.Unify.Common.SettingsName.WorkflowReport);
                    if (isWfReportVisible)
                    {
                        isWfReportVisible = await featureManager.IsEnabledAsync(FeatureToggle.Subscribe);
                    }

                    if (!isWfReportVisible)
                    {
                        logger.LogInformation("Hiding {navigationItem}. Workflow Reports are not visible for User {user}.", navigationItem, currentUser.Name);
                        navigationItem.Visible = false;
                    }
                    else
                    {
                        // A visible report entry always gets its link from the user's WfReportUri
                        // setting, replacing any configured Href.
                        navigationItem.Href = provider.GetUserSetting(userResolverService.User, Nornenia.Unify.Common.SettingsName.WfReportUri);
                    }

                    break;
                case NavigationItemType.Upload:
                    if (!await licensingService.AllowEdit())
                    {
                        logger.LogInformation("Hiding {navigationItem}. License does not allow edit.", navigationItem);
                        navigationItem.Visible = false;
                    }

                    break;
                case NavigationItemType.CommandAction:
                    // A missing Title or CommandAction hides the entry, but the Props handling
                    // below still runs whenever CommandAction and its Props exist.
                    if (navigationItem.Title == null || navigationItem.CommandAction == null)
                    {
                        logger.LogInformation("Hiding {navigationItem}. Missing property commandAction or title.", navigationItem);
                        navigationItem.Visible = false;
                    }

                    if (navigationItem.CommandAction?.Props != null)
                    {
                        navigationItem.CommandAction.Props.FixBooleanConversion();
                        // An existing "title" prop is kept. Only when it is absent is the
                        // localized Title added.
                        if (!navigationItem.CommandAction.Props.ContainsKey("title") && navigationItem.Title != null)
                        {
                            navigationItem.CommandAction.Props.Add("title", localizationService.Get(navigationItem.Title));
                        }
                    }

                    break;
                case NavigationItemType.Review:
                    // Review stays visible if at least one of Share or Subscribe is enabled.
                    if (!await featureManager.IsEnabledAsync([FeatureToggle.Share, FeatureToggle.Subscribe], LogicalOperator.Or))
                    {
                        logger.LogInformation("Hiding {navigationItem}. Share and Subscription services are not enabled.", navigationItem);
                        navigationItem.Visible = false;
                    }
                    break;
            }
        }

        return returnList;
    }

    #endregion

    #region Sites

    /// <summary>
    /// Returns an empty list when there is no offline service, the Offline feature is off, or there
    /// are no offline items. Sites are fetched before those checks in every case.
    /// </summary>
    private async Task<IEnumerable<SidebarItemDTO>> getSidebarOfflineItems()
    {
        var returnList = new List<SidebarItemDTO>();
        var sites = await provider.U.GetSiteItems();
        if (offlineService != null && await featureManager.IsEnabledAsync(FeatureToggle.Offline.ToString()))
        {
            var offlineItems = await offlineService.GetOfflineItems();
            if (offlineItems is not null && offlineItems.Any())
            {
                foreach (var offlineItem in offlineItems)
                {
                    // Folders are loaded one at a time. A Failure result aborts the whole list by
                    // throwing ApiException. Any other result continues, and a null Result leaves
                    // Caption and WebDavName null.
                    var folderTask = await provider.U.FolderItem_GetWithLinksAsync(offlineItem.ItemUri);
                    if (folderTask.OperationResult == HierarchyProviderOperationResult.Failure)
                    {
                        throw new ApiException(folderTask.Exception, LoggingEvents.HierarchyProviderFolderWithLinksError);
                    }

                    // The site is matched by the folder's SiteId. With no match, SiteType keeps
                    // its default value.
                    var site = sites.FirstOrDefault(site => site.HierarchyId == folderTask.Result?.SiteId);
                    returnList.Add(new SidebarItemDTO
                    {
                        Id = offlineItem.Id,
                        Source = SidebarItemDTO.SidebarItemSource.PersonalSites,
                        Caption = folderTask.Result?.WebDavName,
                        ItemUri = offlineItem.ItemUri,
                        WebDavName = folderTask.Result?.WebDavName,
                        SiteType = site == null ? default : site.SiteType.ToDto(),
                        ViewName = provider.U.IsMailbox(offlineItem.ItemUri) ? ViewName.mailbox : ViewName.Default,
                        ShouldBeVisible = shouldBeVisible,
                        Mini = true
                    });
                }
            }
        }

        return returnList;
    }

    /// <summary>
    /// Returns list of navigation sites available to the current user.
    /// </summary>
    public async Task<IEnumerable<SidebarItemDTO>> GetSites(CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace();
        // The items are materialized into a list so that entries can be removed and appended
        // below.
        var sidebarItems = (await sidebarItemService.GetItems(cancellationToken)).ToList();
        var sidebarOfflineItems = await getSidebarOfflineItems();
        foreach (var offlineItem in sidebarOfflineItems)
        {
            // ItemUri is compared ignoring case, so "Docs/A" and "docs/a" count as the same item.
            // Only the first match is removed.
            var duplicatedItem = sidebarItems.FirstOrDefault(i => i.ItemUri.Equals(offlineItem.ItemUri, StringComparison.OrdinalIgnoreCase));
            if (duplicatedItem != null) 
            {
                sidebarItems.Remove(duplicatedItem);
            }

            // The offline entry is appended at the end. A replaced item therefore moves from its
            // original position to the end of the list.
            sidebarItems.Add(offlineItem);
        }

        return sidebarItems;
    }

    #endregion
}
