/*
 * Serves the web layer's search calls by turning request DTOs into provider search queries and
 * turning the provider's results back into DTOs. DoSearch is the main path. It may merge a search
 * form's default sorts into the request, builds a paged query and runs the free-text search. It
 * then turns each hit into a row, using cached element formats and visual rules, and on the first
 * page it also computes grid columns, aggregation buckets and a sort bucket. Item URIs are
 * encrypted by the secure params handler whenever the current HTTP context is secure, and
 * SearchSuggestion decrypts incoming filter values the same way. Smaller methods serve
 * search-as-you-type, search form lists and counts, saving recent and favorite searches with a
 * notification, and principal lookup.
 */
using System.Globalization;
using Flurl.Util;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Secure.DI;
using cyroRel.Web.Server.DTO;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using Extensions = Nornenia.Unify.Common.Extensions;
using SearchBucketDTO = cyroRel.Web.Domain.DTO.SearchBucketDTO;
using SearchScope = Nornenia.Unify.Common.Search.SearchScope;

namespace cyroRel.Web.EnterpriseServices.Services;

public partial class SearchService : ISearchService
{
	private static readonly ILogger logger = Log.ForContext<SearchService>();

	private readonly ISecureParamsHandler secureParamsHandler;
	private readonly IProvider provider;
	private readonly IConfigService configService;
	private readonly Microsoft.FeatureManagement.IFeatureManager featureManager;
	private readonly IMemoryCache memoryCache;
	private readonly INotificationService notificationService;
	private readonly IUserResolverService userResolverService;
	private readonly IHttpContextAccessor httpContextAccessor;

	/// <summary>
	/// Read from the current user's setting each time the property is used, defaulting to 20.
	/// DoSearch reads it for the query, the result's PageSize and the row offset.
	/// </summary>
	private int FT_PAGESIZE => provider.GetUserSetting<int>(userResolverService.User, SettingsName.SearchResultPageSize, 20);	
	/// <summary>
	/// Last-resort sort options for getCascadingSortingAsync, used when neither the item-level nor
	/// the global SORT_BUCKETS setting yields a bucket. Value holds a field's common name and
	/// Caption a translation key. Prepend later builds a new list, so this shared instance is not
	/// modified.
	/// </summary>
	private readonly List<SearchBucketValueDTO> DefaultSortingBuckets = new()
	{
		new SearchBucketValueDTO
		{
			ValueType = SearchValueTypeDTO.String, Value = "Name", Caption = "$common:filter.NameCaption"
		},
		new SearchBucketValueDTO
		{
			ValueType = SearchValueTypeDTO.Date, Value = "Erstellt_am", Caption = "$common:filter.Erstellt_am.name"
		},
		new SearchBucketValueDTO
		{
			ValueType = SearchValueTypeDTO.Date, Value = "Geaendert_am", Caption = "$common:filter.Geaendert_am.name"
		}
	};
	/// <summary>
	/// Name given to the sort bucket that DoSearch appends to the aggregation list.
	/// </summary>
	private readonly string SORT_BUCKET_NAME = "__SORT__";

