using System.ComponentModel;
using cyroRel.Common.Pagination;
using Nornenia.Unify.Common;

namespace CyroRelCommonTests;

public class CursorSerializerTests
{
    [Fact]
    public void Page_request_survives_the_base64_round_trip()
    {
        var request = new DocListPageRequest
        {
            Uri = "nornenia-item://hierarchy=51@path=78$-4369",
            RequestedIndex = 40,
            PageSize = 20,
            Filter = { new DocListFilter { PropertyName = "WEBDAVNAME", Operator = DocListFilterOperator.Equal, Not = true, Value = "a.pdf" } },
            Sort = { new DocListSort { PropertyName = "MODIFIEDDATE", Direction = ListSortDirection.Descending } },
        };

        var token = CursorSerializer.SerializeToBase64(request);
        var back = CursorSerializer.DeserializeFromBase64<DocListPageRequest>(token);

        Assert.Equal(request.Uri, back.Uri);
        Assert.Equal(40, back.RequestedIndex);
        Assert.Equal("a.pdf", back.Filter.Single().Value);
        Assert.True(back.Filter.Single().Not);
        Assert.Equal(ListSortDirection.Descending, back.Sort.Single().Direction);
    }

    [Fact]
    public void Empty_token_means_no_cursor()
    {
        Assert.Null(CursorSerializer.DeserializeFromBase64<DocListPageRequest>(""));
    }
}
