/*
 * Translates between the search and item types of the Nornenia.Unify backend and the web layer's
 * DTOs, in both directions. Most enum conversions are plain numeric casts, so they depend on the
 * paired enums sharing underlying values. The search-query helpers work as a pair: ApplySearchText
 * turns free-text input into "ipAll" parameters with fixed operator and occurrence combinations,
 * and getParam later reads those combinations back, through getLabel, into "label=value" strings
 * for display. Other methods build sidebar entries, result buckets, sort descriptors, lookup
 * values and item-flow lists.
 */
using System.ComponentModel;
using System.Globalization;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain.ConfigDTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using ValueType = Nornenia.Unify.Common.Search.ValueType;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Web.EnterpriseServices.Extensions;

/// <summary>
/// DTO helper methods
/// </summary>
public static class DtoExtensions
{
    /// <summary>
    /// Numeric enum cast: the result is the DTO member with the same underlying value, whatever its
    /// name.
    /// </summary>
    public static ItemLinkTypeDTO ToDto(this ItemLinkType itemLinkType)
    {
        return (ItemLinkTypeDTO)itemLinkType;
    }

    /// <summary>
    /// A null input passes through as null; otherwise the value is cast numerically, as in the
    /// non-nullable overload.
    /// </summary>
    public static ElementTypeDTO? ToDto(this ElementType? elementType)
    {
        if (elementType is null)
        {
            return null;
        }

        return (ElementTypeDTO)elementType.Value;
    }

    /// <summary>
    ///     Convert ElementType to ElementTypeDTO
    /// </summary>
    /// <param name="elementType"></param>
    /// <returns>ElementTypeDTO</returns>
    public static ElementTypeDTO ToDto(this ElementType elementType)
    {
        return (ElementTypeDTO)elementType;
    }


    /// <summary>
    ///     Convert HierarchySiteType to HierarchySiteTypeDTO
    /// </summary>
    /// <param name="siteType"></param>
    /// <returns>HierarchySiteTypeDTO</returns>
    public static HierarchySiteTypeDTO ToDto(this HierarchySiteType siteType)
    {
        return (HierarchySiteTypeDTO)siteType;
    }

    /// <summary>
    ///     Convert ElementTypeDTO to ElementType
    /// </summary>
    /// <param name="elementType"></param>
    /// <returns>ElementType</returns>
    public static ElementType FromDto(this ElementTypeDTO elementType)
    {
        return (ElementType)elementType;
    }

    /// <summary>
    ///     Convert SearchScopeDTO to SearchScope
    /// </summary>
    /// <param name="searchScope"></param>
    /// <returns>SearchScope</returns>
    public static SearchScope FromDto(this SearchScopeDTO searchScope)
    {
        return (SearchScope)searchScope;
    }

    /// <summary>
    ///     Convert SearchRequestDTO.SearchNodeTypeDTO to SearchNodeType
    /// </summary>
    /// <param name="searchNodeType"></param>
    /// <returns>SearchNodeType</returns>
    public static SearchNodeType FromDto(this SearchRequestDTO.SearchNodeTypeDTO searchNodeType)
    {
        return (SearchNodeType)searchNodeType;
    }

    /// <summary>
    ///     Convert SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO to SearchFormFieldDisplayTypeEnum
    /// </summary>
    /// <param name="displayType"></param>
    /// <returns>SearchFormFieldDisplayTypeEnum</returns>
    public static SearchFormFieldDisplayTypeEnum FromDto(this SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO displayType)
    {
        return (SearchFormFieldDisplayTypeEnum)displayType;
    }
    /// <summary>
    /// Reverse of the FromDto above; both rely on the two enums keeping the same numeric values.
    /// </summary>
    public static SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO ToDto(this SearchFormFieldDisplayTypeEnum displayType)
    {
        return (SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO)displayType;
    }
    /// <summary>
    ///     Convert SearchFilterDTO.SearchFormFieldNodeTypeDTO to SearchFormFieldNodeType
    /// </summary>
    /// <param name="nodeType"></param>
    /// <returns>SearchFormFieldNodeType</returns>
    public static SearchFormFieldNodeType FromDto(this SearchFilterDTO.SearchFormFieldNodeTypeDTO nodeType)
    {
        return (SearchFormFieldNodeType)nodeType;
    }
    /// <summary>
    /// Reverse of the FromDto above; a value with no DTO counterpart still casts and yields an
    /// unnamed enum value.
    /// </summary>
    public static SearchFilterDTO.SearchFormFieldNodeTypeDTO ToDto(this SearchFormFieldNodeType nodeType)
    {
        return (SearchFilterDTO.SearchFormFieldNodeTypeDTO)nodeType;
    }

