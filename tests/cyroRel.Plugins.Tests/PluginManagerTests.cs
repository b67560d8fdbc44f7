/*
 * Copies the assembly that holds the archive-suggestion match type into a fresh temp folder and
 * points a PluginManager at it through a MEF DirectoryCatalog. It then checks that the editor,
 * classification and archive-suggestion exports appear by name. The folder is deleted in finally
 * whether or not the asserts pass.
 */
using System.ComponentModel.Composition.Hosting;
using cyroRel.API.Plugins;
using cyroRel.Plugins.ArchiveSuggestion.Match;

namespace cyroRel.Plugins.Tests;

public class PluginManagerTests
{
    [Fact]
    public void PluginManager_loads_the_editor_classification_and_archive_suggestion_exports_of_the_plugin_assembly_from_a_folder()
    {
        var folder = Directory.CreateTempSubdirectory("plugins");
        try
        {
            // Location is the path of the built assembly file, so the catalog sees only the one
            // copied plug-in file.
            var assembly = typeof(MatchSuggestion).Assembly.Location;
            // lower-case name: on Linux the host's "*plugin*.dll" pattern is case-sensitive
            File.Copy(assembly, Path.Combine(folder.FullName, Path.GetFileName(assembly).ToLowerInvariant()));

            var manager = new PluginManager();
            // The catalog is added before LoadCatalog composes, so the exports exist when the name
            // lists are read.
            manager.AddToCatalog(new DirectoryCatalog(folder.FullName, "*plugin*.dll"));
            manager.LoadCatalog();

            Assert.Contains("Date", manager.extraAttributeEditorPlugins.GetPluginNames());
            Assert.Contains("Banner", manager.classificationPlugins.GetPluginNames());
            Assert.Contains("ExtraAttributes", manager.classificationPlugins.GetPluginNames());
            Assert.Contains("ExtraDocumentAttributes", manager.classificationPlugins.GetPluginNames());
            Assert.Contains("MatchSuggestion", manager.archiveSuggestionPlugins.GetPluginNames());
        }
        finally { folder.Delete(true); }
    }
}
