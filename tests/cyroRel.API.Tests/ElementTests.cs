/*
 * Tests Element_DeleteAsync, ItemLink_DeleteAsync and the lazy format read of LazyHierarchyElement
 * against a SOAP endpoint served in the test on a loopback port. Serve is passed one response body
 * per expected request. Each test awaits the recorded requests with a 30 second limit, so a
 * missing call fails the test instead of hanging it. The asserted SOAP action strings show which
 * service contract each call goes through.
 */
using Nornenia.Unify.Common;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

/// <summary>Element/ItemLink members of HierarchyProvider against an in-test SOAP endpoint on 127.0.0.1 (WCF path).</summary>
public class ElementTests
{
    [Fact]
    public async Task Element_DeleteAsync_deletes_logically_then_removes_the_dependent_objects()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener,
            $"<RepositoryLogicalDeleteItemResponse xmlns=\"{Ns}\"/>",
            $"<DeleteItemDependentObjectsResponse xmlns=\"{Ns}\"/>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.Element_DeleteAsync("nornenia-item://hierarchy=3@folder");
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.True(result.Result);
        // The logical delete goes to the INorneniaWCF contract and the removal of dependent
        // objects goes to IUnifyWcf, in that order.
        Assert.Equal($"\"{Ns}INorneniaWCF/RepositoryLogicalDeleteItem\"", seen[0].action);
        Assert.Equal($"\"{Ns}IUnifyWcf/DeleteItemDependentObjects\"", seen[1].action);
        Assert.All(seen, s => Assert.Contains("nornenia-item://hierarchy=3@folder", s.request));
    }

    [Fact]
    public async Task ItemLink_DeleteAsync_reports_false_when_the_server_deleted_no_link()
    {
        var port = FreePort();
        using var listener = Listen(port);
        // A server count of 0 deleted links must become a successful call with a false result.
        var serve = Serve(listener, $"<ItemLink_DeleteResponse xmlns=\"{Ns}\"><ItemLink_DeleteResult>0</ItemLink_DeleteResult></ItemLink_DeleteResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.ItemLink_DeleteAsync("nornenia-item://hierarchy=1@src", "nornenia-item://hierarchy=1@tgt", ItemLinkType.Shortcut);
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.False(result.Result);
        Assert.Equal($"\"{Ns}IUnifyWcf/ItemLink_Delete\"", seen[0].action);
        Assert.Contains(">Shortcut<", seen[0].request);
        Assert.Contains("hierarchy=1@tgt", seen[0].request);
    }

    [Fact]
    public async Task LazyHierarchyElement_without_a_format_reads_it_by_item_uri()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, $"<GetElementFormatByItemUriResponse xmlns=\"{Ns}\"><GetElementFormatByItemUriResult/></GetElementFormatByItemUriResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        // No element format is passed, so reading ElementFormat has to fetch it from the server.
        var lazy = new LazyHierarchyElement(provider, "nornenia-item://hierarchy=1@f", default(ItemStatuses?), null, null);

        // The format is read before the serve task is awaited, because reading it is what sends
        // the request.
        Assert.NotNull(lazy.ElementFormat);
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal($"\"{Ns}IUnifyWcf/GetElementFormatByItemUri\"", seen[0].action);
        Assert.Contains("hierarchy=1@f", seen[0].request);
    }
}
