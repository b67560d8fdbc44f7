/*
 * Turns a search request DTO into a SearchQuery, choosing the base query by request type: a new
 * query for an ad hoc form, a saved favorite, recent term or stored form loaded through the
 * hierarchy provider, free text with inline {name=value} parameters, or a URL converted by the
 * provider. The public DTO overload then applies the request's own filters over that base,
 * replacing parameters that share a common name, and sets page, node type and sorting. Multi-value
 * parameters are normalized after all parameters are added. Loading a stored form also sets
 * AutoBrowseToItem on the instance.
 */
using System.Text.RegularExpressions;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Helpers;

using static cyroRel.Web.Domain.DTO.SearchFilterDTO;

public class SearchQueryConversion
{
    /// <summary>
    /// Used for every provider lookup and passed to each SearchParamConversion created here.
    /// </summary>
    private readonly IHierarchyProvider _provider;

    /// <summary>
    /// Set only when fetchSearchQuery loads a stored form, and never reset, so on a reused instance
    /// it keeps the value from the last form loaded.
    /// </summary>
    public bool   AutoBrowseToItem { get; set; }

    public SearchQueryConversion(
        IHierarchyProvider provider
    )
    {
        _provider   = provider;
    }

    private static readonly ILogger _logger = Log.ForContext<SearchQueryConversion>();

    #region CreateSearchQuery

    /// <summary>
    /// Pulls {name=value} tokens out of free text. The regex matches text between braces that
    /// contains '=' with at least one character on each side. A token is stripped from the text
    /// only if SearchParam.ParseFromCombined accepts it. Example: "report {Author=Smith} draft"
    /// yields one parameter and the text "report  draft", with the double space kept. Empty or
    /// whitespace input comes back unchanged with an empty list.
    /// </summary>
    private (string searchText, List<SearchParam>) getAllSearchParams(
        string text
    )
    {
        var allSearchParams = new List<SearchParam>();
        if (string.IsNullOrWhiteSpace(text))
        {
            return(text, allSearchParams);
        }

        var regex = new Regex(@"(?<={).[^\{\}]*?=.[^\{\}]*?(?=})", RegexOptions.Compiled);

        var searchText = text;
        // Matches run on the original text, so a token written twice gives two parameters, and its
        // second Replace finds nothing left to remove.
        foreach(var m in regex.Matches(text))
        {
            if (m is not Match match)
            {
                continue;
            }
            var sp = SearchParam.ParseFromCombined(match.Value);
            if (sp != null)
            {
                allSearchParams.Add(sp);
                searchText = searchText.Replace("{" + match.Value + "}", string.Empty, StringComparison.Ordinal);
            }
        }

        return (searchText, allSearchParams);
    }

