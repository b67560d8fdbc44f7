using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.CommandAction;

namespace cyroRel.Forms.Tests;

// CommandActionRetriever: the typed shortcuts look the registered action up by its verb (the property name).
public class CommandActionRetrieverTests
{
    [Fact]
    public void A_registered_action_is_found_by_its_verb()
    {
        var cut = new DocumentCut();
        CommandActionManager.Register(cut);

        Assert.Same(cut, CommandActionRetriever.DocumentCut);
    }
}
