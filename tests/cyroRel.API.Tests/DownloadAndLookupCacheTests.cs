/*
 * Tests two HierarchyProvider behaviours against a SOAP endpoint served in the test on a loopback
 * port. The download test calls DownloadFirstContentInfoTempFileAsync twice with the same target
 * path. The server answers each file part request with a different content, and the second file
 * must go to a new numbered name while the first stays unchanged. The lookup test calls the cached
 * field lookup around a row delete and counts server calls, showing that the cache is used and
 * then dropped for that repository.
 */
using System.Text;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

/// <summary>HierarchyProvider's download to a temp file and lookup cache against an in-test SOAP endpoint on 127.0.0.1 (WCF path).</summary>
public class DownloadAndLookupCacheTests
{
    /// <summary>
    /// Records each reported value so the test can check that a single-part download reports only
    /// 100.
    /// </summary>
    private sealed class Progress : IProgress<int>
    {
        public readonly List<int> Values = new();
        public void Report(int value) => Values.Add(value);
    }

    [Fact]
    public async Task DownloadFirstContentInfoTempFileAsync_writes_the_parts_and_does_not_overwrite_an_existing_file_by_default()
    {
        var port = FreePort();
        using var listener = Listen(port);
        byte[] first = Encoding.ASCII.GetBytes("first content"), second = Encoding.ASCII.GetBytes("second");
        var n = 0;
        // n counts the answers, so the first part request gets the first content and the second
        // request gets the other.
        var serve = Serve(listener, 2, (action, request) =>
            $"<FileDownloadPartResponse xmlns=\"{Ns}\"><FileDownloadPartResult>{Convert.ToBase64String(n++ == 0 ? first : second)}</FileDownloadPartResult></FileDownloadPartResponse>");

        var dir = Directory.CreateTempSubdirectory("misc").FullName;
        var target = Path.Combine(dir, "doc.bin");
        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var handle = new cyroRel.Common.NorneniaFileHandle { Data = new byte[] { 1, 2, 3 } };
        var progress = new Progress();
        var r1 = await provider.DownloadFirstContentInfoTempFileAsync(handle, target, first.Length, progress: progress);
        // Same target again with no overwrite option.
        var r2 = await provider.DownloadFirstContentInfoTempFileAsync(handle, target, second.Length);
        var seen = await serve;

        Assert.True(r1.IsSuccess, r1.Exception?.ToString());
        Assert.Equal(target, r1.Result);
        Assert.Equal(first, File.ReadAllBytes(target));
        Assert.Equal(new[] { 100 }, progress.Values);
        Assert.True(r2.IsSuccess, r2.Exception?.ToString());
        // The new name adds " (1)" before the extension.
        Assert.Equal(Path.Combine(dir, "doc (1).bin"), r2.Result);
        Assert.Equal(second, File.ReadAllBytes(r2.Result));
        Assert.Equal(first, File.ReadAllBytes(target));
        Assert.All(seen, s => Assert.Equal($"\"{Ns}INorneniaWCF/FileDownloadPart\"", s.action));
        Assert.Matches(">AQID<", seen[0].request);
        Assert.Matches("<offset>0</offset>", seen[0].request);
        Directory.Delete(dir, true);
    }

    [Fact]
    public async Task Lookup_fields_are_served_from_the_cache_until_rows_of_the_repository_are_deleted()
    {
        var port = FreePort();
        using var listener = Listen(port);
        // Three requests are expected, not four, because the second lookup for repository 5 must
        // come from the cache.
        var serve = Serve(listener, 3, (action, request) => action.Contains("LookupDeleteRows")
            ? $"<LookupDeleteRowsResponse xmlns=\"{Ns}\"><LookupDeleteRowsResult>true</LookupDeleteRowsResult></LookupDeleteRowsResponse>"
            : $"<LookupGetFieldsResponse xmlns=\"{Ns}\"><LookupGetFieldsResult/></LookupGetFieldsResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var a = await provider.Lookup_GetFieldsCachedAsync(5);
        var b = await provider.Lookup_GetFieldsCachedAsync(5);
        var deleted = await provider.Lookup_DeleteRowsAsync("item", 5, new List<int> { 3, 4 });
        var c = await provider.Lookup_GetFieldsCachedAsync(5);
        var seen = await serve;

        Assert.True(a.IsSuccess && b.IsSuccess && c.IsSuccess && deleted.IsSuccess);
        Assert.NotNull(b.Result);
        Assert.True(deleted.Result);
        Assert.Equal(new[] { "LookupGetFields", "LookupDeleteRows", "LookupGetFields" },
            seen.Select(s => Op(s.action)));
        // The delete request carries repository id 5.
        Assert.Contains(">5<", seen[1].request);
    }
}
