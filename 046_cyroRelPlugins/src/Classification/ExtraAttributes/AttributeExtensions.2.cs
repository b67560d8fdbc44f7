/*
 * Extension helpers for extra attribute definitions: case-insensitive lookup in a list by name or
 * data source name, a display label, and two checks that compare the string Format against the
 * names of ExtraAttributeFormat values.
 */
using Nornenia.Unify.Common;
using cyroRel.Plugins.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

public static class AttributeExtensions
{
  public static ExtraAttributeDefinition GetByName(this List<ExtraAttributeDefinition> attributes, string commonName)
  {
    // Returns null when nothing matches; among several matches the first in list order wins.
    return attributes.FirstOrDefault(a => a.Name.Equals(commonName, System.StringComparison.InvariantCultureIgnoreCase));
  }

  public static ExtraAttributeDefinition GetByDataSource(this List<ExtraAttributeDefinition> attributes, string dataSourceName)
  {
    return attributes.FirstOrDefault(a => a.DataSourceName.Equals(dataSourceName, System.StringComparison.InvariantCultureIgnoreCase));
  }

  public static string GetDisplayName(this ExtraAttributeDefinition attributeDefinition)
  {
    // A non-empty Header takes precedence; otherwise the label is derived from Name via
    // CamelToName.
    if (!string.IsNullOrEmpty(attributeDefinition.Header))
      return attributeDefinition.Header;

    return Helpers.Melriria_Replacement.mSupport.CamelToName(attributeDefinition.Name);
  }

  public static bool IsStringValue(this ExtraAttributeDefinition attributeDefinition)
  {
    // Any Format outside this set, including null, yields false.
    return (new[]
    {
      ExtraAttributeFormat.Date.ToString(),
      ExtraAttributeFormat.Email.ToString(),
      ExtraAttributeFormat.ImageBasedValue.ToString(),
      ExtraAttributeFormat.Link.ToString(),
      ExtraAttributeFormat.List_Combo.ToString(),
      ExtraAttributeFormat.List_Radio.ToString(),
      ExtraAttributeFormat.List_Radio_Horizontal.ToString(),
      ExtraAttributeFormat.List_Radio_Vertical.ToString(),
      ExtraAttributeFormat.Lookup_Combo.ToString(),
      ExtraAttributeFormat.Memo.ToString(),
      ExtraAttributeFormat.Text.ToString()
    }).Contains(attributeDefinition.Format);
  }

  public static bool CanBeUsedInExpression(this ExtraAttributeDefinition attributeDefinition)
  {
    // Only these three formats are excluded, so unknown format strings count as usable.
    return !(new[]
    {
      ExtraAttributeFormat.Button.ToString(),
      ExtraAttributeFormat.Grid.ToString(),
      ExtraAttributeFormat.GridButtonBar.ToString()
    }).Contains(attributeDefinition.Format);
  }
}
