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

    [Fact]
    public void Document_link_whose_folder_key_holds_a_brace_builds_its_short_url_and_reads_back()
    {
        var document = new ItemURI("nornenia-item://hierarchy=51@path=78$-4369\\,82$Nr{7}@eid=0000000000100720190809100646111220001");
        var folder = new ItemURI("nornenia-item://hierarchy=51@path=78$-4369");
        folder.EidLink = new ItemURI.LinkDocEntry(document, 5);

        var text = folder.ShortUrl;

        Assert.Equal("nornenia-item://hierarchy=51@path=78$-4369@eidLink=5_51_78:-4369_82:Nr{7}_0000000000100720190809100646111220001", text);
        Assert.Equal(text, new ItemURI(text).ShortUrl);
    }
}
