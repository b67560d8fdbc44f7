using cyroRel.Common.Drive;

namespace cyroRel.Common.Tests;

public class DriveStorageIdToolsCacheTests
{
    sealed class RecordingBackend : IStorageIdResolver
    {
        public List<DriveItemId> Requests { get; } = new();

        public Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id)
        {
            Requests.Add(id);
            return Task.FromResult(new List<DriveItemId>());
        }
    }

    [Fact]
    public async Task Storage_id_of_an_id_whose_item_uri_is_cached_is_still_resolved_by_the_backend()
    {
        const string cachedFolder = "nornenia-item://hierarchy=51@path=78$-4369";
        var backend = new RecordingBackend();
        var cache = new DriveStorageIdToolsCache(backend);
        cache.UpdateCache(new DriveItemId(new byte[] { 1, 2, 3 }, cachedFolder, "Customers"));

        var result = await cache.Drive_ResolveIDs(new DriveItemId { ItemUri = cachedFolder, StorageId = new byte[] { 9, 8, 7 } });

        Assert.Equal(cachedFolder, Assert.Single(result).ItemUri);
        var request = Assert.Single(backend.Requests);
        Assert.Equal(new byte[] { 9, 8, 7 }, request.StorageId);
        Assert.False(request.HasItemUri);
    }
}
