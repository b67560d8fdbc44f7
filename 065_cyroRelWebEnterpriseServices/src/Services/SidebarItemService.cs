/*
 * Builds the sidebar entries for the current user and caches them in memory for fifteen minutes.
 * GetItems starts from the user's site items, which are filtered by user settings and by library
 * rights. It uses them as they are, or, when the general configuration lists sidebar items, merges
 * them with per-call clones of those items that pass group, permission and site-type checks. A
 * configured item either names a site by SiteType or WebDavName, or points at an ItemUri that is
 * looked up in the hierarchy. The result is de-duplicated by ItemUri, given caption fallbacks and
 * optionally sorted.
 */
#pragma warning disable S2139 // Development aid: Rethrow not needed - will just print some more logs (during DEBUG/TRACE only)

using cyroRel.API;

using cyroRel.Web.Domain.DTO;

using Nornenia.Security;

#nullable enable
using Serilog;
using cyroRel.Web.Domain;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.Unify.Common;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace cyroRel.Web.EnterpriseServices.Services;

public class SidebarItemService : ISidebarItemService
{
    private static readonly ILogger logger = Log.ForContext<SidebarItemService>();

    private readonly IProvider provider;
    private readonly IConfigService configService;
    private readonly IMemoryCache memoryCache;
    private readonly IPrincipalService principalService;
    private readonly ILocalizationService localizationService;
    private readonly IUserResolverService userResolverService;

    public SidebarItemService(IProvider provider, IConfigService configService, IMemoryCache memoryCache, IPrincipalService principalService, ILocalizationService localizationService, IUserResolverService userResolverService)
    {
        this.provider = provider;
        this.configService = configService;
        this.memoryCache = memoryCache;
        this.principalService = principalService;
        this.localizationService = localizationService;
        this.userResolverService = userResolverService;
    }

    public async Task<IEnumerable<SidebarItemDTO>> GetItems(CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace();
        // The cache key is built from the user's name, so each user gets an own entry. When the
        // name is null the key is just "sites_", and all such requests share that one entry.
        return await memoryCache.GetOrCreateAsync("sites_" + userResolverService.User?.Identity?.Name, async (entry) =>
        {
            try
            {
                entry.AbsoluteExpiration = DateTime.Now.AddMinutes(15);

                var allSiteItems = await getCurrentUsersSiteItems();
                List<SidebarItemDTO> sidebarItemDTOs;

                //
                // Check if the configuration has items.
                // If no items are configured, simply create newly built sidebar based on all site items.
                //
                if (configService.GeneralConfig.Sidebar?.Items?.Count > 0)
                {
                    sidebarItemDTOs = new List<SidebarItemDTO>();

                    // if not replace option is set add the default sidebar items -> normal behavior
                    if (!configService.GeneralConfig.Sidebar.Replace)
                    {
                        // GroupBy below keeps the first DTO per ItemUri, and these defaults are
                        // added before any configured item. So with Replace off, a configured
                        // entry whose ItemUri matches a site item does not take that site item's
                        // place.
                        sidebarItemDTOs.AddRange(allSiteItems.Select(si => si.FromSiteItem()));
                    }

                    // iterate all config items an build the sidebar
                    var itemsToCreate = await getPreparedSidebarItemConfigs();

                    // Visible here is the group-membership result set by
                    // getPreparedSidebarItemConfigs, not the raw configuration flag. OrderBy is
                    // stable, so items with equal Order keep their configured sequence.
                    foreach (var configItem in itemsToCreate.Where(item => item.Visible).OrderBy(item => item.Order))
                    {
                        // SiteType or ItemUri not provided
                        if (string.IsNullOrEmpty(configItem.ItemUri))
                        {
                            // Throws ApiException (400) when the item has neither SiteType nor
                            // WebDavName, or names an unknown WebDavName. Returns null when a
                            // SiteType is given but the user's filtered site list has no site of
                            // that type.
                            var siteItem = getSiteItemOrThrow(configItem, allSiteItems);
                            if (siteItem == null)
                            {
                                logger.LogDebug("{user} has no access to {siteType} - skipping", provider.U.GetCurrentUserSync().Name, configItem.SiteType);
                                continue;
                            }

                            sidebarItemDTOs.Add(getSidebarItemWithDefaults(siteItem, configItem));
                            continue;
                        }

                        // The permission check runs before skipOnMissingConfiguration. That method
                        // also writes the resolved SiteType onto the clone, and
                        // getSidebarItemWithDefaults later uses it to choose the ViewName.
                        if (await skipOnMissingPermissions(configItem))
                        {
                            continue;
                        }

                        if (skipOnMissingConfiguration(configItem, allSiteItems))
                        {
                            continue;
                        }

                        sidebarItemDTOs.Add(await getSidebarItemWithDefaults(configItem));
                    }
                }
                else
                {
                    sidebarItemDTOs = allSiteItems.Select(si => si.FromSiteItem()).ToList();
                }

                // GroupBy keeps groups in order of first appearance, so the configured Order and
                // the defaults-first placement survive de-duplication. Entries still lacking a
                // caption fall back to their WebDavName.
                var distinctDtos = sidebarItemDTOs
                    .GroupBy(dto => dto.ItemUri) // remove possible duplicates
                    .Select(group =>
                    {
                        var first = group.First();
                        first.Caption ??= first.WebDavName;
                        return first;
                    });

                return maybeReturnSortedByTitle(distinctDtos);
            }
            catch (NullReferenceException ex)
            {
                logger.LogError(ex, "NullReferenceException while creating sidebar items cache");
                return Array.Empty<SidebarItemDTO>();
            }
        });
    }

