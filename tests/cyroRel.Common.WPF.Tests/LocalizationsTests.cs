using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common.Search;
using L = cyroRel.Resources.Localization;
using SearchValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Common.WPF.Tests;

public class LocalizationsTests
{
    [Fact]
    public void LabelForSearchOperator_WordsFromAndToByValueType()
    {
        Assert.Equal(L.SearchOperator_Date_From, Localizations.LabelForSearchOperator(SearchOperator.GreaterOrEqual, SearchValueType.Date));
        Assert.Equal(L.SearchOperator_Number_To, Localizations.LabelForSearchOperator(SearchOperator.LessOrEqual, SearchValueType.Decimal));
        // no special wording for strings: the operator's own name comes back
        Assert.Equal("GreaterOrEqual", Localizations.LabelForSearchOperator(SearchOperator.GreaterOrEqual, SearchValueType.String));
    }

    [Fact]
    public void CultureVisual_GetAllWithoutCountry_DropsCountryCultures()
    {
        var names = CultureVisual.GetAllWithoutCountry().Select(c => c.Name).ToList();

        Assert.Contains("de", names);
        Assert.DoesNotContain("de-AT", names);
        Assert.True(CultureVisual.GetAll().Count > names.Count);
    }
}