    public async Task<SearchQuery> CreateSearchQuery(
        SearchRequestDTO searchRequest
    )
    {
        _logger?.LogDebug("{method} {searchRequest}", nameof(CreateSearchQuery), searchRequest.ToStringEx());

        SearchQuery? searchQuery = null;
        switch (searchRequest.SearchType)
        {
            // The guarded Form case must stay before the unguarded one. Id -1 marks an ad hoc form
            // whose request filters become parameters directly. The later filter loop handles
            // these filters again and replaces any parameter with the same common name.
            case SearchRequestType.Form
                when searchRequest.GetId() == -1:
            {
                searchQuery = new SearchQuery
                {
                    SearchText      = searchRequest.SearchText?.ToString(),
                    Scope           = SearchScope.All,
                    SiteType        = HierarchySiteType.NotSet,
                    AdvancedSearchText = false
                };
                searchQuery.AddScope(
                    searchRequest.ItemUri,
                    searchRequest.Scope,
                    _provider
                );
                var searchParamConversion = new SearchParamConversion(_provider);
                if (searchRequest?.Filters != null)
                {
                    foreach(var filter in searchRequest?.Filters!)
                    {
                        searchQuery.AddSearchParam(searchParamConversion.CreateSearchParam(filter));
                    }
                }

                break;
            }
            // Form requests with any id other than -1 land here and load a stored definition by
            // id.
            case SearchRequestType.Favorite
            or SearchRequestType.Recent
            or SearchRequestType.ReportForm
            or SearchRequestType.Form:
            {
                var customFilters = new List<SearchFilterDTO>();
                if (searchRequest != null && searchRequest.Filters != null)
                {
                    // A leading '.' marks a value for a field of the stored form. Such filters are
                    // taken out of the request list and passed on with the dot stripped, so
                    // ".Title" becomes "Title". Because they are removed, the later filter loop
                    // never sees them. ToList is needed because the list is changed while these
                    // items are looped over.
                    var notNested = searchRequest.Filters.Where(f => f.Name.StartsWith('.')).ToList();
                    if (notNested.Count > 0)
                    {
                        foreach(var f in notNested)
                        {
                            searchRequest.Filters.Remove(f);
                            f.Name = f.Name[1..];
                            customFilters.Add(f);
                        }
                    }
                }

                searchQuery = await fetchSearchQuery(
                    searchRequest.SearchType,
                    searchRequest.GetId(),
                    customFilters
                );

                searchQuery.AddScope(
                    searchRequest.ItemUri,
                    searchRequest.Scope,
                    _provider
                );

                break;
            }
            case SearchRequestType.Freetext:
            {
                // The query text is the cleaned text without braced tokens. ApplySearchText still
                // receives the raw, unstripped request text.
                var (searchText, allSearchParams) = getAllSearchParams(searchRequest.SearchText?.ToString());
                searchQuery = new SearchQuery
                {
                    SearchText      = searchText,
                    Scope           = SearchScope.All,
                    SiteType        = HierarchySiteType.NotSet,
                    AdvancedSearchText = false
                };
                foreach(var sp in allSearchParams)
                {
                    searchQuery.AddSearchParam(sp);
                }
                searchQuery.ApplySearchText(searchRequest.SearchText);
                searchQuery.AddScope(
                    searchRequest.ItemUri,
                    searchRequest.Scope,
                    _provider
                );
                break;
            }
            case SearchRequestType.Url:
            {
                // Only filters whose name contains a dot go to the provider as name/value string
                // pairs. A provider failure becomes an ApiException that wraps the provider's
                // exception.
                var customFilterValues = new List<KeyValuePair<string, string>>();
                if (searchRequest?.Filters != null)
                {
                    customFilterValues = searchRequest.Filters.Where(
                        f => f.Name.Contains('.', StringComparison.OrdinalIgnoreCase)
                    ).Select(
                        f => new KeyValuePair<string, string>(f.Name, f.Value.ToString())
                    ).ToList();
                }
                var aSfTask = await _provider.Search_ConvertUri(customFilterValues);
                if (aSfTask.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    throw new ApiException(LoggingEvents.DocumentServicesError, aSfTask.Exception, string.Empty);
                }
                searchQuery = aSfTask.Result;
                searchQuery.SearchText = searchRequest.SearchText?.ToString();
                // Without an item URI the scope is widened to everything. With one, the request's
                // scope is used, defaulting to ItemUri.
                if (string.IsNullOrEmpty(searchRequest.ItemUri))
                {
                    searchQuery.Scope = SearchScope.All;
                    searchQuery.SiteType = HierarchySiteType.NotSet;
                }
                else
                {
                    searchQuery.Scope = searchRequest.Scope.HasValue ? searchRequest.Scope.Value.FromDto() : SearchScope.ItemUri;
                    searchQuery.CurrentItemUri = searchRequest.ItemUri;
                }
                break;
            }
            default:
            {
                throw new ApiException(
                    $"SearchType.{searchRequest.SearchType} not implemented!",
                    LoggingEvents.DocumentServicesError,
                    500
                );
            }
        }

        if (searchQuery == null)
        {
            throw new ApiException(
                "Could not DoSearch",
                LoggingEvents.DocumentServicesRequest,
                500
            );
        }

        // Paging, filter overrides, sorting and node types are applied the same way whichever
        // branch built the query.
        searchQuery.Page = searchRequest.PageNum;

        if (searchRequest?.Filters != null)
        {
            // For ReportForm requests, NotEquals and NotContains filters are changed to Equals
            // before conversion.
            var restrictedOperations = new HashSet<SearchFormFieldDisplayTypeEnumDTO>
            {
                SearchFormFieldDisplayTypeEnumDTO.NotEquals,
                SearchFormFieldDisplayTypeEnumDTO.NotContains
            };

            // Dotted names are skipped because they only carry values for URL conversion or
            // stored-form fields.
            foreach(var filter in searchRequest?.Filters?.Where(f => !f.Name.Contains('.', StringComparison.OrdinalIgnoreCase))!)
            {
                // A Value-typed filter named $SEARCHTEXT$ (any case) replaces the query text and
                // is not added as a parameter.
                if (filter.ValueType == SearchValueTypeDTO.Value &&
                    filter.Value is not null &&
                    filter.Name.Equals("$SEARCHTEXT$", StringComparison.OrdinalIgnoreCase)
                )
                {
                    searchQuery.SearchText = filter.Value?.ToString();
                    continue;
                }
                if (searchRequest.SearchType == SearchRequestType.ReportForm)
                {
                    filter.Op = restrictedOperations.Contains(filter.Op) ? SearchFormFieldDisplayTypeEnumDTO.Equals : filter.Op;
                }
                // Any existing parameter with the same common name (case-insensitive) is removed
                // first, so the request's filter overrides the one from a saved query or form.
                var sp = searchQuery.Parameters?.FirstOrDefault(sp => sp.CommonName?.Equals(filter.Name, StringComparison.OrdinalIgnoreCase) ?? false);
                if (sp != null)
                {
                    searchQuery.RemoveSearchParam(sp);
                }

                if (filter.Value is string valueStr && !string.IsNullOrEmpty(valueStr))
                {
                    filter.Value = valueStr.Trim();
                }

                var sparam = new SearchParamConversion(_provider).CreateSearchParam(filter);
                if (sparam != null)
                {
                    // On Form requests, a Contains operator is turned into
                    // SearchAsYouTypeStartsWith.
                    if (searchRequest.SearchType == SearchRequestType.Form && sparam.Operator == SearchOperator.Contains)
                    {
                        sparam.Operator = SearchOperator.SearchAsYouTypeStartsWith;
                    }

                    searchQuery.AddSearchParam(sparam);
                }
            }
        }

        if (searchRequest.IsCustom)
        {
            // Words split on spaces get their leading '+' removed and are joined with " +".
            // Example: "alpha +beta gamma" becomes "alpha +beta +gamma", with no '+' before the
            // first word.
            if (!string.IsNullOrEmpty(searchRequest.SearchText?.ToString()))
            {
                searchQuery.SearchText = string.Join(" +",searchRequest.SearchText?.ToString().Split(' ',StringSplitOptions.RemoveEmptyEntries).Select(s=>s.TrimStart('+')));
            }
        }

        // Runs after every parameter has been added or replaced, so it sees the final parameter
        // set.
        searchQuery.HandleMultiValueParams();

        // For free text, each parameter gets the request's node type, except ipAll and parameters
        // using CustomAdvanced or In.
        if (searchRequest.SearchType == SearchRequestType.Freetext && searchQuery.Parameters != null && searchQuery.Parameters.Count > 0)
        {
            searchQuery.Parameters.ForEach(p =>
            {
                if (p.CommonName == "ipAll" || p.Operator == SearchOperator.CustomAdvanced || p.Operator == SearchOperator.In)
                {
                    return;
                }
                p.NodeType = searchRequest.NodeType.FromDto();
            });
        }

        // Sorting is replaced only when the request has sorts. Entries with an empty name are
        // dropped, so a non-empty sort list can still leave Sorting empty.
        if (searchRequest?.Sorts?.Count > 0)
        {
            searchQuery.Sorting = new List<SearchSort>();
            foreach (var s in searchRequest.Sorts.Where(s => s.Name.Length > 0))
            {
                searchQuery.Sorting.Add(s.FromDto());
            }
        }

        _logger?.LogDebug("{method} {searchQuery}", nameof(CreateSearchQuery), searchQuery.ToStringEx());

        return searchQuery;
    }

