/*
 * Builds the list of archive target cards shown to a user from the configured targets, keeping
 * each only if it is visible, passes the group check and, for nornenia-item URIs, grants folder
 * read and document create rights. Card and item types come from the URI and search item, and a
 * thumbnail comes from a configured image file or from folder details read through the per-user
 * provider. In offline mode only folder cards under the client's offline items remain, and missing
 * offline items are added as folder cards. Otherwise four built-in defaults are put first when not
 * already configured. Every card finally gets its list position as its Id.
 */
using System.IO;
using cyroRel.API;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using Nornenia.Unify.Common;
using Serilog;
using System.Security.Claims;
using cyroRel.Web.Domain;
using cyroRel.Web.EnterpriseServices.Extensions;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Security;

namespace cyroRel.Web.EnterpriseServices.Helpers
{

    public class ArchiveTargets
    {
        private readonly IConfigService _configService;

        private readonly ILocalizationService _localizationService;

        private readonly IPrincipalService _principalService;

        private readonly IProvider _provider;

        private static readonly ILogger _logger = Log.ForContext<ArchiveTargets>();

        /// <summary>
        /// These are added ahead of configured targets only when not offline, and only if their Uri
        /// is not already in the results. Name and Desc keep the raw "$upload:" keys and are not
        /// passed through the localization service here.
        /// </summary>
        private readonly IEnumerable<ArchiveTargetConfig> DefaultConfigTargets = new ArchiveTargetConfig[]
        {
            new ArchiveTargetConfig()
            {
                Visible = true,
                Uri = "at-fav",
                Name = "$upload:at-fav.title",
                Desc = "$upload:at-fav.description"
            },
            new ArchiveTargetConfig()
            {
                Visible = true,
                Uri = "at-rec",
                Name = "$upload:at-rec.title",
                Desc = "$upload:at-rec.description"
            },
            new ArchiveTargetConfig()
            {
                Visible = true,
                Uri = "at-search",
                Name = "$upload:at-search.title",
                Desc = "$upload:at-search.description"
            },
            new ArchiveTargetConfig()
            {
                Visible = true,
                Uri = "at-picker",
                Name = "$upload:at-picker.title",
                Desc = "$upload:at-picker.description"
            }
        };

        public ArchiveTargets(IConfigService config, IProvider provider, ILocalizationService localizationService, IPrincipalService principalService)
        {
            _configService = config;
            _provider = provider;
            _localizationService = localizationService;
            _principalService = principalService;
        }

