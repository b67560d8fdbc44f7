/*
 * Builds the list of upload target cards offered to the current user. GetArchiveTargets reads the
 * visible targets from the general config and localizes their texts. It drops targets the user may
 * not use, based on group membership and, for hierarchy item URIs, on rights checked through the
 * provider. It then sets each card's item type and thumbnail. In offline mode it keeps only folder
 * cards under an offline item and adds any missing offline items; otherwise it puts the built-in
 * defaults in front. The private helpers fill card fields, and every card gets its Id from its
 * final position.
 */
using System.IO;
using System.Security.Claims;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Services;

public class ArchiveTargetService : IArchiveTargetService
{
    readonly IConfigService configService;
    readonly ILocalizationService localizationService;
    readonly IPrincipalService principalService;
    /// <summary>
    /// Static, so one logger is shared by all instances of the service.
    /// </summary>
    static readonly ILogger logger = Log.ForContext<ArchiveTargetService>();
    readonly IProvider provider;

    public ArchiveTargetService(IConfigService configService, IProvider provider, ILocalizationService localizationService, IPrincipalService principalService)
    {
        this.configService = configService;
        this.provider = provider;
        this.localizationService = localizationService;
        this.principalService = principalService;
    }

    /// <summary>
    /// Fallback targets used only when not offline. Their Name and Desc are localization keys that
    /// are copied to the card as they are, not passed through localizationService. getCardType and
    /// getItemType compare case-insensitively, so "at-fav" maps to CardType.Fav and "at-search" to
    /// LocateTemplate.
    /// </summary>
    static readonly IEnumerable<ArchiveTargetConfig> DefaultConfigTargets = new[]
    {
        new ArchiveTargetConfig { Visible = true, Uri = "at-fav", Name = "$upload:at-fav.title", Desc = "$upload:at-fav.description" },
        new ArchiveTargetConfig { Visible = true, Uri = "at-rec", Name = "$upload:at-rec.title", Desc = "$upload:at-rec.description" },
        new ArchiveTargetConfig { Visible = true, Uri = "at-search", Name = "$upload:at-search.title", Desc = "$upload:at-search.description" },
        new ArchiveTargetConfig { Visible = true, Uri = "at-picker", Name = "$upload:at-picker.title", Desc = "$upload:at-picker.description" },
    };

    /// <summary>
    /// Each configured target goes through the same steps in order: build the card, check groups
    /// and rights, set the item type, set the image, then apply the offline filter. A failing or
    /// denied check skips only that card, never the whole list.
    /// </summary>
    public async Task<IList<CardItemResultDTO>> GetArchiveTargets(bool offline = false, CancellationToken cancellationToken = default)
    {
       logger.LogInformation(LoggingEvents.LogApiFeature, "GetArchiveTargets");

        var resultList = new List<CardItemResultDTO>();

        foreach (var archiveTarget in configService.GeneralConfig.ArchiveTargets.Where(a => a.Visible))
        {
            // The card is built, including both localization calls, before any access check, so
            // the texts are fetched even for targets that end up skipped.
            var itemCard = new CardItemResultDTO
            {
                Uri = archiveTarget.Uri,
                Name = await localizationService.Get(archiveTarget.Title, cancellationToken),
                Desc = await localizationService.Get(archiveTarget.Description, cancellationToken),
                Type = getCardType(archiveTarget.Uri),
                Itemtype = getItemType(archiveTarget.Uri),
                SiteType = HierarchySiteTypeDTO.NotSet,
                SearchItem = archiveTarget.SearchItem,
                Extras = getExtras(archiveTarget)
            };
            // The user must belong to every group in Groups; otherwise the card is silently
            // hidden.
            if (!await principalService.IsMemberInAllGroups(archiveTarget.Groups, null, cancellationToken))
            {
               logger.LogInformation("User is not member of any groups " + string.Join(", ", archiveTarget.Groups) + ", skipping archiveTarget card named " + archiveTarget.Name);
                continue; // NOTE: Pokud data nemuzu cist tak znevidtelnim kartu
            }

            if (archiveTarget.Uri?.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase) == true)
            {
                var isFolderAllowedResult = await provider.U.Security_IsAllowedAsync(archiveTarget.Uri, FolderRights.Read);
                if (isFolderAllowedResult.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                   logger.LogError(LoggingEvents.Unexpected, isFolderAllowedResult.Exception, "Cannot isAllowed(Folder.Read) under " + archiveTarget.Uri);
                    continue;
                }

                if (!isFolderAllowedResult.Result)
                {
                   logger.LogInformation("User is not allowed to read folder " + archiveTarget.Uri + ", skipping archiveTarget card named " + archiveTarget.Name);
                    continue;
                }

                // Folder Read alone is not enough; the user must also be allowed to create
                // documents in the folder.
                var isDocumentAllowedResult = await provider.U.Security_IsAllowedAsync(archiveTarget.Uri, DocumentRights.Create);
                if (isDocumentAllowedResult.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                   logger.LogError(LoggingEvents.Unexpected, isDocumentAllowedResult.Exception, "Cannot isAllowed(Document.Create) under " + archiveTarget.Uri);
                    continue;
                }

                if (!isDocumentAllowedResult.Result)
                {
                   logger.LogInformation("User is not allowed to create documents under " + archiveTarget.Uri + ", skipping archiveTarget card named " + archiveTarget.Name);
                    continue;
                }
            }

            // NOTE: Nastaveni ciloveho uzlu dent archivace
            if (archiveTarget.SearchItem == null && archiveTarget.Uri?.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase) == true)
            {
                // A hierarchy folder without a search item becomes a Folder card, which is the
                // only kind kept in offline mode.
                itemCard.Itemtype = CardItemType.Folder;
            }
            else
            {
                // Reached for non-item URIs and for item URIs that carry a SearchItem. An id of -1
                // keeps the type given by getItemType.
                if (archiveTarget?.SearchItem.GetId() != -1)
                {
                    itemCard.Itemtype = CardItemType.Search;
                }
            }