	/// <summary>
	/// Throws ArgumentNullException for the first null among six of the dependencies. The user
	/// resolver and the HTTP context accessor are stored without that check.
	/// </summary>
	public SearchService(
		ISecureParamsHandler secureParamsHandler,
		IProvider provider,
		INotificationService notificationService,
		IConfigService configService,
		Microsoft.FeatureManagement.IFeatureManager featureManager,
		IMemoryCache memoryCache,
		IUserResolverService userResolverService,
		IHttpContextAccessor httpContextAccessor)
	{
		this.secureParamsHandler = secureParamsHandler ?? throw new ArgumentNullException(nameof(secureParamsHandler));
		this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
		this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
		this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
		this.featureManager = featureManager ?? throw new ArgumentNullException(nameof(featureManager));
		this.memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));
		this.userResolverService = userResolverService;
		this.httpContextAccessor = httpContextAccessor;
	}

	/// <summary>
	/// Builds the suggestion list in a fixed order: recent searches first, then favorites. An entry
	/// is skipped when its stored query is null. When the keyword has text, an option echoing the
	/// keyword is put in front of all of them.
	/// </summary>
	public async Task<List<SAYTOptionDTO>> SearchAsYouType(string keyword, string itemUri = null, CancellationToken cancellationToken = default)
	{
		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "SearchAsYouType {keyword} at {itemUri}", keyword, itemUri);
		
		var result = new List<SAYTOptionDTO>();
		
		// get recent searches
		var recentSearches = await provider.GetUserRecentSearches(userResolverService.User);
		foreach (var (recentItem, recentQuery, recentCount) in recentSearches)
		{
			if (recentQuery==null)
				continue;
			var recentDto = cyroRel.Web.EnterpriseServices.Extensions.DtoExtensions.FromRecentSearchQuery(recentItem, recentQuery, provider.U.GetSiteItemsSync());
			result.Add(new SAYTOptionDTO{Count = recentCount, Label = recentDto.Name, Item = recentDto});
		}
		
		// get favorites
		var favoritesSearches = await provider.GetUserFavoriteSearches(userResolverService.User);
		foreach (var (favItem, favQuery, favCount) in favoritesSearches)
		{
			if (favQuery==null)
				continue;
			var favDto = cyroRel.Web.EnterpriseServices.Extensions.DtoExtensions.FromFavoriteSearchQuery(favItem, favQuery, provider.U.GetSiteItemsSync());
			result.Add(new SAYTOptionDTO{Count = favCount, Label = favDto.Name, Item = favDto});
		}
		
		if (!string.IsNullOrWhiteSpace(keyword))
		{
			// -1 marks an unknown total. It stays -1 when the count feature toggle is off or the
			// provider returns no count.
			int count = -1;
			if (await featureManager.IsEnabledAsync(FeatureToggle.SET_SHOW_TOTAL_COUNT_WHILE_TYPING.ToString()))
			{
				var searchQuery = new SearchQuery{AdvancedSearchText = false, Scope = SearchScope.All, SearchText = keyword};
				// With an item URI, the count is limited to the current-document scope at that URI
				// instead of the whole search scope.
				if (!string.IsNullOrWhiteSpace(itemUri))
				{
					searchQuery.Scope = SearchScope.CurrentDocument;
					searchQuery.CurrentItemUri = itemUri;
				}

				var searchCount = await provider.GetSearchCount(userResolverService.User, searchQuery);
				if (searchCount!=null) 
					count = searchCount.TotalCount;
			}
			// Example: keyword "abc" with two recent entries and one favorite yields four options.
			// The keyword option comes first, with Count set to -1 or the provider's total.
			return new List<SAYTOptionDTO> { new(){Count = count, Label = keyword}}.Concat(result).ToList();
		}
		return result;
	}

	/// <summary>
	/// A provider failure becomes an ApiException. Otherwise each form info becomes a card whose Id
	/// is the form ID as invariant-culture text and whose Name is the form's header.
	/// </summary>
	public async Task<IEnumerable<SearchFormCardDTO>> GetSearchFormList(CancellationToken cancellationToken = default)
	{
		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "{ns}", nameof(GetSearchFormList));
		var searchFormsTask = await provider.U.Search_ListFormsInfoAsync();
		if (searchFormsTask.OperationResult == HierarchyProviderOperationResult.Failure)
		{
			throw new ApiException(LoggingEvents.GENERAL_SEARCH, searchFormsTask.Exception, "Cannot retrieve list of search forms");
		}
		// The Select is deferred, so the cards are built when the caller enumerates the result,
		// not inside this method.
		return searchFormsTask.Result
			.Select(sfi =>
			{
				return new SearchFormCardDTO
					{
						Id = sfi.FormID.ToString(CultureInfo.InvariantCulture),
						Name = sfi.Header
					};
			});
	}

	/// <summary>
	/// Item URIs inside the converted form pass through the lambda, which encrypts them only when
	/// the current request is secure. A request ID of -1 gives a null form, which is passed to the
	/// converter as is.
	/// </summary>
	public async Task<SearchFormResultDTO> GetSearchForm(SearchFormRequestDTO dto, CancellationToken cancellationToken = default)
	{
		ArgumentNullException.ThrowIfNull(dto);
		
		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "GetSearchForm [{@dto}]", dto);
		
		var searchForm = await GetSearchForm(dto.GetId(), cancellationToken);
		
		var convert = new SearchFormConversion();

		return await convert.ConvertToSearchFormResultDTO(searchForm, provider.U, itemUri => httpContextAccessor.HttpContext.IsSecure() ? secureParamsHandler.EncryptItemUri(itemUri) : itemUri);
	}

	/// <summary>
	/// Returns null for the -1 sentinel without calling the provider. A failed lookup for any other
	/// ID throws an ApiException that names the ID.
	/// </summary>
	private async Task<SearchForm> GetSearchForm(int searchFormId, CancellationToken cancellationToken = default)
	{
		if (searchFormId == -1)
		{
			return null;
		}
		var searchFormTask = await provider.U.Search_GetFormAsync(searchFormId);
		if (searchFormTask.OperationResult == HierarchyProviderOperationResult.Failure)
		{
			throw new ApiException(LoggingEvents.GENERAL_SEARCH, searchFormTask.Exception, $"Cannot find searchForm searchFormId={searchFormId}");
		}
		return searchFormTask.Result;
	}

	/// <summary>
	/// When the provider returns no count, TotalCount and TotalTime are -1, Aggregations is null,
	/// and no aggregation query is run.
	/// </summary>
	public async Task<SearchCountResultDTO> GetSearchCount(SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
	{
		logger.LogInformation(LoggingEvents.SEARCH_EXECUTE, "GetSearchCount() [{@dto}]", searchRequest);
		var convert = new SearchQueryConversion(provider.U);
		var searchQuery = await convert.CreateSearchQuery(searchRequest);
		var searchResult = await provider.GetSearchCount(userResolverService.User, searchQuery);
		return new SearchCountResultDTO
		{
			TotalCount = searchResult == null ? -1 : searchResult.TotalCount,
			TotalTime = searchResult == null ? -1 : searchResult.TotalTime,
			Aggregations = searchResult == null ? null : await getAggregations(searchQuery, cancellationToken)
		};
	}

	/// <summary>
	/// Picks sort options in three tiers. For an item URI, a mailbox gets the mail sorting buckets
	/// and any other item gets its item-level SORT_BUCKETS setting. If that gives nothing, the
	/// global SORT_BUCKETS setting is tried, and after that DefaultSortingBuckets.
	/// </summary>
	private async Task<SearchBucketDTO> getCascadingSortingAsync(List<Nornenia.Unify.Common.Search.SearchSort> sorting, string itemUri)
	{
		IList<SearchBucketValueDTO> buckets = new List<SearchBucketValueDTO>();

		if (!string.IsNullOrEmpty(itemUri))
		{
			if (provider.U.IsMailbox(itemUri))
			{
				buckets = provider.U.MailFields.GetMailSortingBuckets();
			}
			else
			{
				var v = await provider.U.Setting_GetValueAsync(SettingsName.SORT_BUCKETS, 0, 0, 0, itemUri);
				if (v.OperationResult == HierarchyProviderOperationResult.Success &&
				    !string.IsNullOrWhiteSpace(v.Result))
				{
					// The setting is a comma-separated list. Each entry is split into a name and a
					// type, and the name serves as both caption and value.
					buckets = v.Result.ExtractFromCommaSeparated()
						.Select(bucket =>
						{
							var (name, type) = bucket.ExtractNameAndType();
							return new SearchBucketValueDTO
							{
								Caption = name, 
								Value = name, 
								ValueType = type.ToSearchValueType()
							};
						})
						.ToList();
				}
			}
		}

		// Also reached when the item-level setting failed or was blank, and when a mailbox yields
		// no sort buckets.
		if (buckets.Count == 0)
		{
			var v = await provider.U.Setting_GetValueAsync(SettingsName.SORT_BUCKETS);
			if (v.OperationResult == HierarchyProviderOperationResult.Success && !string.IsNullOrWhiteSpace(v.Result))
			{
				buckets = v.Result.ExtractFromCommaSeparated()
					.Select(bucket =>
					{
						var (name, type) = bucket.ExtractNameAndType();
						return new SearchBucketValueDTO
						{
							Caption = name, 
							Value = name, 
							ValueType = type.ToSearchValueType()
						};
					})
					.ToList();
			}
		}

		if (buckets.Count == 0)
		{
			buckets = DefaultSortingBuckets;
		}

		return new SearchBucketDTO
		{
			Visible = true,
			Name = SORT_BUCKET_NAME,
			Caption = "$common:filter.SortCaption",
			ValueType = SearchValueTypeDTO.None,
			Selected = sorting?.Select(sort => sort.CommonName).ToList() ?? new List<string>{String.Empty},
			// add option to order by relevance (empty key)
			Buckets = buckets.Prepend(new SearchBucketValueDTO
			{
				Value = string.Empty, 
				Caption = "$common:filter.RelevanceCaption"
			}).ToList()
		};
	}

	/// <summary>
	/// Changes the request in place. If the request has no sorts, it takes a copy of the form's
	/// default sorts. Otherwise each default whose Name is not yet present is appended, so request
	/// sorts keep priority and stay first. Example: request sorts [A] and form sorts [A, B] give [A
	/// from the request, B].
	/// </summary>
	private async Task MaybeApplyDefaultSorting(SearchRequestDTO searchRequest, CancellationToken cancellationToken)
	{
		// Goes through the public GetSearchForm, so the whole form is loaded and converted only to
		// read its Sorts. A null form or null Sorts leaves the request unchanged.
		var form = await GetSearchForm(new SearchFormRequestDTO{Id = searchRequest.Id}, cancellationToken);
		
		if(form?.Sorts!=null)
		{
			if (searchRequest.Sorts == null)
			{
				searchRequest.Sorts = new List<SearchSortDTO>(form.Sorts);
			}
			else
			{
				foreach (var defaults in form.Sorts)
				{
					// if no custom sort is set, use the default sort from the search form
					if (!searchRequest.Sorts.Any(sortA => sortA.Name == defaults.Name))
					{
						searchRequest.Sorts.Add(defaults);
					}
				}
			}
		}
	}

	/// <summary>
	/// Also returns the converter, because DoSearch reads AutoBrowseToItem from it after the
	/// conversion. PageNum is zero-based, as DoSearch's row offset shows.
	/// </summary>
	private async Task<(Nornenia.Unify.Common.Search.SearchQuery, SearchQueryConversion)> PrepareSearchQueryConversion(SearchRequestDTO searchRequest)
	{
		var convert = new SearchQueryConversion(provider.U);
		var searchQuery = await convert.CreateSearchQuery(searchRequest);
		searchQuery.Page = searchRequest.PageNum;
		searchQuery.PageSize = FT_PAGESIZE;

		return (searchQuery, convert);
	}
	
	/// <summary>
	/// Default sorts must be merged before the query is built, because PrepareSearchQueryConversion
	/// reads the sorts from the request.
	/// </summary>
	public async Task<SearchResultDTO> DoSearch(SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
	{
		ArgumentNullException.ThrowIfNull(searchRequest);
		logger.LogInformation(LoggingEvents.SEARCH_EXECUTE, "DoSearch() [{@dto}]", searchRequest);
		cancellationToken.ThrowIfCancellationRequested();
		if (searchRequest.SearchType == SearchRequestType.Form)
		{
			await MaybeApplyDefaultSorting(searchRequest, cancellationToken);
		}
		cancellationToken.ThrowIfCancellationRequested();
		var (searchQuery, searchQueryConversion) = await PrepareSearchQueryConversion(searchRequest);

		var fullTextSearchOutput = await provider.U.Search_FreeTextAsync(searchQuery);
		if (fullTextSearchOutput.OperationResult == HierarchyProviderOperationResult.Failure)
		{
			throw new ApiException(LoggingEvents.SEARCH_RESULT, fullTextSearchOutput.Exception, "Could not DoSearch");
		}

		var searchResultItems = fullTextSearchOutput.Result?.Items;
		logger.LogInformation(LoggingEvents.SEARCH_RESULT, "Total of {TotalCount} items in {TotalTime}ms", fullTextSearchOutput.Result.TotalCount, fullTextSearchOutput.Result.TotalTime);

		var result = new SearchResultDTO
		{
			TotalCount = fullTextSearchOutput.Result.TotalCount,
			PageSize = FT_PAGESIZE,
			PageNum = searchRequest.PageNum,
			AutoBrowseToItem = searchQueryConversion.AutoBrowseToItem,
			Cols = new List<IGridColumn>()
		};
		// Rows are stored at absolute positions across pages. With a page size of 20, page 2 fills
		// indices 40 to 59.
		int rowIndex = searchRequest.PageNum * FT_PAGESIZE;
		// Caches element formats by format ID for this call. SimulateFakeUris also receives the
		// cache, and the loop below fetches a format only the first time it sees an ID.
		var elementFormats = new Dictionary<int, ElementFormat>();

		// Fetched once per search. getCommonName uses these settings for extra fields that are
		// neither element fields nor document fields.
		HierarchyProviderResult<List<MailFieldViewSettings>> mailFieldSettingsTask =
			await provider.U.ElementFormat_GetMailFieldViewSettings();
		var mailFieldSettings = mailFieldSettingsTask;

		cancellationToken.ThrowIfCancellationRequested();
		// The rows below are built from the sequence SimulateFakeUris returns, not from the raw
		// provider items.
		searchResultItems = await searchResultItems.SimulateFakeUris(result, provider, userResolverService, elementFormats, searchRequest);
		
		cancellationToken.ThrowIfCancellationRequested();
		// One tokenizer is shared by all rows when their visual rules are applied.
		var tokenizer = new TokenizerEx(provider.U, new cyroRel.Web.EnterpriseServices.Helpers.FakeUiState(), false, true);
		
		foreach (var sr in searchResultItems)
		{
			cancellationToken.ThrowIfCancellationRequested();
			if (cancellationToken.IsCancellationRequested) return null;

			//not using the filename as title for emails
			string name = sr.Title;
			// Only non-mailbox items whose ElementType is missing or has the enum's default value
			// are treated as file names and lose their extension. For example, "Report.pdf"
			// becomes "Report".
			if (!provider.U.IsMailbox(sr.ItemUri) && sr.ElementType.GetValueOrDefault() == default(ElementType))
			{
				name = Path.GetFileNameWithoutExtension(name);
			}

			if (!elementFormats.TryGetValue(sr.FormatId, out ElementFormat elementFormat))
			{
				var task = await provider.U.GetFormat(sr.FormatId);
				elementFormat = task;
				elementFormats.Add(sr.FormatId, elementFormat);
			}

			// Attributes keep only visible extra fields, ordered by Order. After conversion, any
			// attribute without a caption is dropped.
			var row = new SearchResultRowDTO
			{
				Title = name,
				ItemUri = httpContextAccessor.HttpContext.IsSecure() ? secureParamsHandler.EncryptItemUri(sr.ItemUri) : sr.ItemUri,
				IsDoc = new ItemURI(sr.ItemUri).HasEid,
				Ext = sr.FileExtension,
				ElementType = sr.ElementType.ToDto(),
				Summary = sr.ToSummary(),
				FoundTerms = sr.ToFoundTerms(),
				Breadcrumb = cyroRel.Web.EnterpriseServices.Helpers.BreadcrumbParser.ParseBreadcrumb(sr.Breadcrumb, sr.ItemUri, sr.FormatId, provider.U, true, // no = needed because fake uris
					encryptParts: httpContextAccessor.HttpContext.IsSecure(), secureParamsHandler: secureParamsHandler),
				Attributes = sr.ExtraFields
					.Where(f => f.Visible)
					.OrderBy(f => f.Order)
					.Select(f => getSearchResultRowAttribute(f, getCommonName(f, elementFormat, mailFieldSettings?.Result)))
					.Where(a => a.Caption!=null)
					.ToList()
			};
			// Visual rules get the general config's default for this item URI and format.
			row.ApplyVisualRules(tokenizer, configService.GeneralConfig.GetDefaultForItemUriWithoutEid(sr.ItemUri, sr.FormatId));
			result.Rows[rowIndex++] = row;
		}

		// Columns, aggregations and sorting are computed only for the first page. Later pages
		// return rows with the empty Cols list created above.
		if (searchRequest.PageNum == 0) 
		{
			// Also skipped when AutoBrowseToItem is set and exactly one item matched; both
			// conditions must hold for the skip.
			if (!result.AutoBrowseToItem || result.TotalCount != 1)
			{
				result.ListViewMode = null;
				bool useDefaultColumns = false;
				// Clones the query so the 10,000 page size does not change searchQuery, which the
				// aggregation and sorting steps below still use.
				var formatsQuery = searchQuery.Clone();
				formatsQuery.PageSize = 10_000;
				var formatsTask = await provider.U.Search_FreeTextFormatsAsync(formatsQuery);

				if (cancellationToken.IsCancellationRequested) return null;

				IDictionary<string, IList<SearchResultField>> allFieldsByCommonName = new Dictionary<string, IList<SearchResultField>>();
				ISet<string> columnsToShow = new HashSet<string>();
				IDictionary<string, string> captions = null;

				// A failure and an empty format list both lead to default columns. In either case
				// allFieldsByCommonName stays empty, so the columns come from the sort buckets.
				if (formatsTask.OperationResult == HierarchyProviderOperationResult.Failure)
				{
					logger.LogError(LoggingEvents.GENERAL_SEARCH, formatsTask.Exception, "Cannot fetch formats for {searchQuery}", searchQuery.ToStringEx());
					useDefaultColumns = true;
				}
				else if (formatsTask.Result == null || formatsTask.Result.Count == 0)
				{
					logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "Fetched formats for {searchQuery} are empty", searchQuery.ToStringEx());
					useDefaultColumns = true;
				}
				else
				{
					allFieldsByCommonName = formatsTask.Result.ToSearchFieldsByCommonName();

					//get custom columns from search form
					if (searchRequest.SearchType == SearchRequestType.Form)
					{
						// A search form supplies the list view layout, the column captions and the
						// set of columns to show. If it names no columns, the common columns of
						// all formats are used.
						var form = await GetSearchForm(searchRequest.GetId(), cancellationToken);
						cancellationToken.ThrowIfCancellationRequested();
						result.ListViewMode = await form.Result.Layout.ToListViewMode(featureManager);
						captions = form.ToCaptions();
						columnsToShow = captions.ToColumnsToShow();
					}

					//it might also be that there is a list view in the user state without a corresponding search form
					if (columnsToShow.Count == 0)
					{
						//columns that are available in all formats
						columnsToShow = formatsTask.Result.ToColumnsToShow();
						logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "Fetched {formatCount} formats for {searchQuery}, resulting in common Columns {columnsToShow}", formatsTask.Result.Count, searchQuery.ToStringEx(), columnsToShow.ToStringEx());
					}
				}

				//fetching search aggregations
				result.Aggregations = await getAggregations(searchQuery, cancellationToken);
				// On cancellation getAggregations can return null. This check throws before that
				// null is used by the Add below.
				cancellationToken.ThrowIfCancellationRequested();
				
				//cascading sorting
				var sorting = await getCascadingSortingAsync(searchQuery.Sorting, searchQuery.CurrentItemUri); //sorting from buckets configuration
				cancellationToken.ThrowIfCancellationRequested();
				
				// Captions for the sort options are filled from the collected fields before the
				// sort bucket is added to the aggregations.
				sorting.AddCaptions(allFieldsByCommonName);
				result.Aggregations.Add(sorting);

				// Field-based columns are built only when formats were found. An empty column list
				// from them also triggers the fallback.
				if (allFieldsByCommonName.Count > 0)
				{
					result.Cols = allFieldsByCommonName.ToGridColumnList(columnsToShow, captions);

					if (result.Cols == null || result.Cols.Count < 1)
					{
						useDefaultColumns = true;
					}
				}

				//fall back to default sorting/bucket configuration
				if (useDefaultColumns)
				{
					logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "No common Columns, fall back to default sorting {sortingBuckets} as columns", sorting.Buckets.ToStringEx());
					// Each sort bucket except the relevance option, whose value is empty, becomes
					// a sortable column. Its width is looked up by its name in the collected
					// fields.
					result.Cols = sorting.Buckets
						.Where(a => !string.IsNullOrEmpty(a.Value.ToString()))
						.Select(a => new SearchColumnResultDTO
						{
							Name = a.Value.ToString(),
							CanSort = true,
							Caption = a.Caption,
							Type = a.ValueType.ToString(),
							Width = allFieldsByCommonName.ToWidth(a.Value.ToString())
						})
						.ToList<IGridColumn>();
				}

				//add extension icon column
				result.Cols.Insert(0, new SearchColumnResultDTO { Name = "ExtensionIcon", CanSort = false, Width = 35 });
				
				//add ITEMURI column for special rules
				result.Cols.Add(new SearchColumnResultDTO { Name = "ITEMURI", CanSort = false, Width = 35 });
				
			}
		}

		cancellationToken.ThrowIfCancellationRequested();
		return result;
	}
	
	/// <summary>
	/// Resolves the name by field kind. Element fields and document fields are looked up in the
	/// row's element format. Any other field is matched on MailField in the mail field settings.
	/// Returns null when no source applies or nothing matches.
	/// </summary>
	private string getCommonName(SearchResultItemExtraField f, ElementFormat elementFormat, List<MailFieldViewSettings> mailFieldSettings)
	{
		if (f?.ElementField != null)
		{
			return elementFormat?.GetElementFieldCommonName(f.ElementField.GetValueOrDefault());
		}
		if (f?.DocumentField != null)
		{
			return elementFormat?.GetDocumentFieldCommonName(f.DocumentField.GetValueOrDefault());
		}
		if (mailFieldSettings != null)
		{
			return mailFieldSettings.FirstOrDefault(s => s.Field == f.MailField)?.CommonName;
		}
		return null;
	}

	/// <summary>
	/// Saves the query built by PrepareSearchQueryConversion, so it carries the request's page and
	/// the user's page size. Any failure, including the ApiException thrown inside, is logged and
	/// returns an empty string.
	/// </summary>
	public async Task<string> AddSearchRecent(SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
	{
		ArgumentNullException.ThrowIfNull(searchRequest);
		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "AddSearchRecent [{@dto}]", searchRequest);
		try
		{
			var (searchQuery, _ ) = await PrepareSearchQueryConversion(searchRequest);
			var recTask = await provider.U.ElementLink_SaveSearchTermAsRecentAsync(SerializationHelper.ToJSONSearchQuery(searchQuery));
			if (recTask.OperationResult == HierarchyProviderOperationResult.Failure)
			{
				throw new ApiException(LoggingEvents.USER_PREFERENCES, recTask.Exception, "Cannot add recent search");
			}
			// notify
			await notificationService.SendAsync(new ServerEventMessageDTO
			{
				Item = ServerEventItemType.search,
				Action = ServerEventActionType.modify,
				Data = new ServerEventSearchDataDTO((await provider.U.GetCurrentUserId()).Value, searchRequest.GetId())
			});
			// Returns the provider's result as invariant-culture text. This is reached only after
			// the notification with the user ID and the request ID has been sent.
			return recTask.Result.ToString(CultureInfo.InvariantCulture);
		}
		catch (Exception e)
		{
			logger.LogError(LoggingEvents.USER_PREFERENCES, e, "Cannot add recent search");
			return string.Empty;
		}
	}

	/// <summary>
	/// Requests the configured aggregation fields plus three defaults. It runs a terms aggregation
	/// on page 0, using the user's bucket count (default 100) as page size. Buckets without a
	/// caption get one from format 0's document field settings, and empty placeholder buckets are
	/// appended for extra fields. Returns null if cancellation is noticed before the aggregation
	/// call.
	/// </summary>
	private async Task<List<SearchBucketDTO>> getAggregations(SearchQuery searchQuery, CancellationToken cancellationToken)
	{
		logger.LogInformation(LoggingEvents.SEARCH_AGGREGATIONS, "GetDefaultAggregations() [{@dto}]", searchQuery);
		var extraFieldPlaceholders = new List<NamedField>();
		var aggregationsTask = await provider.GetSearchAggregations(searchQuery);
		
		logger.LogDebug("aggregations=" + "'" + aggregationsTask.ToStringEx() + "'");
		
		var aggregations = new List<NamedField>();
		foreach (string aggregationString in aggregationsTask)
		{
			if (cancellationToken.IsCancellationRequested) return null;

			(string field, TypeEnum type) = aggregationString.ExtractNameAndType();
			// WKH and ELEMENTEXTRASORT fields are not aggregated here. They are returned as empty
			// placeholder buckets at the end instead.
			if (type == TypeEnum.WKH || type == TypeEnum.ELEMENTEXTRASORT)
			{
				extraFieldPlaceholders.Add(new NamedField { Name = field, FieldType = type });
				continue; //extra fields will be fetched automatically based on search results
			}

			aggregations.Add(new NamedField { Name = field, FieldType = type });
		}
		
		//Default aggregations, we always want to show it
		if (!aggregations.Exists(f => f.Name.Equals("ItemType", StringComparison.OrdinalIgnoreCase)))
		{
			// The name check ignores case, so a configured "itemtype" keeps its own entry and type
			// instead of getting a second one.
			aggregations.Add(new NamedField { Name = "ItemType", FieldType = TypeEnum.NON_ENCRYPTED });
		}
		if (!aggregations.Exists(f => f.Name.Equals("Dateityp", StringComparison.OrdinalIgnoreCase)))
		{
			aggregations.Add(new NamedField { Name = "Dateityp", FieldType = TypeEnum.NON_ENCRYPTED });
		}
		if (!aggregations.Exists(f => f.Name.Equals("hashtags", StringComparison.OrdinalIgnoreCase)))
		{
			aggregations.Add(new NamedField { Name = "hashtags", FieldType = TypeEnum.NON_ENCRYPTED });
		}

		if (cancellationToken.IsCancellationRequested) return null;
		// Overwrites the caller's query. In DoSearch this runs after the rows are built, and the
		// later sorting step only reads Sorting and CurrentItemUri.
		searchQuery.Page = 0;
		searchQuery.PageSize = provider.GetUserSetting<int>(userResolverService.User, SettingsName.SORT_BUCKET_COUNT, 100);
		
		var aggrTask = await provider.U.Search_TermsAggregationAsync(searchQuery, aggregations);
		if (aggrTask.OperationResult == HierarchyProviderOperationResult.Failure)
		{
			throw new ApiException(LoggingEvents.SEARCH_AGGREGATIONS, aggrTask.Exception);
		}
		// Format 0 supplies the document field view settings used to caption buckets that came
		// back without a caption.
		var formatTask = await provider.U.ElementFormat_GetByIdAsync(0);
		var fieldSettings = formatTask.Result?.DocumentFieldViewSettings?.ToList();
		var result = new List<SearchBucketDTO>(aggrTask.Result.Select(b =>
		{
			var bucket = b.ToDto();
			//add Field name in the Bucket object if it was requested in the search engine's configuration
			if (fieldSettings != null && string.IsNullOrEmpty(bucket.Caption))
			{
				// Matches the bucket's Name to a setting's CommonName. If nothing matches, Caption
				// stays null.
				bucket.Caption = fieldSettings.FirstOrDefault(f => f.CommonName == bucket.Name)?.Caption;
			}

			return bucket;
		}));
		
		//add placeholders for extra fields
		foreach (var placeholder in extraFieldPlaceholders)
		{
			// Each placeholder is an empty bucket list with the field's name and type, converted
			// like the real buckets.
			result.Add(new ResultBuckets { Buckets = new List<Bucket>(), FieldType = placeholder.FieldType, Name = placeholder.Name }.ToDto());
		}

		return result;
	}

	

	/// <summary>
	/// Unlike AddSearchRecent, it builds the query without page settings and stores it under the
	/// request's Name. Any failure is logged as a warning with only the exception message and
	/// returns an empty string.
	/// </summary>
	public async Task<string> AddSearchFavorite(SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
	{
		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "AddSearchFavorite [{@dto}]", searchRequest);
		try
		{
			var convert = new SearchQueryConversion(provider.U);
			var searchQuery = await convert.CreateSearchQuery(searchRequest);
			var favTask = await provider.U.ElementLink_SaveSearchTermAsFavoriteAsync(SerializationHelper.ToJSONSearchQuery(searchQuery), searchRequest.Name);
			if (favTask.OperationResult == HierarchyProviderOperationResult.Failure)
			{
				throw new ApiException(LoggingEvents.GENERAL_SEARCH, favTask.Exception, "Could not SaveSearchTermAsFavorite " + searchRequest.ToStringEx());
			}
			// notify
			await notificationService.SendAsync(new ServerEventMessageDTO
			{
				Item = ServerEventItemType.USER,
				Action = ServerEventActionType.FAVORITE_ADDED,
				Data = new ServerEventDefaultDataDTO((await provider.U.GetCurrentUserId()).Value)
			});
			return favTask.Result.ToString(CultureInfo.InvariantCulture);
		}
		catch (Exception e)
		{
			logger.LogWarning("Could not AddSearchFavorite: {Errors}", e.Message);
			return String.Empty;
		}
	}
	
	/// <summary>
	/// Picks a formatter in this order: principal fields first, then file size (only for the
	/// combined doc-tree size field), then date-time, then text links. Everything else, including
	/// other file-size fields, uses the format's own FormattedValue.
	/// </summary>
	private object getFormattedValue(SearchResultItemExtraField field)
	{
		if (field.DocumentField == DocumentField.TEMPLATE_NAME ||
		    field.DocumentField == DocumentField.OWNER_USER ||
		    field.ElementField == ElementField.OWNER_GROUP ||
		    field.ElementField == ElementField.OWNER_USER)
		{
			return PrincipalConverter.Convert(field);
		}
		if (field.Format == CustomFormats.System_Number_FileSize)
		{
			if (field.DocumentField == DocumentField.COMBINED_FILE_SIZE_FOR_DOC_TREE)
				return FileSizeConverter.Convert(field.Value);
		}
		if (field.Format == CustomFormats.Date_Time)
		{
			return DateTimeConverter.Convert(field.Value);
		}
		if (field.Format == CustomFormats.Text_Link)
		{
			// icon not supported in search api (NORNENIA-136)
			return ItemFields.TextLinkToAttributeValue(field.Format.FormattedValue(field.Value), icon: null);
		}
		
		return field.Format.FormattedValue(field.Value);
	}

	/// <summary>
	/// Wraps the trimmed keyword in % wildcards, so a null keyword becomes "%%" and is not
	/// rejected. Only active principals are requested.
	/// </summary>
	public async Task<List<IPrincipalDTO>> SearchPrincipal(string keyword, bool includeUsers = true, bool includeGroups = false, CancellationToken cancellationToken = default)
	{
		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "SearchPrincipal {keyword} includeUsers={includeUsers}, includeGroups={includeGroups}", keyword, includeUsers, includeGroups);
		var result = new List<IPrincipalDTO>();
		var searchOptions = new PrincipalSearchOptions()
		{
			IncludeGroups = includeGroups, IncludeUsers = includeUsers,
			SearchCriteria = "%" + keyword?.Trim() + "%",
			DeletedStates = new List<UserDeletionState>{UserDeletionState.Active},
			SearchScope = new List<PrincipalSearchScope>(1){PrincipalSearchScope.All}
		};
		var sr = await provider.U.UserGroup_ListAsync(searchOptions);
		if (sr.OperationResult == HierarchyProviderOperationResult.Failure)
		{
			throw new ApiException(LoggingEvents.GENERAL_SEARCH, sr.Exception, "Could not SearchUsers " + keyword);
		}
		if (sr.Result.Groups != null)
		{
			// At most 10 groups are kept, and they come before any user.
			foreach (var group in sr.Result.Groups.Take(10))
			{
				result.Add(new GroupPrincipalDTO
				{
					DisplayName = group.DisplayName,
					Id = group.Id
				});
			}
		}
		if (sr.Result.Users != null)
		{
			// Users fill the list up to 20 entries in total. For example, 3 groups leave room for
			// 17 users, and with no groups up to 20 users are kept.
			foreach (var user in sr.Result.Users.Take(20 - result.Count))
			{
				result.Add(new UserPrincipalDTO
				{
					DisplayName = user.DisplayName,
					Id = user.Id,
					Email = user.Email,
					Description = user.Description
				});
			}
		}

		return result;
	}

	/// <summary>
	/// The found item URI is encrypted for secure requests. A null or empty result is returned
	/// unchanged.
	/// </summary>
	public async Task<string> SearchSuggestion(SearchSuggestionDTO searchSuggestion, CancellationToken cancellationToken = default)
	{
		ArgumentNullException.ThrowIfNull(searchSuggestion);

		// decrypt params first
		if (httpContextAccessor.HttpContext.IsSecure())
		{
			foreach (var filter in searchSuggestion.Filters)
			{
				try
				{
					// Decrypts in place on the caller's filter objects, before they are logged and
					// passed to the suggestion provider.
					filter.Value = secureParamsHandler.Decrypt(filter.Value.ToString());
				}
				catch
				{
					// leave plain value
				}
			}
		}

		logger.LogInformation(LoggingEvents.GENERAL_SEARCH, "SearchSuggestion [{@dto}]", searchSuggestion);
		var helper = new SearchSuggestionProvider(provider.U);
		var itemUri = await helper.RunSearchProvider(searchSuggestion.Provider, searchSuggestion.Filters);
		if (!string.IsNullOrEmpty(itemUri) && httpContextAccessor.HttpContext.IsSecure())
		{
			itemUri = secureParamsHandler.EncryptItemUri(itemUri);
		}

		return itemUri;
	}
}