        /// <summary>
        /// Resulting order is defaults, then configured targets in configuration order, then extra
        /// offline items in offline mode. A target that fails a check is logged and skipped, not
        /// reported to the caller.
        /// </summary>
        public async Task<List<CardItemResultDTO>> GetArchiveTargets(ClaimsPrincipal User, bool offline = false)
        {
            _logger.LogInformation(LoggingEvents.GetArchiveTargets, "GetArchiveTargets");
            var result = new List<CardItemResultDTO>();
            foreach (var archiveTargetConfig in _configService.GeneralConfig.ArchiveTargets.Where(a => a.Visible))
            {
                // The card is built before the checks so later steps can adjust Itemtype, Image
                // and SiteType. It is added only at the end of the loop body.
                var cardItemResultDTO = new CardItemResultDTO()
                {
                    Uri = archiveTargetConfig.Uri,
                    Name = _localizationService.Get(archiveTargetConfig.Title),
                    Desc = _localizationService.Get(archiveTargetConfig.Description),
                    Type = getCardType(archiveTargetConfig.Uri),
                    Itemtype = getItemType(archiveTargetConfig.Uri),
                    SiteType = HierarchySiteTypeDTO.Main,
                    SearchItem = archiveTargetConfig.SearchItem,
                    Extras = getExtras(archiveTargetConfig)
                };

                // Group membership is checked for every visible target whatever its URI kind, and
                // a false result drops the card.
                if (!await _principalService.IsMemberInAllGroups(archiveTargetConfig.Groups, User))
                {
                    _logger.LogInformation("User is not member of any groups " + string.Join(", ", archiveTargetConfig.Groups) + ", skipping archiveTarget card named " + archiveTargetConfig.Name);
                    continue;
                }
                if (archiveTargetConfig.Uri?.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    var readResult = await _provider[User].Security_IsAllowedAsync(archiveTargetConfig.Uri, FolderRights.Read);
                    if (readResult.OperationResult == HierarchyProviderOperationResult.Failure)
                    {
                        _logger.LogError(LoggingEvents.Unknown, readResult.Exception, "Cannot isAllowed(Folder.Read) under " + archiveTargetConfig.Uri);
                        continue;
                    }

                    if (!readResult.Result)
                    {
                        _logger.LogInformation("User is not allowed to read folder " + archiveTargetConfig.Uri + ", skipping archiveTarget card named " + archiveTargetConfig.Name);
                        continue;
                    }

                    var createResult = await _provider[User].Security_IsAllowedAsync(archiveTargetConfig.Uri, DocumentRights.Create);
                    if (createResult.OperationResult == HierarchyProviderOperationResult.Failure)
                    {
                        _logger.LogError(LoggingEvents.Unknown, createResult.Exception, "Cannot isAllowed(Document.Create) under " + archiveTargetConfig.Uri);
                        continue;
                    }
                    if (!createResult.Result)
                    {
                        _logger.LogInformation("User is not allowed to create documents under " + archiveTargetConfig.Uri + ", skipping archiveTarget card named " + archiveTargetConfig.Name);
                        continue;
                    }
                }

                // Overrides the URI-based item type. A nornenia-item target with no search item
                // becomes Folder, and any target whose search item Id is not -1 becomes
                // SearchQuery. Otherwise the getItemType value stays, so at-search without a
                // search item keeps Search.
                if (cardItemResultDTO.SearchItem == null && cardItemResultDTO.Uri.StartsWith("nornenia-item://"))
                {
                    cardItemResultDTO.Itemtype = CardItemType.Folder;
                }
                else if (cardItemResultDTO.SearchItem != null && cardItemResultDTO.SearchItem.Id != -1)
                {
                    cardItemResultDTO.Itemtype = CardItemType.SearchQuery;
                }

                // A configured image is used only if the file exists. When the setting is
                // non-empty but the file is missing, the card gets no image and the folder
                // thumbnail below is not tried.
                if (!string.IsNullOrEmpty(archiveTargetConfig.Image))
                {
                    if (File.Exists(archiveTargetConfig.Image))
                    {
                        cardItemResultDTO.Image = Base64Image.ToStringThumbnail(archiveTargetConfig.Image);
                    }
                }
                else
                {
                    // Without a configured image, nornenia-item targets take their site type and
                    // thumbnail from the provider, after one more create-rights check that can
                    // still skip the card.
                    if (archiveTargetConfig.Uri?.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase) ?? false)
                    {
                        var createSecurityResult = await _provider[User].Security_IsAllowedAsync(archiveTargetConfig.Uri, DocumentRights.Create);
                        if (createSecurityResult.OperationResult == HierarchyProviderOperationResult.Failure)
                        {
                            _logger.LogError(LoggingEvents.Unknown, createSecurityResult.Exception, "Cannot isAllowed(Document.Create) under " + archiveTargetConfig.Uri);
                            continue;
                        }

                        if (!createSecurityResult.Result)
                        {
                            _logger.LogInformation("User is not allowed to create documents under " + archiveTargetConfig.Uri + ", skipping archiveTarget named " + _localizationService.Get(archiveTargetConfig.Title));
                            continue;
                        }

                        cardItemResultDTO.SiteType = _provider[User].GetHierarchySiteType(archiveTargetConfig.Uri);

                        (_, var image) = await getFolderDetails(User, archiveTargetConfig.Uri);
                        cardItemResultDTO.Image = image;
                    }
                }

                // Offline mode keeps a card only if its final Itemtype is Folder and its Uri
                // begins, ignoring case, with some offline item URI. For example, a subfolder of
                // an offline folder passes.
                if (offline)
                {
                    if (cardItemResultDTO.Itemtype != CardItemType.Folder)
                    {
                        continue;
                    }

                    var itemIsOffline = false;
                    foreach (var item in _provider[User].ClientSettings.ClientSettings.OfflineItems)
                    {
                        if (cardItemResultDTO.Uri.StartsWith(item.ItemUri, StringComparison.OrdinalIgnoreCase))
                        {
                            itemIsOffline = true;
                            break;
                        }
                    }

                    if (!itemIsOffline)
                    {
                        continue;
                    }
                }

                result.Add(cardItemResultDTO);
            }

