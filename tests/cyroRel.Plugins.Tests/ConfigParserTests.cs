/*
 * Passes ConfigParser.LoadAttributes a hand-built XML attribute collection under the Attributes
 * key and checks the values and warnings it returns.
 */
using cyroRel.Plugins.Classification.ExtraAttributes;

namespace cyroRel.Plugins.Tests;

public class ConfigParserTests
{
    /// <summary>
    /// The xsi namespace lets a Config element name its concrete type through xsi:type.
    /// </summary>
    private const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";

    [Fact]
    public void LoadAttributes_reads_a_made_config_and_keeps_an_attribute_whose_editor_config_type_is_unknown()
    {
        // Amount's Config names a type that no known editor config matches.
        var attributesXml =
            "<ExtraAttributeDefinitionCollection xmlns:xsi=\"" + Xsi + "\">" +
            "<ExtraAttributeDefinition><Name>Customer</Name><Format>Text</Format><IsRequired>true</IsRequired></ExtraAttributeDefinition>" +
            "<ExtraAttributeDefinition><Name>Amount</Name><Format>Number</Format>" +
            "<Config xsi:type=\"NoSuchEditorConfig\"><Digits>2</Digits></Config></ExtraAttributeDefinition>" +
            "</ExtraAttributeDefinitionCollection>";

        var result = new ConfigParser().LoadAttributes(new Dictionary<string, string> { ["Attributes"] = attributesXml }, Type.EmptyTypes);

        // Both attributes are kept in document order. The unknown type costs only Amount's Config,
        // which stays null, and adds a warning that names Amount.
        Assert.Equal(new[] { "Customer", "Amount" }, result.Values.Select(a => a.Name));
        Assert.True(result.Values[0].IsRequired);
        Assert.Null(result.Values[1].Config);
        Assert.Contains(result.Warnings, w => w.Contains("Amount"));
    }
}