    /// <summary>
    /// Favorite and Recent look up a stored JSON term by ID and deserialize it. Form and ReportForm
    /// load the form and build the query through the SearchForm overload. Custom filter values
    /// reach only the form path. A provider failure or an unknown id leaves the query null, which
    /// throws. The result is a clone of the built query.
    /// </summary>
    private async Task<SearchQuery> fetchSearchQuery(
        SearchRequestType type,
        int id,
        List<SearchFilterDTO>? customFilterValues = null
    )
    {
        _logger?.LogInformation(
            LoggingEvents.DocumentServicesRequest,
            "{method}() type:{type}, id:{id}",
            nameof(fetchSearchQuery),
            type.ToString(),
            id
        );

        SearchQuery? searchQuery = null;

        string? searchTerm = null;
        switch (type)
        {
            case SearchRequestType.Favorite:
            {
                var aFavTask = await _provider.ElementLink_GetFavoriteSearchTermsAsync();
                if (aFavTask.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    var fItem = aFavTask.Result.FirstOrDefault(
                        i => i.ID == id
                    );
                    if (fItem != null)
                    {
                        searchTerm = fItem.SearchTerm;
                    }
                }
                break;
            }
            case SearchRequestType.Recent:
            {
                var aRecTask = await _provider.ElementLink_GetRecentSearchTermsAsync();
                if (aRecTask.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    var rItem = aRecTask.Result.FirstOrDefault(
                        i => i.ID == id
                    );
                    if (rItem != null)
                    {
                        searchTerm = rItem.SearchTerm;
                    }
                }
                break;
            }
            case SearchRequestType.ReportForm:
            case SearchRequestType.Form:
            {
                var sfTask = await _provider.Search_GetFormAsync(id);
                if (sfTask.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    // Also records the form's AutoBrowseToItem on this instance as a side effect.
                    searchQuery = await CreateSearchQuery(sfTask.Result, customFilterValues);
                    AutoBrowseToItem = sfTask.Result.AutoBrowseToItem;
                }
                break;
            }

        }

        if (searchTerm != null)
        {
            try
            {
                // FixJArray is applied after deserialization. Any error in either step is rethrown
                // as an ApiException that includes the raw term.
                searchQuery = SerializationHelper.FromJSONSearchQuery(searchTerm);
                searchQuery = searchQuery.FixJArray();
            }
            catch (Exception e)
            {
                throw new ApiException(
                    LoggingEvents.SerializationParseError,
                    e,
                    "Failed to parse " + searchTerm.ToStringEx() + " to SearchQuery"
                );
            }
        }

        if (searchQuery == null)
        {
            throw new ApiException(
                    $"Could not load searchForm of type {type} with id {id}",
                    LoggingEvents.DocumentServicesError,
                    500);
        }

        return searchQuery.Clone();
    }

