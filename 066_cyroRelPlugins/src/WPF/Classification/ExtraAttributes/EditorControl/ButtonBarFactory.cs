/*
 * Builds a right-aligned row of buttons that drives an embedded grid on the same item form, using
 * the form's own fields as the edit area for the grid's selected row. CreateControl looks the grid
 * up by name, wires Clear, Add and an optional Add Link to local commands and Delete, Excel and
 * Email to the grid control's own commands, then hooks grid selection and form events. Edits to
 * form fields named like grid columns are copied into the selected row, and the row is written
 * back to the grid when the form loses focus. Every event path funnels into a throttled refresh of
 * the commands' CanExecute state, which blocks adding while a grid column field has a validation
 * error.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;
using Localization = cyroRel.Plugins.WPF.Localization;
using cyroRel.API.Plugins;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.WPF;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Plugins.Classification.ExtraAttributes;
using static Plugins.Classification.ExtraAttributes.DataProvider.LinkedGridRepositoryDataProvider;
using Plugins.Classification.ExtraAttributes.EditorControl;
using static Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarAddLinkEditorControl;
using static Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarEditorControl;
using static Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using Plugins.Helpers;
using Serilog;
using Expando = Plugins.Helpers.CaseInsensitiveExpando;

public class ButtonBarFactory : BaseColumnFactory {
    private static readonly ILogger _log = Log.ForContext<GridButtonBarEditorControlWPF>();
    private ViewModelWPF ViewModelWPF { get; }

    protected DataGrid grid;
    protected ItemForm itemForm;
    protected GridEditorControlConfig gridConfig;
    protected EmbeddedGridColumnFactory gridFactory;
    /// <summary>
    /// Shared with refreshPending between invalidateCommands and its delayed continuation; true
    /// while a 3-second window is open.
    /// </summary>
    protected Boolean throttling = false;
    private Boolean refreshPending = false;

    public List<ExtraAttributeDefinition> Attributes {
        get; set;
    }
    public GridButtonBarEditorControlConfig Config {
        get; set;
    }

    // Property to get the current FORM
    ObservableDictionary<String, Object> FormDict => itemForm.DataContext as ObservableDictionary<String, Object>;
    IExtraAttributesScope Scope => ViewModelWPF.Scope;

    HierarchyItem HierarchyItem { get; }

    public ButtonBarFactory(ViewModelWPF viewModelWPF, HierarchyItem hierarchyItem) {

        ViewModelWPF = viewModelWPF;
        this.HierarchyItem = hierarchyItem;
    }

    /// <summary>
    /// The grid, form and config fields are only set once the named grid is found, and every event
    /// handler below relies on them.
    /// </summary>
    public override FrameworkElement CreateControl(ItemForm form) {
        StackPanel root = new() {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Height = Height,
        };

        // The `as` cast yields null both when no field has that name and when the field is not an
        // embedded grid; either way only an empty panel is returned.
        gridFactory = form[Config.GridCommonName] as EmbeddedGridColumnFactory;
        if (gridFactory == null) {
            WpfHelpers.WpfStuff.Error($"Could not find grid {Config.GridCommonName}!");
            return root;
        }

        itemForm = form;
        gridConfig = gridFactory.Config;
        grid = gridFactory.ctl.grid;

        // Clear Buttons
        ButtonClearCommand = new DelegateCommand(() => {
            // Two-step clear: with a row selected, the first press only deselects it, and a second
            // press with nothing selected blanks the form field of every grid column.
            if (grid.SelectedIndex != -1) {
                grid.SelectedIndex = -1;
            } else {
                foreach (GridColumn col in gridConfig.Columns) {
                    FormDict[col.CommonName] = null;
                }
            }

            invalidateCommands();
        });

        Button clearButton = new() {
            Content = Localization.ExtraAttributes_GridButtonBar_Clear,
            Style = form.TryFindResource(StyleName) as Style,
            Command = ButtonClearCommand,
            Visibility = Config.ShowClear ? Visibility.Visible : Visibility.Collapsed
        };
        root.Children.Add(clearButton);


        // Delete button
        Button deleteButton = new() {
            Content = Localization.ExtraAttributes_GridButtonBar_Delete ,
            Style = form.TryFindResource(StyleName) as Style,
            Command = gridFactory.ctl.Button_Delete,
            Visibility = Config.ShowDelete ? Visibility.Visible : Visibility.Collapsed
        };
        // Kept so invalidateCommands can refresh the grid's delete command together with the local
        // ones.
        ButtonDelete = deleteButton.Command as DelegateCommand;

        root.Children.Add(deleteButton);

        // Add button
        ButtonAddCommand = new DelegateCommand(ButtonAddCommand_Execute, ButtonAddCommand_CanExecute);
        Button addButton = new() {
            Content = Localization.ExtraAttributes_GridButtonBar_Add,
            Style = form.TryFindResource(StyleName) as Style,
            Command = ButtonAddCommand,
            Visibility = Config.ShowAdd ? Visibility.Visible : Visibility.Collapsed
        };
        root.Children.Add(addButton);

        // Add Link Button (only shown if the normal add button is hidden)
        if (!Config.ShowAdd && !String.IsNullOrEmpty(Config.AddLinkedAttributeName)) {
            // Created only on this branch, so ButtonAddLinkCommand stays null otherwise, which is
            // why invalidateCommands uses ?. for it.
            this.ButtonAddLinkCommand = new(ButtonAddLinkCommand_Execute, ButtonAddLinkCommand_CanExecute);
            Button addLinkButton = new() {
                Content = Localization.ExtraAttributes_GridButtonBar_AddLink,
                Style = form.TryFindResource(StyleName) as Style,
                Command = ButtonAddLinkCommand,
                Visibility = Visibility.Visible
            };
            root.Children.Add(addLinkButton);
        }

        // Send to Excel button
        Button excelButton = new() {
            Content = Localization.ExtraAttributes_GridButtonBar_Excel ,
            Style = form.TryFindResource(StyleName) as Style,
            Command = gridFactory.ctl.Button_Excel,
            Visibility = Config.ShowExport ? Visibility.Visible : Visibility.Collapsed
        };
        root.Children.Add(excelButton);

        // Send E-mail button
        Button emailButton = new() {
            Content = Localization.ExtraAttributes_GridButtonBar_Email ,
            Style = form.TryFindResource(StyleName) as Style,
            Command = gridFactory.ctl.Button_Email,
            Visibility = Config.ShowEmail && gridFactory.ctl.EmailColumns.Count > 0 ? Visibility.Visible : Visibility.Collapsed
        };
        // The email button stays collapsed unless ShowEmail is set and the grid has at least one
        // email column.
        ButtonEmail = emailButton.Command as DelegateCommand;

        root.Children.Add(emailButton);

        // Snapshot of column names used by the PropertyChanged handler to decide which form edits
        // belong to the selected row.
        string[] gridColumnNames = gridConfig.Columns.Select(c => c.CommonName).ToArray();
        // Captured by the handlers below; -1 means no row is waiting to be written back to the
        // grid.
        int updateRowIndex = -1;

        // If selected item changed --> update the form
        grid.SelectionChanged += (s, e) => {
            // A new selection makes any pending write-back of the previous row obsolete.
            updateRowIndex = -1; // no need anymore to update the old row
            invalidateCommands("selectionChanged");
        };

        // Select the first row automatically and direct
        grid.SelectedIndex = 0;

        itemForm.ErrorsChanged += (s, e) => {
            invalidateCommands("errorsChanged");
        };

        // Only here is an edited row pushed back into the grid, so a row changed through the form
        // is redrawn when focus leaves the form.
        itemForm.LostFocus += (s, e) => {
            invalidateCommands("lostFocus");
            // see if the grid needs to be updated
            int i = updateRowIndex;
            if (i != -1) {
                // notify the grid to refresh!
                gridFactory.Data[i] = gridFactory.Data[i];
                // Reselecting after the write-back keeps the edited row selected.
                grid.SelectedItem = gridFactory.Data[i];
                updateRowIndex = -1;
            }
        };

        // A "Values" change only refreshes commands; a change to a single field that matches a
        // grid column updates the selected row instead.
        FormDict.PropertyChanged += (s, e) => {
            if (e.PropertyName == "Values") {
                invalidateCommands("propertyChanged");
                return;
            }
            // Skipped while the scope suspends property notifications or when no row is selected.
            // Example: with row 2 selected, editing column "Name" sets Data[2]["Name"] and
            // updateRowIndex to 2, and the LostFocus handler later rewrites row 2.
            if (!Scope.SuspendPropertyChanged && grid.SelectedItem != null && gridColumnNames.Contains(e.PropertyName)) {
                updateRowIndex = gridFactory.Data.IndexOf(grid.SelectedItem);
                ((IDictionary<String, Object>)(gridFactory.Data[updateRowIndex] as Expando))[e.PropertyName] = FormDict[e.PropertyName];
            }
        };

        itemForm.Loaded += (s, e) => {
            invalidateCommands("loaded");
        };

        return root;
    }

    #region Helper Methods

    /// <summary>
    /// Runs at most once every 3 seconds. Calls inside that window are folded into a single
    /// refresh that runs on the UI thread when the window ends.
    /// </summary>
    private void invalidateCommands(String source = null) {
        // Trace: a call at 0s refreshes at once and opens the window; calls at 1s and 2s only set
        // refreshPending; at 3s the continuation closes the window and calls again, which
        // refreshes and opens a new window.
        if (throttling) {
            refreshPending = true;
            return;
        }
        throttling = true;
        // The continuation runs on the calling thread's synchronization context, so this must be
        // called from the UI thread; TaskScheduler.FromCurrentSynchronizationContext throws when
        // no context is set.
        Task.Delay(TimeSpan.FromMilliseconds(3000))
            .ContinueWith((_) => {
                throttling = false;
                if (refreshPending) {
                    refreshPending = false;
                    // The re-run logs the source of the call that opened the window, not of the
                    // calls that were folded into it.
                    invalidateCommands(source);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

        _log.Debug("invalidateCommands({Source})", source);
        this.ButtonAddCommand.RaiseCanExecuteChanged();
        this.ButtonAddLinkCommand?.RaiseCanExecuteChanged();
        this.ButtonDelete.RaiseCanExecuteChanged();
        this.ButtonEmail.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Fast path when the form reports no errors at all; otherwise only controls bound to grid
    /// columns count, so errors in other form fields do not block adding.
    /// </summary>
    private Boolean HasErrors() {
        if (!itemForm.HasErrors) {
            return false;
        }
        foreach (GridColumn col in gridConfig.Columns) {
            _log.Debug("hasErrors({CommonName})", col.CommonName);
            // A column whose control cannot be resolved is skipped, since any exception here is
            // swallowed.
            try {
                var field = itemForm.GetControl(FormDict.GetPath(col.CommonName));
                if (field is null) {
                    continue;
                }
                if (Validation.GetHasError(field)) {
                    return true;
                }
            } catch { }
        }
        return false;
    }

    #endregion

    #region ICommands

    // Clear-Button
    private DelegateCommand ButtonClearCommand { get; set; }

    // Add-Button
    private void ButtonAddCommand_Execute() {
        // Without modify permission the command silently does nothing.
        if (!EmbeddedGrid.s_CanModify(this.HierarchyItem, this.Scope.Provider)) {
            return;
        }

        // The new row holds one entry per grid column, taken from the current form values.
        IDictionary<String, Object> item = new Expando();
        foreach (GridColumn col in gridConfig.Columns) {
            item.Add(col.CommonName, FormDict[col.CommonName]);
        }

        // Set the identifier to null. For a new record we will create it first
        // in the database and create an IdentifierId for the commit. Otherwise
        // we will create the identifierID twice during commit in a database
        // table column
        if (!String.IsNullOrEmpty(gridConfig.SeqIdColumn)) {
            item[gridConfig.SeqIdColumn] = null;
        }

        // Insert to the Collection
        gridFactory.Data.Add(item);
        // Selecting the new row raises SelectionChanged, which clears any pending write-back.
        grid.SelectedItem = item;
        grid.ScrollIntoView(grid.SelectedItem);
        grid.Focus();

        invalidateCommands();
    }

    /// <summary>
    /// Adding is disabled while any grid column field shows a validation error.
    /// </summary>
    private Boolean ButtonAddCommand_CanExecute() {
        return !HasErrors();
    }

    private DelegateCommand ButtonAddCommand;

    // Delete-Button
    private DelegateCommand ButtonDelete;

    // Email-Button
    private DelegateCommand ButtonEmail;

    // Add-Link-Button
    private DelegateCommand ButtonAddLinkCommand;

    /// <summary>
    /// Opens a pick dialog and adds a row that links to the chosen record instead of copying form
    /// values.
    /// </summary>
    private void ButtonAddLinkCommand_Execute() {
        if (!EmbeddedGrid.s_CanModify(this.HierarchyItem, this.Scope.Provider)) {
            return;
        }
        ExtraAttributeDefinition gridAttributeDefinition = this.Attributes.GetByName(this.Config.GridCommonName);
        // The grid's data source is matched by name ignoring case; it must exist and use a linked
        // grid repository config, otherwise ArgumentException is thrown.
        ExtraAttributeDataProviderSource linkedGridDataSource = this.Scope.CurrentConfig.DataProviderSources.FirstOrDefault(d => d.SourceName.Equals(gridAttributeDefinition.DataSourceName, StringComparison.InvariantCultureIgnoreCase));
        if (linkedGridDataSource is null) {
            throw new ArgumentException("No dataSource found with name " + gridAttributeDefinition.DataSourceName.FormatValue());
        }

        if (linkedGridDataSource.Config is not ExtraAttributeDataProviderLinkedGridRepositoryConfig linkedGridDataSourceConfig) {
            throw new ArgumentException($"The dataSource should be of type {typeof(ExtraAttributeDataProviderLinkedGridRepositoryConfig)} but was {linkedGridDataSource?.GetType().FormatValue()}");
        }

        // Attribute name under which each grid row stores the SEQID of the record it links to.
        String parentLinkAttributeName = linkedGridDataSourceConfig.ColumnMappings.GetAttributeName("PARENTSEQID");

        List<Int32> existingSeqIds = [];
        // Collects the linked SEQID of every current row and hands the list to the dialog config;
        // Convert.ToInt32 turns a null value into 0.
        foreach (dynamic entry in this.gridFactory.Data) {
            Int32 seqId = Convert.ToInt32(((IDictionary<String, Object>)entry)[parentLinkAttributeName]);
            existingSeqIds.Add(seqId);
        }
        ExtraAttributeDefinition addLinkAttributeDefinition = this.Attributes.GetByName(this.Config.AddLinkedAttributeName);
        (addLinkAttributeDefinition.Config as GridButtonBarAddLinkEditorControlConfig).ExistingSeqIds = existingSeqIds;
        GridButtonBarAddWindow dlg = new(this.ViewModelWPF, addLinkAttributeDefinition) {
            Owner = Application.Current.MainWindow
        };
        // A null dialog result counts as cancel, so nothing is added.
        if (!dlg.ShowDialog().GetValueOrDefault()) {
            return;
        }

        ObservableDictionary<String, Object> expando = dlg.expando;
        IDictionary<String, Object> item = new Expando();
        foreach (GridColumn col in gridConfig.Columns) {
            String attributeName = linkedGridDataSourceConfig.ColumnMappings.GetLookupColumnName(col.CommonName);
            // Example: a column mapped to SEQID takes the picked record's SEQID, say 42, as the
            // new row's parent link and gets a null own SEQID; a column mapped to PARENTSEQID is
            // skipped because that branch already fills it.
            if (attributeName.Equals("SEQID", StringComparison.InvariantCultureIgnoreCase)) {
                if (expando.ContainsKey("SEQID")) {
                    item[linkedGridDataSourceConfig.ColumnMappings.GetAttributeName("PARENTSEQID")] = expando["SEQID"];
                }
                item[linkedGridDataSourceConfig.ColumnMappings.GetAttributeName("SEQID")] = null;
            } else if (attributeName.Equals("PARENTSEQID", StringComparison.InvariantCultureIgnoreCase)) {
                continue;
            } else {
                // Any other column copies the dialog value under its lookup column name, or null
                // when the dialog has none.
                item[col.CommonName] = expando.ContainsKey(attributeName) ? expando[attributeName] : null;
            }
        }
        // Insert to the Collection
        gridFactory.Data.Add(item);

        this.grid.SelectedItem = item;
        this.grid.ScrollIntoView(this.grid.SelectedItem);
        this.grid.Focus();

        invalidateCommands();
    }

    /// <summary>
    /// Same validation rule as the Add button.
    /// </summary>
    private Boolean ButtonAddLinkCommand_CanExecute() {
        return !HasErrors();
    }
    #endregion
}
