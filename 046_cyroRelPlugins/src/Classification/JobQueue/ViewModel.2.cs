using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.JobQueue;

/// <summary>
/// Provides a button implementation to start a job.
/// </summary>
/// <seealso cref="cyroRel.API.Plugins.ClassificationBase" />
[ExportClassification("JobQueue", "Plugin that shows a button to manage a JobQueue")]
public class ViewModel : ClassificationBase
{
  private static readonly ILog log = LogManager.GetLogger(typeof(ViewModel));

  private IJobQueueUI _wpf;
  private bool _wpfLoaded;
  private IJobQueueUI WPF => Helpers.Stuff.LoadWpf<IJobQueueUI>(this, ref _wpf, ref _wpfLoaded, log);

  /// <inheritdoc />
  public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
  {
    // The button is offered only for elements; other hierarchy items get no control.
    if (hierarchyItem is HierarchyElement)
    {
      return WPF?.CreateButton(elementFormat, hierarchyItem);
    }

    return null;
  }

  /// <inheritdoc />
  public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
  {
    if (hierarchyItem is HierarchyElement)
    {
      // The edit view shows the same button as the normal view.
      return WPF?.CreateButton(elementFormat, hierarchyItem);
    }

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
    // A new format gets the default dictionary, so the config window never starts from a null
    // config.
    if (pluginInfo.PluginConfig == null)
    {
      pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
    }

    return WPF?.GetConfigWindow(elementFormat, pluginInfo);
  }
}