    private async Task<List<SiteItem>> getCurrentUsersSiteItems()
    {
        List<SiteItem> allSiteItems = await provider.U.GetSiteItems();

        // Sorts by the numeric value of SiteType, so sites keep the enum's order. Later removals
        // and the appended RecycleBin do not re-sort.
        var siteItems = allSiteItems.OrderBy(s => (int)s.SiteType).ToList();

        var userSettings = provider.GetUserSettings(userResolverService.User);

        // Remove Calendar site if required
        if (!userSettings.IsVisible(SettingsName.CalendarSettings))
            siteItems.RemoveAll(s => s.SiteType == HierarchySiteType.Calendar);

        // Remove Dashboard site if required
        if (!userSettings.IsVisible(SettingsName.DashboardSettings))
            siteItems.RemoveAll(s => s.SiteType == HierarchySiteType.Dashboard);

        // Remove Reports site if required
        if (!userSettings.IsVisible(SettingsName.ReportsSettings))
            siteItems.RemoveAll(s => s.SiteType == HierarchySiteType.Reports);

        // Remove Tasks site if required
        if (!userSettings.IsVisible(SettingsName.TasksSettings))
            siteItems.RemoveAll(s => s.SiteType == HierarchySiteType.TaskManagement);

        // Remove the RecycleBin if not allowed
        if (!userSettings.IsVisible(SettingsName.RecycleBinSettings))
        {
            siteItems.RemoveAll(s => s.SiteType == HierarchySiteType.RecycleBin);
        }
        else
        {
            // Add RecycleBin, if not existing yet
            if (!siteItems.Any(s => s.SiteType == HierarchySiteType.RecycleBin))
            {
                // Adds a RecycleBin entry only when the setting makes it visible and the provider
                // did not return one. It is appended after the sorted items.
                siteItems.Add(new SiteItem("RECYCLEBIN", "recycleddocuments", HierarchySiteType.RecycleBin));
            }
        }

        // remove library sites the user has no rights for
        foreach (var item in await Task.WhenAll(siteItems
            .Where(s => s.SiteType == HierarchySiteType.EaflLibrary)
            .Select(async site => new
            {
                Site = site,
                IsAllowed = (
                    await provider.U.Security_IsAllowedAsync(
                        site.ItemUri,
                        FolderRights.HasDeletedAccess
                    )
                ).Result,
            })
            .ToArray()))
        {
            if (!item.IsAllowed)
            {
                siteItems.Remove(item.Site);
            }
        }

        return siteItems;
    }

