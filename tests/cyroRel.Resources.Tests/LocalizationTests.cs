using System.Globalization;
using System.Reflection;
using cyroRel.Resources;

public class LocalizationTests
{
    [Fact]
    public void Property_returns_English_text_from_embedded_resx()
    {
        Localization.Culture = CultureInfo.GetCultureInfo("de-DE"); // no satellite: falls back to neutral
        try
        {
            Assert.Equal("From/To with time", Localization.SearchFormFieldDisplayTypeEnum_FromToWithTime);
            Assert.Equal("Delete source after drag & drop", Localization.Settings_DeleteSourceAfterDragDrop);
        }
        finally { Localization.Culture = null; }
    }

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