    /// <summary>
    ///     Convert SearchValueTypeDTO to ValueType
    /// </summary>
    /// <param name="searchValueType"></param>
    /// <returns>ValueType</returns>
    public static ValueType FromDto(this SearchValueTypeDTO searchValueType)
    {
        // The DTO-only types map to the backend type of their kind; every other value converts
        // directly.
        return searchValueType switch
        {
            SearchValueTypeDTO.FileSizeInKb => ValueType.Numeric,
            SearchValueTypeDTO.Text or SearchValueTypeDTO.RegEx => ValueType.String,
            SearchValueTypeDTO.Long => ValueType.Integer,
            SearchValueTypeDTO.GeoDistance => ValueType.GeoPoint,
            SearchValueTypeDTO.GeoPolygon => ValueType.GeoArea,
            _ => (ValueType)searchValueType
        };
    }

    /// <summary>
    ///     Convert DocListSortRequestDTO to DocListSort
    /// </summary>
    /// <param name="sort"></param>
    /// <returns>DocListSort</returns>
    public static DocListSort FromDto(this DocListSortRequestDTO sort)
    {
        // A null sort still yields an object, with Ascending direction and a null PropertyName.
        var docListSort = new DocListSort
        {
            Direction = sort?.Direction ?? ListSortDirection.Ascending,
            PropertyName = sort?.Name
        };

        return docListSort;
    }

    /// <summary>
    /// Get ViewParams from searchQuery
    /// </summary>
    /// <param name="searchQuery"></param>
    /// <returns></returns>
    public static IList<string>? getParam(this SearchQuery searchQuery)
    {
        // Returns null rather than an empty list when there are no parameters, so callers can tell
        // "nothing set" apart from "set but all filtered out".
        if (searchQuery?.Parameters is null
            || searchQuery?.Parameters.Count == 0)
        {
            return null;
        }

        // Advanced ("ipAll") entries come first, merged per label, followed by one entry per
        // remaining simple parameter in query order.
        return getAdvancedQueryParams(searchQuery).Concat(getSimpleQueryParams(searchQuery)).ToList();
    }


    /// <summary>
    /// Keeps parameters that are not "ipAll" text parameters and whose operator is neither
    /// NumericOperatorGreaterOrEquals nor NumericOperatorLessOrEquals; those two range operators
    /// are left out of the view list.
    /// </summary>
    private static IList<string> getSimpleQueryParams(this SearchQuery searchQuery)
    {
        return searchQuery.Parameters!.Where(p => !p.isAdvancedQueryParam()
                                                  && p.Operator is not SearchOperator.NumericOperatorGreaterOrEquals
                                                  and not SearchOperator.NumericOperatorLessOrEquals)
            .Select(p =>
            {
                string str = p.GetCombinedForView();
                // A parameter without a combined form (such as a nameless group marker) adds an
                // empty string, so the list keeps one entry per kept parameter.
                if (string.IsNullOrEmpty(str))
                {
                    return String.Empty;
                }

                // The first and last character of the combined form are cut. Example: "[size=5]"
                // becomes "size=5".
                str = str.Substring(1, str.Length - 2);
                return str;
            }).ToList();
    }

    /// <summary>
    /// Merges every "ipAll" parameter into one "label=value" string per label. Example: two words
    /// parameters "foo" and "bar" plus a MustNot parameter "baz" give "words=foo;bar" and
    /// "nonWords=baz".
    /// </summary>
    private static List<string> getAdvancedQueryParams(this SearchQuery searchQuery)
    {
        // The presence check compares "ipAll" case-sensitively, while isAdvancedQueryParam ignores
        // case, so a query whose only text parameters are spelled differently returns an empty
        // list here.
        if (!searchQuery.Parameters!.Any(p => p.CommonName?.Equals("ipAll", StringComparison.Ordinal) ?? false))
        {
            return new List<string>();
        }

        var advancedQueries = new Dictionary<string, string>();
        foreach (var p in searchQuery.Parameters!)
        {
            if (!p.isAdvancedQueryParam())
            {
                continue;
            }

            string str = p.GetCombinedForView();
            // Parameters with no combined form add nothing, unlike in getSimpleQueryParams, where
            // they add an empty entry.
            if (str is null)
            {
                continue;
            }

            // The value starts just after the first '='. If there is no '=', IndexOf gives -1 and
            // the start becomes 0.
            int valueStartIndex = str.IndexOf('=', StringComparison.OrdinalIgnoreCase) + 1;
            // The length leaves out the final character. Example: "k=abc)" has length 6 and '=' at
            // index 1, so the start is 2, the length is 6 - 2 - 1 = 3, and the value is "abc".
            int valueLength = str.Length - valueStartIndex - 1;
            str = str.Substring(valueStartIndex, valueLength);
            var label = p.getLabel();
            // A second value under a label already present is appended after a ';' instead of
            // replacing the first.
            if (!advancedQueries.TryAdd(label, str))
            {
                advancedQueries[label] = advancedQueries[label] + ";" + str;
            }
        }
        return advancedQueries.Select(a => a.Key + "=" + a.Value).ToList();
    }

