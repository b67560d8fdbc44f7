/*
 * Hooks the document templates plugin into the WPF classification UI. It supplies no view control,
 * and for configuration it supplies a template selection window.
 */
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using cyroRel.Plugins.CommandAction.DocTemplates;


namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;


[ExportClassificationWpf(typeof(ViewModel))]
public class DocTemplatesViewModel : ClassificationWpfBase
{
  #region Private Members

  private TemplateConfigWindow? cfgWindow = null;

  #endregion // Private Members


  #region Overrides of WpfPluginsInterface

  public override object? GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
  {
    return null;
  }

  /// <summary>
  /// A missing plugin config is first seeded from a default Config. The window is its own
  /// DataContext so its XAML binds to its commands and checklist, and assigning PluginConfig builds
  /// that checklist.
  /// </summary>
  public override object GetConfigWindow(
      ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
  {
    if (pluginInfo.PluginConfig == null)
      pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
    this.cfgWindow = new TemplateConfigWindow(this.Provider);
    this.cfgWindow.DataContext = this.cfgWindow;
    this.cfgWindow.PluginConfig = pluginInfo.PluginConfig!;
    return this.cfgWindow;
  }

  #endregion
}
