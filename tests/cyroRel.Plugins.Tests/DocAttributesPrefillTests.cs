using cyroRel.Plugins.Classification.DocAttributes;
using Nornenia.Unify.Common;
using MatchType = cyroRel.Plugins.Classification.DocAttributes.MatchType;

namespace cyroRel.Plugins.Tests;

public class DocAttributesPrefillTests
{
    [Fact]
    public void Regex_rule_fills_the_document_field_from_the_file_name_with_the_captured_group()
    {
        var config = new Config();
        config.DocArchiveAttributes.Add(new DocArchiveAttribute
        {
            ID = Guid.NewGuid(), Name = "Doc.Invoice", MatchType = MatchType.regex,
            MatchProperty = "File.Name", Pattern = "INV-(\\d+)", Value = "No $1",
        });
        var format = new ElementFormat
        {
            DocumentFieldViewSettings = { new DocumentFieldViewSettings { Field = DocumentField.Text1, CommonName = "Invoice" } },
            Plugins = { new ElementFormatPluginInfo { IsEnabled = true, PluginName = "DocAttributes", PluginConfig = config.ConvertToPluginConfig() } },
        };
        // a stored item is not parsed as a file: File.Name comes from its WebDavName
        var doc = new HierarchyDocument { ItemUri = "nornenia-item://1/2/3", WebDavName = "scan inv-4711.pdf" };

        var vm = new ViewModel();
        vm.Initialize(null, null, null);
        Assert.True(vm.GetCurrentConfig(format));
        vm.UpdateDocAttributes(null, format, doc);

        Assert.Equal("No 4711", doc[DocumentField.Text1]?.ToString());
        Assert.Equal(new[] { "Invoice" }, vm.lastDocFieldsChanged);
    }

    [Fact]
    public void Token_rule_fills_a_number_folder_field_from_the_file_name()
    {
        var config = new Config();
        config.DocArchiveAttributes.Add(new DocArchiveAttribute
        {
            ID = Guid.NewGuid(), Name = "Folder.Amount", MatchType = MatchType.custom, Value = "{File.Name}",
        });
        var format = new ElementFormat
        {
            ElementFieldViewSettings = { new ElementFieldViewSettings { Field = ElementField.Number1, CommonName = "Amount" } },
            Plugins = { new ElementFormatPluginInfo { IsEnabled = true, PluginName = "DocAttributes", PluginConfig = config.ConvertToPluginConfig() } },
        };
        var folder = new HierarchyElement { ItemUri = "nornenia-item://1/2" };
        var doc = new HierarchyDocument { ItemUri = "nornenia-item://1/2/3", WebDavName = "42" };

        var vm = new ViewModel();
        vm.Initialize(null, null, null);
        Assert.True(vm.GetCurrentConfig(format));
        vm.UpdateDocAttributes(folder, format, doc);

        Assert.Equal(42m, folder[ElementField.Number1]);
    }
}
