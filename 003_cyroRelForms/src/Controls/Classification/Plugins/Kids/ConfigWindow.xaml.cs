/*
 * Code-behind for the plugin settings dialog, whose ConfigModel is taken from the XAML grid's
 * DataContext. The constructor initializes the model; the plugin then supplies the stored settings
 * through PluginConfig. On load, the window freezes its size and, on a background task, loads
 * formats and builds validation. Save stays disabled until that validation exists and reports no
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using cyroRel.Utils.WPF;

namespace cyroRel.Forms.Controls.Classification.Plugins.Kids
{
  [SuppressMessage(@"Microsoft.Maintainability", @"CA1506:AvoidExcessiveClassCoupling")]
  public partial class ConfigWindow : IPluginConfigWindow
  {
    public ConfigModel Model => grid.DataContext as ConfigModel;

    public ConfigWindow(API.IHierarchyProvider provider, ElementFormat elementFormat)
    {
      if (provider == null) { throw new ArgumentNullException(nameof(provider)); }
      if (elementFormat == null) { throw new ArgumentNullException(nameof(elementFormat)); }

      InitializeComponent();

      // Model comes from the XAML DataContext, so it only exists after InitializeComponent.
      if (Model == null) { throw new InvalidOperationException(@"Initialization error: Model is null?"); }

      Model.Initialize(provider, elementFormat);
    }

    public Dictionary<string, string> PluginConfig
    {
      get => Model?.ConfigData?.ConvertToPluginConfig() ?? new Dictionary<string, string>();
      // Replacing ConfigData also makes the model re-resolve its derived selection.
      set => Model.ConfigData = new Config(value);
    }

    private IValidateBase _validationHandler;

    #region btnSaveConfig

    private DelegateCommand _btnSaveConfig;
    public DelegateCommand btnSaveConfig => _btnSaveConfig ?? (_btnSaveConfig = new DelegateCommand(() =>
    {
      DialogResult = true;
      Close();
    }, canSave));

    /// <summary>
    /// Returns false until the background task in Window_Loaded has created the validator, so Save
    /// is unavailable while formats load.
    /// </summary>
    private bool canSave()
    => _validationHandler != null && !_validationHandler.HasErrors;

    #endregion

    #region btnCancelConfig

    private DelegateCommand _btnCancelConfig;
    public DelegateCommand btnCancelConfig => _btnCancelConfig ?? (_btnCancelConfig = new DelegateCommand(() =>
    {
      DialogResult = false;
      Close();
    }));

    #endregion

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Locks the window to the size it first rendered at.
      MaxWidth = MinWidth = ActualWidth;
      MaxHeight = MinHeight = ActualHeight;

      var model = Model;

      _ = Task.Run(async () =>
      {
        await model.LoadElementFormats();

        // Validation is attached only after formats load, to the ConfigData instance current at
        // that moment.
        _validationHandler = new ValidationCollector(new ConfigValidation(model.ConfigData));
        _validationHandler.ErrorsChanged += (s, e1) => btnSaveConfig.RaiseCanExecuteChanged();
        _validationHandler.Validate();
        btnSaveConfig.RaiseCanExecuteChanged();
      });
    }
  }
}
