using System.Reflection;
using cyroRel.Forms.Controls.SearchForm;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Tests;

// SearchFormAttributeViewModel: a number field shown as equal, less-than or greater-than input takes its operator from
// the display type map.
public class SearchFormAttributeOperatorMapTests
{
    [Fact]
    public void NumberDisplayTypesHaveTheirOperators()
    {
        var map = (Dictionary<SearchFormFieldDisplayTypeEnum, List<SearchOperator>>)typeof(SearchFormAttributeViewModel)
            .GetField("_displayTypeToOperatorMap", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

        Assert.Equal(SearchOperator.Equal, map[SearchFormFieldDisplayTypeEnum.Number_Equal][0]);
        Assert.Equal(SearchOperator.Less, map[SearchFormFieldDisplayTypeEnum.Number_LessThan][0]);
        Assert.Equal(SearchOperator.Greater, map[SearchFormFieldDisplayTypeEnum.Number_GreaterThan][0]);
    }
}