    /// <summary>
    /// Marks the free-text parameters created by ApplySearchText; the name comparison ignores case.
    /// </summary>
    private static bool isAdvancedQueryParam(this SearchParam searchParam)
    {
        return searchParam.CommonName?.Equals("ipAll", StringComparison.OrdinalIgnoreCase) ?? false;
    }

    /// <summary>
    /// Reverses the operator and occurrence combinations written by ApplySearchText: Should with
    /// DefinableRelation is words, Should with AND is phrase, Must with AND is anyWords, and
    /// MustNot with AND is nonWords.
    /// </summary>
    private static string getLabel(this SearchParam searchParam)
    {
        if (searchParam.NodeType == SearchNodeType.SearchReferenceMargin
            && searchParam.Operator == SearchOperator.DefinableRelation
            && searchParam.Occurance == SearchOccurance.Should)
        {
            // The first check returns the same label as the fallback at the end, so it does not
            // change the result.
            return "words";
        }

        if (searchParam.NodeType == SearchNodeType.SearchReferenceMargin
            && searchParam.Operator == SearchOperator.BooleanOperatorAnd
            && searchParam.Occurance == SearchOccurance.Should)
        {
            return "phrase";
        }

        if (searchParam.NodeType == SearchNodeType.SearchReferenceMargin
            && searchParam.Operator == SearchOperator.BooleanOperatorAnd
            && searchParam.Occurance == SearchOccurance.Must)
        {
            return "anyWords";
        }

        if (searchParam.NodeType == SearchNodeType.SearchReferenceMargin
            && searchParam.Operator == SearchOperator.BooleanOperatorAnd
            && searchParam.Occurance == SearchOccurance.MustNot)
        {
            return "nonWords";
        }
        // Any combination not listed above, for example a Must parameter with DefinableRelation,
        // is also shown as "words".
        return "words";
    }

    public static UserInfoResultDTO fromUnifyUser(this UnifyUser unifyUser)
    {
        // A null user throws ArgumentNullException instead of producing an empty DTO.
        ArgumentNullException.ThrowIfNull(unifyUser, nameof(unifyUser));
        return new UserInfoResultDTO
        {
            Id = unifyUser.ID,
            DisplayName = unifyUser.DisplayName
        };
    }

