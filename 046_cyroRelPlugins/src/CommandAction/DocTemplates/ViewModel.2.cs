using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.DocTemplates;

/// <summary>
/// Provide DocumentTemplate-Functionality.
/// </summary>
[ExportClassification("DocTemplates", "Plugin to allow configuration of DocTemplates per Format.")]
public class ViewModel : ClassificationBase
{
  /// <summary>
  /// Internal so other classes in this plugin can log under the same logger.
  /// </summary>
  internal static readonly ILog log = LogManager.GetLogger($"cyroRel.Plugins.CommandAction.DocTemplates.ViewModel");

  private IClassificationWpf _wpf;
  private bool _wpfLoaded;
  /// <summary>
  /// The WPF part is loaded lazily once; the flag stops repeated load attempts, so WPF can stay
  /// null.
  /// </summary>
  private IClassificationWpf WPF => Helpers.Stuff.LoadWpf(this, ref _wpf, ref _wpfLoaded, log);

  /// <inheritdoc />
  public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
  {
    // This plugin has no view control for elements; it only offers configuration.
    return null;
  }

  /// <summary>
  /// Returns a window for editing of the element settings when creating or changing a format.
  /// </summary>
  /// <param name="elementFormat">Format in which the show settings will be created/changed.</param>
  /// <param name="pluginInfo">Not used!</param>
  /// <returns>Ok button for format save</returns>
  public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
  {
    // Returns null when the WPF part could not be loaded.
    return WPF?.GetConfigWindow(elementFormat, pluginInfo);
  }
}
