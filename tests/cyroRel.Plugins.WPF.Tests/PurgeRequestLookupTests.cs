using cyroRel.Plugins.CommandAction.PurgeRequest;

namespace cyroRel.Plugins.WPF.Tests;

// Configuring a purge folder links its extra attributes to the tenant's two purge lookups, found by name in the
// (id, name) list of lookup repositories: the name matches case-insensitively; a missing lookup stops the configuration.
public class PurgeRequestLookupTests
{
    private static readonly List<KeyValuePair<int, string>> Lookups = new()
    {
        new(4, "LOOKUP_T7_PURGE"), new(9, "LOOKUP_T7_PURGE_ITEMS"),
    };

    [Fact]
    public void LookupIsFoundByNameIgnoringCase() => Assert.Equal(9, Common.GetLookupId("lookup_t7_purge_items", Lookups));

    [Fact]
    public void MissingLookupThrows() => Assert.Throws<KeyNotFoundException>(() => Common.GetLookupId("LOOKUP_T8_PURGE", Lookups));
}
