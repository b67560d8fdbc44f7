/*
 * Formats one search parameter with the value 5 through the formatter's internal interface and
 * compares the text produced for comparison operators, with and without MustNot.
 */
using System.Reflection;
using cyroRel.API;
using cyroRel.Forms.Helpers;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Tests;

// SearchQueryFormatter.FormatParameter: the comparison operators the server sends (SearchOperator.Greater/LessOrEqual)
// get their symbols, inverted under MustNot, instead of the "UKNOWN OPERATOR" fallback.
public class SearchQueryFormatterOperatorTests
{
    /// <summary>
    /// Answers every interface call with false when the method returns bool and null otherwise; the
    /// document lock tests reuse it.
    /// </summary>
    public class NoProvider : DispatchProxy
    {
        protected override object Invoke(MethodInfo targetMethod, object[] args) =>
            targetMethod.ReturnType == typeof(bool) ? false : null;
    }

    private static string Format(SearchOperator op, SearchOccurance occurance)
    {
        // FormatParameter is reached through ISearchQueryFormatterInternal, the type the formatter
        // is held as here.
        ISearchQueryFormatterInternal formatter = new SearchQueryFormatter(DispatchProxy.Create<IHierarchyProvider, NoProvider>());
        return formatter.FormatParameter(new SearchParam { CommonName = "Size", Operator = op, Occurance = occurance, Values = 5m });
    }

    [Fact]
    public void ComparisonOperatorsGetTheirSymbols()
    {
        Assert.Equal("Size > 5", Format(SearchOperator.Greater, SearchOccurance.Must));
        // LessOrEqual inverted by MustNot is written as greater-than, the same text as Greater
        // under Must.
        Assert.Equal("Size > 5", Format(SearchOperator.LessOrEqual, SearchOccurance.MustNot));
    }
}
