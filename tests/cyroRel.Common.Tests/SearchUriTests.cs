using Nornenia.Unify.Common;

namespace cyroRel.Common.Tests;

public class SearchUriTests
{
    [Fact]
    public void Search_term_with_hidden_attributes_round_trips_through_its_text()
    {
        const string folder = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001";
        var uri = new SearchURI("invoice 2024", null)
        {
            SearchContext = DefinedSearchContext.UseCurrentFolder,
            SelectedElementItemURI = folder,
            SiteType = HierarchySiteType.MySites,
            FormID = 7,
        };

        var text = uri.SearchTermWithAllAttributes;
        var back = new SearchURI(text, null);

        Assert.Equal("invoice 2024 SearchContext:UseCurrentFolder SelectedElementItemURI:" + folder + " SiteType:MySites FormID:7", text);
        Assert.Equal("invoice 2024", back.SearchTerm);
        Assert.Equal((DefinedSearchContext.UseCurrentFolder, folder, HierarchySiteType.MySites, 7), (back.SearchContext, back.SelectedElementItemURI, back.SiteType, back.FormID));
        Assert.True(back == uri);
    }
}
