using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// List_Combo conversion, named by ExtraAttributesFieldConversion: the fixed list of strings of the ListCombo editor
/// config (IsMultiple, UseContains) goes to the client as LookupValueDTO(s), as in ExtraAttributesLookupConversion, and
/// the key or text comes back.
/// </summary>
public class ExtraAttributesListConversion : IExtraAttributesLookupFieldConversion
{
    private const int PageSize = 10;
    private readonly IList<ExtraAttributeDefinition> _attributes;

    public ExtraAttributesListConversion(IHierarchyProvider provider, IUIStateService uiStateService, IList<ExtraAttributeDefinition> attributes,
        IExtraAttributesFieldConversionManager manager = null)
    {
        _attributes = attributes;
    }

    private static ListComboEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
        => new ListComboEditorControl().GetConfig(attributeDefinition) as ListComboEditorControlConfig;

    public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default)
    {
        if (attributeValue is null)
        {
            return ValueTask.FromResult<object>(null);
        }

        if (getConfig(attributeDefinition)?.IsMultiple == true)
        {
            var values = attributeValue is object[] array ? array : new[] { attributeValue };
            return ValueTask.FromResult<object>(new LookupValueDTOs(values.Where(v => v != null).Select(v => new LookupValueDTO { Text = v.ToString() })));
        }

        return ValueTask.FromResult<object>(new LookupValueDTO { Text = attributeValue.ToString() });
    }

    public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
    {
        if (value is JToken token)
        {
            value = token.ToILookupValue();
        }

        object result = value switch
        {
            null => null,
            LookupValueDTOs list => list.Select(v => (object)(v.Key?.ToString() ?? v.Text)).ToArray(),
            LookupValueDTO single => single.Key?.ToString() ?? single.Text,
            _ => value,
        };
        // A single-value list stores one string; a multiple list stores an object array.
        if (getConfig(attributeDefinition)?.IsMultiple == true)
        {
            result = result is null or object[] ? result : new[] { result };
        }
        else if (result is object[] many)
        {
            result = many.FirstOrDefault();
        }

        return ValueTask.FromResult(result);
    }

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        var config = getConfig(attributeDefinition);
        return new Dictionary<string, object>
        {
            ["isMultiple"] = config?.IsMultiple ?? false,
            ["useContains"] = config?.UseContains ?? false,
            ["useKeys"] = false,
        };
    }

    public Task<LookupValuesResultDTO> GetLookupValuesAsync(HierarchyItem hierarchyItem, IList<ExtraAttributeDefinition> attributes, string name, string keyword, int pageNum, IList<SearchFilterDTO> filters)
    {
        var list = (attributes ?? _attributes)?.GetByName(name);
        if (list == null)
        {
            return Task.FromResult<LookupValuesResultDTO>(null);
        }

        var config = getConfig(list);
        var matches = (config?.Values ?? new StringValuesCollection())
            .Where(v => string.IsNullOrEmpty(keyword)
                        || (config.UseContains ? v.Contains(keyword, StringComparison.CurrentCultureIgnoreCase) : v.StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase)))
            .ToList();
        var page = Math.Max(pageNum, 1);
        return Task.FromResult(new LookupValuesResultDTO
        {
            Values = matches.Skip((page - 1) * PageSize).Take(PageSize).Select(v => new LookupValueDTO { Text = v }).ToList(),
            HasMore = matches.Count > page * PageSize,
        });
    }

    /// <summary>A fixed list has no parent or child lookups.</summary>
    public Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependenciesAsync(string name, IList<CurrentLookupValuesDTO> currentLookupValues)
        => Task.FromResult<IEnumerable<CurrentLookupValuesDTO>>(Array.Empty<CurrentLookupValuesDTO>());
}
