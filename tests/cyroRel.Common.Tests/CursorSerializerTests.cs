/*
 * Checks browse paging. A cursor built for one folder is turned into a Base64 token by
 * BrowseQueryRequest. PrepareForExecution on the next request treats it as a later page only when
 * the token's folder matches the requested one. The token is decoded with CursorSerializer to show
 * that the anchor values and operators per selector survive, and an empty token decodes to null.
 */
using System.ComponentModel;
using cyroRel.Common.Pagination;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Tests;

public class CursorSerializerTests
{
    const string Folder = "nornenia-item://hierarchy=51@path=78$-4369";

    /// <summary>
    /// Builds a request for a following page of 20 documents sorted by MODIFIEDDATE descending, the
    /// same selector and sort the first cursor applied.
    /// </summary>
    static BrowseQueryRequest NextPageRequest(string itemUri, string token) =>
        new BrowseQueryRequest(itemUri, 20, PageDirection.Forward, token)
        {
            RequestedSelectors = { new BrowseSelector(BrowseType.Document) },
            RequestedSorts = { new DocListSort { PropertyName = "MODIFIEDDATE", Direction = ListSortDirection.Descending } },
        };

    static string FirstPageToken()
    {
        var cursor = new BrowsePageCursor
        {
            ItemUri = Folder,
            AppliedSelectors = { new BrowseSelector(BrowseType.Document) },
            AppliedSorts = { new DocListSort { PropertyName = "MODIFIEDDATE", Direction = ListSortDirection.Descending } },
        };
        // The anchors are stored under the Document selector in this order, which is how
        // TryGetCursorFields returns them at index 0 and 1.
        cursor.AddOrUpdateCursorFields(new BrowseSelector(BrowseType.Document), new List<CursorField>
        {
            new CursorField("MODIFIEDDATE", CursorFieldOperator.Less, new DateTime(2024, 5, 17, 8, 30, 0, DateTimeKind.Utc)),
            new CursorField("ID", CursorFieldOperator.Less, 4711),
        });
        // The cursor passed to the constructor comes back serialized in CursorToken; only that
        // string is handed on to the next request.
        return new BrowseQueryRequest(Folder, 20, PageDirection.Forward, cursor).CursorToken;
    }

    [Fact]
    public void Browse_cursor_token_carries_the_anchors_to_the_next_page()
    {
        var next = NextPageRequest(Folder, FirstPageToken());
        next.PrepareForExecution();

        Assert.False(next.IsFirstPage);
        var cursor = CursorSerializer.DeserializeFromBase64<BrowsePageCursor>(next.CursorToken);
        Assert.Equal(Folder, cursor.ItemUri);
        Assert.True(cursor.TryGetCursorFields(new BrowseSelector(BrowseType.Document), out var fields));
        Assert.Equal(new DateTime(2024, 5, 17, 8, 30, 0, DateTimeKind.Utc), fields[0].AnchorValue);
        Assert.Equal(4711, fields[1].AnchorValue);
        Assert.Equal(CursorFieldOperator.Less, fields[1].Direction);
    }

    [Fact]
    public void Browse_cursor_of_another_folder_restarts_at_the_first_page()
    {
        // Same hierarchy 51 but path 79 instead of 78, so the token's ItemUri differs and the
        // request falls back to the first page.
        var next = NextPageRequest("nornenia-item://hierarchy=51@path=79$-1", FirstPageToken());
        next.PrepareForExecution();

        Assert.True(next.IsFirstPage);
    }

    [Fact]
    public void Empty_token_means_no_cursor()
    {
        Assert.Null(CursorSerializer.DeserializeFromBase64<DocListPageRequest>(""));
    }
}
