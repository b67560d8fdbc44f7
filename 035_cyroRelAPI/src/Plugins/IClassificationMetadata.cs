// MEF metadata views of the plug-in kinds that PluginManager loads; declared nowhere in the repo.
// Exports supply Name and Description (ExportMetadata or an IPluginMetadata export attribute).
namespace cyroRel.API.Plugins
{
    public interface IClassificationMetadata : IPluginMetadata { }
    public interface IItemIconMetadata : IPluginMetadata { }
    public interface ICommandActionMetadata : IPluginMetadata { }
    public interface ICommandConditionMetadata : IPluginMetadata { }
    public interface IArchiveSuggestionMetadata : IPluginMetadata { }
    public interface IOtherPluginMetadata : IPluginMetadata { }
}
