using System.Globalization;
using cyroRel.API;
using cyroRel.Utils;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;


namespace cyroRel.Web.EnterpriseServices.Helpers
{
  /// <summary>
  /// Base class for search parameter conversion operations
  /// </summary>
  public abstract class SearchParamConversionBase
  {
    protected readonly IHierarchyProvider provider;


    /// <summary>
    /// Initializes a new instance of the <see cref="SearchParamConversionBase"/> class.
    /// </summary>
    /// <param name="provider">The hierarchy provider.</param>
    protected SearchParamConversionBase(IHierarchyProvider provider)
    {
      this.provider = provider;
    }


    /// <summary>
    /// Creates the search parameter.
    /// </summary>
    /// <param name="filter">The filter.</param>
    /// <returns>The search parameter.</returns>
    public virtual SearchParam CreateSearchParam(SearchFilterDTO filter)
    {
      // A missing filter, a null value, or a value whose text is empty or whitespace yields no
      // parameter, so callers must skip null results. Non-string values are tested through their
      // ToString text.
      if (filter?.Value == null || string.IsNullOrWhiteSpace(filter.Value?.ToString()))
      {
        return null;
      }


      // Every parameter built here is mandatory (Must). The filter has no way to ask for another
      // occurrence.
      return new SearchParam
      {
        CommonName = filter.Name,
        Values = filter.Value,
        Occurance = SearchOccurance.Must,
        Operator = filter.Op.FromDto().ToSearchOperator(),
        ValType = filter.ValueType.FromDto(),
        BoostLeafNode = filter.BoostLeafNode,
        NodeType = filter.NodeType.FromDto().ToSearchNodeType()
      };
    }


    /// <summary>
    /// Converts the additional parameter to search field definition DTO.
    /// </summary>
    /// <param name="searchParam">The search parameter.</param>
    /// <param name="id">The identifier.</param>
    /// <param name="hidden">if set to <c>true</c> [hidden].</param>
    /// <param name="searchOperator">The search operator.</param>
    /// <returns></returns>
    public virtual SearchFieldDefinitionDTO ConvertAdditionalParameterToSearchFieldDefinitionDTO(SearchParam searchParam, int id, bool? hidden, SearchFormFieldDisplayTypeEnum searchOperator = SearchFormFieldDisplayTypeEnum.Equals)
    {
      // Unlike CreateSearchParam, a null input here throws rather than returning null.
      ArgumentNullException.ThrowIfNull(searchParam);


      var item = new SearchFieldDefinitionDTO()
      {
        Id = id,
        Hidden = hidden,
        Name = searchParam.CommonName,
        Header = searchParam.CommonName,
        ValueType = searchParam.ValType.ToDto(),
        Value = searchParam.Values,
        Op = searchOperator.ToDto()
      };


      return item;
    }


    /// <summary>
    /// Creates the search field definition DTO.
    /// </summary>
    /// <param name="attribute">The attribute.</param>
    /// <returns></returns>
    public virtual SearchFieldDefinitionDTO CreateSearchFieldDefinitionDTO(SearchFormAttribute attribute)
    {
      ArgumentNullException.ThrowIfNull(attribute);


      // Hidden and Multiple are set only when true. Otherwise they stay null instead of false.
      var item = new SearchFieldDefinitionDTO()
      {
        Hidden = !attribute.IsVisible ? true : null,
        Header = attribute.Caption,
        Multiple = !attribute.AllowMultipleValuesField ? null : true,
        Name = attribute.SearchFormAttributeType == SearchFormAttributeType.FieldAttribute ? attribute.FieldCommonName : "$SEARCHTEXT$",
        Id = attribute.Order,
        ValueType = attribute.FieldType.ToSearchValueTypeEnum().ToDto(),
        Value = convertDefaultSearchAttribute(attribute.DefaultSearchAttributeString, attribute.FieldType, attribute.DefaultDisplayType),
        Op = attribute.DefaultDisplayType.ToDto(),
        Required = attribute.RequiredField,
        BoostLeafNode = attribute.BoostLeafNode,
        NodeType = attribute.NodeType.ToDto(),
        KeywordField = attribute.KeywordField
      };


      return item;
    }


