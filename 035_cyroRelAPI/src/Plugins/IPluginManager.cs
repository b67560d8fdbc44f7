/*
 * Holds one plugin collection per plugin kind, each pairing a contract with its metadata type;
 * five are catalog factories and four are plain catalogs.
 */
namespace cyroRel.API.Plugins
{
  public interface IPluginManager
  {
    /// <summary>
    /// This is the only property with a setter, so code outside can replace the classification
    /// catalog.
    /// </summary>
    IPluginCatalogFactory<IClassification, IClassificationMetadata> classificationPlugins { get; set; }
    IPluginCatalogFactory<IClassificationWpf, IClassificationWpfMetadata> classificationWpfPlugins { get; }
    IPluginCatalogFactory<IExtraAttributeEditor, IExtraAttributeEditorMetadata> extraAttributeEditorPlugins { get; }
    IPluginCatalogFactory<IExtraAttributeEditorWpf, IExtraAttributeEditorWpfMetadata> extraAttributeEditorWpfPlugins { get; }
    IPluginCatalogFactory<IExtraAttributeDataProvider, IExtraAttributeDataProviderMetadata> extraAttributeDataProviderPlugins { get; }
    IPluginCatalog<IArchiveSuggestion, IArchiveSuggestionMetadata> archiveSuggestionPlugins { get; }
    IPluginCatalog<IArchiveSuggestionWpf, IArchiveSuggestionWpfMetadata> archiveSuggestionWpfPlugins { get; }
    IPluginCatalog<IOtherPlugin, IOtherPluginMetadata> otherPlugins { get; }
    IPluginCatalog<IOtherPluginWpf, IOtherPluginWpfMetadata> otherWpfPlugins { get; }
  }
}
