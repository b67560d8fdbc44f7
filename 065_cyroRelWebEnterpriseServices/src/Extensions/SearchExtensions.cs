/*
 * Static extension methods that shape search data for a web layer. ToSearchFieldsByCommonName
 * groups result fields by common name into a dictionary. That dictionary feeds the grid-column,
 * caption, width and bucket-caption helpers, while the ToColumnsToShow overloads choose which
 * common names appear. Other methods convert between domain, DTO and common-library search enums.
 * They also resolve and apply search scope from item URIs, and run scoped terms aggregations
 * against an IHierarchyProvider. SimulateFakeUris edits a result page in place with client-sent
 * add/remove entries, and its helpers add any newly fetched formats to the caller's shared
 * elementFormats dictionary.
 */
using System.ComponentModel;
using Flurl.Util;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Helpers;
using Microsoft.FeatureManagement;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class SearchExtensions
{
    /// <summary>
    /// Data types that ToCanSort reports as unsortable; it checks only the type of the first field
    /// in a group.
    /// </summary>
    private static readonly ISet<TypeEnum> NotSortableTypes = new HashSet<TypeEnum>
    {
        TypeEnum.Binary,
        TypeEnum.Memo,
        TypeEnum.Number
    };

    /// <summary>
    /// Formats that make a column unsortable in ToCanSort, checked after the data type and again
    /// only on the first field's format.
    /// </summary>
    private static readonly ISet<CustomFormats> NonSortableFormats = new HashSet<CustomFormats>
    {
        CustomFormats.VersionCombo,
        CustomFormats.ExplicitLink,
        CustomFormats.MailTo,
        CustomFormats.FileExtension
    };

    /// <summary>
    /// Lookup table behind ToSearchOperator. Several display types share one operator:
    /// DoesNotContain and ExactMatch both give Like, and the attachment and change-timestamp
    /// variants reuse the plain day operators, so the operator alone does not tell these cases
    /// apart.
    /// </summary>
    private static readonly IDictionary<SearchFormFieldDisplayTypeEnum, SearchOperator> _displayTypeToOperatorMap =
        new Dictionary<SearchFormFieldDisplayTypeEnum, SearchOperator>
        {
            [SearchFormFieldDisplayTypeEnum.NumberOfPreceedingDays] = SearchOperator.GreaterOrEqual,
            [SearchFormFieldDisplayTypeEnum.NumberOfSucceedingDays] = SearchOperator.LessOrEqual,
            [SearchFormFieldDisplayTypeEnum.NumberDaysAbsolute] = SearchOperator.Equal,
            [SearchFormFieldDisplayTypeEnum.OnlyDate] = SearchOperator.Equal,
            [SearchFormFieldDisplayTypeEnum.DateTimeRangeFrom] = SearchOperator.Equal,
            [SearchFormFieldDisplayTypeEnum.DateTimeRangeTo] = SearchOperator.Equal,
            [SearchFormFieldDisplayTypeEnum.NumberOfPreceedingDaysAttachment] = SearchOperator.GreaterOrEqual,
            [SearchFormFieldDisplayTypeEnum.NumberOfSucceedingDaysAttachment] = SearchOperator.LessOrEqual,
            [SearchFormFieldDisplayTypeEnum.NumberOfPreceedingDaysChangeTimestamp] = SearchOperator.GreaterOrEqual,
            [SearchFormFieldDisplayTypeEnum.NumberOfSucceedingDaysChangeTimestamp] = SearchOperator.LessOrEqual,
            [SearchFormFieldDisplayTypeEnum.NumberDaysAbsoluteChangeTimestamp] = SearchOperator.Equal,
            [SearchFormFieldDisplayTypeEnum.NotEquals] = SearchOperator.NotEquals,
            [SearchFormFieldDisplayTypeEnum.UnequalAttachment] = SearchOperator.NotEquals,
            [SearchFormFieldDisplayTypeEnum.UnequalChangeTimestamp] = SearchOperator.NotEquals,
            [SearchFormFieldDisplayTypeEnum.DoesNotContain] = SearchOperator.Like,
            [SearchFormFieldDisplayTypeEnum.ExactMatch] = SearchOperator.Like,
            [SearchFormFieldDisplayTypeEnum.User] = SearchOperator.In,
            [SearchFormFieldDisplayTypeEnum.Lifecyclestatus] = SearchOperator.In,
            [SearchFormFieldDisplayTypeEnum.ExcludeUser] = SearchOperator.NotIn,
            [SearchFormFieldDisplayTypeEnum.Category] = SearchOperator.In,
            [SearchFormFieldDisplayTypeEnum.ExcludeCategory] = SearchOperator.NotIn,
            [SearchFormFieldDisplayTypeEnum.MultiSelect] = SearchOperator.In,
            [SearchFormFieldDisplayTypeEnum.Lookup] = SearchOperator.In,
            [SearchFormFieldDisplayTypeEnum.Equals] = SearchOperator.Equal
        };

    /// <summary>
    /// Builds one grid column per common name. With a null onlyCommonNames every dictionary entry
    /// becomes a column in the dictionary's own enumeration order. Otherwise the order of
    /// onlyCommonNames is followed, and names missing from the dictionary are dropped rather than
    /// failing.
    /// </summary>
    public static IList<IGridColumn> ToGridColumnList(
        this IDictionary<string, IList<SearchResultField>> fieldsByCommonName, ISet<string> onlyCommonNames,
        IDictionary<string, string> captions)
    {
        // A caption from the captions dictionary wins when it has the key. Otherwise the field
        // captions are joined, so fields captioned "Title", "Title", "Name" give "Title, Name".
        var toSearchColumnResultDTO = (KeyValuePair<string, IList<SearchResultField>> f) => new SearchColumnResultDTO
        {
            Caption = captions?.ContainsKey(f.Key) == true ? captions[f.Key] : f.Value.ToCaption(),
            Name = f.Key,
            CanSort = f.Value.ToCanSort(),
            Type = f.Value.ToType(),
            Width = f.Value.ToWidth()
        };

        var gridColumns = onlyCommonNames == null
            ? fieldsByCommonName.Select(toSearchColumnResultDTO)
            : onlyCommonNames.Select(commonName =>
            {
                // FirstOrDefault on KeyValuePair returns the default pair with a null Key when
                // nothing matches, which is why the next line tests Key for null. This is a linear
                // scan per requested name.
                var commonNameFields = fieldsByCommonName.FirstOrDefault(commonNameFields =>
                    commonNameFields.Key == commonName);
                if (commonNameFields.Key == null || commonNameFields.Value == null)
                    return null;
                return toSearchColumnResultDTO(commonNameFields);
            }).Where(c => c != null);
        return gridColumns.ToList<IGridColumn>();
    }

    /// <summary>
    /// Flattens the fields of all formats with non-null Fields and groups them by CommonName, so
    /// each list holds at least one field. Every field needs a non-null CommonName, because
    /// ToDictionary rejects a null key.
    /// </summary>
    public static IDictionary<string, IList<SearchResultField>> ToSearchFieldsByCommonName(
        this IList<SearchResultFormat> formats)
    {
        return formats
            .Where(f => f.Fields != null)
            .SelectMany(f => f.Fields)
            .GroupBy(f => f.CommonName)
            .ToDictionary(g => g.Key, g => (IList<SearchResultField>)g.ToList());
    }

    /// <summary>
    /// Used by AddCaptions: returns the joined distinct captions for a known common name, or the
    /// fallback unchanged when the name is absent.
    /// </summary>
    public static string ToCaption(this IDictionary<string, IList<SearchResultField>> fieldsByCommonName,
        string commonName, string fallback)
    {
        ArgumentNullException.ThrowIfNull(fieldsByCommonName, nameof(fieldsByCommonName));
        ArgumentNullException.ThrowIfNull(commonName, nameof(commonName));

        if (fieldsByCommonName.TryGetValue(commonName, out var fields))
            return fields.ToCaption();
        return fallback;
    }

    /// <summary>
    /// Unknown common names get a default width of 150; known ones get the widest field in the
    /// group.
    /// </summary>
    public static int ToWidth(this IDictionary<string, IList<SearchResultField>> fieldsByCommonName, string commonName)
    {
        ArgumentNullException.ThrowIfNull(fieldsByCommonName, nameof(fieldsByCommonName));
        ArgumentNullException.ThrowIfNull(commonName, nameof(commonName));

        if (fieldsByCommonName.TryGetValue(commonName, out var fields))
            return fields.ToWidth();
        return 150;
    }

    /// <summary>
    /// Distinct keeps the first occurrence of each caption, so the joined order follows the field
    /// order.
    /// </summary>
    private static string ToCaption(this IList<SearchResultField> fields)
    {
        return string.Join(", ", fields.Select(f => f.Caption).Distinct());
    }

    /// <summary>
    /// Picks the largest type name by string comparison, not by any ranking of types. For example,
    /// if the field types render as "Number" and "String", the result is "String".
    /// </summary>
    private static string ToType(this IList<SearchResultField> fields)
    {
        return fields.Max(f => f.Format.ToSearchValueType(f.DataType).ToString());
    }

    /// <summary>
    /// Max throws on an empty list; groups built by ToSearchFieldsByCommonName are never empty.
    /// </summary>
    private static int ToWidth(this IList<SearchResultField> fields)
    {
        return fields.Max(f => f.ColumnWidth);
    }

    /// <summary>
    /// A column sorts only when every field shares the first field's data type, that type is not in
    /// NotSortableTypes, and the first field's format is not in NonSortableFormats. For example, a
    /// String field grouped with a Number field gives false at the first check.
    /// </summary>
    private static bool ToCanSort(this IList<SearchResultField> fields)
    {
        // all the objects of each format must have the same data type
        if (fields.Any(f => f.DataType != fields.First().DataType))
            return false;

        if (NotSortableTypes.Contains(fields.First().DataType))
            return false;

        return !NonSortableFormats.Contains(fields.First().Format);
    }

    public static void AddCaptions(this SearchBucketDTO dto,
        IDictionary<string, IList<SearchResultField>> fieldsByCommonName)
    {
        ArgumentNullException.ThrowIfNull(dto, nameof(dto));
        ArgumentNullException.ThrowIfNull(fieldsByCommonName, nameof(fieldsByCommonName));

        // Each bucket's value, turned into a string, is treated as a common name. Buckets with no
        // matching group keep their current caption as the fallback.
        foreach (var bucket in dto.Buckets)
            bucket.Caption = fieldsByCommonName.ToCaption(bucket.Value.ToString(), bucket.Caption);
    }

    /// <summary>
    /// Narrows down the common names visible across formats that have fields. Whenever the set is
    /// empty, the current format seeds it with its visible names. Each later format removes any
    /// name it does not have as a visible field.
    /// </summary>
    public static ISet<string> ToColumnsToShow(this IList<SearchResultFormat> formats)
    {
        var columnsToShow = new HashSet<string>();
        foreach (var format in formats.Where(f => f.Fields != null))
            if (columnsToShow.Count == 0)
                // columnsToShow is empty so far
                // get all visible columns found in all formats
                format.Fields.Where(f => f.Visible).ForEach(f => columnsToShow.Add(f.CommonName));
            else
                // columnsToShow is not empty
                // filter columns by checking each one against the current format
                foreach (var columnToShow in columnsToShow.ToArray())
                {
                    var columnFoundInVisibleFormatFields =
                        format.Fields.Any(f => f.Visible && f.CommonName.Equals(columnToShow));
                    if (!columnFoundInVisibleFormatFields)
                        columnsToShow.Remove(columnToShow);
                }

        return columnsToShow;
    }

    /// <summary>
    /// Runs the action eagerly over the whole sequence, unlike the deferred LINQ operators;
    /// ToColumnsToShow uses it to fill the set.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        ArgumentNullException.ThrowIfNull(source, nameof(source));
        ArgumentNullException.ThrowIfNull(action, nameof(action));

        foreach (var item in source)
            action(item);
    }

    /// <summary>
    /// Maps each result field's common name to its caption. A null Result or Fields gives an empty
    /// dictionary, and a duplicate FieldCommonName makes ToDictionary throw ArgumentException.
    /// </summary>
    public static IDictionary<string, string> ToCaptions(this SearchForm form)
    {
        ArgumentNullException.ThrowIfNull(form, nameof(form));

        return form.Result?.Fields?
                   .OrderBy(f => f.Order)?
                   .ToDictionary(f => f.FieldCommonName, f => f.Caption)
               ?? new Dictionary<string, string>();
    }

    /// <summary>
    /// Takes the caption keys as the columns to show, so a form's configured result fields decide
    /// visibility here instead of format visibility.
    /// </summary>
    public static ISet<string> ToColumnsToShow(this IDictionary<string, string> captions)
    {
        ArgumentNullException.ThrowIfNull(captions, nameof(captions));

        var columnsToShow = new HashSet<string>();
        foreach (var fieldCommonName in captions.Keys)
            columnsToShow.Add(fieldCommonName);
        return columnsToShow;
    }

    /// <summary>
    /// Translates a result layout into a list view mode. The feature manager is consulted only for
    /// Explore, which falls back to Details while the CHANGE toggle is off. Layouts without a case
    /// give null.
    /// </summary>
    public static async Task<ListViewMode?> ToListViewMode(this SearchResultLayout layout,
        IFeatureManager featureManager)
    {
        ArgumentNullException.ThrowIfNull(featureManager, nameof(featureManager));

        switch (layout)
        {
            case SearchResultLayout.Change:
                return ListViewMode.Change;
            case SearchResultLayout.Explore:
                var isChangeEnabled = await featureManager.IsEnabledAsync(FeatureToggle.CHANGE.ToString());
                if (!isChangeEnabled)
                    return ListViewMode.Details;
                return ListViewMode.Explore;
            case SearchResultLayout.Table:
                return ListViewMode.List;
            case SearchResultLayout.Regular:
                return ListViewMode.Details;
        }

        return null;
    }

    /// <summary>
    /// Runs a terms aggregation over the single field named by searchField, using the caller's
    /// query as is. Any non-success result rethrows the exception carried by the provider result.
    /// </summary>
    public static async Task<IList<ResultBuckets>> SearchScopedTermsAggregationAsync(this IHierarchyProvider provider,
        SearchQuery searchQuery, SearchFilterDTO searchField)
    {
        ArgumentNullException.ThrowIfNull(provider, nameof(provider));
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));
        ArgumentNullException.ThrowIfNull(searchField, nameof(searchField));

        var fields = new List<NamedField>
        {
            new()
            {
                Name = searchField.Name,
                FieldType = searchField.ValueType.ToTypeEnum()
            }
        };

        var result = await provider.Search_TermsAggregationAsync(searchQuery, fields);

        if (result.OperationResult != HierarchyProviderOperationResult.Success)
            throw result.Exception;

        return result.Result;
    }

    /// <summary>
    /// Builds a query for facet counts of one field. The scope is All when itemUriScope is null or
    /// empty, otherwise that item URI, on Live sites with the given paging. Then the query is run
    /// through the same provider aggregation call.
    /// </summary>
    public static async Task<IList<ResultBuckets>> SearchScopedTermsAggregationAsync(this IHierarchyProvider provider,
        SearchFilterDTO searchField, int pageNum, int pageSize, IList<SearchFilterDTO> filters,
        IList<NamedField> fields, string itemUriScope)
    {
        ArgumentNullException.ThrowIfNull(provider, nameof(provider));
        ArgumentNullException.ThrowIfNull(searchField, nameof(searchField));
        ArgumentNullException.ThrowIfNull(fields, nameof(fields));

        var searchQuery = new SearchQuery
        {
            Scope = string.IsNullOrEmpty(itemUriScope)
                ? SearchScope.All
                : SearchScope.ItemUri,
            CurrentItemUri = itemUriScope,
            SiteType = HierarchySiteType.Live,
            Parameters = new List<SearchParam>(),
            PageSize = pageSize,
            Page = pageNum
        };

        var conversion = new SearchParamConversion(provider);

        // Filters on the aggregated field itself are skipped, compared by name ignoring case. For
        // example, filters Author=x and Status=y with searchField Status apply only Author=x here.
        if (filters != null)
            foreach (var filter in filters.Where(a =>
                         !a.Name.Equals(searchField.Name, StringComparison.OrdinalIgnoreCase)))
            {
                // CreateSearchParam can return null for a filter, and such filters are left out of
                // the query rather than failing.
                var param = conversion.CreateSearchParam(filter);
                if (param != null)
                    searchQuery.AddSearchParam(param);
            }

        // The aggregated field's own value is added only when it is not blank, so an empty value
        // leaves the field unrestricted.
        if (!string.IsNullOrWhiteSpace(searchField.Value?.ToString()))
        {
            var param = conversion.CreateSearchParam(searchField);
            if (param != null)
                searchQuery.AddSearchParam(param);
        }

        var result = await provider.Search_TermsAggregationAsync(searchQuery, fields.ToList());

        if (result.OperationResult != HierarchyProviderOperationResult.Success)
            throw result.Exception;

        return result.Result;
    }

    /// <summary>
    /// Types without a case here, such as Binary, map to NotSet.
    /// </summary>
    public static ValueType ToValueType(this TypeEnum typeEnum)
    {
        return typeEnum switch
        {
            TypeEnum.Bool => ValueType.Boolean,
            TypeEnum.String => ValueType.String,
            TypeEnum.DateTime => ValueType.Date,
            TypeEnum.Memo => ValueType.Memo,
            TypeEnum.Number => ValueType.Number,
            TypeEnum.StringArray => ValueType.StringArray,
            TypeEnum.NumberArray => ValueType.NumberArray,
            _ => ValueType.NotSet
        };
    }

    /// <summary>
    /// Long and LongArray map to the numeric value types Number and NumberArray.
    /// </summary>
    public static ValueType ToSearchValueTypeEnum(this SearchFormFieldTypeEnum fieldType)
    {
        return fieldType switch
        {
            SearchFormFieldTypeEnum.Bool => ValueType.Boolean,
            SearchFormFieldTypeEnum.String => ValueType.String,
            SearchFormFieldTypeEnum.Long => ValueType.Number,
            SearchFormFieldTypeEnum.DateTime => ValueType.Date,
            SearchFormFieldTypeEnum.Memo => ValueType.Memo,
            SearchFormFieldTypeEnum.StringArray => ValueType.StringArray,
            SearchFormFieldTypeEnum.LongArray => ValueType.NumberArray,
            _ => ValueType.NotSet
        };
    }

    /// <summary>
    /// The mapping loses detail: Date and DateTime both become DateTime, and StringList and
    /// StringArray both become StringArray, so converting back cannot recover the DTO value.
    /// </summary>
    public static TypeEnum ToTypeEnum(this SearchValueTypeDTO valueType)
    {
        return valueType switch
        {
            SearchValueTypeDTO.Boolean => TypeEnum.Bool,
            SearchValueTypeDTO.String => TypeEnum.String,
            SearchValueTypeDTO.Date => TypeEnum.DateTime,
            SearchValueTypeDTO.DateTime => TypeEnum.DateTime,
            SearchValueTypeDTO.Number => TypeEnum.Number,
            SearchValueTypeDTO.Memo => TypeEnum.Memo,
            SearchValueTypeDTO.StringArray => TypeEnum.StringArray,
            SearchValueTypeDTO.StringList => TypeEnum.StringArray,
            SearchValueTypeDTO.NumberArray => TypeEnum.NumberArray,
            _ => TypeEnum.NotSet
        };
    }

    /// <summary>
    /// Only Metadata is kept apart; every other node type, including unknown ones, becomes Value.
    /// </summary>
    public static SearchNodeType ToSearchNodeType(this SearchFormFieldNodeType nodeType)
    {
        return nodeType switch
        {
            SearchFormFieldNodeType.Metadata => Nornenia.Unify.Common.Search.SearchNodeType.Metadata,
            _ => Nornenia.Unify.Common.Search.SearchNodeType.Value
        };
    }

    public static Nornenia.Unify.Common.Search.SearchOperator ToSearchOperator(
        this SearchFormFieldDisplayTypeEnum op)
    {
        // A display type that is not in the map gives no operator here (the query takes None as Equal); the
        // conversion helpers set their own.
        return _displayTypeToOperatorMap.TryGetValue(op, out var searchOperator) ? searchOperator : Nornenia.Unify.Common.Search.SearchOperator.None;
    }

    /// <summary>
    /// An explicit searchScope that Enum.TryParse accepts wins; this is case-sensitive, and numeric
    /// strings also parse. Without one, a blank URI gives Root, a URI with no levels gives
    /// Hierarchy, and any deeper URI gives Folder.
    /// </summary>
    public static SearchScopeDTO ToSearchScope(this string itemUri, string searchScope = null)
    {
        if (Enum.TryParse<SearchScopeDTO>(searchScope, out var parsedScope))
            return parsedScope;

        if (string.IsNullOrWhiteSpace(itemUri))
            return SearchScopeDTO.Root;

        var itemUriScope = new ItemURI(itemUri);

        // no levels imply root
        if (itemUriScope.GetLevelCount() == 0)
            return SearchScopeDTO.Hierarchy;

        return SearchScopeDTO.Folder;
    }

    /// <summary>
    /// Gives the URI the API expects for each scope: empty for Root, the URI reduced by GetUri(0)
    /// for Hierarchy, and the URI unchanged for Folder or any other value.
    /// </summary>
    public static string ToScopedItemUri(this string itemUri, SearchScopeDTO scope)
    {
        switch (scope)
        {
            case SearchScopeDTO.Root:
                return string.Empty; // per API requirements
            case SearchScopeDTO.Hierarchy:
                // special urls are already given as the root folder of a repo,
                if (itemUri.IsSpecialUrl())
                    return itemUri;
                return new ItemURI(itemUri).GetUri(0);
            default:
                return itemUri; // Folder
        }
    }

    /// <summary>
    /// Applies a scope and item URI to a query in stages. An explicit DTO scope replaces the
    /// query's scope, and a blank URI stops there. A shared-site URI searches the root of shared
    /// sites. Any other URI becomes an ItemUri scope, and it is switched to a hierarchy-root search
    /// only under the conditions checked below.
    /// </summary>
    public static void AddScope(this SearchQuery searchQuery, string itemUri, SearchScopeDTO? scope,
        IHierarchyProvider provider)
    {
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));
        ArgumentNullException.ThrowIfNull(provider, nameof(provider));

        searchQuery.Scope = scope?.FromDto() ?? searchQuery.Scope;

        // nothing to add, scope is updated
        if (string.IsNullOrEmpty(itemUri))
            return;

        // user cannot specify a particular hierarchy in search options
        // therefore scope should be updated (here) if the user visits a shared site

        if (itemUri.IsSharedSiteUri())
        {
            searchQuery.Scope = SearchScope.Root;
            searchQuery.CurrentItemUri = null; // <-- searching root folders
            searchQuery.SiteType = HierarchySiteType.SharedSites;
            // scoped by site type only
            return;
        }

        // at this point, scope is either a folder or a hierarchy (root or child)

        var itemUriHierarchyId = new ItemURI(itemUri).HierarchyID;
        // Blocks on the synchronous site-item call and keeps the entries whose hierarchy matches
        // the URI. The count of matches decides below whether a root switch is allowed.
        var siteItems = provider.GetSiteItemsSync().Where(x => x.HierarchyId == itemUriHierarchyId).ToArray();
        // No matching site item means the hierarchy is treated as Live.
        var siteType = siteItems.FirstOrDefault()?.SiteType ?? HierarchySiteType.Live;

        searchQuery.Scope = SearchScope.ItemUri;
        searchQuery.CurrentItemUri = itemUri;

        // scope should be updated with root scope
        // if the user did not expressed explicitly that he wants to search in a specific root hierarchy
        if (scope == null || scope != SearchScopeDTO.Hierarchy || siteItems.Length > 1 ||
            itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase) && siteType == HierarchySiteType.Live)
            return;
        
        searchQuery.Scope = SearchScope.Root;
        searchQuery.CurrentItemUri = string.Empty; // <-- indicates that search is performed at the root hierarchy level
        searchQuery.SiteType = siteItems.FirstOrDefault()?.SiteType ?? HierarchySiteType.Live;
    }

    /// <summary>
    /// Inverse direction of scope mapping: a library Root means one hierarchy, ItemUri means a
    /// folder, and any other value, such as All, becomes the DTO Root that ToScopedItemUri turns
    /// into an empty URI.
    /// </summary>
    public static SearchScopeDTO ToDto(this SearchScope scope)
    {
        return scope switch
        {
            SearchScope.Root => SearchScopeDTO.Hierarchy,
            SearchScope.ItemUri => SearchScopeDTO.Folder,
            _ => SearchScopeDTO.Root
        };
    }

    /// <summary>
    /// Reads back the URI a query is scoped to. Under Root scope, a null or shared-site URI is
    /// returned as is. Any other URI, such as the empty string AddScope writes for a hierarchy-root
    /// search, is rebuilt from the hierarchy id of the first site item with the query's site type,
    /// or from 0 when none matches. Other scopes give null.
    /// </summary>
    public static string ToCurrentItemUri(this SearchQuery searchQuery, IList<SiteItem> siteItems)
    {
        ArgumentNullException.ThrowIfNull(searchQuery, nameof(searchQuery));
        ArgumentNullException.ThrowIfNull(siteItems, nameof(siteItems));

        switch (searchQuery.Scope)
        {
            case SearchScope.Root:
                if (searchQuery.CurrentItemUri == null || searchQuery.CurrentItemUri.IsSharedSiteUri())
                    return searchQuery.CurrentItemUri;
                return new ItemURI(siteItems.FirstOrDefault(x => x.SiteType == searchQuery.SiteType)?.HierarchyId ?? 0);
            case SearchScope.ItemUri:
                return searchQuery.CurrentItemUri;
        }

        return null;
    }

    /// <summary>
    /// Edits the page list in place and returns the same list. Fake entries come from the request.
    /// With none, or a null request, the input is returned before any argument is checked. For
    /// example, with fakes Add A, Add B, Remove B on page 0 and A not yet listed, TotalCount rises
    /// by 1. A is appended, and B is not added but is removed from the list.
    /// </summary>
    public static async Task<List<SearchResultItem>> SimulateFakeUris(this List<SearchResultItem> searchResultItems,
        SearchResultDTO result, IProvider provider, IUserResolverService userResolverService,
        IDictionary<int, ElementFormat> elementFormats, SearchRequestDTO searchRequest)
    {
        var even = searchRequest?.FakeUris?.Count();
        if (even.GetValueOrDefault() == 0)
            return searchResultItems;
        ArgumentNullException.ThrowIfNull(searchResultItems, nameof(searchResultItems));
        ArgumentNullException.ThrowIfNull(result, nameof(result));
        ArgumentNullException.ThrowIfNull(provider, nameof(provider));
        ArgumentNullException.ThrowIfNull(userResolverService, nameof(userResolverService));
        ArgumentNullException.ThrowIfNull(elementFormats, nameof(elementFormats));
        ArgumentNullException.ThrowIfNull(searchRequest, nameof(searchRequest));

        // The total shifts by all adds minus all removes on every page, even where an add is
        // skipped as a duplicate or paired with a remove.
        result.TotalCount += searchRequest.FakeUris.Count(item =>
                                 item.Type == SearchFakeResultItemDTO.FakeResultItemType.Add) -
                             searchRequest.FakeUris.Count(item =>
                                 item.Type == SearchFakeResultItemDTO.FakeResultItemType.Remove);
        foreach (var fakeResult in searchRequest.FakeUris)
        {
            // Adds happen only on the first page, and only for URIs that no Remove entry names,
            // compared ignoring case; fetched items are appended at the end of the list.
            if (searchRequest.PageNum == 0 && fakeResult.Type == SearchFakeResultItemDTO.FakeResultItemType.Add &&
                !searchRequest.FakeUris.Any(fr =>
                    fr.ItemUri.Equals(fakeResult.ItemUri, StringComparison.OrdinalIgnoreCase) &&
                    fr.Type == SearchFakeResultItemDTO.FakeResultItemType.Remove))
            {
                // A URI already on the page is not added again, which keeps one row per item.
                if (searchResultItems.Any(sr => sr.ItemUri.Equals(fakeResult.ItemUri, StringComparison.OrdinalIgnoreCase)))
                    continue;
                searchResultItems.Add(await fakeResult.ToFakeItem(provider, userResolverService, elementFormats));
                continue;
            }

            // Removes apply on every page and delete all rows with that URI.
            if (fakeResult.Type == SearchFakeResultItemDTO.FakeResultItemType.Remove)
                searchResultItems.RemoveAll(sr =>
                    sr.ItemUri.Equals(fakeResult.ItemUri, StringComparison.OrdinalIgnoreCase));
        }

        return searchResultItems;
    }

    /// <summary>
    /// A URI with an element id is fetched as a document; any other as a folder.
    /// </summary>
    private static async Task<SearchResultItem> ToFakeItem(this SearchFakeResultItemDTO fakeResult, IProvider provider,
        IUserResolverService userResolverService, IDictionary<int, ElementFormat> elementFormats)
    {
        return new ItemURI(fakeResult.ItemUri).HasEid
            ? await fakeResult.ToFakeDocument(provider, userResolverService, elementFormats)
            : await fakeResult.ToFakeFolder(provider, elementFormats);
    }

    /// <summary>
    /// Loads the document and its format and caches the format in the shared elementFormats by id,
    /// so later calls and the caller can reuse it. Extra fields come from the document field view
    /// settings marked for search results, keeping blank values. The calls run one after another.
    /// </summary>
    private static async Task<SearchResultItem> ToFakeDocument(this SearchFakeResultItemDTO fakeResult,
        IProvider provider, IUserResolverService userResolverService, IDictionary<int, ElementFormat> elementFormats)
    {
        var item = await provider.GetDoc(userResolverService.User, fakeResult.ItemUri);
        var format = await provider.U.GetFormat(fakeResult.ItemUri, true);

        if (!elementFormats.ContainsKey(format.Id))
            elementFormats.Add(format.Id, format);

        var extraFields = format.DocumentFieldViewSettings
            .Where(efvs => efvs.Visibility.HasFlag(DocumentVisibility.SearchResult))
            .Select(efvs => new SearchResultItemExtraField
            {
                Caption = efvs.Caption,
                DocumentField = efvs.Field,
                Value = item[efvs.Field],
                Format = efvs.Format,
                Visible = true,
                Order = efvs.Order,
                SystemField = efvs.SystemField
            }).ToList();

        return new SearchResultItem
        {
            ExtraFields = extraFields,
            FormatId = format.Id,
            ItemUri = item.ItemUri,
            Title = item.WebDavName,
            FileExtension = item.Extension,
            Breadcrumb = (await provider.U.BreadCrumb_GetAsync(item.ItemUri)).Result
        };
    }

    /// <summary>
    /// Loads the folder and takes its format from elementFormats, fetching and caching it only when
    /// absent. Extra fields come from element view settings marked for search results. Unlike
    /// documents, fields with blank values are dropped.
    /// </summary>
    private static async Task<SearchResultItem> ToFakeFolder(this SearchFakeResultItemDTO fakeResult,
        IProvider provider, IDictionary<int, ElementFormat> elementFormats)
    {
        var item = await provider.U.GetFolder(fakeResult.ItemUri);

        if (!elementFormats.TryGetValue(item.FormatId, out var format))
        {
            format = await provider.U.GetFormat(item.FormatId, false);
            elementFormats.Add(item.FormatId, format);
        }

        var extraFields = format.ElementFieldViewSettings
            .Where(efvs => efvs.Visibility.HasFlag(ElementVisibility.SearchResult))
            .Select(efvs => new SearchResultItemExtraField
            {
                Caption = efvs.Caption,
                ElementField = efvs.Field,
                Value = item[efvs.Field],
                Format = efvs.Format,
                Visible = true,
                Order = efvs.Order,
                SystemField = efvs.SystemField
            })
            .Where(sr => !string.IsNullOrWhiteSpace(sr.Value?.ToString()))
            .ToList();

        return new SearchResultItem
        {
            ExtraFields = extraFields,
            FormatId = item.FormatId,
            ElementType = item.ElementType,
            ItemUri = item.ItemUri,
            Title = item.WebDavName,
            Breadcrumb = (await provider.U.BreadCrumb_GetAsync(item.ItemUri)).Result
        };
    }

    /// <summary>
    /// Parses the DTO's Id; a null DTO, null Id or text that is not an integer gives -1, so "42"
    /// gives 42 and "abc" gives -1.
    /// </summary>
    public static int GetId(this SearchFormRequestDTO dto)
    {
        return int.TryParse(dto?.Id, out var id)
            ? id
            : -1;
    }

    /// <summary>
    /// Same parsing rule as the SearchFormRequestDTO overload, with -1 for a null DTO or an
    /// unparsable Id.
    /// </summary>
    public static int GetId(this SearchRequestDTO dto)
    {
        return int.TryParse(dto?.Id, out var id)
            ? id
            : -1;
    }

    /// <summary>
    /// Same parsing rule again for SearchItemDTO; callers can treat -1 as no usable id.
    /// </summary>
    public static int GetId(this SearchItemDTO dto)
    {
        return int.TryParse(dto?.Id, out var id)
            ? id
            : -1;
    }
}
