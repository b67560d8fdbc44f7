/*
 * Round-trips one DocArchiveAttribute rule through Config.ConvertToPluginConfig and then through
 * the Config constructor that reads a plug-in dictionary.
 */
using cyroRel.Plugins.Classification.DocAttributes;
using MatchType = cyroRel.Plugins.Classification.DocAttributes.MatchType;

namespace cyroRel.Plugins.Tests;

public class DocAttributesConfigTests
{
    [Fact]
    public void Plugin_config_dictionary_round_trips_the_attribute_rules_through_Storage()
    {
        var config = new Config();
        config.DocArchiveAttributes.Add(new DocArchiveAttribute
        {
            ID = Guid.NewGuid(), Name = "Doc.Customer", MatchType = MatchType.regex,
            MatchProperty = "Subject", Pattern = "Customer (\\d+)", Value = "$1",
        });

        // ConvertToPluginConfig gives the string dictionary a plug-in config holds, and new
        // Config(dict) reads the rules back from it.
        var dict = config.ConvertToPluginConfig();
        var read = new Config(dict);

        // Exactly one rule must come back; its name, match type and pattern are compared one by
        // one.
        var rule = Assert.Single(read.DocArchiveAttributes);
        Assert.Equal("Doc.Customer", rule.Name);
        Assert.Equal(MatchType.regex, rule.MatchType);
        Assert.Equal("Customer (\\d+)", rule.Pattern);
        // a plug-in config without the key gives an empty list
        Assert.Empty(new Config(new Dictionary<string, string>()).DocArchiveAttributes);
    }
}