    /// <summary>
    /// Builds the query from the form's item URI, its derived scope and its site type. Each filter
    /// from SearchFormConversion becomes one parameter. When a custom value has the same name
    /// (case-insensitive), the first such value replaces the filter's value. A null form throws
    /// ArgumentNullException.
    /// </summary>
    public async Task<SearchQuery> CreateSearchQuery(
        SearchForm searchForm,
        IList<SearchFilterDTO>? customFilterValues = null
    )
    {
        ArgumentNullException.ThrowIfNull(searchForm, nameof(searchForm));

        var sq = new SearchQuery
        {
            CurrentItemUri  = searchForm.ItemURI,
            Scope           = convertSearchScope(searchForm),
            SiteType        = searchForm.SiteType
        };

        var convert = new SearchFormConversion();

        var searchParamConversion = new SearchParamConversion(_provider);
        foreach(var searchFilter in await convert.ConvertToSearchRequestFilters(searchForm, _provider))
        {
            var filter = customFilterValues?.FirstOrDefault(
                f => f.Name.Equals(searchFilter.Name, StringComparison.OrdinalIgnoreCase)
            );
            if (filter != null)
            {
                searchFilter.Value = filter.Value;
            }

            sq.AddSearchParam(searchParamConversion.CreateSearchParam(searchFilter));
        }

        return sq;
    }

    /// <summary>
    /// With no context text, the scope is ItemUri if the form has an item URI, else Site if a site
    /// type is set, else All. Otherwise every "Use" is removed and the rest is parsed
    /// case-insensitively, so "UseSite" gives Site. Text that does not parse falls back to All.
    /// </summary>
    private SearchScope convertSearchScope(
        SearchForm searchForm
    )
    {
        var context = searchForm.SearchContextForm;

        if (string.IsNullOrWhiteSpace(context))
        {
            return !string.IsNullOrWhiteSpace(searchForm.ItemURI)
                    ? SearchScope.ItemUri
                    : searchForm.SiteType != HierarchySiteType.NotSet
                        ? SearchScope.Site
                        : SearchScope.All;

        }

        var uses = context.Replace("Use", string.Empty, StringComparison.Ordinal);

        return Enum.TryParse<SearchScope>(uses, true, out var converted) ? converted : SearchScope.All;
    }

    #endregion
}
