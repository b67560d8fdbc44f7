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

    [Fact]
    public void An_action_of_another_type_under_the_verb_fails_at_the_cast()
    {
        CommandActionManager.Register(new ForeignAction("DocumentShare"));

        Assert.Throws<InvalidCastException>(() => CommandActionRetriever.DocumentShare);
    }

    private sealed class ForeignAction(string verb) : DocumentCopy
    {
        public override string CommandVerb => verb;
    }
}
