/*
 * Resolves a list of search filters to the URI of a single item. RunSearchProvider picks the
 * document or folder path by provider name, and both paths call defaultSearchSuggestionProvider.
 * That method builds a SearchQuery from the filters and runs a free-text search through the
 * hierarchy provider. Dotted filter keys become field search params, checked against form fields
 * that are fetched at most once per call. A malformed key, an unparsable value or a result count
 * other than one raises ApiException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using TypeEnum = Nornenia.Unify.Common.TypeEnum;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Web.EnterpriseServices.Helpers
{
	public class SearchSuggestionProvider
	{
		private readonly IHierarchyProvider _provider;

		private static readonly ILogger _logger = Log.ForContext<SearchSuggestionProvider>();

		public SearchSuggestionProvider(IHierarchyProvider provider)
		{
			this._provider = provider;
		}

		public async Task<string> RunSearchProvider(string provider, IList<SearchFilterDTO> filters)
		{
			// The comparison ignores case, so "DocSearchProvider" takes the document path; a null
			// or any other name falls through to the folder search.
			if (provider?.ToLowerInvariant() == "docsearchprovider")
			{
				return await DocumentSearchProvider(filters);
			}
			return await FolderSearchProvider(filters);
		}

		protected async Task<string> FolderSearchProvider(IList<SearchFilterDTO> filters)
		{
			ArgumentNullException.ThrowIfNull(filters, nameof(filters));
			string link = await defaultSearchSuggestionProvider(filters);
			// A URI containing "@eid" is parsed into an ItemURI and rebuilt with TextEid cleared.
			// Links without "@eid" are returned unchanged.
			if (link.Contains("@eid", StringComparison.OrdinalIgnoreCase))
			{
				return (string)new ItemURI(link) { TextEid = null };
			}
			return link;
		}
		
		protected async Task<string> DocumentSearchProvider(IList<SearchFilterDTO> filters)
		{
			ArgumentNullException.ThrowIfNull(filters, nameof(filters));
			string link = await defaultSearchSuggestionProvider(filters);
			// The document path rejects any found link that lacks "@eid", where the folder path
			// would only strip it.
			if (!link.Contains("@eid", StringComparison.OrdinalIgnoreCase))
			{
				throw new ApiException("No Document Result found!", LoggingEvents.ERROR_EXPECTED, 500);
			}
			return link;
		}

		private async Task<string> defaultSearchSuggestionProvider(IList<SearchFilterDTO> filters)
		{
			// Only page 0 with one entry is requested, and the result further down must hold
			// exactly one item.
			SearchQuery searchQuery = new SearchQuery {
				Page = 0, PageSize = 1, Scope = SearchScope.AllNodesAndVersions, SiteType = HierarchySiteType.RegularSite
			};
			// Loaded lazily on the first dotted key and reused for the remaining filters, so the
			// form-field lookup runs at most once per call.
			List<FormField> availableFields = null;
			// Keeps the ItemType=Document restriction to a single param when several DOC keys
			// appear.
			bool wasDocOnlyAdded = false;
			foreach (SearchFilterDTO filter in filters)
			{
				string key = filter.Name;
				// Value is dereferenced directly, so every filter needs a non-null Value.
				string valueAsString = filter.Value.ToString();
				if (string.Equals(key, "SearchText", StringComparison.OrdinalIgnoreCase))
				{
					searchQuery.SearchText = valueAsString;
				}
				else if (string.Equals(key, "AdvancedSearchText", StringComparison.OrdinalIgnoreCase))
				{
					if (bool.TryParse(valueAsString, out var advancedValue))
					{
						searchQuery.AdvancedSearchText = advancedValue;
					}
					else
					{
						_logger.LogWarning($"Failed to parse AdvancedSearchText='{valueAsString.ToStringEx()}' to Boolean!");
						throw new ApiException($"Failed to parse AdvancedSearchText='{valueAsString.ToStringEx()}' to Boolean!", LoggingEvents.ERROR_EXPECTED, 500);
					}
				}
				else if (key != null && key.Contains('.', StringComparison.OrdinalIgnoreCase))
				{
					string[] keyAsString = key.Split('.');
					if (keyAsString == null || keyAsString.Length < 2 || keyAsString.Length > 3)
					{
						throw new ApiException("Unknown split for key='" + key.ToStringEx() + "'", LoggingEvents.ERROR_EXPECTED, 500);
					}
					string searchType = keyAsString[0]?.Trim();
					string fieldCommonName = keyAsString[1]?.Trim();
					if (string.IsNullOrEmpty(searchType) || string.IsNullOrEmpty(fieldCommonName))
					{
						throw new ApiException($"field='{searchType.ToStringEx()}' or fieldCommonName='{fieldCommonName.ToStringEx()}' is null or empty",
							LoggingEvents.ERROR_EXPECTED, 500);
					}
					if (availableFields == null)
					{
						var getAvailableFieldsResult = await _provider.Search_GetFormFieldsAsync();
						if (getAvailableFieldsResult.OperationResult == HierarchyProviderOperationResult.Failure || getAvailableFieldsResult.Result == null || getAvailableFieldsResult.Result.Count == 0 )
						{
							throw new ApiException("Could not retrieve list of available fields!", LoggingEvents.ERROR_EXPECTED, 500);
						}
						availableFields = getAvailableFieldsResult.Result;
					}
					// Only fields with at least one FieldDescription can match, because the type
					// fallback below reads the first description.
					FormField formField = availableFields.FirstOrDefault(f => string.Equals(f.FieldCommonName, fieldCommonName, StringComparison.OrdinalIgnoreCase) && f.FieldDescriptions != null && f.FieldDescriptions.Count > 0);
					if (formField == null)
					{
						throw new ApiException("Could not find any field with the CommonName='" + fieldCommonName.ToStringEx() + "'", LoggingEvents.ERROR_EXPECTED, 500);
					}
					// The type comes from the third segment when it parses as a TypeEnum;
					// otherwise the field's first FieldType is used. For example, "DOC.Title" logs
					// " not set", and "DOC.Title.Foo" logs "='Foo' not found".
					if (keyAsString.Length != 3 || string.IsNullOrEmpty(keyAsString[2].Trim()) || !Enum.TryParse(keyAsString[2].Trim(), out TypeEnum typeEnum))
					{
						typeEnum = formField.FieldDescriptions.First().FieldType;
					    _logger.LogInformation("FieldType{status}. Default to {default}",
					        keyAsString.Length != 3 ? " not set" : $"='{keyAsString[2].Trim()}' not found", typeEnum);
					}
					var param = new SearchParam {
						CommonName = fieldCommonName, Occurance = SearchOccurance.Must, Operator = SearchOperator.Equal, ValType = SearchParam.FromTypeEnum(typeEnum), Values = valueAsString,
						NodeType = searchType.Equals("AllNodes", StringComparison.OrdinalIgnoreCase) ? SearchNodeType.AllNodes : SearchNodeType.Store
					};
					// Decimal and DateTime values are replaced by typed values, while all other
					// types keep the raw string; DateTime parsing uses the invariant culture.
					if (typeEnum == TypeEnum.Decimal)
					{
						if (decimal.TryParse(valueAsString, out var decimalValue))
						{
							param.Values = decimalValue;
						}
						else
						{
							throw new ApiException("Failed to parse value='" + valueAsString.ToStringEx() + "' to decimal!", LoggingEvents.ERROR_EXPECTED, 500);
						}
					}
					else if (typeEnum == TypeEnum.DateTime)
					{
						if (DateTime.TryParse(valueAsString, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTimeValue))
						{
							param.Values = dateTimeValue;
						}
						else
						{
							throw new ApiException("Failed to parse value='" + valueAsString.ToStringEx() + "' to DateTime!",
								LoggingEvents.ERROR_EXPECTED, 500);
						}
					}
					// The first DOC key adds a Must ItemType=Document param ahead of its own field
					// param.
					if (string.Equals(searchType, "DOC", StringComparison.OrdinalIgnoreCase) && !wasDocOnlyAdded)
					{
						var documentOnlyParam = new SearchParam() {
							CommonName = "ItemType", Occurance = SearchOccurance.Must, Operator = SearchOperator.Equal, ValType = Nornenia.Unify.Common.Search.ValueType.Numeric, Values = ItemType.Document
						};
						_logger.LogDebug("Add SearchParam='" + documentOnlyParam.ToStringEx() + "' to SearchQuery");
						searchQuery.AddSearchParam(documentOnlyParam);
						wasDocOnlyAdded = true;
					}
					_logger.LogDebug("Add SearchParam='" + param.ToStringEx() + "' to SearchQuery");
					searchQuery.AddSearchParam(param);
				}
				else
				{
					// A key that is null or is none of SearchText, AdvancedSearchText or a dotted
					// key ends the whole call.
					throw new ApiException("Unknown key='" + key.ToStringEx() + "'", LoggingEvents.ERROR_EXPECTED, 500);
				}
			}
			HierarchyProviderResult<SearchResult> result = await _provider.Search_FreeTextAsync(searchQuery);
			if (result.OperationResult == HierarchyProviderOperationResult.Success)
			{
				// A successful search with zero items, or with more than one, is reported as
				// SEARCH_NO_RESULTS.
				if (result.Result != null && result.Result.Items != null && result.Result.Items.Count == 1)
				{
					string foundItemUri = result.Result.Items.First().ItemUri;
					_logger.LogDebug($"totalResults={result.Result.TotalCount}, first foundItemUri='{foundItemUri.ToStringEx()}'");
					return foundItemUri;
				}
				throw new ApiException(LoggingEvents.SEARCH_NO_RESULTS, result.Exception, "No Results for SearchSuggestion:" + searchQuery.ToStringEx());
			}
			// Any non-success operation result is rethrown with the provider's exception attached.
			throw new ApiException(LoggingEvents.ERROR_EXPECTED, result.Exception, "Error for SearchSuggestion:" + searchQuery.ToStringEx());
		}
	}
}