    private SiteItem? getSiteItemOrThrow(SidebarItemConfig configItem, List<SiteItem> allSiteItems)
    {
        SiteItem? siteItem = null;

        if (configItem.SiteType == HierarchySiteTypeDTO.NotSet)
        {
            if (string.IsNullOrEmpty(configItem.WebDavName))
            {
                throw new ApiException(LoggingEvents.SidebarItemService, StatusCodes.Status400BadRequest, "SidebarItem MUST have either ItemUri, SiteType or WebDavName! Please check your appsettings.json.");
            }

            // Matching on WebDavName ignores case and takes the first hit.
            siteItem = allSiteItems.FirstOrDefault(si => si.WebDavName.Equals(configItem.WebDavName, StringComparison.OrdinalIgnoreCase));
            if (siteItem == null)
            {
                throw new ApiException(LoggingEvents.SidebarItemService, StatusCodes.Status400BadRequest, "Could not find Site with webDavName=" + configItem.WebDavName + " ! Please check your appsettings.json.");
            }
        }
        else
        {
            // Compares through ToDto, because the config holds the DTO enum and the site item
            // holds the API enum. When several sites share the type, the first in list order is
            // used.
            siteItem = allSiteItems.FirstOrDefault(si => si.SiteType.ToDto() == configItem.SiteType);
        }

        return siteItem;
    }

    /// <summary>
    /// Builds the entry from the site item and marks its Source as SiteType. Mini, ViewName,
    /// Caption and WebDavName from the config replace the site defaults only when the config
    /// supplies them.
    /// </summary>
    private SidebarItemDTO getSidebarItemWithDefaults(SiteItem siteItem, SidebarItemConfig configItem)
    {

        var result = siteItem.FromSiteItem();

        result.Source = SidebarItemDTO.SidebarItemSource.SiteType;

        // Override defaults with config
        if (configItem.Mini.HasValue)
        {
            result.Mini = configItem.Mini.Value;
        }

        // Override defaults with config
        if (configItem.ViewName.HasValue)
        {
            result.ViewName = configItem.ViewName.Value;
        }

        // Override defaults with config
        if (!string.IsNullOrEmpty(configItem.Caption))
        {
            result.Caption = configItem.Caption;
        }

        if (!string.IsNullOrEmpty(configItem.WebDavName))
        {
            result.WebDavName = configItem.WebDavName;
        }

        return result;

    }

    /// <summary>
    /// Calendar and TaskManagement get their own views; every other site type, NotSet included,
    /// opens in the DMS view.
    /// </summary>
    private ViewName setViewName(HierarchySiteTypeDTO siteType)
    {
        return siteType switch
        {
            HierarchySiteTypeDTO.Calendar => ViewName.Calendar,
            HierarchySiteTypeDTO.TaskManagement => ViewName.Tasks,
            _ => ViewName.DMS,
        };
    }

    /// <summary>
    /// Checks the same HasDeletedAccess right that getCurrentUsersSiteItems applies to library
    /// sites. A failed hierarchy call is logged as an error and the item is skipped, not thrown.
    /// </summary>
    private async Task<bool> skipOnMissingPermissions(SidebarItemConfig configItem)
    {
        var rsltAllowed = await provider.U.Security_IsAllowedAsync(configItem.ItemUri, FolderRights.HasDeletedAccess);

        if (rsltAllowed.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(loggingEvent: LoggingEvents.SidebarItemService, ex: rsltAllowed.Exception, message: "Error while accessing hierarchy - skipping");
            return true;
        }

        if (!rsltAllowed.Result)
        {
            var user = await provider.U.GetCurrentUser();
            logger.LogDebug("{user} has no access to {itemUri} - skipping", user.Name, configItem.ItemUri);
            return true;
        }

        return false;
    }

