/*
 * Checks case-insensitive lookups by name and by data source over extra attribute definitions, and
 * how the display name is chosen.
 */
using cyroRel.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Tests;

public class AttributeExtensionsTests
{
    [Fact]
    public void Lookup_by_common_name_ignores_case_and_the_display_name_falls_back_to_the_split_name()
    {
        var attributes = new List<ExtraAttributeDefinition>
        {
            new() { Name = "orderDate", DataSourceName = "Erp" },
            new() { Name = "Customer", Header = "Kunde" },
        };

        // ORDERDATE and erp differ from the stored values only in case and still match; a name
        // that is absent gives null.
        Assert.Same(attributes[0], attributes.GetByName("ORDERDATE"));
        Assert.Same(attributes[0], attributes.GetByDataSource("erp"));
        Assert.Null(attributes.GetByName("Missing"));
        // called as the 046 extension (048's ExtraAttributeDefinition.GetDisplayName instance method hides it)
        Assert.Equal("Order Date", AttributeExtensions.GetDisplayName(attributes[0]));
        // Customer has a Header, and the header is used in place of the name.
        Assert.Equal("Kunde", AttributeExtensions.GetDisplayName(attributes[1]));
    }
}