            // Offline items whose URI matches no card exactly (ignoring case) are appended as
            // folder cards, using the folder's own name, description and site type.
            if (offline)
            {
                foreach (var item in _provider[User].ClientSettings.ClientSettings.OfflineItems)
                {
                    if (!result.Any(a => a.Uri?.Equals(item.ItemUri, StringComparison.OrdinalIgnoreCase) ?? false))
                    {

                        (var folder, string? image) = await getFolderDetails(User, item.ItemUri);
                        result.Add(new CardItemResultDTO()
                        {
                            Uri = item.ItemUri,
                            Name = folder.WebDavName,
                            Desc = folder.Description,
                            Type = CardType.Folder,
                            Itemtype = CardItemType.Folder,
                            SiteType = folder.SiteType.ToDto(),
                            Image = image,
							SearchItem = null
						});
                    }
                }
            }

            if (!offline)
            {
                // Reversing the visible defaults and inserting each at index 0 keeps their
                // declared order at the front. Inserting picker, search, rec, then fav gives fav,
                // rec, search, picker, followed by the configured cards.
                foreach (var archiveTargetDefault in DefaultConfigTargets.Where(a => a.Visible).Reverse())
                {
                    if (!result.Any(a => a.Uri?.Equals(archiveTargetDefault.Uri, StringComparison.OrdinalIgnoreCase) ?? false))
                    {
                        result.Insert(0, new CardItemResultDTO()
                        {
                            Uri = archiveTargetDefault.Uri,
                            Name = archiveTargetDefault.Name,
                            Desc = archiveTargetDefault.Desc,
                            Type = getCardType(archiveTargetDefault.Uri),
                            Itemtype = getItemType(archiveTargetDefault.Uri),
                            SiteType = HierarchySiteTypeDTO.Main,
                            SearchItem = archiveTargetDefault.SearchItem
                        });
                    }
                }
            }

            // Ids are set after all insertions so they match final positions, starting at "0".
            for (int i = 0; i < result.Count; i++)
            {
                result[i].Id = i.ToString();
            }

            return result;
        }

        /// <summary>
        /// Starts the format and folder requests together and awaits both before reading either
        /// Result. An image is made only if the format has a WEBSTRING field view setting and the
        /// folder's BARCODE field is set and names an existing file. Otherwise the image is null,
        /// but the folder is still returned.
        /// </summary>
        private async Task<(HierarchyElement, string?)> getFolderDetails(ClaimsPrincipal User, string itemUri)
        {
            string? image = null;
            var elementFormatTask = _provider[User].GetFormat(itemUri, false);
            var folderTask = _provider[User].GetFolder(itemUri);
            await Task.WhenAll(elementFormatTask, folderTask);

            var elementFormat = elementFormatTask.Result;
            var webStringElementFieldViewSettings = elementFormat?.ElementFieldViewSettings.FirstOrDefault(f => f.Field == ElementField.WEBSTRING);
            if (webStringElementFieldViewSettings != null && folderTask.Result[ElementField.BARCODE] != null)
            {
                var path = folderTask.Result[ElementField.BARCODE].ToString();
                if (File.Exists(path))
                {
                    image = Base64Image.ToStringThumbnail(path);
                }
            }

            return (folderTask.Result, image);
        }

        /// <summary>
        /// A null or empty FileTypes gives null extras. Otherwise fileTags is sent alongside, even
        /// if it is null.
        /// </summary>
        private Dictionary<string, object>? getExtras(ArchiveTargetConfig config)
        {
            if (config.FileTypes?.Any() == true)
            {
                return new Dictionary<string, object>
                {
                    { "fileTypes", config.FileTypes },
                    { "fileTags", config.FileTags }
                };
            }
            return null;
        }

        /// <summary>
        /// Matching ignores case, so AT-FAV also gives Favourite. A null URI falls to the default
        /// and gives Folder.
        /// </summary>
        private CardType getCardType(string itemUri)
        {
            switch (itemUri?.ToLowerInvariant())
            {
                case "at-fav":
                    return CardType.Favourite;

                case "at-rec":
                    return CardType.Recent;

                default:
                    return CardType.Folder;
            }
        }

        /// <summary>
        /// Only at-search gets an item type here. Every other URI, including null, starts as NoItem
        /// and may be changed later in GetArchiveTargets.
        /// </summary>
        private CardItemType getItemType(string itemUri)
        {
            switch (itemUri?.ToLowerInvariant())
            {
                case "at-search":
                    return CardItemType.Search;

                default:
                    return CardItemType.NoItem;
            }
        }

    }
}