    /// <summary>
    /// An item without SiteType gets it from the site list by its ItemUri, and the value is written
    /// back to the clone. If no type can be found, the item is skipped as not accessible.
    /// </summary>
    private bool skipOnMissingConfiguration(SidebarItemConfig configItem, List<SiteItem> allSiteItems)
    {
        if (configItem.SiteType == HierarchySiteTypeDTO.NotSet)
        {
            configItem.SiteType = allSiteItems.GetHierarchySiteType(configItem.ItemUri);
            if (configItem.SiteType == HierarchySiteTypeDTO.NotSet)
            {
                logger.LogDebug("{user} has no access to {itemUri} - skipping", provider.U.GetCurrentUserSync().Name, configItem.ItemUri);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Fills Mini with false and ViewName from SiteType when they are unset. The hierarchy is
    /// queried only if WebDavName or Caption is empty, and both fall back to that folder's
    /// WebDavName. A failed lookup throws ApiException with status 400.
    /// </summary>
    private async Task<SidebarItemDTO> getSidebarItemWithDefaults(SidebarItemConfig configItem)
    {
        configItem.Mini ??= false;
        configItem.ViewName ??= setViewName(configItem.SiteType);

        if (string.IsNullOrEmpty(configItem.WebDavName) || string.IsNullOrEmpty(configItem.Caption))
        {

            var rsltTreeItem = await provider.U.FolderItem_GetWithLinksAsync(configItem.ItemUri);
            if (rsltTreeItem.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(ex: rsltTreeItem.Exception, LoggingEvents.SidebarItemService, StatusCodes.Status400BadRequest);
            }

            // Override WebDavName with default if empty.
            if (string.IsNullOrEmpty(configItem.WebDavName))
            {
                configItem.WebDavName = rsltTreeItem.Result?.WebDavName;
            }

            // Override caption with default if empty.
            if (string.IsNullOrEmpty(configItem.Caption))
            {
                configItem.Caption = rsltTreeItem.Result?.WebDavName;
            }

        }

        return configItem.FromSidebarItemConfig();
    }

    /// <summary>
    /// Same rule as the inline step in GetItems: one DTO per ItemUri, first wins, and a missing
    /// Caption is filled from WebDavName.
    /// </summary>
    private IEnumerable<SidebarItemDTO> getDistinctDtosWithCaption(IEnumerable<SidebarItemDTO> sidebarItemDTOs)
    {
        return sidebarItemDTOs.GroupBy(dto => dto.ItemUri) // remove possible duplicates
             .Select(group =>
             {
                 var first = group.First();
                 first.Caption ??= first.WebDavName;
                 return first;
             });
    }

    private IEnumerable<SidebarItemDTO> maybeReturnSortedByTitle(IEnumerable<SidebarItemDTO> sidebarItemDTOs)
    {
        if (configService.GeneralConfig.Sidebar?.SortBy == SidebarConfigSortBy.CaptionThenType)
        {
            // With CaptionThenType, entries are ordered by SiteType, then system areas first
            // (descending on a bool puts true before false), then by caption ignoring case. For
            // example, "beta" comes before "Gamma" within the same type and area flag. Otherwise
            // the incoming order is kept.
            return sidebarItemDTOs.OrderBy(dto => dto.SiteType).ThenByDescending(dto => dto.IsSystemArea()).ThenBy(dto => dto.Caption, StringComparer.OrdinalIgnoreCase);
        }

        return sidebarItemDTOs;
    }

    private async Task<List<SidebarItemConfig>> getPreparedSidebarItemConfigs()
    {
        // Sidebar.Items is read without a null check here; GetItems calls this only after
        // confirming the list has items.
        List<SidebarItemConfig> sidebarItems = new List<SidebarItemConfig>(configService.GeneralConfig.Sidebar.Items.Count);

        // Works on clones rather than the configured objects, because later steps assign Caption,
        // Visible, SiteType, WebDavName, Mini and ViewName on them per user.
        configService.GeneralConfig.Sidebar.Items.ForEach(item => sidebarItems.Add(item.Clone()));

        // Only items that start visible are localized and checked. A localized Title replaces
        // Caption, and Visible becomes true only if the user is in every listed group.
        foreach (var action in sidebarItems.Where(a => a.Visible))
        {
            if (action.Title != null)
            {
                action.Caption = await localizationService.Get(action.Title);
            }

            action.Visible = await principalService.IsMemberInAllGroups(action.Groups, userResolverService.User);
        }

        return sidebarItems;
    }
}
#pragma warning restore S2139
