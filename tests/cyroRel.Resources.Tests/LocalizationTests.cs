using System.Globalization;
using System.Reflection;
using cyroRel.Resources;

namespace cyroRel.Resources.Tests;

public class LocalizationTests
{
    [Fact]
    public void Every_property_has_a_resource_value()
    {
        var missing = typeof(Localization).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(string))
            .Where(p => string.IsNullOrEmpty((string)p.GetValue(null)))
            .Select(p => p.Name).ToList();
        Assert.Empty(missing);
    }
}
