/*
 * Shows a plugin configuration dialog in which the user ticks the document templates a plugin
 * should offer. Assigning PluginConfig builds a Config from the key/value map, and the ConfigData
 * setter rebuilds the checkbox list from the provider's templates. A template starts ticked when
 * its ID is in the config, or, for legacy configs, when its name matches. Saving writes the ticked
 * IDs back and closes the dialog with a true result, and reading PluginConfig converts the config
 * back to a map.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.DocTemplates;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
  /// <summary>
  /// Interaction logic for TemplateConfigWindow.xaml
  /// </summary>
  public partial class TemplateConfigWindow : Window, IPluginConfigWindow
  {
    private static readonly ILogger _log = Log.ForContext<TemplateConfigWindow>();
    private readonly IHierarchyProvider _provider;
    private DocTemplate[]? _docTemplates;
    private Config currentConfig;


    /// <summary>
    /// Lazy load doc templates from the provider
    /// </summary>
    private DocTemplate[]? docTemplates
    {
      get
      {
        // Only a successful fetch is cached. A failure returns null without caching, so the next
        // access queries the provider again.
        if (_docTemplates is not null)
          return _docTemplates;

        // The async provider call is run synchronously, so the calling thread blocks until the
        // templates arrive.
        var result = AsyncHelpers.RunSync(() => this._provider.DocTemplate_FindAsync());
        if (result.IsFailure)
        {
          return null;
        }

        _docTemplates = result.Result?.ToArray() ?? Array.Empty<DocTemplate>();
        return _docTemplates;
      }
    }

    public TemplateConfigWindow(IHierarchyProvider provider)
    {
      this.InitializeComponent();
      this._provider = provider ?? throw new ArgumentNullException(nameof(provider));
    }

    public Config ConfigData
    {
      get { return currentConfig; }
      set
      {
        // Each assignment discards the previous list and rebuilds the checkbox items from scratch.
        currentConfig = value;

        TemplateNames = new System.Collections.ObjectModel.ObservableCollection<CheckedListItem<DocTemplate>>();
        // A failed template fetch yields an empty list.
        foreach (var entry in docTemplates ?? Array.Empty<DocTemplate>())
        {
          // Comparing with true treats a null TemplateIDs array as unchecked.
          var isChecked = this.currentConfig.TemplateIDs?.Contains(entry.Id) == true;
          // The name fallback is used only for legacy configurations, and only when the ID did not
          // already match.
          if (isChecked == false && this.currentConfig!.HasOldStyleConfiguration && this.currentConfig!.TemplateNames!.Contains(entry.Name!))
          {
            _log.Warning("Using old configuration with DocTemplate name {Name}", entry.Name!);
            isChecked = true;
          }

          TemplateNames.Add(new CheckedListItem<DocTemplate>(entry, isChecked));
        }
      }
    }

    public ObservableCollection<CheckedListItem<DocTemplate>> TemplateNames { get; set; }

    public System.Collections.Generic.Dictionary<string, string> PluginConfig
    {
      get => this.ConfigData.ConvertToPluginConfig();
      set
      {
        // Goes through the ConfigData setter, so the template list is rebuilt from the new map.
        this.ConfigData = new Config(value, this._provider);
      }
    }

    /// <summary>
    /// Each read of this property creates a new command, and it can always execute.
    /// </summary>
    public ICommand btnSaveConfig => new DelegateCommand(
      () =>
      {
        // Only IDs are written here. Any legacy TemplateNames stay in the config, as the log
        // message below notes.
        this.currentConfig.TemplateIDs = TemplateNames
            .Where(i => i.IsChecked)
            .Select(i => i.Item.Id)
            .ToArray();

        if (this.currentConfig.HasOldStyleConfiguration)
          _log.Information("Keeping old style configuration TemplateNames until conversion was successful!");

        this.DialogResult = true;
        this.Close();
      },
      () => true);

    public ICommand btnCancelConfig => new DelegateCommand(
      () =>
      {
        this.DialogResult = false;
        this.Close();
      });
  }
}
