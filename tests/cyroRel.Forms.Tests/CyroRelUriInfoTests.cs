/*
 * Checks how CyroRelUriInfo splits a cyroRel: link into its command, query values and item URIs.
 */
using cyroRel.Forms.IPC;

namespace cyroRel.Forms.Tests;

public class CyroRelUriInfoTests
{
    [Fact]
    public void Parses_command_environment_and_item_uris_of_a_client_link()
    {
        // The uri value is percent-encoded and comes back decoded; it and each uris value are
        // collected in order into AllItemUris.
        var info = new CyroRelUriInfo(new Uri("cyroRel:BROWSE?environmentname=Prod&uri=nornenia-item%3A%2F%2Fa&uris=b&uris=c"));

        // This Enum.TryParse overload is case-sensitive, so UriLocalPath must give the command in
        // lower case even though the link spells it BROWSE.
        Assert.True(Enum.TryParse<CyroRelUriCommands>(info.UriLocalPath, out var command));
        Assert.Equal(CyroRelUriCommands.browse, command);
        Assert.Equal("Prod", info.Environmentname);
        Assert.Equal(new[] { "nornenia-item://a", "b", "c" }, info.AllItemUris.ToArray());
        Assert.Equal("nornenia-item://a", info.FirstItemUri);
        Assert.Null(info.SP);
    }

    [Fact]
    public void A_link_without_item_uris_has_none()
    {
        var info = new CyroRelUriInfo(new Uri("cyroRel:search?name=x"));

        Assert.False(info.HasItemUri);
        Assert.Null(info.FirstItemUri);
        // Given the command, URIParams returns the command followed by each query name and its
        // value, in that order.
        Assert.Equal(new[] { "search", "name", "x" }, info.URIParams("search"));
    }
}
