extern alias client;
using client::cyroRel.Plugins.CommandAction.FolderTemplates;
using client::Nornenia.Unify.Common;
using cyroRel.Plugins.CommandAction.ExportImport;

namespace cyroRel.Plugins.WPF.Tests;

// Importing a folder structure maps each element to its target site and hierarchy; details without ids (the new
// site) keep the element's item URI as it is.
public class FormatMapperTests
{
    private const string Folder = "nornenia-item://hierarchy=51@path=78$-4369";

    [Fact]
    public void MappingToTheNewSiteKeepsTheItemUri()
    {
        var element = new HierarchyElementRecursive(new HierarchyElement { ItemUri = Folder }, defaultAcl: false);

        var mapped = new FormatMapper().MapToNew(element, HierarchyDetails.NewSite);

        Assert.Equal(Folder, mapped.ItemUri);
    }
}