    /// <summary>
    ///     Convert FavoriteSearchItem and SearchQuery to SearchItemDTO
    /// </summary>
    /// <param name="fav"></param>
    /// <param name="searchQuery"></param>
    /// <returns></returns>
    public static SearchItemDTO FromFavoriteSearchQuery(this FavoriteSearchItem fav, SearchQuery searchQuery, IList<SiteItem> siteItems)
    {
        // All three arguments are required. The recent-search variant below leaves siteItems
        // unchecked.
        ArgumentNullException.ThrowIfNull(fav, nameof(fav));
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));
        ArgumentNullException.ThrowIfNull(siteItems, nameof(siteItems));

        return new SearchItemDTO
        {
            Id = fav.ID.ToString(CultureInfo.InvariantCulture),
            Name = fav.Name,
            SearchType = SearchItemType.Favorite,
            Param = searchQuery.getParam(),
            Scope = searchQuery.Scope.ToDto(),
            ItemUri = searchQuery.ToCurrentItemUri(siteItems),
            Sorts = FromSorting(searchQuery.Sorting)
        };
    }

    /// <summary>
    ///     Convert RecentSearchItem and SearchQuery to SearchItemDTO
    /// </summary>
    /// <param name="rec"></param>
    /// <param name="searchQuery"></param>
    /// <returns></returns>
    public static SearchItemDTO FromRecentSearchQuery(this RecentSearchItem rec, SearchQuery searchQuery, IList<SiteItem> siteItems)
    {
        ArgumentNullException.ThrowIfNull(rec, nameof(rec));
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));

        return new SearchItemDTO
        {
            Id = rec.ID.ToString(CultureInfo.InvariantCulture),
            Name = String.IsNullOrWhiteSpace(searchQuery.SearchText) ? "N/A" : searchQuery.SearchText!,
            SearchType = SearchItemType.Recent,
            Param = searchQuery.getParam(),
            Scope = searchQuery.Scope.ToDto(),
            ItemUri = searchQuery.ToCurrentItemUri(siteItems),
            Sorts = FromSorting(searchQuery.Sorting)
        };
    }

    /// <summary>
    /// A null list gives null rather than an empty list. Each sort's FieldType goes through
    /// ValueType before the numeric cast to the DTO type.
    /// </summary>
    public static IList<SearchSortDTO>? FromSorting(IList<SearchSort> sorts)
    {
        return sorts?.Select(sort => new SearchSortDTO
        {
            Name = sort.CommonName,
            Direction = sort.Direction,
            ValueType = sort.FieldType.ToValueType().ToDto()
        }).ToList();
    }

    public static SearchSort FromDto(this SearchSortDTO sort)
    {
        ArgumentNullException.ThrowIfNull(sort, nameof(sort));
        // The DTO value type is turned back into the backend field type, and the node type is
        // fixed to RelationDefinition for every sort built here.
        var typeEnum = sort.ValueType.ToTypeEnum();

        var searchSort = new SearchSort
        {
            Direction = sort.Direction,
            CommonName = sort.Name,
            FieldType = typeEnum,
            NodeType = SearchNodeType.RelationDefinition
        };
        return searchSort;
    }

    public static SearchValueTypeDTO ToDto(this ValueType valueType)
    {
        // Plain numeric cast. It does not reverse FromDto(SearchValueTypeDTO), which merges
        // several DTO values into one backend type.
        return (SearchValueTypeDTO)valueType;
    }

    public static SearchBucketValueDTO ToDto(this Bucket bucket)
    {
        ArgumentNullException.ThrowIfNull(bucket, nameof(bucket));
        return new SearchBucketValueDTO
        {
            Value = bucket.Value,
            Count = (int)bucket.Count
        };
    }

    /// <summary>
    /// Copies every bucket, then adjusts type, caption or visibility for three bucket names matched
    /// case-insensitively; all other names take their type from the field type.
    /// </summary>
    public static SearchBucketDTO ToDto(this ResultBuckets resultBucket)
    {
        ArgumentNullException.ThrowIfNull(resultBucket, nameof(resultBucket));
        var searchBucket = new SearchBucketDTO
        {
            Name = resultBucket.Name,
            Buckets = new List<SearchBucketValueDTO>(resultBucket.Buckets.Select(b => b.ToDto()))
        };
        if (resultBucket.Name.Equals("ItemType", StringComparison.OrdinalIgnoreCase))
        {
            searchBucket.ValueType = ValueType.BuiltinStatus.ToDto();
            // Captions are localization keys, not display text. A bucket value "Doc", for example,
            // gets "$common:filter.ItemType.Doc".
            searchBucket.Caption = "$common:filter.ItemType.name";
            searchBucket.Buckets.ForEach(b => { b.Caption = $"$common:filter.ItemType.{b.Value}"; });
        }
        else if (resultBucket.Name.Equals("Dateityp", StringComparison.OrdinalIgnoreCase))
        {
            searchBucket.ValueType = SearchValueTypeDTO.Text;
        }
        else if (resultBucket.Name.Equals("hashtags", StringComparison.OrdinalIgnoreCase))
        {
            // Hashtag buckets are renamed to "#" and hidden, so they still reach the client
            // without being shown as a regular filter.
            searchBucket.Name = "#";
            searchBucket.ValueType = SearchValueTypeDTO.Text;
            searchBucket.Visible = false;
        }
        else
        {
            searchBucket.ValueType = resultBucket.FieldType.ToValueType().ToDto();
        }

        return searchBucket;
    }

    public static ItemStatusesDTO ToDto(this ItemStatuses context, bool deleted)
    {
        // Numeric cast of the status bits; the separate deleted argument then adds the Deleted
        // bit, because ItemStatuses carries no such value here.
        ItemStatusesDTO itemStatuses = (ItemStatusesDTO)context;
        if (deleted)
        {
            itemStatuses |= ItemStatusesDTO.Deleted;
        }

        return itemStatuses;
    }

    /// <summary>
    /// Builds a sidebar entry from configuration in three steps: defaults from the DTO, then
    /// per-site-type values from the switch, then any Mini or ViewName set in the config, which
    /// wins over both.
    /// </summary>
    public static SidebarItemDTO FromSidebarItemConfig(this SidebarItemConfig sidebarConfig)
    {
        ArgumentNullException.ThrowIfNull(sidebarConfig);
        SidebarItemDTO sidebarItemDto = new SidebarItemDTO()
        {
            Id = sidebarConfig.ItemUri.GetHashCode(StringComparison.OrdinalIgnoreCase).ToString(CultureInfo.InvariantCulture),
            Source = SidebarItemDTO.SidebarItemSource.Config,
            WebDavName = sidebarConfig.WebDavName,
            Caption = sidebarConfig.Caption,
            ItemUri = sidebarConfig.ItemUri,
            SiteType = sidebarConfig.SiteType,
            ShouldBeVisible = new[] { "isAnyOnlineStatus" }
        };
        // Site types not listed here keep the DTO's default Mini and ViewName unless the config
        // sets them.
        switch (sidebarConfig.SiteType)
        {
            case HierarchySiteTypeDTO.Fileshare:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteTypeDTO.UserFileshare:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteTypeDTO.RecycleBin:
                sidebarItemDto.Mini = false;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteTypeDTO.SharedSites:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteTypeDTO.EnvironmentProcess:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Process;
                break;
            case HierarchySiteTypeDTO.MailBox:
                sidebarItemDto.Mini = false;
                sidebarItemDto.ViewName = ViewName.mailbox;
                break;
        }

        // Only values present in the config override the switch; a null leaves the type-based
        // value in place.
        if (sidebarConfig.Mini.HasValue)
        {
            sidebarItemDto.Mini = sidebarConfig.Mini;
        }

        if (sidebarConfig.ViewName.HasValue)
        {
            sidebarItemDto.ViewName = sidebarConfig.ViewName;
        }


        return sidebarItemDto;
    }

    /// <summary>
    /// Same layout as FromSidebarItemConfig but built from a live site: no Caption or Source is
    /// set, and no configuration overrides apply.
    /// </summary>
    public static SidebarItemDTO FromSiteItem(this SiteItem siteItem)
    {
        ArgumentNullException.ThrowIfNull(siteItem, nameof(siteItem));
        SidebarItemDTO sidebarItemDto = new SidebarItemDTO()
        {
            Id = siteItem.ItemUri.GetHashCode(StringComparison.OrdinalIgnoreCase).ToString(CultureInfo.InvariantCulture),
            WebDavName = siteItem.WebDavName,
            ItemUri = siteItem.ItemUri,
            SiteType = siteItem.SiteType.ToDto(),
            ShouldBeVisible = new[] { "isAnyOnlineStatus" }
        };
        switch (siteItem.SiteType)
        {
            case HierarchySiteType.Fileshare:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteType.UserFileshare:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteType.RecycleBin:
                // The URI is replaced by a fixed name; only the id still reflects the site's own
                // URI.
                sidebarItemDto.ItemUri = "recyclebin";
                sidebarItemDto.Mini = false;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteType.SharedSites:
                sidebarItemDto.ItemUri = "sharedsite";
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Standard;
                break;
            case HierarchySiteType.EnvironmentProcess:
                sidebarItemDto.Mini = true;
                sidebarItemDto.ViewName = ViewName.Process;
                break;
            case HierarchySiteType.MailBox:
                sidebarItemDto.Mini = false;
                sidebarItemDto.ViewName = ViewName.mailbox;
                break;
        }

        return sidebarItemDto;
    }

    /// <summary>
    /// Builds sort options for mail fields, keeping input order and dropping fields that map to no
    /// usable value type.
    /// </summary>
    public static IList<SearchBucketValueDTO> GetMailSortingBuckets(this IList<MailFieldViewSettings> fields)
    {
        ArgumentNullException.ThrowIfNull(fields, nameof(fields));
        // Fields are mapped with TypeEnum.NotSet, so a field whose format is None becomes Unknown
        // and is filtered out.
        return fields.Select(field => new SearchBucketValueDTO
        {
            Value = field.CommonName,
            Caption = field.Caption,
            ValueType = field.Format.ToSearchValueType(TypeEnum.NotSet)
        }).Where(bucket => bucket.ValueType != SearchValueTypeDTO.Unknown).ToList();
    }

    /// <summary>
    /// A custom format fixes the input control type regardless of dataType. Only None defers to the
    /// data type, and formats not listed become Text.
    /// </summary>
    public static SearchValueTypeDTO ToSearchValueType(this CustomFormats format, TypeEnum dataType)
    {
        return format switch
        {
            CustomFormats.None => dataType.ToSearchValueType(),
            CustomFormats.AccessType5Options => SearchValueTypeDTO.Checkbox,
            CustomFormats.CollectionResourceTag => SearchValueTypeDTO.Checkbox,
            CustomFormats.CollectionStatementOptionPrivateSafe => SearchValueTypeDTO.Checkbox,
            CustomFormats.DateSortType => SearchValueTypeDTO.Checkbox,
            CustomFormats.DateTimeResourceType => SearchValueTypeDTO.Checkbox,
            CustomFormats.DisplayFormDesignForAll => SearchValueTypeDTO.Checkbox,
            CustomFormats.EntityDirectoryDomainMembership => SearchValueTypeDTO.Checkbox,
            CustomFormats.EntityDirectoryParticipantScoping => SearchValueTypeDTO.Checkbox,
            CustomFormats.AnnotationResourceTag => SearchValueTypeDTO.Checkbox,
            CustomFormats.DistributionType => SearchValueTypeDTO.Textarea,
            CustomFormats.IsDocumentLocalized => SearchValueTypeDTO.Textarea,
            CustomFormats.LoginNamingConvention => SearchValueTypeDTO.Text,
            CustomFormats.MyInformationToolState => SearchValueTypeDTO.Text,
            CustomFormats.NumericScale => SearchValueTypeDTO.Text,
            CustomFormats.PagePositionOnPrintedSheet => SearchValueTypeDTO.Date,
            CustomFormats.ResourceTemplateTypes => SearchValueTypeDTO.MultiRadioboxList,
            CustomFormats.SubscriptionMethod => SearchValueTypeDTO.RelationalID,
            CustomFormats.FileSizeInKb => SearchValueTypeDTO.FileSizeInKb,
            CustomFormats.DecimalScale => SearchValueTypeDTO.Text,
            CustomFormats.Height => SearchValueTypeDTO.Text,
            CustomFormats.Width => SearchValueTypeDTO.Text,
            _ => SearchValueTypeDTO.Text,
        };
    }

    /// <summary>
    /// NotSet and RelationDefinition map to Unknown, which callers such as GetMailSortingBuckets
    /// use to drop a field. Unlisted types become Text.
    /// </summary>
    public static SearchValueTypeDTO ToSearchValueType(this TypeEnum format)
    {
        return format switch
        {
            TypeEnum.NotSet => SearchValueTypeDTO.Unknown,
            TypeEnum.String => SearchValueTypeDTO.Text,
            TypeEnum.RelationalID => SearchValueTypeDTO.Checkbox,
            TypeEnum.Dynamic => SearchValueTypeDTO.Textarea,
            TypeEnum.BuiltIn => SearchValueTypeDTO.MultiRadioboxList,
            TypeEnum.DirectID => SearchValueTypeDTO.RelationalID,
            TypeEnum.RelationDefinition => SearchValueTypeDTO.Unknown,
            TypeEnum.AttributeDefinition => SearchValueTypeDTO.CheckboxList,
            TypeEnum.EntityDirectoryID => SearchValueTypeDTO.Person,
            _ => SearchValueTypeDTO.Text,
        };
    }

    public static object ToILookupValue(this SearchFilterDTO searchFilter)
    {
        // The filter value must be null or a JToken; the explicit cast throws InvalidCastException
        // for any other object. A null filter returns null.
        return ToILookupValue((JToken?)searchFilter?.Value);
    }

    /// <summary>
    /// Turns JSON into lookup values: an array becomes a LookupValueDTOs collection, an object
    /// becomes one LookupValueDTO, and every other token, or null, gives null.
    /// </summary>
    public static ILookupValue? ToILookupValue(this JToken? token)
    {
        if (token is JArray array)
        {
            var lookupValue = new LookupValueDTOs();
            // Every array element must be a JSON object; the foreach cast throws
            // InvalidCastException on strings, numbers or nested arrays.
            foreach (JObject item in array)
            {
                lookupValue.Add(item.ToObject<LookupValueDTO>()!);
            }

            return lookupValue;
        }

        if (token is JObject obj)
        {
            return obj.ToObject<LookupValueDTO>();
        }

        return null;
    }

    /// <summary>
    /// Output keeps input order and duplicates. Folder maps to Application, and Mail, Resource and
    /// Person add nothing.
    /// </summary>
    public static IEnumerable<MyUserResourceType> ToUserResourceTypes(this IEnumerable<CardItemType> cardItemTypes)
    {
        ArgumentNullException.ThrowIfNull(cardItemTypes, nameof(cardItemTypes));
        var resourceTypes = new List<MyUserResourceType>();
        foreach (var item in cardItemTypes)
        {
            switch (item)
            {
                case CardItemType.Doc:
                    resourceTypes.Add(MyUserResourceType.Document);
                    break;
                case CardItemType.Authors:
                    resourceTypes.Add(MyUserResourceType.Authors);
                    break;
                case CardItemType.Folder:
                    resourceTypes.Add(MyUserResourceType.Application);
                    break;
                case CardItemType.Process:
                    resourceTypes.Add(MyUserResourceType.Process);
                    break;
                case CardItemType.Mail:
                    break;
                case CardItemType.Resource:
                    break;
                case CardItemType.Person:
                    break;
            }
        }

        return resourceTypes;
    }

    /// <summary>
    /// Only the seven listed card types add an item (Folder maps to Recent); any other value is
    /// skipped, and duplicates are kept.
    /// </summary>
    public static IEnumerable<MyUserResourceItem> ToUserResourceItems(this IEnumerable<CardType> cardTypes)
    {
        ArgumentNullException.ThrowIfNull(cardTypes, nameof(cardTypes));
        var resourceItems = new List<MyUserResourceItem>();
        foreach (var item in cardTypes)
        {
            switch (item)
            {
                case CardType.Folder:
                    resourceItems.Add(MyUserResourceItem.Recent);
                    break;
                case CardType.Document:
                    resourceItems.Add(MyUserResourceItem.MyDoc);
                    break;
                case CardType.Author:
                    resourceItems.Add(MyUserResourceItem.MyContribution);
                    break;
                case CardType.Process:
                    resourceItems.Add(MyUserResourceItem.MyProcess);
                    break;
                case CardType.MailAddress:
                    resourceItems.Add(MyUserResourceItem.MyMailAddress);
                    break;
                case CardType.Fav:
                    resourceItems.Add(MyUserResourceItem.Favorite);
                    break;
                case CardType.Subscription:
                    resourceItems.Add(MyUserResourceItem.Subscription);
                    break;
            }
        }

        return resourceItems;
    }

    /// <summary>
    /// Appends "ipAll" parameters to the query's existing ones without clearing them. A null
    /// searchText changes nothing, and a null parameter list is created first.
    /// </summary>
    public static void ApplySearchText(this SearchQuery searchQuery, ISearchText searchText)
    {
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));
        if (searchText is null)
        {
            return;
        }

        searchQuery.Parameters ??= new List<SearchParam>();
        if (!String.IsNullOrWhiteSpace(searchText.Words))
        {
            // Each word becomes its own Should parameter with DefinableRelation, which getLabel
            // later reads back as "words".
            foreach (string str in searchText.Words.ToWords())
            {
                searchQuery.Parameters.Add(new SearchParam
                {
                    CommonName = "ipAll",
                    NodeType = SearchNodeType.SearchReferenceMargin,
                    Operator = SearchOperator.DefinableRelation,
                    Values = str,
                    Occurance = SearchOccurance.Should
                });
            }
        }

        if (!String.IsNullOrWhiteSpace(searchText.Phrase))
        {
            searchQuery.Parameters.Add(new SearchParam
            {
                CommonName = "ipAll",
                NodeType = SearchNodeType.SearchReferenceMargin,
                Operator = SearchOperator.BooleanOperatorAnd,
                Values = "\"" + searchText.Phrase + "\"",
                Occurance = SearchOccurance.Should
            });
        }

        if (!String.IsNullOrWhiteSpace(searchText.AnyWords))
        {
            var searchParamList = new List<SearchParam>();
            foreach (string str in searchText.AnyWords.ToWords())
            {
                searchParamList.Add(new SearchParam
                {
                    CommonName = "ipAll",
                    NodeType = SearchNodeType.SearchReferenceMargin,
                    Operator = SearchOperator.BooleanOperatorAnd,
                    Values = str,
                    Occurance = SearchOccurance.Must
                });
            }

            // The any-words parameters are Must inside the group while the group itself is Should;
            // getLabel reads Must with AND as "anyWords".
            searchQuery.Parameters.AddGroup(SearchOccurance.Should, searchParamList);
        }

        if (String.IsNullOrWhiteSpace(searchText.NonWords))
        {
            return;
        }

        // Each excluded word becomes a MustNot parameter, read back as "nonWords".
        foreach (string str in searchText.NonWords.ToWords())
        {
            searchQuery.Parameters.Add(new SearchParam
            {
                CommonName = "ipAll",
                NodeType = SearchNodeType.SearchReferenceMargin,
                Operator = SearchOperator.BooleanOperatorAnd,
                Values = str,
                Occurance = SearchOccurance.MustNot
            });
        }
    }

    [Obsolete("Remove when fixed in SerializationHelper.FromJSONSearchQuery")]
    public static SearchQuery FixJArray(this SearchQuery searchQuery)
    {
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));
        if (searchQuery.Parameters is null)
        {
            return searchQuery;
        }

        foreach (SearchParam searchParam in searchQuery.Parameters)
        {
            if (searchParam.Values is not JArray jArray)
            {
                continue;
            }

            if (jArray.Type == JTokenType.Array)
            {
                // ToObject converts each array element to a string; a parameter with no array
                // value is not touched.
                searchParam.Values = jArray.ToObject<List<string>>();
            }
            else
            {
                throw new Exception($"Unexpected JTokenType {jArray.Type}");
            }

            searchParam.Values = jArray.ToObject<List<string>>();
        }

        return searchQuery;
    }

    /// <summary>
    /// One shared array instance is assigned to every flow this class adds, so changing its
    /// contents would affect all of them.
    /// </summary>
    private static readonly string[] shouldBeVisible = new[] { "isOnline" };

    /// <summary>
    /// Changes the list it is given: on success it adds the new flow to flows, then returns a new
    /// filtered list, not the same instance.
    /// </summary>
    public static IList<ItemFlowConfig> HandleDocInNewFolderPlugin(this IList<ItemFlowConfig> flows, ElementFormat elementFormat, ILogger logger = null)
    {
        ArgumentNullException.ThrowIfNull(flows, nameof(flows));
        ArgumentNullException.ThrowIfNull(elementFormat, nameof(elementFormat));
        //handle doc in new folder
        ElementFormatPluginInfo? plugin = elementFormat.Plugins.FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals("DocInNewFolder", StringComparison.OrdinalIgnoreCase));
        ElementTypeDTO elementType = ElementTypeDTO.Folder;
        // Needs an enabled plugin named DocInNewFolder (any case) whose config has both
        // ElementType and ElementFormatId, with ElementType parsing case-insensitively into
        // ElementTypeDTO. Enum.TryParse also accepts numeric strings.
        if (plugin == null || !plugin.PluginConfig.TryGetValue("ElementType", out string? elementTypeStr)
                           || !plugin.PluginConfig.TryGetValue("ElementFormatId", out string? templateIdStr)
                           || !Enum.TryParse(elementTypeStr, true, out elementType))
        {
            // A missing plugin is logged in the same way as a wrong configuration; in both cases
            // the caller's list comes back unchanged.
            logger?.Error("DocInNewFolderPlugin has configuration issues. {pluginInfo}", plugin);
            return flows;
        }

        // The template id and parsed element type travel to the client as command props under
        // "templateId" and "elementType".
        flows.Add(new ItemFlowConfig
        {
            Order = 0,
            Direction = ItemFlowConfig.ItemFlowDirection.@out,
            Id = "doc_inNewFolder",
            Name = "$itemflows:default.doc_inNewFolder.title",
            Desc = "$itemflows:default.doc_inNewFolder.description",
            Category = "document",
            Icon = "fa-solid fa-folder-arrow-up",
            IsSuggested = true,
            ShouldBeVisible = shouldBeVisible,
            CommandAction = new CommandActionPropsDTO
            {
                Name = "itemFlow_folderAndDoc",
                Props = new Dictionary<string, object?>
                {
                    ["openBrowseDialog"] = true,
                    ["templateId"] = templateIdStr,
                    ["elementType"] = elementType
                }
            },
        });

        // Of all flows in the "document" category only the one just added survives; flows of every
        // other category are kept.
        return flows.Where(f => !f.Category.Equals("document", StringComparison.OrdinalIgnoreCase) || f.Id.Equals("doc_inNewFolder", StringComparison.OrdinalIgnoreCase)).ToList();
    }
}
