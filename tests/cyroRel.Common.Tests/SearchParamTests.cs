using Nornenia.Unify.Common.Search;

namespace cyroRel.Common.Tests;

public class SearchParamTests
{
    [Fact]
    public void Saved_file_size_preset_reads_back_as_the_preset_and_expands_to_its_range()
    {
        var saved = SearchParam.CreateFileSizeParam(FileSize.Small).GetCombinedForSave();

        var back = SearchParam.ParseFromCombined(saved);

        Assert.Equal("{Groesse.Decimal.Equal=Small}", saved);
        Assert.Equal(FileSize.Small, back.Values);
        Assert.Equal("{Groesse.Decimal.Between=10241;102400}", back.ConvertPredefined().GetCombinedForSave());
    }
}