    /// <summary>
    /// Converts the default search attribute.
    /// </summary>
    /// <param name="inputs">The inputs.</param>
    /// <param name="fieldType">Type of the field.</param>
    /// <param name="displayType">Type of the display.</param>
    /// <returns></returns>
    protected object convertDefaultSearchAttribute(IList<string> inputs, SearchFormFieldTypeEnum fieldType, SearchFormFieldDisplayTypeEnum displayType)
    {
      // Without configured defaults the field has no value.
      if (inputs == null)
      {
        return null;
      }


      var values = new List<object>();
      foreach (var input in inputs)
      {
        var error = string.Empty;
        // The parse error text is thrown away. The value is converted even when the input could
        // not be read.
        var searchAttribute = new SearchAttribute(input, SearchAttributeDisplayType.Original, ref error, [], null);
        var value = convertSearchAttribute(searchAttribute);
        values.Add(value);
      }


      // A non-null but empty input list ends here as null, the same as no defaults.
      if (values.Count == 0)
      {
        return null;
      }


      // Several defaults come back as a plain array. The lookup wrapping below applies only to a
      // single value.
      if (values.Count > 1)
      {
        return values.ToArray();
      }


      // In-store display types expect a lookup object rather than a bare value, so the single
      // default is wrapped with only its Text set.
      if (displayType == SearchFormFieldDisplayTypeEnum.InStoreEquals || displayType == SearchFormFieldDisplayTypeEnum.InStoreNotEquals)
      {
        var lookupValue = new LookupValueDTO();
        if (values.First() is decimal value)
        {
          // Decimals use the current culture. For example, 1.5 becomes "1,5" under a German
          // culture, matching what the user would type.
          lookupValue.Text = value.ToString(CultureInfo.CurrentCulture);
        }
        else
        {
          lookupValue.Text = values.First().ToString();
        }


        return lookupValue;
      }


      return values.First();
    }


    /// <summary>
    /// Converts the search attribute.
    /// </summary>
    /// <param name="searchAttribute">The search attribute.</param>
    /// <returns></returns>
    protected virtual object convertSearchAttribute(SearchAttribute searchAttribute)
    {
      // Leading and trailing asterisks are stripped, so "*abc*" becomes "abc". Inner ones are
      // kept. A null attribute or value gives null.
      return searchAttribute?.ValueString?.Trim('*');
    }


    /// <summary>
    /// Creates the error extra.
    /// </summary>
    /// <param name="fieldName">The field name.</param>
    /// <param name="fieldValue">The field value.</param>
    /// <returns></returns>
    protected object createErrorExtra(string fieldName, object fieldValue)
    {
      // The anonymous object exposes the properties fieldName and fieldValue. Their names come
      // from the parameters, so renaming a parameter changes the error payload.
      return new { fieldName, fieldValue };
    }


    /// <summary>
    /// Creates the error extra.
    /// </summary>
    /// <param name="searchParam">The search parameter.</param>
    /// <returns></returns>
    protected object createErrorExtra(SearchParam searchParam)
    {
      // Reports the parameter's common name and raw values.
      ArgumentNullException.ThrowIfNull(searchParam);
      return createErrorExtra(searchParam.CommonName, searchParam.Values);
    }


    /// <summary>
    /// Creates the error extra.
    /// </summary>
    /// <param name="searchAttribute">The search attribute.</param>
    /// <returns></returns>
    protected object createErrorExtra(SearchAttribute searchAttribute)
    {
      ArgumentNullException.ThrowIfNull(searchAttribute);
      // Reports the attribute's name and value string before any trimming.
      return createErrorExtra(searchAttribute.Name, searchAttribute.ValueString);
    }
  }
}
