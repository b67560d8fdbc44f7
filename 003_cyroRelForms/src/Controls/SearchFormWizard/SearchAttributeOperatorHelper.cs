/*
 * Supplies the operators for a search form field type; for every field type the method returns a
 * new, empty list.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
  public static class SearchAttributeOperatorHelper
  {

    public static List<SearchAttributeOperator> GetForFieldType(SearchFormFieldTypeEnum fieldType)
    {
      return new List<SearchAttributeOperator>();
    }
  }
}
