/*
 * Builds a right-aligned row of buttons that drive an embedded grid on an item form: clear,
 * delete, add, add-linked-record, Excel export and email. The buttons also keep the form fields
 * and the grid's selected row in step. CreateControl finds the grid factory by name and stores the
 * form, grid and grid config in fields. It then wires each button to this class's commands or to
 * the grid control's own commands, and subscribes to selection, error, focus, load and
 * property-change events. Form edits to grid-column fields are written into the selected row. The
 * buttons' enabled state is refreshed through invalidateCommands. The commands and
 * invalidateCommands use fields that CreateControl sets, so it must run first.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using GridEditorControl;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Helpers;
using log4net;
using Nornenia.Unify.Common;
using cyroRel.Resources;

#endregion

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl {
  public class ButtonBarFactory : BaseColumnFactory {
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    protected DataGrid grid;
    protected ItemForm itemForm;
    protected GridEditorControlConfig gridConfig;
    protected EmbeddedGridColumnFactory gridFactory;
    /// <summary>
    /// True while a 3-second refresh window is open; refreshPending records that a refresh was
    /// asked for during that window.
    /// </summary>
    protected bool throttling;
    private bool refreshPending;

    /// <summary>
    /// Delete and Email reuse the grid control's commands; they are kept here only so their
    /// CanExecute can be re-raised.
    /// </summary>
    private DelegateCommand ButtonDelete;
    private DelegateCommand ButtonEmail;
    private DelegateCommand ButtonAddCommand;
    /// <summary>
    /// Created only when the add-link button is built, otherwise null, which is why
    /// invalidateCommands uses ?. on it.
    /// </summary>
    private DelegateCommand ButtonAddLinkCommand;
    private DelegateCommand ButtonClearCommand { get; set; }

    public List<ExtraAttributeDefinition> Attributes { get; set; }

    public GridButtonBarEditorControl.GridButtonBarEditorControlConfig Config { get; set; }

    /// <summary>
    /// The form's data context read as a string-keyed dictionary of field values; null if the
    /// context is any other type.
    /// </summary>
    private ObservableDictionary<string, object> FormDict => itemForm.DataContext as ObservableDictionary<string, object>;

    private HierarchyItem HierarchyItem { get; }

    public ButtonBarFactory(HierarchyItem hierarchyItem) {
      HierarchyItem = hierarchyItem;
    }

    public override FrameworkElement CreateControl(ItemForm form) {
      var sp = new StackPanel {
        Orientation = Orientation.Horizontal,
        HorizontalAlignment = HorizontalAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center,
        Height = Height
      };

      // If no grid with this name is on the form, the error is reported and the empty panel is
      // returned, with no fields set and no events wired.
      gridFactory = form[Config.GridCommonName] as EmbeddedGridColumnFactory;
      if (gridFactory == null) {
        Stuff.Error("Could not find grid " + Config.GridCommonName + "!");
        return sp;
      }

      itemForm = form;
      gridConfig = gridFactory.Config;
      grid = gridFactory.ctl.grid;

      // Skapa knapparna
      ButtonClearCommand = new DelegateCommand(() => {
        // A first press only deselects the row; only when nothing is selected does a press blank
        // the form field of each grid column.
        if (grid.SelectedIndex != -1) {
          grid.SelectedIndex = -1;
        } else {
          foreach (var c in gridConfig.Columns) {
            FormDict[c.CommonName] = null;
          }
        }
        invalidateCommands();
      });

      var clear = new Button {
        Content = Localization.ExtraAttributes_GridButtonBar_Clear,
        Style = form.TryFindResource(StyleName) as Style,
        Command = ButtonClearCommand,
        Visibility = Config.ShowClear ? Visibility.Visible : Visibility.Collapsed
      };
      sp.Children.Add(clear);

      var delete = new Button {
        Content = Localization.ExtraAttributes_GridButtonBar_Delete,
        Style = form.TryFindResource(StyleName) as Style,
        Command = gridFactory.ctl.Button_Delete,
        Visibility = Config.ShowDelete ? Visibility.Visible : Visibility.Collapsed
      };
      ButtonDelete = delete.Command as DelegateCommand;
      sp.Children.Add(delete);

      ButtonAddCommand = new DelegateCommand(ButtonAddCommand_Execute, ButtonAddCommand_CanExecute);
      var add = new Button {
        Content = Localization.ExtraAttributes_GridButtonBar_Add,
        Style = form.TryFindResource(StyleName) as Style,
        Command = ButtonAddCommand,
        Visibility = Config.ShowAdd ? Visibility.Visible : Visibility.Collapsed
      };
      sp.Children.Add(add);

      // The add-link button appears only when the plain Add button is hidden and a linked
      // attribute name is configured.
      if (!Config.ShowAdd && !string.IsNullOrEmpty(Config.AddLinkedAttributeName)) {
        ButtonAddLinkCommand = new DelegateCommand(ButtonAddLinkCommand_Execute, ButtonAddLinkCommand_CanExecute);
        var addLink = new Button {
          Content = Localization.ExtraAttributes_GridButtonBar_AddLink,
          Style = form.TryFindResource(StyleName) as Style,
          Command = ButtonAddLinkCommand,
          Visibility = Visibility.Visible
        };
        sp.Children.Add(addLink);
      }

      var excel = new Button {
        Content = Localization.ExtraAttributes_GridButtonBar_Excel,
        Style = form.TryFindResource(StyleName) as Style,
        Command = gridFactory.ctl.Button_Excel,
        Visibility = Config.ShowExport ? Visibility.Visible : Visibility.Collapsed
      };
      sp.Children.Add(excel);

      var email = new Button {
        Content = Localization.ExtraAttributes_GridButtonBar_Email,
        Style = form.TryFindResource(StyleName) as Style,
        Command = gridFactory.ctl.Button_Email,
        Visibility = Config.ShowEmail && gridFactory.ctl.EmailColumns.Count > 0 ? Visibility.Visible : Visibility.Collapsed
      };
      ButtonEmail = email.Command as DelegateCommand;
      sp.Children.Add(email);

      // Hämta kolumnnamnen för griden
      var gridColumnNames = (from c in gridConfig.Columns select c.CommonName).ToArray();
      // Shared by the closures below: index in Data of the row last edited from the form, or -1
      // when none is pending.
      int updateRowIndex = -1;

      grid.SelectionChanged += (s, e) => {
        // A new selection drops any pending row refresh for the old row.
        updateRowIndex = -1;
        invalidateCommands("selectionChanged");
      };
      // Set after the handler is attached, so the initial selection also runs it.
      grid.SelectedIndex = 0;

      itemForm.ErrorsChanged += (object s, DataErrorsChangedEventArgs e) => {
        invalidateCommands("errorsChanged");
      };

      itemForm.LostFocus += (s, e) => {
        invalidateCommands("lostFocus");
        var i = updateRowIndex;
        if (i != -1) {
          // Assigning the row to its own slot lets Data report a change so the grid can show the
          // edited values; the row is then selected again and the pending index cleared.
          gridFactory.Data[i] = gridFactory.Data[i];
          grid.SelectedItem = gridFactory.Data[i];
          updateRowIndex = -1;
        }
      };

      ((INotifyPropertyChanged)FormDict).PropertyChanged += (updatedObject, propArgs) => {
        // A "Values" change only refreshes the buttons and writes nothing into the grid.
        if (propArgs.PropertyName == "Values") {// EA has been updated, refresh buttons
          invalidateCommands("propertyChanged");
          return;
        }

        // Example: editing a form field named "Color", a grid column, while a row is selected sets
        // that row's "Color" key to the form value and records its index for the next LostFocus.
        if (!ViewModel.suspendPropertyChanged && grid.SelectedItem != null && gridColumnNames.Contains(propArgs.PropertyName)) {
          // Update grid
          updateRowIndex = gridFactory.Data.IndexOf(grid.SelectedItem);
          ((IDictionary<string, object>)(gridFactory.Data[updateRowIndex] as CaseInsensitiveExpando))[propArgs.PropertyName] = FormDict[propArgs.PropertyName];
        }
      };

      itemForm.Loaded += (sender, e) => invalidateCommands("loaded");

      return sp;
    }

    /// <summary>
    /// The source argument is only logged. A deferred refresh reuses the source of the call that
    /// opened the window, and it opens a new window itself.
    /// TaskScheduler.FromCurrentSynchronizationContext needs a synchronization context, so this
    /// must be called on the UI thread. Example: calls at 0 s and 1 s refresh once at 0 s, then
    /// once more at 3 s.
    /// </summary>
    private void invalidateCommands(string source = null) {
      if (throttling) {
        refreshPending = true;
        return;
      }
      throttling = true;
      // At most one refresh of the Add, Delete and Email buttons runs in each 3-second window.
      // Later calls in that window are folded into a single refresh that runs on the UI thread
      // when the window ends.
      Task.Delay(TimeSpan.FromMilliseconds(3000)).ContinueWith(_ => {
        throttling = false;
        if (refreshPending) {
          refreshPending = false;
          invalidateCommands(source);
        }
      }, TaskScheduler.FromCurrentSynchronizationContext());

      _log.DebugFunc(() => $"invalidateCommands({source.ToStringEx()})");
      ButtonAddCommand.RaiseCanExecuteChanged();
      ButtonAddLinkCommand?.RaiseCanExecuteChanged();
      ButtonDelete.RaiseCanExecuteChanged();
      ButtonEmail.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Returns true if there's a control with an error
    /// </summary>
    /// <returns></returns>
    private bool HasErrors() {
      // When the form has no errors at all this returns false at once; otherwise only controls
      // bound to grid columns are checked, so errors in other fields leave Add enabled.
      if (!itemForm.HasErrors) {
        return false;
      }

      foreach (var colDef in gridConfig.Columns) {
        _log.DebugFunc(() => $"hasErrors({colDef.CommonName.ToStringEx()})");
        try {
          // Columns with no control, or whose lookup throws, are skipped rather than counted as
          // errors.
          var ctl = itemForm.GetControl(mSupport.GetPath(FormDict, colDef.CommonName));
          if (ctl == null) {
            continue;
          }
          if (Validation.GetHasError(ctl)) {
            return true;
          }
        } catch {
        }
      }

      return false;
    }

    #region Add

    private void ButtonAddCommand_Execute() {
      if (!EmbeddedGrid.CanModify(HierarchyItem)) {
        return;
      }

      IDictionary<string, object> newItem = new CaseInsensitiveExpando();

      // Kopiera alla EA-värden för atributen som finns i gridens kolumner till den nya raden
      foreach (var c in gridConfig.Columns) {
        // The new row starts as a copy of the current form values for each grid column.
        newItem.Add(c.CommonName, FormDict[c.CommonName]);
      }

      if (!string.IsNullOrEmpty(gridConfig.SeqIdColumn)) {
        // The new row gets no sequence id, even if the form held one for that column.
        newItem[gridConfig.SeqIdColumn] = null;
      }
      gridFactory.Data.Add(newItem);
      grid.SelectedItem = newItem;
      grid.ScrollIntoView(grid.SelectedItem);
      grid.Focus(); // Set focus before validation tests below for Spellcheck
      invalidateCommands();
    }

    /// <summary>
    /// Finds out if the add button should be enabled or not
    /// </summary>
    /// <returns>True if ready to add</returns>
    private bool ButtonAddCommand_CanExecute() {
      return !HasErrors();
    }

    #endregion

    #region Add linked record

    private void ButtonAddLinkCommand_Execute() {
      if (!EmbeddedGrid.CanModify(HierarchyItem)) {
        return;
      }

      // Hämta configen för popup-fönstret som visas vid AddLink
      var gridAttributeDefinition = Attributes.GetByName(Config.GridCommonName);
      // The data source name is matched case-insensitively; a missing source or a config of
      // another type throws ArgumentException.
      var dataSource = ViewModel.CurrentConfig.DataProviderSources.FirstOrDefault(d => d.SourceName.Equals(gridAttributeDefinition.DataSourceName, StringComparison.InvariantCultureIgnoreCase));
      if (dataSource == null) {
        throw new ArgumentException($"No dataSource found with name {gridAttributeDefinition.DataSourceName.FormatValue()}");
      }
      var config = dataSource.Config as cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.LinkedGridRepositoryDataProvider.ExtraAttributeDataProviderLinkedGridRepositoryConfig;
      if (config == null) {
        throw new ArgumentException(
          $"The dataSource should be of type {typeof(cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.LinkedGridRepositoryDataProvider.ExtraAttributeDataProviderLinkedGridRepositoryConfig)} but was {dataSource?.GetType().FormatValue()}");
      }

      // Hämta idkolumn för huvudentiteten
      string mainLinkColumn = config.ColumnMappings.GetAttributeName("PARENTSEQID");

      // Runda 1; eliminera poster som redan finns i grid:en
      List<int> existingspecIds = new List<int>();
      foreach (dynamic record in gridFactory.Data) {
        // Convert.ToInt32 turns a null value into 0, so rows without a linked id add 0 to the
        // list.
        int recordSpecId = Convert.ToInt32(((IDictionary<string, object>)record)[mainLinkColumn]);
        existingspecIds.Add(recordSpecId);
      }

      // Runda 2; filtrera cachad lista med alla poster i länkgriden
      var addLinkedDefinition = Attributes.GetByName(Config.AddLinkedAttributeName);
      (addLinkedDefinition.Config as GridButtonBarAddLinkEditorControl.GridButtonBarAddLinkEditorControlConfig).ExistingSeqIds = existingspecIds;

      GridButtonBarAddWindow addLinkGridWindow = new GridButtonBarAddWindow(addLinkedDefinition);

      addLinkGridWindow.Owner = System.Windows.Application.Current.MainWindow;
      // Only a true dialog result adds a row; cancel or close leaves the grid unchanged.
      if (addLinkGridWindow.ShowDialog() == true) {
        // Skapa expandon för raden och lägg till i griden
        var parent = addLinkGridWindow.expando;
        IDictionary<string, object> newItem = new CaseInsensitiveExpando();
        foreach (var c in gridConfig.Columns) {
          string lookupColumnName = config.ColumnMappings.GetLookupColumnName(c.CommonName);
          // The picked record's SEQID goes into the attribute mapped to PARENTSEQID, and the
          // attribute mapped to SEQID is nulled, since the new link row has no id of its own yet.
          if (lookupColumnName.Equals("SEQID", StringComparison.InvariantCultureIgnoreCase)) {
            if (parent.ContainsKey("SEQID")) {
              newItem[config.ColumnMappings.GetAttributeName("PARENTSEQID")] = parent["SEQID"];
            }
            newItem[config.ColumnMappings.GetAttributeName("SEQID")] = null;
          } else if (!lookupColumnName.Equals("PARENTSEQID", StringComparison.InvariantCultureIgnoreCase)) {
            // Other columns copy the picked record's value under their lookup name, or null if the
            // record lacks it.
            newItem[c.CommonName] = parent.ContainsKey(lookupColumnName) ? parent[lookupColumnName] : null;
          }
        }
        gridFactory.Data.Add(newItem);
        grid.SelectedItem = newItem;
        grid.ScrollIntoView(grid.SelectedItem);
        grid.Focus(); // Set focus before validation tests below for Spellcheck
        invalidateCommands();
      }
    }

    /// <summary>
    /// Finds out if the add button should be enabled or not
    /// </summary>
    /// <returns>True if ready to add</returns>
    private bool ButtonAddLinkCommand_CanExecute() {
      // Same rule as Add: enabled only while no grid-column control shows a validation error.
      return !HasErrors();
    }

    #endregion
  }
}
