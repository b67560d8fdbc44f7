/*
 * Turns user resource records into card DTOs for a web page. ConvertToListOfResultDTO sends each
 * record through ConvertToResultDTO. That method parses the record's JSON search string once and
 * passes the parsed query to both the name builder and the search-item builder. The site items
 * given to the constructor are kept for the life of the instance and are read only when building
 * search item DTOs. An unknown resource item or resource type throws ArgumentException, and the
 * exception propagates out of the list conversion.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;

using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.EnterpriseServices.Extensions;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// Provides methods for conversion from <see cref="MyUserResource"/>
/// into <see cref="CardItemResultDTO"/> types
/// </summary>
public class CardItemConversion
{
    /// <summary>
    /// Forwarded to the search item extension converters; the constructor guarantees it is not
    /// null.
    /// </summary>
    private readonly IList<SiteItem> siteItems;

    /// <summary>
    /// Initializes a new instance of the <see cref="CardItemConversion"/> class.
    /// </summary>
    public CardItemConversion(IList<SiteItem> siteItems)
    {
        ArgumentNullException.ThrowIfNull(siteItems);

        this.siteItems = siteItems;
    }

    /// <summary>
    /// Converts a list of <see cref="MyUserResource"/> items to the appropriate type (<see cref="CardItemResultDTO"/>) for a web page
    /// </summary>
    /// <param name="userResources">The <see cref="MyUserResource"/> items that require a conversion.</param>
    /// <returns>A list of <see cref="CardItemResultDTO"/> items.</returns>
    public IList<CardItemResultDTO> ConvertToListOfResultDTO(IList<MyUserResource> userResources)
    {
        ArgumentNullException.ThrowIfNull(userResources);

        // ToList runs the conversion right away, so output order matches input order, and one
        // record that cannot be converted aborts the whole list.
        return userResources.Select(userResource => ConvertToResultDTO(userResource)).ToList();
    }

    private CardItemResultDTO ConvertToResultDTO(MyUserResource userResource)
    {
        // Null when the record has no search string. Invalid JSON throws from JsonConvert before
        // any DTO field is built.
        SearchQuery searchQuery = GetSearchQuery(userResource.Search);

        // A missing Date becomes default(DateTime) rather than null. A null or zero-length image
        // yields a null Image instead of an empty Base64 string.
        return new CardItemResultDTO
        {
            Date = userResource.Date.GetValueOrDefault(),
            Id = userResource.Key,
            Type = ConvertToCardType(userResource.ResourceItem),
            Itemtype = ConvertToCardItemType(userResource.ResourceType),
            SiteType = userResource.SiteType.ToDto(),
            Image = userResource.Image?.Length > 0 ? Base64Image.ToString(userResource.Image) : null,
            Name = GetName(searchQuery, userResource),
            Desc = GetDescription(userResource),
            Uri = GetItemUri(userResource),
            BcText = userResource.Breadcrumb,
            Count = GetCount(userResource),
            SearchItem = GetSearchItemDTO(searchQuery, userResource),
        };
    }

    private String GetItemUri(MyUserResource userResource)
    {
        if (userResource.ItemUri == null)
        {
            return null;
        }

        var itemUri = new ItemURI(userResource.ItemUri);

        // Only shared documents have their share part removed by RemoveShare; every other URI is
        // returned as parsed.
        if (userResource.ResourceItem == MyUserResourceItem.SharedDocument)
        {
            itemUri.RemoveShare();
        }

        return itemUri.ToString();
    }

    /// <summary>
    /// Collections are shown as folder cards. Any value outside the seven listed cases throws.
    /// </summary>
    private CardType ConvertToCardType(MyUserResourceItem resourceItem)
        => resourceItem switch
        {
            MyUserResourceItem.Recent => CardType.Rec,
            MyUserResourceItem.Favorite => CardType.Fav,
            MyUserResourceItem.Document => CardType.Document,
            MyUserResourceItem.Collection => CardType.Folder,
            MyUserResourceItem.Annotation => CardType.Annotation,
            MyUserResourceItem.Version => CardType.Version,
            MyUserResourceItem.SharedDocument => CardType.SharedDocument,
            _ => throw new ArgumentException($"MyUserResourceItem {resourceItem} cannot be converted"),
        };

    private CardItemType ConvertToCardItemType(MyUserResourceType resourceType)
        => resourceType switch
        {
            MyUserResourceType.File => CardItemType.File,
            MyUserResourceType.Folder => CardItemType.Folder,
            MyUserResourceType.Search => CardItemType.Search,
            MyUserResourceType.TimeFrame => CardItemType.TimeFrame,
            _ => throw new ArgumentException($"MyUserResourceType {resourceType} cannot be converted"),
        };

    private SearchQuery GetSearchQuery(string search)
        => search != null
            ? JsonConvert.DeserializeObject<SearchQuery>(search)
            : null;

    private object GetSearchItem(SearchQuery searchQuery, MyUserResource userResource)
    {
        // Non-search resources get no search item, so GetSearchItemDTO returns null for them.
        if (userResource.ResourceType != MyUserResourceType.Search)
        {
            return null;
        }

        // Only Recent and Favorite can produce a search item; any other item of type Search
        // throws. searchQuery is non-null here because the only caller checks it first.
        return userResource.ResourceItem switch
        {
            MyUserResourceItem.Recent => new RecentSearchItem
            {
                ID = Convert.ToInt32(userResource.ID),
                SearchTerm = searchQuery.SearchText,
                CreatedOn = userResource.Date.GetValueOrDefault(),
            },
            MyUserResourceItem.Favorite => new FavoriteSearchItem
            {
                ID = Convert.ToInt32(userResource.ID),
                SearchTerm = searchQuery.SearchText,
                CreatedOn = userResource.Date.GetValueOrDefault(),
                Name = userResource.Name,
            },
            _ => throw new ArgumentException($"SearchItem for MyUserResourceItem {userResource.ResourceItem} cannot be created"),
        };
    }

    private SearchItemDTO GetSearchItemDTO(SearchQuery searchQuery, MyUserResource userResource)
    {
        if (searchQuery == null)
        {
            return null;
        }

        var searchItem = GetSearchItem(searchQuery, userResource);

        if (searchItem == null)
        {
            return null;
        }

        // Chooses the extension converter by runtime type, and both converters receive the shared
        // site items.
        return searchItem switch
        {
            FavoriteSearchItem => (searchItem as FavoriteSearchItem).FromFavoriteSearchQuery(searchQuery, siteItems),
            RecentSearchItem => (searchItem as RecentSearchItem).FromRecentSearchQuery(searchQuery, siteItems),
            _ => null,
        };
    }

    /// <summary>
    /// -1 means no count. A search uses its stored count. A time frame counts whole days since
    /// Date, truncated: a date 3 days and 5 hours ago gives 3.
    /// </summary>
    private int GetCount(MyUserResource userResource)
        => userResource.ResourceType switch
        {
            MyUserResourceType.Search => userResource.Count ?? -1,
            MyUserResourceType.TimeFrame => userResource.Date != null
                        ? (DateTime.Now - userResource.Date)?.Days ?? -1
                        : -1,
            _ => -1,
        };

    /// <summary>
    /// Search cards take their title from the query text and fall back to "N/A" when there is no
    /// query or no text; other cards use the stored name.
    /// </summary>
    private string GetName(SearchQuery searchQuery, MyUserResource userResource)
        => userResource.ResourceType == MyUserResourceType.Search
                ? searchQuery?.SearchText ?? "N/A"
                : userResource.Name;

    /// <summary>
    /// A search puts its stored name in the description. A shared document shows its date as
    /// stored, without local conversion. Anything else uses Description, then the date converted to
    /// local time, then an empty string.
    /// </summary>
    private string GetDescription(MyUserResource userResource)
        => userResource.ResourceType == MyUserResourceType.Search
                ? userResource.Name
                : userResource.ResourceItem == MyUserResourceItem.SharedDocument
                ? userResource.Date?.ToString(CultureInfo.CurrentCulture) ?? string.Empty
                : userResource.Description ?? userResource.Date?.ToLocalTime().ToString(CultureInfo.CurrentCulture) ?? string.Empty;
}
