using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.Tests;

public class ItemUriTests
{
    [Fact]
    public void Parses_hierarchy_path_and_eid_and_builds_the_same_short_url()
    {
        const string text = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001";

        var uri = new ItemURI(text);

        Assert.Equal(51, uri.HierarchyID);
        Assert.True(uri.HasEid);
        // the compact 37-digit EID is split into its parts (location|archive|unit|document id)
        Assert.Equal("00000000|001|007|20190809100646111220001", uri.TextEid);
        Assert.Equal(82, uri.LevelID);
        Assert.Equal("-8918", uri.FirstPrimaryKeyAsString);
        // building the text again and parsing it gives the same item
        var again = new ItemURI(uri.ShortUrl);
        Assert.Equal(uri.ShortUrl, again.ShortUrl);
        Assert.True(uri.Equals(again));
    }
}
