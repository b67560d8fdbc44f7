using System.IO;
using System.Xml.Serialization;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Tests;

public class ExtraAttributeDefinitionXmlTests
{
    [Fact]
    public void XmlSerializer_round_trips_a_definition_with_its_localizations()
    {
        var serializer = new XmlSerializer(typeof(ExtraAttributeDefinition));
        var definition = new ExtraAttributeDefinition { Name = "orderDate" };
        definition.Localizations["de"] = "Bestelldatum";
        definition.Localizations["en"] = "Order date";

        var writer = new StringWriter();
        serializer.Serialize(writer, definition);
        var read = (ExtraAttributeDefinition)serializer.Deserialize(new StringReader(writer.ToString()));

        Assert.Equal("orderDate", read.Name);
        Assert.Equal("Bestelldatum", read.Localizations["de"]);
        Assert.Equal("Order date", read.Localizations["en"]);
    }
}
