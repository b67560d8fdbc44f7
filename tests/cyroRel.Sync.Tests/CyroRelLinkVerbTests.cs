using cyroRel.Forms.IPC;
using Nornenia.Unify.Common;

namespace cyroRel.Sync.Tests;

// cyroRel.Sync.exe cyrorel:<verb>?... : App's static constructor parses args[1] with CyroRelUriInfo and, for the
// properties/edit and commandaction verbs, lets IPCMessageHelper build the message it runs itself or forwards to the
// running instance; IPCHandler reads the same message back on the receiving side.
public class CyroRelLinkVerbTests
{
    private static readonly IPCMessageHelper Helper = new(null);
    private static CyroRelUriInfo Link(string arg) => new(new Uri(arg));

    [Fact]
    public void Edit_and_properties_links_become_edit_and_properties_messages()
    {
        var edit = Helper.BuildForEditProperties(Link("cyrorel:edit?uri=nornenia-item://hierarchy=1;a&uris=nornenia-item://hierarchy=1;b&uris=nornenia-item://hierarchy=1;c&environmentname=Prod&sp=S1"));
        Assert.Equal(IPCMessageCommands.Edit, edit.Message.Command);
        Assert.Equal("nornenia-item://hierarchy=1;a", edit.Message.ItemUri);
        Assert.Equal(new[] { "nornenia-item://hierarchy=1;b", "nornenia-item://hierarchy=1;c" }, edit.Message.ItemUris);
        Assert.Equal(new[] { "Prod", "S1" }, edit.Message.Data);

        var properties = Helper.BuildForEditProperties(Link("cyrorel:Properties?uris=nornenia-item://hierarchy=1;a"));
        Assert.Equal(IPCMessageCommands.Properties, properties.Message.Command);
        Assert.Null(properties.Message.Data);

        // no item: App keeps no first-time action; another verb is not an edit/properties link
        Assert.Null(Helper.BuildForEditProperties(Link("cyrorel:edit?environmentname=Prod")));
        Assert.Null(Helper.BuildForEditProperties(Link("cyrorel:browse?uri=nornenia-item://hierarchy=1;a")));
    }

    [Fact]
    public void Commandaction_link_keeps_its_positional_data_through_the_ipc_round_trip()
    {
        Assert.Null(Helper.BuildForCommandAction(Link("cyrorel:commandaction?uri=nornenia-item://hierarchy=1;a")));

        var sent = Helper.BuildForCommandAction(Link("cyrorel:commandaction?name=Export&param=p1&uri=nornenia-item://hierarchy=1;a&uris=nornenia-item://hierarchy=1;b&environmentname=Prod"));
        Assert.Equal(IPCMessageCommands.CommandAction, sent.Message.Command);
        Assert.Null(sent.Message.ItemUri);
        Assert.Equal(new[] { "Export", null, "p1", "Prod", null }, sent.Message.Data);

        var received = Helper.BuildForCommandAction(sent.Message);
        Assert.Equal("Export", received.ActionName);
        Assert.Null(received.Option);
        Assert.Equal("p1", received.Param);
        Assert.Equal("Prod", received.Environmentname);
        Assert.Equal(new[] { "nornenia-item://hierarchy=1;a", "nornenia-item://hierarchy=1;b" }, received.ItemUris);
    }
}
