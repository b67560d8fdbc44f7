/*
 * Holds the Kids plugin settings (a Config) and the list of element formats offered for them. The
 * selected format is not stored: it is derived from the Config's format id and type. Initialize
 * must be called once, with a provider and a parent format. If a Config already exists at that
 * point, it seeds the list with a placeholder so the current choice can resolve.
 * LoadElementFormats then fetches the real formats, falls back to default formats for the parent's
 * element type, picks a selection and publishes both on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using ILogger = Serilog.ILogger;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids
{
  public class ConfigModel : ValidatingViewModelBase
  {
    private static readonly ILogger _log = Log.ForContext<ConfigModel>();

    private ElementFormatInfoVisual[] _allElementFormats;

    public IHierarchyProvider Provider { get; private set; }

    public ElementFormat ParentFormat { get; private set; }

    public ElementFormatInfoVisual SelectedElementFormat
    {
      // Returns the first format whose id and element type both equal those in ConfigData, or null
      // when ConfigData is null or nothing matches.
      get => AllElementFormats.FirstOrDefault(a => a.ElementFormatInfo?.FormatId == ConfigData?.ElementFormatId && a.ElementFormatInfo?.ElementType == ConfigData?.ElementFormatType);
      set
      {
        // Compares against the derived selection before ConfigData is overwritten. A null value
        // counts as id 0 with the default element type, so clearing an already default selection
        // raises no notification.
        bool hasChanged = SelectedElementFormat?.ElementFormatInfo?.FormatId != (value?.ElementFormatInfo?.FormatId ?? 0) || SelectedElementFormat?.ElementFormatInfo?.ElementType != (value?.ElementFormatInfo?.ElementType ?? default(ElementType));

        // ConfigData must be set before assigning here, because the selection lives only in these
        // two Config fields.
        ConfigData.ElementFormatId = value?.ElementFormatInfo?.FormatId ?? 0;
        ConfigData.ElementFormatType = value?.ElementFormatInfo?.ElementType ?? default(ElementType);

        if (hasChanged)
        {
          RaisePropertyChanged(nameof(SelectedElementFormat));
        }
      }
    }

    public ElementFormatInfoVisual[] AllElementFormats
    {
      // Never returns null, so the SelectedElementFormat getter and bindings can enumerate without
      // checks.
      get => _allElementFormats ?? Array.Empty<ElementFormatInfoVisual>();
      set => SetPropertyArrayNull(ref _allElementFormats, value ?? Array.Empty<ElementFormatInfoVisual>(), nameof(AllElementFormats));
    }

    private Config _currentConfig;

    public Config ConfigData
    {
      get => _currentConfig;
      set
      {
        // A new Config changes what the derived selection resolves to, so bindings to
        // SelectedElementFormat are refreshed as well.
        if (SetProperty(ref _currentConfig, value, nameof(ConfigData)))
        {
          RaisePropertyChanged(nameof(SelectedElementFormat));
        }
      }
    }

    public ConfigModel()
    {
      // Sample data exists only for the designer; at runtime the constructor leaves the model
      // empty.
      if (Helper.IsInDesignMode())
      {
        ConfigData = new Config
        {
          ElementFormatType = ElementType.Folder,
          ElementFormatId = 42,
          Height = 160,
        };

        AllElementFormats = new[]
        {
          new ElementFormatInfoVisual(new ElementFormatInfo(new ElementFormat
          {
            Id = 41,
            Caption = "EF-41",
            ElementType = ElementType.Project
          })),
          new ElementFormatInfoVisual(new ElementFormatInfo(new ElementFormat
          {
            Id = 42,
            Caption = "EF-42",
            ElementType = ElementType.Folder
          })),
          new ElementFormatInfoVisual(new ElementFormatInfo(new ElementFormat
          {
            Id = 43,
            Caption = "EF-43",
            ElementType = ElementType.Object
          })),
        };
      }
    }

    public void Initialize(IHierarchyProvider provider, ElementFormat parentFormat)
    {
      if (provider == null) { throw new ArgumentNullException(nameof(provider)); }
      if (parentFormat == null) { throw new ArgumentNullException(nameof(parentFormat)); }
      // Refuses a second call, so only the first provider and parent format are ever kept.
      if (Provider != null) { throw new ArgumentException($"Already initialized with provider {provider} and parentFormat {parentFormat}.", nameof(provider)); }

      Provider = provider;
      ParentFormat = parentFormat;

      if (ConfigData != null)
      {
        // Placeholder carrying only the stored id and type, so the existing choice appears
        // selected before the real list arrives.
        var selFormat = new ElementFormatInfoVisual(new ElementFormatInfo(new ElementFormat()
        {
          Id = ConfigData.ElementFormatId,
          ElementType = ConfigData.ElementFormatType,
          Caption = $"Unloaded format #{ConfigData.ElementFormatId}"
        }));
        AllElementFormats = new[] { selFormat };
        SelectedElementFormat = selFormat;
      }
    }

    internal async Task LoadElementFormats()
    {
      ElementFormatInfoVisual[] all = null;

      try
      {
        HierarchyProviderResult<List<ElementFormatInfo>> efs = await Provider.ElementFormat_ListMultipleForElementFormatAsync(ParentFormat);
        if (efs.IsSuccess)
        {
          all = efs.Result.Select(a => new ElementFormatInfoVisual(a)).ToArray();
        }
        else
        {
          _log.Error(@"Error retrieving element formats for parent format #{ParentFormatId}.", ParentFormat?.Id);
        }
      }
      catch (Exception ex)
      {
        string message = Localization.UnhandledExceptionMessage;
        _log.Error(ex, "Error loading element formats for parent format #{ParentFormatId}.", ParentFormat?.Id);
        _ = System.Windows.MessageBox.Show(message, "cyroRel", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
      }

      if (all == null)
      {
        // Reached when the request failed or threw: builds one default format info for each
        // element type the helper returns for the parent's type.
        all = ElementFormatHelper.GetElementTypeVisuals(ParentFormat?.ElementType).Select(a => ElementFormat.GetDefaultElementFormatInfo(a.Type)).Select(a => new ElementFormatInfoVisual(a)).ToArray();
      }

      var selectedId = ConfigData?.ElementFormatId;
      var selectedType = ConfigData?.ElementFormatType;
      // Selection falls through three steps: an exact id and type match, then an id match only,
      // then the first entry. For example, config id 42 of type Folder against a list holding only
      // id 42 of type Object selects that entry in the second step.
      var selectedElementFormat = all.FirstOrDefault(e => (e == null ? selectedType == null : e.ElementFormatInfo?.ElementType == selectedType) && (e == null ? selectedId == null : e.ElementFormatInfo?.FormatId == selectedId))
                                  ?? all.FirstOrDefault(e => e == null ? selectedId == null : e.ElementFormatInfo?.FormatId == selectedId) // try again without matching type
                                  ?? all.FirstOrDefault(); // use first style we can find

      // The list is assigned before the selection, so the selection setter's change check runs
      // against the new list.
      DispatcherHelper.InvokeUi(() =>
      {
        AllElementFormats = all;
        SelectedElementFormat = selectedElementFormat;
      });
    }
  }
}
