/*
 * Converts lookup-combo extra attribute values between their stored keys and lookup DTOs, reading
 * each attribute's LookupComboEditorControlConfig and querying its lookup repository through the
 * hierarchy provider. ConvertToDTOValue fetches the rows that match stored keys and builds DTOs
 * from them, and ConvertFromDTOValue reduces DTOs back to keys or display texts.
 * GetLookupValuesAsync pages through one combo's rows, narrowed by a tokenized search value and by
 * parent selections, which are resolved recursively into SEQID lists. GetLookupDependenciesAsync
 * walks up the parent chain through PARENTSEQID to fill in parent values, then lists child lookups
 * with empty values.
 */
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LookupComboEditorControl;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Newtonsoft.Json.Linq;
using Nornenia.API;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Helpers
{
	/// <summary>
	/// Parent and child lookups are found by matching ParentLookupCommonName against attribute
	/// names in the attribute list given to the constructor.
	/// </summary>
	public class ExtraAttributesLookupConversion : IExtraAttributesLookupFieldConversion
	{
		private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<ExtraAttributesLookupConversion>();

		private readonly IHierarchyProvider provider;
		/// <summary>
		/// Built only when both provider and UI state service are given, so
		/// replaceTokenizedExpression needs both to have been passed.
		/// </summary>
		private readonly TokenizerEx tokenizer;
		/// <summary>
		/// Never null after construction; findParentLookup and findChildLookup search only this
		/// list.
		/// </summary>
		private readonly IList<Nornenia.Unify.Common.ExtraAttributeDefinition> attributes;
		private readonly IUIStateService uiStateService;


		public ExtraAttributesLookupConversion(IHierarchyProvider provider, IUIStateService uiStateService, IList<Nornenia.Unify.Common.ExtraAttributeDefinition> attributes,
			IExtraAttributesFieldConversionManager manager = null)
		{
			this.provider = provider;
			this.uiStateService = uiStateService;
			this.attributes = attributes ?? new List<Nornenia.Unify.Common.ExtraAttributeDefinition>();

			if (provider != null && uiStateService != null)
			{
				tokenizer = new TokenizerEx(provider, uiStateService, true, true);
			}
		}


		/// <summary>
		/// The stored value becomes one or more keys, and rows whose KeyColumn matches them are
		/// fetched in a single page sized to the key count. convertToDTO returns a LookupValueDTOs
		/// for multiple-select configs, or the first DTO (null if no row matched) otherwise. A
		/// provider failure is logged and gives null.
		/// </summary>
		public async ValueTask<object> ConvertToDTOValue(Nornenia.Unify.Common.HierarchyItem hierarchyItem, Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default)
		{
			LookupComboEditorControlConfig lookupConfig = getConfig(attributeDefinition);
			if (lookupConfig == null)
			{
				return null;
			}

			_ = new List<Dictionary<string, object>>();

			List<object> keys = new List<object>();
			// Example: a multiple-select config with value ["A","B"] gives two keys and a page
			// size of 2. A non-array value, including null, becomes a single key.
			if (attributeDefinition?.Config is Nornenia.Unify.Common.IExtraAttributeIsMultiple && attributeValue is object[] attributeValueKeys)
			{
				keys.AddRange(attributeValueKeys);
			}
			else
			{
				keys.Add(attributeValue);
			}

			// Get list of values from the lookup table based on the keys
			var searchOptions = new LookupOptionsWithFilters()
			{
				SearchOptions = new SearchOptions()
				{
					Page = 1,
					PageSize = keys.Count,
					SortedColumns = new List<SortOptions>()
				}
			};

			// An empty object[] leaves keys empty, so no filter is set and the page size is 0.
			if (keys.Count > 0)
			{
				searchOptions.Filters = new Dictionary<string, List<object>>()
				{
					[lookupConfig.KeyColumn] = keys.Cast<object>().ToList()
				};
			}

			var result = await provider.Lookup_GetRowsFiltered(lookupConfig.RepositoryId, lookupOptions: searchOptions);

			if (result.OperationResult == HierarchyProviderOperationResult.Failure)
			{
				logger.LogError(LoggingEvents.ExtraAttributeLoadError, result.Exception, $"Cannot retrieve lookup values for attribute '{attributeDefinition.Name}', repId='{lookupConfig.RepositoryId}'!");
				return null;
			}

			var ret = convertToDTO(lookupConfig, result.Result);
			return ret;
		}

		/// <summary>
		/// Text always comes from DisplayColumn. Column mappings are copied into Others only for
		/// single-select configs. When returnAll is null, IsMultiple decides between the whole list
		/// and its first item (null for no rows). Each row must hold the display and key columns,
		/// because the dictionary indexer is used.
		/// </summary>
		private ILookupValue convertToDTO(LookupComboEditorControlConfig lookupConfig, IList<Dictionary<string, object>> rows, bool? returnAll = null)
		{
			var list = new LookupValueDTOs();

			if (rows != null && rows.Count > 0)
			{
				rows.ForEach(row =>
				{
					var lookup = new LookupValueDTO();

					string lookupDisplayValue = row[lookupConfig.DisplayColumn]?.ToString();
					lookup.Text = lookupDisplayValue;
					// Key is left null when the key column value equals the display string.
					// Example: key "A" with display "A" leaves Key null, and ConvertFromDTOValue
					// then falls back to Text. An int key 5 with display "5" is not equal, so Key
					// becomes "5".
					if (row[lookupConfig.KeyColumn]?.Equals(lookupDisplayValue) != true)
					{
						lookup.Key = row[lookupConfig.KeyColumn]?.ToString();
					}

					if (!lookupConfig.IsMultiple)
					{
						var others = getColumnMappingValues(row, lookupConfig.ColumnMappings);
						if (others.Count > 0)
						{
							lookup.Others = others;
						}
					}

					list.Add(lookup);
				});
			}

			if (returnAll ?? lookupConfig.IsMultiple)
			{
				return list;
			}
			else
			{
				return list.FirstOrDefault();
			}
		}

		/// <summary>
		/// Copies each mapped lookup column into the result under the attribute's common name.
		/// Mapped columns missing from the row are logged and skipped. Two mappings with the same
		/// AttributeCommonName make Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, object> getColumnMappingValues<T>(Dictionary<string, T> row, ColumnMappingsCollection columnMappings)
		{
			var dict = new Dictionary<string, object>();

			foreach (var mapping in columnMappings)
			{
				if (!row.ContainsKey(mapping.LookupColumnName))
				{
					logger.LogWarning("LookupComboEditor configured to use RepositoryLookup Column called '" + mapping.LookupColumnName + "' (but it does not exist)");
					continue;
				}

				dict.Add(mapping.AttributeCommonName, row[mapping.LookupColumnName]);
			}

			return dict;
		}

		/// <summary>
		/// Get the combo box configuration for the given lookup combo attribute
		/// </summary>
		private LookupComboEditorControlConfig getConfig(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
		{
			// A fresh editor control is created per call, and the "as" cast yields null for any
			// other config type.
			return new LookupComboEditorControl().GetConfig(attributeDefinition) as LookupComboEditorControlConfig;
		}


		/// <summary>
		/// Does the reverse of ConvertToDTOValue and completes synchronously. A JToken is first
		/// turned into a lookup value. Multiple-select expects LookupValueDTOs and returns an
		/// object[] of Key ?? Text. Single-select expects one LookupValueDTO and returns its Key ??
		/// Text. Any other shape gives null.
		/// </summary>
		public ValueTask<object> ConvertFromDTOValue(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
		{
			if (value is null)
			{
				return new ValueTask<object>((object)null);
			}

			if (value is JToken jd)
			{
				value = jd.ToILookupValue();
			}

			LookupComboEditorControlConfig lookupConfig = getConfig(attributeDefinition);
			if (lookupConfig == null)
			{
				return new ValueTask<object>((object)null);
			}

			if (lookupConfig.IsMultiple)
			{
				if (value is not LookupValueDTOs list)
				{
					return new ValueTask<object>((object)null);
				}

				IList<object> ret = new List<object>();
				foreach (var item in list)
				{
					ret.Add(item.Key ?? item.Text);
				}
				return new ValueTask<object>(ret.ToArray());
			}
			else
			{
				if (value is not LookupValueDTO item)
				{
					return new ValueTask<object>((object)null);
				}

				return new ValueTask<object>(item.Key ?? item.Text);
			}
		}

		/// <summary>
		/// Flags for the client. useKeys is true when display and key columns differ ignoring case,
		/// meaning Key rather than Text identifies a row. The config is read without a null check.
		/// </summary>
		public Dictionary<string, object> GetExtra(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
		{
			var lookupConfig = getConfig(attributeDefinition);
			return new Dictionary<string, object>
			{
				["isMultiple"] = lookupConfig.IsMultiple,
				["useContains"] = lookupConfig.UseContains,
				["useKeys"] = !lookupConfig.DisplayColumn.Equals(lookupConfig.KeyColumn, StringComparison.OrdinalIgnoreCase),
				["parentLookupCommonName"] = lookupConfig.ParentLookupCommonName
			};
		}

		/// <summary>
		/// pageNum is zero-based and is sent as pageNum + 1 with a fixed page size of 10. An
		/// unknown name gives null, and a non Lookup_Combo format throws ApiException. Filters
		/// combine the tokenized search value (VALUE) and the SEQIDs of matching parent rows
		/// (PARENTSEQID), and the keyword goes to FilterString.
		/// </summary>
		public async Task<LookupValuesResultDTO> GetLookupValuesAsync(Nornenia.Unify.Common.HierarchyItem hierarchyItem, IList<Nornenia.Unify.Common.ExtraAttributeDefinition> attributes, string name, string keyword,
			int pageNum, IList<SearchFilterDTO> filters = null)
		{
			var lookup = attributes.ToList().GetByName(name);
			if (lookup == null)
			{
				return null;
			}
			if (!lookup.Format.Equals("Lookup_Combo", StringComparison.OrdinalIgnoreCase))
			{
				throw new ApiException($"Field '{name}' is not of type Lookup_Combo!", LoggingEvents.ExtraAttributeLoadError);
			}
			var lookupConfig = getConfig(lookup);
			if (lookupConfig == null)
			{
				return null;
			}

			Dictionary<string, List<object>> lookupFilters = new();
			string searchValueReplaced = replaceTokenizedExpression(lookupConfig.SearchValue, hierarchyItem, attributes);
			if (!string.IsNullOrWhiteSpace(searchValueReplaced))
			{
				lookupFilters.Add("VALUE", new List<object>() { searchValueReplaced });
			}

			var parentSeqIds = await getParentSeqIds(lookup, filters);
			if (parentSeqIds != null)
			{
				lookupFilters.Add("PARENTSEQID", parentSeqIds);
			}

			// An empty filter dictionary is sent as null rather than empty.
			if (lookupFilters.Count == 0)
			{
				lookupFilters = null;
			}

			var result = await provider.Lookup_GetRowsFiltered(lookupConfig.RepositoryId, lookupOptions: new LookupOptionsWithFilters()
			{
				FilterString = keyword,
				Filters = lookupFilters,
				SearchOptions = new SearchOptions()
				{
					Page = pageNum + 1,
					PageSize = 10,
					SortedColumns = SortOptionsCollection.ToApOrDefault(lookupConfig.Sorting) ?? new List<SortOptions>()
				}
			});

			if (result.OperationResult == HierarchyProviderOperationResult.Failure)
			{
				return null;
			}

			var values = convertToDTO(lookupConfig, result.Result, true) as IList<LookupValueDTO>;
			// Example: 10 rows on a page give HasMore true, and 7 give false. A final page of
			// exactly 10 rows also reports true.
			return new LookupValuesResultDTO { Values = values, HasMore = result.Result.Count >= 10 };
		}


		/// <summary>
		/// Recurses up to the oldest ancestor first, so each level can filter its own rows by the
		/// SEQIDs found one level above. For the direct parent, the first filter named after it is
		/// converted to a key or text. The parent's repository is then queried by that value plus
		/// any PARENTSEQID list, and the matched rows' SEQIDs are returned. Null means no usable
		/// filter, no config, nothing to filter on, or a failed query.
		/// </summary>
		private async ValueTask<List<object>> getParentSeqIds(Nornenia.Unify.Common.ExtraAttributeDefinition lookup, IList<SearchFilterDTO> filters, CancellationToken cancellationToken = default)
		{
			var parentLookup = findParentLookup(lookup);
			var lookupValues = new List<object>();
			if (parentLookup != null)
			{
				lookupValues = await getParentSeqIds(parentLookup, filters, cancellationToken);
			}

			var filter = filters?.ToList().FindAll(f => f.Name == parentLookup?.Name)?.FirstOrDefault();
			if (filter == null)
			{
				return null;
			}

			var lookupConfig = getConfig(parentLookup);
			if (lookupConfig == null)
			{
				return null;
			}

			bool useKeys = !lookupConfig.DisplayColumn.Equals(lookupConfig.KeyColumn, StringComparison.OrdinalIgnoreCase);

			var value = await ConvertFromDTOValue(parentLookup, filter.ToILookupValue(), cancellationToken);

			var lookupFilters = new Dictionary<string, List<object>>();
			if (value is not null)
			{
				// A multiple-select parent converts to an object[], which is spread into the
				// filter list. Single-select values are wrapped in a one-item list.
				lookupFilters.Add(useKeys ? lookupConfig.KeyColumn : lookupConfig.DisplayColumn, !lookupConfig.IsMultiple ? new List<object> { value } : (value as Array)?.Cast<object>().ToList());
			}

			// Null when no ancestor produced SEQIDs, so only the parent's own value filters its
			// rows.
			if (lookupValues != null)
			{
				lookupFilters.Add("PARENTSEQID", lookupValues);
			}

			if (lookupFilters.Count < 1)
			{
				return null;
			}

			var result = await provider.Lookup_GetRowsFiltered(repositoryId: lookupConfig.RepositoryId, lookupOptions: new LookupOptionsWithFilters()
			{
				Filters = lookupFilters,
				SearchOptions = new SearchOptions()
				{
					Page = 1,
					SortedColumns = new List<SortOptions>()
				}
			});

			if (result.OperationResult == HierarchyProviderOperationResult.Failure || result.Result == null)
			{
				return null;
			}
			// Every returned row must carry a SEQID column.
			return result.Result.Select(row => row["SEQID"]).Cast<object>().ToList();
		}


		/// <summary>
		/// The tokenizer is shared by every call on this instance, so Reset must come before Parse
		/// to drop values left from an earlier expression. Parse substitutes tokens from the
		/// hierarchy item and attributes. DataTable.Compute then evaluates the result as an
		/// expression, so "2+3" yields 5, which is returned as "5" in the current culture.
		/// </summary>
		protected string replaceTokenizedExpression(string inputValue, Nornenia.Unify.Common.HierarchyItem hierarchyItem, IList<Nornenia.Unify.Common.ExtraAttributeDefinition> attributes)
		{
			tokenizer.Reset(); // Clear out previous data!

			string expression = tokenizer.Parse(inputValue?.Trim(), hierarchyItem as Nornenia.Unify.Common.HierarchyElement, hierarchyItem as Nornenia.Unify.Common.HierarchyDocument, attributes.ToList(), null, uiStateService?.SelectedElementFormat, null);
			using var table = new DataTable();
			return Convert.ToString(table.Compute(expression, ""), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns only the first attribute naming this lookup as its parent, so a chain follows
		/// one child per level.
		/// </summary>
		private Nornenia.Unify.Common.ExtraAttributeDefinition findChildLookup(Nornenia.Unify.Common.ExtraAttributeDefinition lookup)
		{
			foreach (var attr in attributes)
			{
				var attrConfig = getConfig(attr);
				if (attrConfig != null && string.Equals(attrConfig.ParentLookupCommonName, lookup.Name, StringComparison.OrdinalIgnoreCase))
				{
					return attr;
				}
			}
			return null;
		}

		/// <summary>
		/// Case-insensitive name match. The first matching attribute wins, and null means no parent
		/// is configured.
		/// </summary>
		private Nornenia.Unify.Common.ExtraAttributeDefinition findParentLookup(Nornenia.Unify.Common.ExtraAttributeDefinition lookup)
		{
			var lookupConfig = getConfig(lookup);
			if (lookupConfig == null)
			{
				return null;
			}

			foreach (var attr in attributes)
			{
				if (string.Equals(lookupConfig.ParentLookupCommonName, attr.Name, StringComparison.OrdinalIgnoreCase))
				{
					return attr;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks up the entry by name, ignoring case. With convertDTO the DTO becomes a key, text
		/// or object[] as in ConvertFromDTOValue, and otherwise the raw DTO is returned.
		/// </summary>
		private async ValueTask<object> getCurrentValue(Nornenia.Unify.Common.ExtraAttributeDefinition lookup, IList<CurrentLookupValuesDTO> values, bool convertDTO = true)
		{
			var value = values.FirstOrDefault(i => lookup.Name.Equals(i.Name, StringComparison.OrdinalIgnoreCase))?.Value;

			var ret = convertDTO ? await ConvertFromDTOValue(lookup, value) : value;
			return ret;
		}

		/// <summary>
		/// Matches the value on KeyColumn or DisplayColumn, chosen the same way as useKeys
		/// elsewhere, and returns column idName of each matched row. An array value must be a
		/// reference-type array for the IEnumerable&lt;object&gt; cast, as the object[] from
		/// ConvertFromDTOValue is.
		/// </summary>
		private async Task<IList<object>> querySeqId(Nornenia.Unify.Common.ExtraAttributeDefinition lookup, string idName, object lookupValue)
		{
			if (lookupValue == null)
			{
				return null;
			}

			var lookupConfig = getConfig(lookup);

			List<object> lookupValuesList = !lookupValue.GetType().IsArray ? [lookupValue] : ((IEnumerable<object>)lookupValue).ToList();

			bool useKeys = !lookupConfig.DisplayColumn.Equals(lookupConfig.KeyColumn, StringComparison.OrdinalIgnoreCase);

			LookupOptionsWithFilters lookupOptions = new LookupOptionsWithFilters()
			{
				SearchOptions = new SearchOptions()
				{
					Page = 1,
					PageSize = lookupValuesList.Count,
					SortedColumns = new List<SortOptions>()
				},
				Filters = new Dictionary<string, List<object>>()
			};
			lookupOptions.Filters[useKeys ? lookupConfig.KeyColumn : lookupConfig.DisplayColumn] = lookupValuesList;

			var result = await provider.Lookup_GetRowsFiltered(lookupConfig.RepositoryId, lookupOptions: lookupOptions);

			if (result.OperationResult == HierarchyProviderOperationResult.Failure || result.Result == null)
			{
				return null;
			}
			return result.Result.Select(i => i[idName]).ToList();
		}


		/// <summary>
		/// Replaces the value in place in the caller's list and returns that same list. Unlike
		/// getCurrentValue, the name match is case-sensitive, and a missing entry leaves the list
		/// unchanged.
		/// </summary>
		protected IList<CurrentLookupValuesDTO> setCurrentValue(Nornenia.Unify.Common.ExtraAttributeDefinition lookup, IList<CurrentLookupValuesDTO> currentLookupValues, ILookupValue value)
		{
			_ = currentLookupValues ?? throw new ArgumentNullException(nameof(currentLookupValues));
			_ = lookup ?? throw new ArgumentNullException(nameof(lookup));

			// The ToList copy is used only to find the index; the write goes to the original list.
			var currentItemIndex = (currentLookupValues?.ToList()).FindIndex(i => i.Name == lookup.Name);
			if (currentItemIndex == -1)
			{
				return currentLookupValues;
			}

			currentLookupValues[currentItemIndex].Value = value;
			return currentLookupValues;
		}

		/// <summary>
		/// Walks down the child chain, adding each child with a null Value. Example: for A with
		/// child B and grandchild C, calling it for A yields B and C, both empty. Returns the input
		/// unchanged, possibly null, when there is no child.
		/// </summary>
		private IList<CurrentLookupValuesDTO> getChildLookups(Nornenia.Unify.Common.ExtraAttributeDefinition lookup, IList<CurrentLookupValuesDTO> lookups = null)
		{
			var childLookup = findChildLookup(lookup);
			if (childLookup == null)
			{
				return lookups;
			}

			if (lookups == null)
			{
				lookups = new List<CurrentLookupValuesDTO>();
			}

			lookups.Add(new CurrentLookupValuesDTO { Name = childLookup.Name, Value = null });

			return getChildLookups(childLookup, lookups);
		}

		/// <summary>
		/// The lookup's current value is turned into the PARENTSEQID values of its rows. Parent
		/// rows with those SEQIDs are fetched and converted, then written into currentLookupValues
		/// and recorded before recursing. A multiple-select parent keeps its existing items and
		/// adds the new ones.
		/// </summary>
		private async Task<IList<CurrentLookupValuesDTO>> getParentLookups(Nornenia.Unify.Common.ExtraAttributeDefinition lookup, IList<CurrentLookupValuesDTO> currentLookupValues, IList<CurrentLookupValuesDTO> lookups = null, CancellationToken cancellationToken = default)
		{
			var parentLookup = findParentLookup(lookup);
			if (parentLookup == null)
			{
				return lookups;
			}

			if (lookups == null)
			{
				lookups = new List<CurrentLookupValuesDTO>();
			}

			var lookupValue = await getCurrentValue(lookup, currentLookupValues, true);

			var parentLookupValues = await querySeqId(lookup, "PARENTSEQID", lookupValue);
			if (parentLookupValues != null)
			{
				var lookupConfig = getConfig(parentLookup);

				LookupOptionsWithFilters lookupOptions = new LookupOptionsWithFilters()
				{
					SearchOptions = new SearchOptions()
					{
						Page = 1,
						SortedColumns = new List<SortOptions>()
					}
				};
				lookupOptions.Filters = new Dictionary<string, List<object>>()
				{
					["SEQID"] = parentLookupValues.ToList()
				};

				var result = await provider.Lookup_GetRowsFiltered(lookupConfig.RepositoryId, lookupOptions: lookupOptions);

				if (result.OperationResult == HierarchyProviderOperationResult.Success && result.Result != null)
				{
					ILookupValue newValue = convertToDTO(lookupConfig, result.Result);

					if (lookupConfig.IsMultiple)
					{
						// The raw stored value must already be a LookupValueDTOs, or the cast
						// throws.
						LookupValueDTOs items = (LookupValueDTOs)(await getCurrentValue(parentLookup, currentLookupValues, convertDTO: false) ?? new LookupValueDTOs());

						// LookupValueDTO, when new id from row is set, the display text is remains the same. Use GroupBy method to eliminate duplicities in the list!
						newValue = new LookupValueDTOs(items.Concat(newValue as IList<LookupValueDTO>).GroupBy(v => v.Text).Select(g => g.First()));
					}

					// Must precede the recursive call, because the next level reads this parent's
					// value from currentLookupValues.
					currentLookupValues = setCurrentValue(parentLookup, currentLookupValues, newValue);

					lookups.Add(new CurrentLookupValuesDTO { Name = parentLookup.Name, Value = newValue });
				}
			}

			lookups = await getParentLookups(parentLookup, currentLookupValues, lookups, cancellationToken);

			return lookups;
		}

		/// <summary>
		/// Parents are resolved first, which also updates entries in currentLookupValues, and then
		/// children are appended with empty values. Example: selecting C with parent B and
		/// grandparent A yields B, then A, then C's children. An unknown name gives null, and a non
		/// Lookup_Combo format throws.
		/// </summary>
		public async Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependenciesAsync(string name, IList<CurrentLookupValuesDTO> currentLookupValues)
		{
			var lookup = attributes.ToList().GetByName(name);
			if (lookup == null)
			{
				return null;
			}
			if (!lookup.Format.Equals("Lookup_Combo", StringComparison.OrdinalIgnoreCase))
			{
				throw new ApiException($"Field '{name}' is not of type Lookup_Combo!", LoggingEvents.ExtraAttributeLoadError);
			}

			var lookups = await getParentLookups(lookup, currentLookupValues);
			lookups = getChildLookups(lookup, lookups);

			// Returns an empty array when the lookup has neither parents nor children.
			var ret = await Task.Run(() => lookups == null ? Array.Empty<CurrentLookupValuesDTO>() : lookups.ToArray());
			return ret;
		}
	}
}