            // NOTE: Nastaveni obrazku
            if (!string.IsNullOrEmpty(archiveTarget.Image))
            {
                // Image is a file path on this machine. If that file is missing, the card gets no
                // image, and the folder image lookup in the else branch is not tried either.
                if (File.Exists(archiveTarget.Image))
                {
                    itemCard.Image = Base64Image.ToStringThumbnail(archiveTarget.Image);
                }
            }
            else if (archiveTarget.Uri?.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase) == true)
            {
                // A failure or denial here also drops the card, as in the checks above.
                var isAllowedItemResult = await provider.U.Security_IsAllowedAsync(archiveTarget.Uri, DocumentRights.Create);
                if (isAllowedItemResult.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                   logger.LogError(LoggingEvents.Unexpected, isAllowedItemResult.Exception, "Cannot isAllowed(Document.Create) under " + archiveTarget.Uri);
                    continue;
                }

                if (!isAllowedItemResult.Result)
                {
                    var translate = archiveTarget.Uri;
                    string text = await localizationService.Get(archiveTarget.Title, cancellationToken);
                   logger.LogInformation("User is not allowed to create documents under " + translate + ", skipping archiveTarget named " + text);
                    continue;
                }

                // Only the thumbnail from getFolderDetails is used here; the returned hierarchy
                // element is discarded.
                itemCard.SiteType = provider.U.GetHierarchySiteType(archiveTarget.Uri);
                var (_, image) = await getFolderDetails(archiveTarget.Uri);
                itemCard.Image = image;
            }

            // Offline, a card survives only if it is a Folder card whose URI starts with one of
            // the client's offline item URIs.
            if (offline)
            {
                if (itemCard.Itemtype != CardItemType.Folder)
                {
                    continue; // NOTE: Offline cilem archivace z WEBU muze byt pouze dFolder
                }

                bool add = false;
                var clientSetting = await provider.U.Setting_GetClientSettingsAsync();
                foreach (var item in clientSetting.Result.ClientSettings.OfflineItems)
                {
                    // NOTE: Cesta nastavena v OfflineSync je parentem?
                    if (itemCard.Uri.StartsWith(item.ItemUri, StringComparison.OrdinalIgnoreCase))
                    {
                        add = true;
                        break;
                    }
                }

                if (!add)
                {
                    continue; // NOTE: Cilem archivace nemuze byt jiny node nebo node neni offline itemem
                }
            }

            resultList.Add(itemCard);
        }

        // After the loop, offline items with no card of exactly the same URI (ignoring case) are
        // added as folder cards. These skip the group and rights checks and take their name and
        // description from the hierarchy element.
        if (offline)
        {
            var clientSetting = await provider.U.Setting_GetClientSettingsAsync();
            foreach (var item in clientSetting.Result.ClientSettings.OfflineItems)
            {
                // NOTE: Jsou offline items pridany?
                if (!resultList.Any(a => a.Uri?.Equals(item.ItemUri, StringComparison.OrdinalIgnoreCase) == true))
                {
                    var (hierarchyDetail, image) = await getFolderDetails(item.ItemUri);
                    resultList.Add(new CardItemResultDTO
                    {
                        Uri = item.ItemUri,
                        Name = hierarchyDetail.WebDavName,
                        Desc = hierarchyDetail.Description,
                        Type = CardType.Action,
                        Itemtype = CardItemType.Folder,
                        SiteType = hierarchyDetail.SiteType.ToDto(),
                        Image = image,
                        SearchItem = null
                    });
                }
            }
        }
        else
        {
            // Walking the defaults in reverse while inserting at index 0 keeps their order at the
            // front. Inserting at-picker, at-search, at-rec, then at-fav gives at-fav, at-rec,
            // at-search, at-picker before the configured cards. A default is skipped if a card
            // with the same URI already exists, ignoring case.
            foreach (var archiveTargetDefault in DefaultConfigTargets.Where(a => a.Visible).Reverse())
            {
                if (!resultList.Any(a => a.Uri?.Equals(archiveTargetDefault.Uri, StringComparison.OrdinalIgnoreCase) == true))
                {
                    resultList.Insert(0, new CardItemResultDTO
                    {
                        Uri = archiveTargetDefault.Uri,
                        Name = archiveTargetDefault.Name,
                        Desc = archiveTargetDefault.Desc,
                        Type = getCardType(archiveTargetDefault.Uri),
                        Itemtype = getItemType(archiveTargetDefault.Uri),
                        SiteType = HierarchySiteTypeDTO.NotSet,
                        SearchItem = archiveTargetDefault.SearchItem
                    });
                }
            }
        }

        // Ids are assigned last, so they follow the final order including inserted defaults: "0",
        // "1", "2" and so on, in invariant culture.
        for (var idx = 0; idx < resultList.Count; idx++)
        {
            resultList[idx].Id = idx.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        return resultList;
    }

    /// <summary>
    /// Starts the format and folder lookups together and awaits both. A thumbnail is produced only
    /// when the format's view settings include an ImagePath field and the folder's ImageFullPath
    /// value names an existing file; otherwise the image is null. A null itemUri throws before any
    /// lookup.
    /// </summary>
    private async Task<(HierarchyElement, string)> getFolderDetails(string itemUri)
    {
        ArgumentNullException.ThrowIfNull(itemUri);

        string image = null;

        var elementFormatTask = provider.U.GetFormat(itemUri, false);
        var folderTask = provider.U.GetFolder(itemUri);
        await Task.WhenAll(elementFormatTask, folderTask);

        var elementFormat = elementFormatTask.Result;
        // A null format yields null settings, so no image is read.
        var fieldViewSettings = elementFormat?.ElementFieldViewSettings.FirstOrDefault(f => f.Field == ElementField.ImagePath);
        if (fieldViewSettings is not null)
        {
            // The full path is read from the folder element, even though the format check above
            // looks for the ImagePath field.
            object path = folderTask.Result[ElementField.ImageFullPath];
            if (path is not null)
            {
                string absolutePath = path.ToString();
                if (File.Exists(absolutePath))
                {
                    image = Base64Image.ToStringThumbnail(absolutePath);
                }
            }
        }

        return (folderTask.Result, image);
    }

    /// <summary>
    /// Extras are attached only when FileTypes has at least one entry. FileTags is then included as
    /// it is, possibly null; in every other case the card gets null extras.
    /// </summary>
    private Dictionary<string, object> getExtras(ArchiveTargetConfig config)
    {
        if (config.FileTypes?.Any() == true)
        {
            return new Dictionary<string, object>
            {
                ["fileTypes"] = config.FileTypes,
                ["fileTags"] = config.FileTags
            };
        }

        return null;
    }

    /// <summary>
    /// The comparison ignores case, so the configured "at-fav" and "at-rec" match. Any other URI,
    /// including null, gives Action.
    /// </summary>
    private CardType getCardType(string itemUri)
    {
        if (string.Equals(itemUri, "AT-FAV", StringComparison.OrdinalIgnoreCase))
        {
            return CardType.Fav;
        }

        if (string.Equals(itemUri, "AT-REC", StringComparison.OrdinalIgnoreCase))
        {
            return CardType.Rec;
        }

        return CardType.Action;
    }

    /// <summary>
    /// Only AT-SEARCH, ignoring case, gives LocateTemplate. Select is the starting value, which
    /// GetArchiveTargets may later change to Folder or Search.
    /// </summary>
    private CardItemType getItemType(string itemUri)
    {
        if (string.Equals(itemUri, "AT-SEARCH", StringComparison.OrdinalIgnoreCase))
        {
            return CardItemType.LocateTemplate;
        }

        return CardItemType.Select;
    }
}
