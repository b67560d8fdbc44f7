using Nornenia.Unify.Common.Search;

namespace cyroRel.Common.Tests;

public class BuildTokenRequestTests
{
    [Fact]
    public void A_token_request_keeps_its_search_fields_and_its_query_over_protobuf()
    {
        var request = new BuildTokenRequest
        {
            SearchFields = new Dictionary<string, object> { { "Title", "Offer" } },
            SearchQuery = new SearchQuery { SearchText = "contract" },
        };

        var back = ProtoBuf.Serializer.DeepClone(request);

        Assert.Equal("Offer", back.SearchFields["Title"]);
        Assert.Equal("contract", back.SearchQuery.SearchText);
    }
}
