#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.Classification.PropertyTabs;
using cyroRel.Forms.Services.Settings;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Infragistics.Windows.Controls;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.Classification
{
  public partial class ClassificationWindow : CyroRelWindow
  {
    private IClassificationWindowViewModel _mainViewModel;
    private WindowSettings _windowSettings;

    /// <summary>
    /// Gets the action with which the window was closed.
    /// </summary>
    public CloseAction CloseAction { get; private set; }

    /// <summary>
    /// Gets the dialog result of the window if displayed non-modally.
    /// </summary>
    public bool? WindowDialogResult { get; private set; }

    public event EventHandler WindowStartWorking;

    /// <summary>
    /// Gets or sets the URIs of items on which the operation is performed.
    /// </summary>
    public List<string> ItemUris { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the import was canceled (for each document or one for all documents).
    /// </summary>
    public bool Skip { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to apply the operation to all remaining documents.
    /// </summary>
    public bool ApplyToAll { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to delete the source documents after the operation (e.g., move).
    /// </summary>
    public bool DeleteSource { get; set; }

    /// <summary>
    /// Gets or sets the document attribute values to set.
    /// </summary>
    public List<KeyValuePair<string, object>> DocumentAttributeValues { get; set; }

    /// <summary>
    /// Gets the view model for the classification.
    /// </summary>
    public ClassificationViewModel ViewModel { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassificationWindow"/> class.
    /// </summary>
    public ClassificationWindow(DuplicateDocumentDelegate duplicateDocumentDelegate = null)
    {
      InitializeComponent();

      // Starts empty so callers can add URIs without a null check.
      this.ItemUris = new List<string>();

      var mvm = new ClassificationWindowViewModel(this);
      var helper = new SaveClassificationHelper();

      this.ViewModel = new ClassificationViewModel(this, mvm, helper, duplicateDocumentDelegate);
      mvm.ClassificationViewModel = this.ViewModel;

      // The bottom bar binds to mvm, not ViewModel, so the processing flag is mirrored there. The
      // OK command re-evaluates CanExecute whenever the dirty or edit state changes.
      this.ViewModel.PropertyChanged += (s, e) =>
      {
        // if IsProcessingVisible propery changed - update new mvm
        if (e.IsProperty<ClassificationViewModel, bool>(_ => _.IsProcessingVisible))
        {
          mvm.IsProcessingVisible = this.ViewModel.IsProcessingVisible;
        }

        // update command on property changed
        if (e.PropertyName == nameof(ClassificationViewModel.IsDirty) ||
            e.PropertyName == nameof(ClassificationViewModel.IsEditMode))
        {
          mvm.OkCommand.RaiseCanExecuteChanged();
        }
      };

      // Initial sync, because the handler above only reacts to later changes.
      mvm.IsProcessingVisible = this.ViewModel.IsProcessingVisible;

      this._mainViewModel = mvm;

      this.DataContext = this.ViewModel;

      if (this.ViewModel.CloseWindow == null)
      {
        // Invoke runs the close on the UI thread, because the view models may request it from
        // other threads. A delegate that is already set is kept.
        this.ViewModel.CloseWindow = (close) => Helper.CurrentDispatcher.Invoke(() => this.CloseWindow(close));
      }

      if (mvm.CloseWindow == null)
      {
        mvm.CloseWindow = (close) => Helper.CurrentDispatcher.Invoke(() => this.CloseWindow(close));
      }

      this.ViewModel.StartWorking += (s, e) =>
      {
        this.WindowStartWorking?.Invoke(this, null);
      };

      // Every plugin tab is asked to run the default-button command. The first tab that returns
      // false cancels the action, and the remaining tabs are not asked. The Attributes tab has no
      // plugin and is skipped.
      this.ViewModel.ExecuteDefaultButton += (s, e) => this.PropertyTabs.Dispatcher.Invoke(() =>
      {
        foreach (MyPropertyTab propertyTab in this.PropertyTabs.Items)
        {
          if (propertyTab.PropertyTabPlugin == null)
            continue;

          if (propertyTab.PropertyTabPlugin.ExecuteCommand(e.ID, e.HierarchyItem) == false)
          {
            e.Cancel = true;
            break;
          }
        }
      });

      // The window stays 50 px smaller than the primary screen. On a 1920x1080 screen it can grow
      // to at most 1870x1030.
      this.MaxHeight = SystemParameters.PrimaryScreenHeight - 50;
      this.MaxWidth = SystemParameters.PrimaryScreenWidth - 50;

      this.Loaded += this.OnLoaded;

      // Only the bottom bar with OK, custom commands and Delete source uses mvm. The rest of the
      // window binds to ViewModel.
      this.bottomGrid.DataContext = mvm;
    }

    private void CloseWindow(CloseAction result)
    {
      this.CloseAction = result;

      // A modal window closes when DialogResult is set, and the result then reaches the ShowDialog
      // caller. DialogResult can only be set on a window shown with ShowDialog, so a non-modal
      // window stores the result in WindowDialogResult and closes itself.
      if (ComponentDispatcher.IsThreadModal && Helper.IsWindowModal(this))
      {
        this.DialogResult = result == CloseAction.Ok;
      }
      else
      {
        this.WindowDialogResult = result == CloseAction.Ok;
        this.Close();
      }
    }

    private void CyroRelWindow_Closing(object sender, CancelEventArgs e)
    {
      // Only a close marked as Cancel asks the user first. OK and other close actions pass
      // straight through.
      if (this.CloseAction == CloseAction.Cancel)
      {
        this._mainViewModel.CloseWithQuery(e);
      }

      // The cancel query vetoed the close, so the result is cleared and the window stays open.
      // CloseAction becomes CancelWithQuery, so a later close skips the query because it only runs
      // for Cancel.
      if (e.Cancel)
      {
        if (ComponentDispatcher.IsThreadModal && Helper.IsWindowModal(this))
        {
          this.DialogResult = null;
        }
        else
        {
          this.WindowDialogResult = null;
        }

        this.CloseAction = CloseAction.CancelWithQuery;
      }
    }

    private void OnLoaded(object sender, EventArgs args)
    {
      // ContextIdle runs after layout has finished, so ActualWidth and ActualHeight already
      // reflect the content sized by SizeToContent.
      Helper.CurrentDispatcher.BeginInvoke(new Action(
        () =>
        {
          // Fixing the size here keeps later tab switches and lazily loaded tab content from
          // resizing the window. The 30 px margin turns content measured at 600x400 into a 630x430
          // window.
          this.SizeToContent = SizeToContent.Manual;
          this.Height = this.ActualHeight + 30;
          this.Width = this.ActualWidth + 30;

          // Saved window settings are applied only after the measured size, so a stored size takes
          // precedence over it.
          this._windowSettings = new WindowSettings(
                this,
                SettingService.Instance.Settings.ClassificationWindowKey);
          this._windowSettings.InitializeFromOnLoaded();
        }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
    }

    /// <summary>
    /// Starts new document classification.
    /// </summary>
    /// <param name="elementFormat">The element format.</param>
    /// <param name="dataObject">The object containing document data.</param>
    /// <param name="element">The element.</param>
    /// <param name="defaultAttributeValues">The array of default attribute values.</param>
    /// <param name="firstTabPluginName">Custom first tab.</param>
    /// <returns>Returns true, if starting the classification is successful, otherwise false.</returns>
    public bool StartNewDocument(ElementFormat elementFormat, DataObjectEx dataObject, HierarchyElement element, IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null, string firstTabPluginName = null)
    {
      this.CreateTabs(PropertyTabHost.DocumentProperties, element, item: null, elementFormat: elementFormat, firstTabPluginName);

      return this.ViewModel.StartNewDocumentFromClipboard(elementFormat, dataObject, element, defaultAttributeValues);
    }

    /// <summary>
    /// Starts new document classification.
    /// </summary>
    /// <param name="elementFormat">The element format.</param>
    /// <param name="path">The path.</param>
    /// <param name="element">The element.</param>
    /// <param name="defaultAttributeValues">The array of default attribute values.</param>
    /// <param name="overrideWithName">Override with name.</param>
    /// <param name="progress">Provide progress of classification in range 0-100.</param>
    /// <param name="firstTabPluginName">Custom first tab.</param>
    /// <returns>Returns true, if starting the classification is successful, otherwise false.</returns>
    public bool StartNewDocument(ElementFormat elementFormat, string path, HierarchyElement element, IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues = null, string overrideWithName = "", Progress<int> progress = null, string firstTabPluginName = null)
    {
      this.CreateTabs(PropertyTabHost.DocumentProperties, element, item: null, elementFormat: elementFormat, firstTabPluginName);

      return this.ViewModel.StartNewDocumentFromPath(elementFormat, path, element, defaultAttributeValues, overrideWithName, progress);
    }

    /// <summary>
    /// Starts new element classification.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="elementFormat">The element format.</param>
    /// <param name="elementName">Name of the element.</param>
    /// <param name="formatId">The format id.</param>
    /// <param name="elementType">Type of the element.</param>
    /// <param name="firstTabPluginName">Custom first tab.</param>
    public void StartNewElement(HierarchyElement element, ElementFormat elementFormat, string elementName, int formatId, ElementType elementType, string firstTabPluginName = null)
    {
      this.CreateTabs(PropertyTabHost.FolderProperties, element, item: null, elementFormat: elementFormat, firstTabPluginName);
      this.ViewModel.StartNewElement(element, elementFormat, elementName, formatId, elementType);
    }

    /// <summary>
    /// Starts editing an element.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="elementFormat">The element format.</param>
    /// <param name="firstTabPluginName">Custom first tab.</param>
    public void StartEditElement(HierarchyElement element, ElementFormat elementFormat, string firstTabPluginName = null)
    {
      this.CreateTabs(PropertyTabHost.FolderProperties, parentElement: null, element, elementFormat: elementFormat, firstTabPluginName);
      this.ViewModel.StartEditElement(element, elementFormat);
    }

    /// <summary>
    /// Starts editing a document.
    /// </summary>
    /// <param name="hierarchyDocument">The hierarchy document.</param>
    /// <param name="element">The element.</param>
    /// <param name="elementFormat">The element format.</param>
    /// <param name="firstTabPluginName">Custom first tab.</param>
    public void StartEditDocument(HierarchyDocument hierarchyDocument, HierarchyElement element, ElementFormat elementFormat, string firstTabPluginName = null)
    {
      this.CreateTabs(PropertyTabHost.DocumentProperties, parentElement: null, hierarchyDocument, elementFormat: elementFormat, firstTabPluginName);
      this.ViewModel.StartEditDocument(hierarchyDocument, element, elementFormat);
    }

    public void StartMoveDocument(List<HierarchyDocument> moveHierarchyDocuments, ElementFormat elementFormat, HierarchyElement targetHierarchyElement, string firstTabPluginName = null, List<KeyValuePair<string, object>> defaultAttributeValues = null)
    {
      this.CreateTabs(PropertyTabHost.DocumentProperties, targetHierarchyElement, item: null, elementFormat: elementFormat, firstTabPluginName);
      this.ViewModel.StartMoveDocument(moveHierarchyDocuments, elementFormat, targetHierarchyElement, defaultAttributeValues);
    }

    public void StartCopyDocument(List<HierarchyDocument> moveHierarchyDocuments, ElementFormat elementFormat, HierarchyElement targetHierarchyElement, string firstTabPluginName = null, List<KeyValuePair<string, object>> defaultAttributeValues = null)
    {
      this.CreateTabs(PropertyTabHost.DocumentProperties, targetHierarchyElement, item: null, elementFormat: elementFormat, firstTabPluginName);
      this.ViewModel.StartCopyDocument(moveHierarchyDocuments, elementFormat, targetHierarchyElement, defaultAttributeValues);
    }

    public void StartMoveElement(HierarchyElement moveHierarchyElement, ElementFormat elementFormat, HierarchyElement targetHierarchyElement, string firstTabPluginName = null)
    {
      this.CreateTabs(PropertyTabHost.FolderProperties, targetHierarchyElement, item: null, elementFormat: elementFormat, firstTabPluginName);
      this.ViewModel.StartMoveElement(moveHierarchyElement, elementFormat, targetHierarchyElement);
    }

    public void ShowApplyToAll(bool setEnabled = false)
    {
      this.ViewModel.ShowApplyToAll(setEnabled);
    }

    public void ShowDeleteSource(bool setEnabled = false)
    {
      this.ViewModel.ShowDeleteSource(setEnabled);
    }

    public void ExecuteButtonOK()
    {
      this.ViewModel.ExecuteButtonOK();
    }

    /// <summary>
    /// Event raised when window is loaded.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">Event data.</param>
    private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
    {
      this.Activate();
    }

    #region Building tabs with property pages

    private void CreateTabs(PropertyTabHost tabHost, HierarchyElement parentElement, HierarchyItem item, ElementFormat elementFormat, string firstTabPluginName = null)
    {
      HierarchyItem itemClone = null;

      // A null item (new, move or copy) leaves itemClone null. Otherwise the item is fetched again
      // by its URI, blocking the UI thread until the provider answers.
      if (item != null)
      {
        if (item is HierarchyDocument)
        {
          var result = AsyncHelpers.RunSync(() => this.ViewModel.HierarchyProvider.Document_GetByItemUriAsync(item.ItemUri));
          itemClone = result.Result;
        }
        else
        {
          var result = AsyncHelpers.RunSync(() => this.ViewModel.HierarchyProvider.Element_GetAsync(item.ItemUri));
          itemClone = result.Result;
        }
      }

      if (tabHost == PropertyTabHost.DocumentProperties)
      {
        // The Open command is attached to the Attributes tab only for document hosts.
        this._mainViewModel.CustomTabCommandsMap.Add("Attributes", new List<IPropertyTabCommand>
        {
          new OpenDocumentTabCommand(this.ViewModel, this._mainViewModel)
        });
      }

      ((MyPropertyTab)this.PropertyTabs.Items[0]).Selected += (s, e) =>
      {
        this._mainViewModel.SwitchCustomTabCommands("Attributes");
      };

      // build tabs defined in the first tab plugin (PropertyTabs with config) or the default tabs
      var tabs = GetTabs(tabHost, elementFormat);

      var firstTabIndex = 0;

      for (var index = 0; index < tabs.Count; index++)
      {
        var pTab = tabs[index];

        // creating plugin tab
        var pt = pTab.CreateExport().Value;
        pt.Initialize(
          HierarchyProviderService.Instance.HierarchyProvider,
          UIStateService.Instance,
          EventAggregatorService.Instance.EventAggregator,
          tabHost);

        // Tabs the plugin hides for this item get no tab item and are not registered.
        if (pt.IsVisible(item) == false)
          continue;

        // search for custom tab and remember its index
        if (!string.IsNullOrEmpty(firstTabPluginName) && firstTabPluginName.Equals(pTab.Metadata.Name, StringComparison.InvariantCultureIgnoreCase))
        {
          // index 0 is for attributes tab
          firstTabIndex = this.PropertyTabs.Items.Count;
        }

        // Flags are reset before registering, so a freshly created tab starts as clean and valid.
        pt.IsDirty = false;
        pt.IsValid = true;
        this._mainViewModel.RegisterForPropertyChanged(pt);

        var newTabItemEx = new MyPropertyTab
        {
          Header = pt.Header,
          IsEnabled = pt.IsEnabled(itemClone)
        };

        // Tab content is built on first selection only. Later selections just switch the
        // bottom-bar commands to this tab's set.
        newTabItemEx.Selected += (s, e) =>
        {
          if (newTabItemEx.Content == null)
          {
            newTabItemEx.Content = this.LoadTabItem(newTabItemEx.DataContext as ClassificationViewModel, ref itemClone, elementFormat, parentElement, pt, pTab.Metadata.Name);
          }

          this._mainViewModel.SwitchCustomTabCommands(pTab.Metadata.Name);
        };

        newTabItemEx.PropertyTabPlugin = pt;
        newTabItemEx.Icon = pt.Icon;

        if (pTab.Metadata.TabIndex < 0)
        {
          this.PropertyTabs.Items.Insert((pTab.Metadata.TabIndex > 0) ? pTab.Metadata.TabIndex : 0, newTabItemEx);
        }
        else
        {
          this.PropertyTabs.Items.Add(newTabItemEx);
        }
      }

      // set custom tab 
      this.PropertyTabs.SelectedIndex = firstTabIndex;
    }

    /// <summary>
    /// A PropertyTabs plugin on the element format lists tab names explicitly. Those tabs keep the
    /// plugin manager's order and are not filtered by host or IsDefault. Without that plugin,
    /// default tabs for the host are used, ordered by TabIndex.
    /// </summary>
    private static List<ExportFactory<IPropertyTab, IPropertyTabMetadata>> GetTabs(PropertyTabHost tabHost, ElementFormat elementFormat)
    {
      // get tab configuration if exists in first config
      var plugin = elementFormat?.Plugins.GetFirstEnabledPlugin("PropertyTabs");
      if (plugin != null)
      {
        var config = new Config(plugin.PluginConfig);

        return MainViewModel.pluginManager.propertyTabPlugins.Plugins.Where(
          pt => config.TabNames != null && config.TabNames.Contains(pt.Metadata.Name)).ToList();
      }

      // get default tabs
      return MainViewModel.pluginManager.propertyTabPlugins.Plugins.Where(
        p => p.Metadata.TargetHost.Contains(tabHost) && p.Metadata.IsDefault).OrderBy(p => p.Metadata.TabIndex).ToList();
    }

    /// <summary>
    /// For a new document the plugin receives the document current at load time instead of the
    /// prefetched item, because that document exists only after classification has started.
    /// </summary>
    private Control LoadTabItem(ClassificationViewModel selectedTab, ref HierarchyItem itemClone, ElementFormat elementFormat, HierarchyElement parentElement, IPropertyTab pt, string tabName)
    {
      if (selectedTab.ClassificationType == ClassificationType.NewDocument)
      {
        itemClone = this.ViewModel.CurrentDocument;
      }

      var newTabControl = pt.GetViewControl(
        elementFormat,
        parentElement,
        itemClone,
        this.ViewModel.ProvideObject())
        as Control;

      if (newTabControl != null)
      {
        // A control that reports validation errors marks the whole classification invalid until it
        // validates.
        if (newTabControl is INotifyDataErrorInfo)
        {
          this.ViewModel.IsValid = false;
        }

        var customCommands = pt.GetCustomCommands();
        if (customCommands != null)
        {
          // Stored under the plugin name, the same key SwitchCustomTabCommands is called with on
          // selection.
          this._mainViewModel.CustomTabCommandsMap.Add(tabName, customCommands);
        }
      }

      return newTabControl;
    }

    #endregion Building tabs with property pages
  }

  public static class GetViewControlObjectExtensions
  {
    /// <summary>
    /// Gets <see cref="PropertyTabPlugin"/> parameter of getViewControl function.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    /// <returns>Returns <see cref="PropertyTabPlugin"/> parameter of getViewControl function.</returns>
    public static object ProvideObject(this ClassificationViewModel viewModel)
    {
      if (viewModel == null)
        return null;

      if (viewModel.ClassificationElementViewModel?.Window != null)
        return viewModel.ClassificationElementViewModel;

      if (viewModel.ClassificationElementViewModel != null)
      {
        if (viewModel.Window != null
            && viewModel.ClassificationElementViewModel != null
            && viewModel.ClassificationElementViewModel.Window == null)
        {
          viewModel.ClassificationElementViewModel.Window = viewModel.Window;
        }

        return viewModel.ClassificationElementViewModel;
      }

      _ = viewModel.Window;

      return viewModel;
    }

    /// <summary>
    /// Gets <see cref="Window"/> from object provided by <see cref="ProvideObject"/>.
    /// </summary>
    /// <param name="obj">The <see cref="PropertyTabPlugin"/> parameter of getViewControl function.</param>
    /// <returns>Returns the <see cref="Window"/> of the object if object is provided by <see cref="ProvideObject"/>, 
    /// otherwise null.</returns>
    public static Window GetWindowFromGetViewControlObject(this object obj)
    {
      return
        obj is ClassificationViewModel viewModel ? viewModel.Window :
        obj is ClassificationDefaultElementViewModel defaultElementViewModel ? defaultElementViewModel.Window :
        obj is Window win ? win : null;
    }
  }

  public class MyPropertyTab : TabItemEx
  {
    public MyPropertyTab()
      : base()
    {
    }

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register("Icon", typeof(string), typeof(MyPropertyTab));

    [Bindable(true)]
    public string Icon
    {
      get { return (string)GetValue(IconProperty); }
      set { SetValue(IconProperty, value); }
    }

    public IPropertyTab PropertyTabPlugin { get; set; }

    public event EventHandler Selected;

    /// <summary>
    /// Selected is raised before base handling, with the routed source as sender.
    /// </summary>
    protected override void OnSelected(RoutedEventArgs e)
    {
      this.Selected?.Invoke(e.Source, e);
      base.OnSelected(e);
    }
  }

  public class OpenDocumentTabCommand : BindableBase, IPropertyTabCommand
  {
    protected readonly ClassificationViewModel vm;
    private readonly IClassificationWindowViewModel _mainViewModel;

    public OpenDocumentTabCommand(ClassificationViewModel vm, IClassificationWindowViewModel mainViewModel)
    {
      this.vm = vm;
      this._mainViewModel = mainViewModel;
      // Whenever OK visibility changes, CanExecute is re-evaluated, so the Open button enables and
      // disables with the OK button.
      this._mainViewModel.PropertyChanged += (s, e) =>
      {
        if (e.PropertyName == "IsButtonOKVisible" /* bound in ClassificationWindow.xaml; the interface does not declare it */)
          ((DelegateCommand)this.Command).RaiseCanExecuteChanged();
      };
      this.Command = new DelegateCommand(() => this.vm.Button_OpenDoc.Execute(this), () => this._mainViewModel.IsOkCommandVisible);
    }

    public string ID => nameof(OpenDocumentTabCommand);

    public object Content => Localization.DataGrid_ContextMenu_Open;

    public ICommand Command { get; }
  }
}
