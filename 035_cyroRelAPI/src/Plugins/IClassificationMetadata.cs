namespace cyroRel.API.Plugins
{
    /// <summary>MEF metadata view of the classification plug-ins PluginManager loads: Name and Description of the export
    /// (ExportMetadata or an IPluginMetadata export attribute).</summary>
    public interface IClassificationMetadata : IPluginMetadata { }
}
