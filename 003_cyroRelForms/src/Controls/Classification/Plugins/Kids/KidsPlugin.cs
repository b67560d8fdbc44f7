/*
 * MEF-exported classification plugin named KidsGrid. It supplies a grid view for a selected
 * non-document hierarchy item, along with that grid's settings dialog. The view is handed
 * ConfigLoader, which reads the enabled KidsGrid settings from the element format of a parent item
 * URI. GetConfigWindow builds a ConfigWindow and feeds it the stored settings, creating default
 * settings first when none exist.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.CommandHelpers;
using cyroRel.Forms.Controls.Classification.Plugins.Kids.ServerPaging;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids
{
  [Export(typeof(IClassification))]
  [ExportMetadata("Name", "KidsGrid")]
  [ExportMetadata("Description", "Show Folders in a Grid.")]
  public class KidsPlugin : ClassificationBase
  {
    /// <summary>
    /// Must equal the exported Name metadata, since ConfigLoader finds the stored plugin entry by
    /// this name.
    /// </summary>
    private const string KidsPluginName = "KidsGrid";

    public static readonly object KidsCommandArgument = CommandArguments.Build("MultipleElements");

    static readonly Serilog.ILogger _log = Log.ForContext<KidsPlugin>();

    private ConfigWindow cfgWindow;

    public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
      if (hierarchyItem is HierarchyDocument)
      {
        // Kids plugin doesn't do anything for selected document.
        return null;
      }

      var parentItemUri = new ItemURI(hierarchyItem.ItemUri);

      if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.ItemUriOpen)
      {
        // The Kids plugin doesn't currently show itself for the ItemUriOpen site, because ServerPaging doesn't work with this virtual site.
        return null;
      }

      return new KidsGridView().Initialize(parentItemUri, ConfigLoader);
    }

    private async Task<Config> ConfigLoader(ItemURI parentItemUri)
    {
      var parentFormat = await Provider.ElementFormat_GetByItemUriAsync(parentItemUri);
      if (parentFormat.IsFailure)
      {
        _log.Error(parentFormat.Exception, "Error retrieving element format from {ParentItemUri}", parentItemUri);
        return null;
      }

      // Disabled entries are ignored; SingleOrDefault throws if more than one enabled entry has
      // this name.
      var kidsPlugin = parentFormat.Result.Plugins.Where(a => a.IsEnabled).SingleOrDefault(a => a.PluginName == KidsPluginName);
      if (kidsPlugin == null)
      {
        _log.Error(parentFormat.Exception, "Error reading config KidsGrid for element format {ElementFormatId} for {ParentItemUri}", parentFormat.Result.Id, parentItemUri);
        return null;
      }

      // Missing settings yield a default Config; null is returned only for the two failures above.
      return kidsPlugin?.PluginConfig == null
        ? new Config()
        : new Config(kidsPlugin.PluginConfig);
    }

    public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
    {
      if (elementFormat == null)
        throw new ArgumentNullException(nameof(elementFormat));

      if (pluginInfo == null)
        throw new ArgumentNullException(nameof(pluginInfo));

      cfgWindow = new ConfigWindow(Provider, elementFormat);

      // The defaults are written back into pluginInfo, so the caller's object holds a config even
      // if the dialog is later cancelled.
      if (pluginInfo.PluginConfig == null)
        pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();

      // Replaces the model's ConfigData with a Config built from these settings, which re-resolves
      // the selected format.
      cfgWindow.PluginConfig = pluginInfo.PluginConfig;
      return cfgWindow;
    }
  }
}
