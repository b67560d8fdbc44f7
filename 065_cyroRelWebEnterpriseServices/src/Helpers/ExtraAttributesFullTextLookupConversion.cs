/*
 * Converts FullTextLookup_Combo extra attribute values between their stored form and lookup DTOs,
 * and serves lookup suggestions for them. Each public method reads the combo control's config
 * again from the attribute definition. The conversions branch on its IsMultiple flag: stored
 * multiple values are object arrays of text, the DTO side uses List<LookupValueDTO>, and single
 * values map to one LookupValueDTO. Suggestions come from a scoped terms aggregation on the
 * hierarchy provider. The scope is the configured item URI, or else the hierarchy element
 * currently selected in UI state.
 */
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Web.EnterpriseServices.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NamedField = Nornenia.Unify.Common.Search.NamedField;
using FullTextLookupComboEditorControl =
    cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.FullTextLookupComboEditorControl;


namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesFullTextLookupConversion : IExtraAttributesLookupFieldConversion, IExtraAttributesFieldConversion
{
    private readonly IHierarchyProvider _provider;
    private readonly TokenizerEx? _tokenizer;
    private readonly IList<ExtraAttributeDefinition> _attributes;
    private readonly IUIStateService? _uiStateService;

    public ExtraAttributesFullTextLookupConversion(IHierarchyProvider provider, IUIStateService uiStateService,
        IList<ExtraAttributeDefinition> attributes,
        IExtraAttributesFieldConversionManager? manager = null)
    {
        _provider = provider;
        _uiStateService = uiStateService;
        _attributes = attributes;

        // The tokenizer is built only when both services are supplied; otherwise the field stays
        // null.
        if (provider != null && uiStateService != null)
            _tokenizer = new TokenizerEx(provider, uiStateService, true, true);
    }

    public ValueTask<object?> ConvertToDTOValue(HierarchyItem hierarchyItem,
        ExtraAttributeDefinition attributeDefinition,
        object attributeValue,
        CancellationToken cancellationToken = default)
    {
        // Get configuration to determine if this is a multiple value field
        FullTextLookupComboEditorControl.FullTextLookupComboEditorControlConfig
            config = new FullTextLookupComboEditorControl()
                .GetConfig(attributeDefinition) as FullTextLookupComboEditorControl
                .FullTextLookupComboEditorControlConfig;

        // The config is null when GetConfig returns null or returns something other than the combo
        // config type. In that case the DTO value is null.
        if (config == null)
            return new ValueTask<object?>(result: null);

        List<LookupValueDTO> dtoValues = new List<LookupValueDTO>();

        if (config.IsMultiple)
        {
            // In multiple mode, a value that is not an object[] falls through to the single-value
            // path. A multi field holding the string "abc" therefore yields one LookupValueDTO,
            // not a list.
            if (attributeValue is object[] attributeValueArray)
            {
                // Multiple values
                foreach (object value in attributeValueArray)
                {
                    // Each element becomes its ToString text, so 42 gives "42". A null element
                    // gives a DTO whose Text is null.
                    dtoValues.Add(new LookupValueDTO { Text = value?.ToString() });
                }

                return new ValueTask<object?>(result: dtoValues);
            }
        }

        // Single value
        dtoValues.Add(new LookupValueDTO { Text = attributeValue?.ToString() });

        // The list holds exactly one item here, so FirstOrDefault returns it. A null
        // attributeValue still yields a DTO, with null Text.
        return new ValueTask<object?>(result: dtoValues.FirstOrDefault());
    }

    public ValueTask<object> ConvertFromDTOValue(
        ExtraAttributeDefinition attributeDefinition,
        object value,
        CancellationToken cancellationToken = default)
    {
        // Get configuration to determine if this is a multiple value field
        FullTextLookupComboEditorControl.FullTextLookupComboEditorControlConfig? config =
            new FullTextLookupComboEditorControl()
                .GetConfig(attributeDefinition) as FullTextLookupComboEditorControl
                .FullTextLookupComboEditorControlConfig;

        if (config == null)
            return new ValueTask<object>(result: null!);

        if (config.IsMultiple)
        {
            // Multiple values - expect List<LookupValueDTO>
            List<LookupValueDTO?> dtoList = value as List<LookupValueDTO>;
            // The as-cast succeeds only for a List<LookupValueDTO>. Any other shape, such as an
            // array of DTOs, produces a null result rather than an error.
            if (dtoList == null)
                return new ValueTask<object>(result: null!);

            List<object> attributeValues = [];
            foreach (LookupValueDTO dto in dtoList)
            {
                attributeValues.Add(dto.Text);
            }

            // Returns an object[] of texts, the same shape that ConvertToDTOValue reads back in
            // multiple mode.
            return new ValueTask<object>(result: attributeValues.ToArray());
        }

        // Single value - expect single LookupValueDTO
        LookupValueDTO? dtoValue = value as LookupValueDTO;
        // A null value or any non-LookupValueDTO value converts to null.
        if (dtoValue == null)
            return new ValueTask<object>(result: null!);

        return new ValueTask<object>(result: dtoValue.Text);
    }

    public Dictionary<string, object>? GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        // Get configuration from attribute definition
        FullTextLookupComboEditorControl.FullTextLookupComboEditorControlConfig? config =
            new FullTextLookupComboEditorControl()
                .GetConfig(attributeDefinition) as FullTextLookupComboEditorControl
                .FullTextLookupComboEditorControlConfig;

        if (config == null)
            return null;

        // Only isMultiple depends on the config. useContains is always true and useKeys is always
        // false.
        Dictionary<string, object>? extras = new Dictionary<string, object>
        {
            {
                "isMultiple", config.IsMultiple
            },
            {
                "useContains", true
            },
            {
                "useKeys", false
            },
        };
        return extras;
    }

    public async Task<LookupValuesResultDTO> GetLookupValuesAsync(
        HierarchyItem hierarchyItem,
        IList<ExtraAttributeDefinition> attributes,
        string name,
        string keyword,
        int pageNum,
        IList<SearchFilterDTO>? filters = null)
    {
        ExtraAttributeDefinition? attribute = attributes.ToList().GetByName(name);
        // An unknown field name returns null instead of throwing. A known field of the wrong type
        // throws below.
        if (attribute == null)
            return null;

        // Verify this is the correct edit control type
        if (!attribute.Format.Equals("FullTextLookup_Combo",
                StringComparison.OrdinalIgnoreCase))
        {
            throw new ApiException($"Field '{name}' is not of type FullTextLookup_Combo!");
        }

        // Get editor control configuration
        FullTextLookupComboEditorControl.FullTextLookupComboEditorControlConfig? editorControlConfig =
            new FullTextLookupComboEditorControl()
                .GetConfig(attribute) as FullTextLookupComboEditorControl
                .FullTextLookupComboEditorControlConfig;

        if (editorControlConfig == null)
            return null;

        // Determine search scope: use ItemUriScope if configured, otherwise use the currently selected hierarchy element
        string? scopeURI =
            string.IsNullOrEmpty(editorControlConfig.ItemUriScope)
                ? _uiStateService.SelectedHierarchyElementItemURI
                : editorControlConfig.ItemUriScope;


        // Build the aggregation field list
        List<NamedField> aggregationFields =
        [
            new()
            {
                // The aggregation covers a single field, the config's CommonName typed by its
                // FieldType. Bucket values therefore come from that field, not from the attribute
                // name.
                Name = editorControlConfig.CommonName,
                FieldType = editorControlConfig.FieldType
            }
        ];

        // Execute search
        IList<Nornenia.Unify.Common.Search.ResultBuckets> searchResults = await _provider
                .SearchScopedTermsAggregationAsync(
                    new SearchFilterDTO
                    {
                        Name = name,
                        Value = keyword,
                        ValueType = SearchValueTypeDTO.String,
                        Op = SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.FullTextLookup
                    }, pageNum,
                    10, null, aggregationFields, scopeURI);

        // Extract unique values from aggregations
        List<LookupValueDTO> values = [];
        // Buckets are read only when exactly one aggregation result comes back. An empty result or
        // several results leave values empty.
        if (searchResults is {Count: 1})
        {
            foreach (Bucket bucket in searchResults[index: 0].Buckets)
            {
                LookupValueDTO value = new()
                {
                    Text = bucket.Value.ToString(),
                    Count = (int)bucket.Count
                };
                values.Add(item: value);
            }
        }

        // Return results
        return new LookupValuesResultDTO
        {
            Values = values,
            HasMore = values.Count >= 10
        };
    }

    public Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependenciesAsync(string name,
        IList<CurrentLookupValuesDTO> currentLookupValues)
    {
        throw new System.NotImplementedException();
    }
}
