/*
 * Builds the card lists shown on the home and review pages for the current user. GetHomeCards and
 * GetReviewCards each pick a fixed set of card types and item types and hand them to GetCards,
 * which loads the user's resources from the provider, converts them with the site items, sorts
 * them newest first and drops repeated ids. When Action cards are requested and their feature flag
 * is on, GetCards appends quick-action cards built from configuration by getUserActionCards. That
 * method keeps a card only if the user passes its group and read-right checks, and fills in its
 * image, breadcrumb and site type. getHierarchyItemImage backs the image lookup with two one-day
 * entries in the memory cache.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using Serilog;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Extensions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.FeatureManagement;
using cyroRel.Web.EnterpriseServices.Extensions;

namespace cyroRel.Web.EnterpriseServices.Services;

/// <summary>
/// Service for interacting with home page cards and actions
/// </summary>
public class UserHomeService : IUserHomeService
{
    private static readonly ILogger _logger = Log.ForContext<UserHomeService>();
    private readonly IProvider _provider;
    private readonly IConfigService _configService;
    private readonly IPrincipalService _principalService;
    private readonly IUserResolverService _userResolverService;
    private readonly IFeatureManager _featureManager;
    private readonly ILocalizationService _localizationService;
    /// <summary>
    /// Holds two kinds of entries written by getHierarchyItemImage: "imageEID_" plus an item URI,
    /// mapping to an image id, and the image id with its pipes removed, mapping to an image path.
    /// </summary>
    private readonly IMemoryCache _memoryCache;

    /// <summary>
    /// Constructor
    /// </summary>
    public UserHomeService(IProvider provider, IConfigService configService, IPrincipalService principalService, IUserResolverService userResolverService, IFeatureManager featureManager, ILocalizationService localizationService, IMemoryCache memoryCache)
    {
        _provider = provider;
        _configService = configService;
        _principalService = principalService;
        _userResolverService = userResolverService;
        _featureManager = featureManager;
        _localizationService = localizationService;
        _memoryCache = memoryCache;
    }

    /// <summary>
    /// Get a list of Cards to show on the start page
    /// </summary>
    /// <exception cref="ApiException"></exception>
    public async Task<IEnumerable<CardItemResultDTO>> GetHomeCards(CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace("GetCards");
        // Including CardType.Action is what lets GetCards append the configured quick-action cards
        // after the resource cards.
        var cardTypes = new List<CardType>
        {
            CardType.Folder,
            CardType.Fav,
            CardType.Action
        };

        var cardItemTypes = new List<CardItemType>
        {
            CardItemType.Doc,
            CardItemType.Folder,
            CardItemType.CommandAction
        };

        var listOfCards = await GetCards(cardTypes, cardItemTypes, cancellationToken);
        return listOfCards;
    }

    /// <summary>
    /// Get a list of review cards to show on the review page
    /// </summary>
    public async Task<IEnumerable<CardItemResultDTO>> GetReviewCards(CancellationToken cancellationToken = default)
    {
        _logger.LogMethodTrace("GetReviewCards");

        // Without CardType.Action here, GetCards never adds quick-action cards to the review list.
        var cardTypes = new List<CardType>
        {
            CardType.Review,
            CardType.RequestAccess
        };

        var cardItemTypes = new List<CardItemType>
        {
            CardItemType.Doc,
            CardItemType.Folder
        };

        var listOfCards = await GetCards(cardTypes, cardItemTypes, cancellationToken);
        return listOfCards;
    }

    /// <summary>
    /// Turns the configured QuickActions, taken in ascending Order, into cards the current user may
    /// see. It changes the objects returned by Clone, not the configured entries themselves. A card
    /// that fails a check or throws is left out and the loop goes on.
    /// </summary>
    private async Task<IEnumerable<CardItemResultDTO>> getUserActionCards()
    {
        var result = new List<CardItemResultDTO>();
        // The counter grows for every configured card, skipped ones too, so a fallback id follows
        // the configured position: the third card in Order gets "a-2" even if the first two were
        // dropped.
        var i = 0;

        foreach (var card in _configService.GeneralConfig.QuickActions.OrderBy(card => card.Order).Select(c => c.Clone()))
        {
            try
            {
                string? cardId = $"a-{i++}";
                if (!string.IsNullOrEmpty(card.Id))
                {
                    // Ids are checked, ignoring case, only against cards already kept, so "Home"
                    // and "home" collide but a skipped card does not reserve its id.
                    if (result.Any(c => c.Id.Equals(card.Id, StringComparison.OrdinalIgnoreCase)))
                    {
                        _logger.LogWarning("Card {card_Id} is already in use, fallback to {card_Id_fallback}", card.Id, cardId);
                    }
                    else
                    {
                        cardId = card.Id;
                    }
                }

                card.Id = cardId;

                card.Type = CardType.Action;
                card.Name = await _localizationService.Get(card.Title);

                // The user must belong to every listed group, otherwise the card is dropped
                // without logging.
                if (!await _principalService.IsMemberInAllGroups(card.Groups, _userResolverService.User)) continue;

                if (card.Description != null)
                    card.Desc = await _localizationService.Get(card.Description);

                // Values that are already data:image URIs are kept as they are; any other value is
                // read as a file path and turned into a thumbnail. A missing file or a failed
                // conversion clears Image, which lets the Icon fallback below apply.
                if (!string.IsNullOrEmpty(card.Image) && !card.Image.StartsWith("data:image", StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(card.Image))
                    {
                        try
                        {
                            card.Image = Base64Image.ToStringThumbnail(card.Image);
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Error while converting to a Thumbnail image '{card_Image}' for QuickAction named '{card_Name}'", card.Image, card.Name);
                            card.Image = null;
                        }
                    }
                    else
                    {
                        _logger.LogWarning("Could not find image '{card_Image}' for QuickAction named '{card_Name}'", card.Image, card.Name);
                        card.Image = null;
                    }
                }

                // The icon is moved into Image, so a card carries at most one of the two after
                // this step.
                if (string.IsNullOrEmpty(card.Image) && !string.IsNullOrEmpty(card.Icon))
                {
                    card.Image = card.Icon;
                    card.Icon = null;
                }

                // Cards with a URI need read rights on it, document rights if the URI is a
                // document and folder rights otherwise; a failed check or a refusal drops the
                // card.
                if (!string.IsNullOrEmpty(card.Uri))
                {
                    var isDoc = await _provider.U.IsDoc(card.Uri);
                    if (isDoc)
                    {
                        var documentReadRightsResult = await _provider.U.Security_IsAllowedAsync(card.Uri, Nornenia.Security.DocumentRights.Read);
                        if (documentReadRightsResult.OperationResult == HierarchyProviderOperationResult.Failure)
                        {
                            _logger.LogError(LoggingEvents.Unhandled, documentReadRightsResult.Exception, "Cannot isAllowed(Document.Read) under {card_Uri}", card.Uri);
                            continue;
                        }

                        if (!documentReadRightsResult.Result)
                        {
                            _logger.LogInformation("User is not allowed to read documents under {card_Uri}, skipping homeAction card named {card_Name}", card.Uri, card.Name);
                            continue;
                        }
                    }
                    else
                    {
                        var folderReadRightsResult = await _provider.U.Security_IsAllowedAsync(card.Uri, Nornenia.Security.FolderRights.Read);
                        if (folderReadRightsResult.OperationResult == HierarchyProviderOperationResult.Failure)
                        {
                            _logger.LogError(LoggingEvents.Unhandled, folderReadRightsResult.Exception, $"Cannot isAllowed(Folder.Read) under {card.Uri}");
                            continue;
                        }

                        if (!folderReadRightsResult.Result)
                        {
                            _logger.LogInformation("User is not allowed to read folder {card_Uri}, skipping homeAction card named {card_Name}", card.Uri, card.Name);
                            continue;
                        }
                    }


                    // The hierarchy item's own image is used only when neither an image nor an
                    // icon was configured.
                    if (string.IsNullOrEmpty(card.Image))
                    {
                        card.Image = await getHierarchyItemImage(card.Uri);
                    }

                    card.BcText = (await _provider.GetFolderBreadcrumb(_userResolverService.User, card.Uri))?.Text;
                    card.SiteType = _provider.U.GetHierarchySiteType(card.Uri);
                }

                if (card.Itemtype == CardItemType.CommandAction)
                {
                    // Props may be null, and then nothing is changed.
                    card.CommandAction.Props?.FixBooleanConversion();
                }

                result.Add(card);
            }
            catch (Exception e)
            {
                // Any error while building one card drops only that card, logged under its
                // localized name if that was already set.
                _logger.LogError(LoggingEvents.Unhandled, e, "Error while rendering card; skipping card name {card_Name}", card.Name);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the item's image as a Base64 string, or null when there is no image or it cannot be
    /// read. The item's image id is taken from imageEID or, when that is empty, looked up and
    /// cached per URI. The image path is then cached under that id.
    /// </summary>
    private async Task<string?> getHierarchyItemImage(string itemUri, string? imageEID = null)
    {
        Nornenia.Unify.Common.HierarchyElement? elem = null;

        if (string.IsNullOrEmpty(imageEID))
        {
            // A URI ending in "@path=" yields null before any cache or provider lookup.
            if (itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            imageEID = await _memoryCache.GetOrCreateAsync("imageEID_" + itemUri, async (entry) =>
            {
                entry.AbsoluteExpiration = DateTime.Now.AddDays(1);
                // The fetched folder is kept in elem so that the path lookup below can reuse it
                // when both cache entries are created in the same call.
                elem = await _provider.U.GetFolder(itemUri);
                return elem?.ImageEID;
            });
        }

        if (!string.IsNullOrEmpty(imageEID))
        {
            try
            {
                // Pipes are removed to form the cache key, so the id "a|b" is stored under "ab".
                var key = imageEID.Replace("|", string.Empty, StringComparison.OrdinalIgnoreCase);

                var value = await _memoryCache.GetOrCreateAsync(key,
                    async (entry) =>
                    {
                        entry.AbsoluteExpiration = DateTime.Now.AddDays(1);

                        // elem is still null when the id came from the cache or from the caller,
                        // so the folder is fetched here.
                        if (elem == null)
                        {
                            elem = await _provider.U.GetFolder(itemUri);
                        }
                        if (elem != null && !string.IsNullOrEmpty(elem.ImagePath))
                        {
                            return elem.ImagePath;
                        }
                        return null;
                    });

                try
                {
                    // Only the path is cached; the file is read and encoded again on every call. A
                    // missing file is logged as a warning and any other error as an error, and
                    // both end in null.
                    if (!string.IsNullOrEmpty(value))
                        return Base64Image.ToString(value);
                }
                catch (FileNotFoundException e)
                {
                    _logger.LogWarning(LoggingEvents.Unhandled, e, e.Message);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(LoggingEvents.Unhandled, e, e.Message);
            }
        }

        return null;
    }

    /// <summary>
    /// Get a list of CardItems based on home-setups, favorites and review
    /// </summary>
    /// <exception cref="ApiException"></exception>
    public async Task<IEnumerable<CardItemResultDTO>> GetCards(IEnumerable<CardType> cardTypes, IEnumerable<CardItemType> cardItemTypes, CancellationToken cancellationToken = default)
    {
        IList<CardItemResultDTO> result = new List<CardItemResultDTO>();
        var cardUserResourceItems = cardTypes?.ToUserResourceItems();
        var cardUserResourceTypes = cardItemTypes?.ToUserResourceTypes();
        // With no card types or no item types the provider is not asked; if item types alone are
        // missing but Action is requested, quick-action cards are still added below.
        if (cardUserResourceItems == null || cardUserResourceTypes == null)
        {
            _logger.LogDebug("No entities provided, returning no Cards");
        }
        else
        {
            using (var tester = new PerformanceTester())
            {
                var provider = _provider.U;
                var cardUserResourceItemsArray = cardUserResourceItems.ToArray();
                var cardUserResourceTypesArray = cardUserResourceTypes.ToArray();
                // The feature flag is passed as the last argument to User_GetMyResources, so
                // toggling it changes how the provider is asked for resources.
                bool isCardWithLatestChangesAsyncRequestEnabled = await _featureManager.IsEnabledAsync(FeatureToggle.UserHome_GetCardWithLatestChanges.ToString());
                var cards = await provider.User_GetMyResources(cardUserResourceItemsArray, cardUserResourceTypesArray, true, isCardWithLatestChangesAsyncRequestEnabled);
                // A provider failure throws, so the caller gets no cards at all, not even
                // quick-action cards.
                if (cards.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    throw new ApiException(LoggingEvents.Unhandled, cards.Exception, "Could not get User Resources");
                }

                var siteItems = await _provider.U.GetSiteItems();

                var converter = new CardItemConversion(siteItems);
                result = converter.ConvertToListOfResultDTO(cards.Result);
                _logger.LogDebug("{method} took {ms}ms", nameof(GetCards), tester.Result.TotalMilliseconds);
            }

            // Sorting by date before DistinctBy keeps the newest card of each id, since DistinctBy
            // keeps the first one it meets; of two cards "X" dated Monday and Tuesday, Tuesday's
            // stays.
            result = result
                .OrderByDescending(card => card.Date)
                .DistinctBy(card => card.Id)
                .ToList();
        }

        // Quick-action cards are added after the sort and the distinct step, so they come last in
        // their configured Order and are not checked against the resource cards' ids.
        if (cardTypes != null && cardTypes.Contains(CardType.Action) &&
            await _featureManager.IsEnabledAsync(FeatureToggle.UserHome_GetCardActionCards.ToString()))
        {
            result.AddRange(await getUserActionCards());
        }

        return result;
    }
}
