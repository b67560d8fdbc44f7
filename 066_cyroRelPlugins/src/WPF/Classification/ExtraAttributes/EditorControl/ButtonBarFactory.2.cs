/*
 * Builds a right-aligned horizontal bar of buttons that edit the rows of an embedded grid, which
 * is looked up on the item form by name. Clear, Add and Add-link use commands created here, while
 * Delete, Excel and Email reuse commands exposed by the grid control. Event handlers on the grid,
 * the form and the form's value dictionary keep the selected row in step with the form fields:
 * editing a field that is also a grid column writes straight into the selected row. CreateControl
 * must run first, since it sets the grid, form and config fields that every command and handler
 * reads. Button availability is refreshed through the throttled invalidateCommands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider.LinkedGridRepositoryDataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarAddLinkEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using static cyroRel.Plugins.Classification.ExtraAttributes.ViewModel;
using ExtraAttributeDefinition = Nornenia.Unify.Common.ExtraAttributeDefinition;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class ButtonBarFactory : BaseColumnFactory
    {
        /// <summary>
        /// Used only for debug traces of command refreshes and error checks.
        /// </summary>
        private static readonly ILog _log =
            LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ButtonBarFactory");

        public List<ExtraAttributeDefinition> Attributes { get; set; }

        public GridButtonBarEditorControlConfig Config { get; set; }

        /// <summary>
        /// The form's DataContext seen as a string-keyed dictionary; evaluates to null if the
        /// DataContext is of another type.
        /// </summary>
        private ObservableDictionary<string, object> FormDict =>
            itemForm.DataContext as ObservableDictionary<string, object>;

        /// <summary>
        /// Passed to EmbeddedGrid.CanModify before either add command changes the grid data.
        /// </summary>
        private HierarchyItem HierarchyItem { get; }

        protected DataGrid grid;
        protected ItemForm itemForm;
        protected GridEditorControlConfig gridConfig;
        protected EmbeddedGridColumnFactory gridFactory;
        /// <summary>
        /// True while a 3-second refresh window is open; refreshPending below records that a
        /// refresh was asked for during that window.
        /// </summary>
        protected bool throttling;
        private bool refreshPending;

        /// <summary>
        /// Kept so invalidateCommands can raise CanExecuteChanged on commands that belong to the
        /// grid control.
        /// </summary>
        private DelegateCommand ButtonDelete;
        private DelegateCommand ButtonEmail;

        public ButtonBarFactory(HierarchyItem hierarchyItem)
        {
            HierarchyItem = hierarchyItem;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var mainStackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Height = Height
            };

            // If the grid is not found, an error is shown and an empty bar is returned; the fields
            // stay unset and no handlers are attached.
            gridFactory = form.get_Column(Config.GridCommonName) as EmbeddedGridColumnFactory;
            if (gridFactory == null)
            {
                WpfStuff.Error("Could not find grid " + Config.GridCommonName + "!");
                return mainStackPanel;
            }

            itemForm = form;
            gridConfig = gridFactory.Config;
            grid = gridFactory.ctl.grid;

            // Clear button

            ButtonClearCommand = new DelegateCommand(() =>
            {
                // With a row selected, the first press only deselects it; a second press then
                // blanks every grid column field in the form.
                if (grid.SelectedIndex != -1)
                {
                    grid.SelectedIndex = -1;
                }
                else
                {
                    foreach (var colConfig in gridConfig.Columns)
                    {
                        FormDict[colConfig.CommonName] = null;
                    }
                }

                invalidateCommands();
            });

            var buttonClear = new Button
            {
                Content = Localization.ExtraAttributes_GridButtonBar_Clear,
                Style = form.TryFindResource(StyleName) as Style,
                Command = ButtonClearCommand,
                Visibility = Config.ShowClear ? Visibility.Visible : Visibility.Collapsed,
            };
            mainStackPanel.Children.Add(buttonClear);

            // Delete button

            var buttonDelete = new Button
            {
                Content = Localization.ExtraAttributes_GridButtonBar_Delete,
                Style = form.TryFindResource(StyleName) as Style,
                Command = gridFactory.ctl.Button_Delete,
                Visibility = Config.ShowDelete  ? Visibility.Visible : Visibility.Collapsed,
            };
            ButtonDelete = buttonDelete.Command as DelegateCommand;
            mainStackPanel.Children.Add(buttonDelete);

            // Add button
            ButtonAddCommand = new DelegateCommand(ButtonAddCommand_Execute, ButtonAddCommand_CanExecute);

            var buttonAdd = new Button
            {
                Content = Localization.ExtraAttributes_GridButtonBar_Add,
                Style = form.TryFindResource(StyleName) as Style,
                Command = ButtonAddCommand,
                Visibility = Config.ShowAdd ? Visibility.Visible : Visibility.Collapsed,
            };
            mainStackPanel.Children.Add(buttonAdd);

            // The Add-link button exists only when Add is hidden and a linked attribute name is
            // configured; otherwise ButtonAddLinkCommand stays unset.
            if (!Config.ShowAdd && !string.IsNullOrEmpty(Config.AddLinkedAttributeName))
            {
                ButtonAddLinkCommand = new DelegateCommand(ButtonAddLinkCommand_Execute, ButtonAddLinkCommand_CanExecute);

                var buttonAddLink = new Button
                {
                    Content = Localization.ExtraAttributes_GridButtonBar_AddLink,
                    Style = form.TryFindResource(StyleName) as Style,
                    Command = ButtonAddLinkCommand,
                    Visibility = Visibility.Visible,
                };
                mainStackPanel.Children.Add(buttonAddLink);
            }

            // Excel button

            var buttonExcel = new Button
            {
                Content = Localization.ExtraAttributes_GridButtonBar_Excel,
                Style = form.TryFindResource(StyleName) as Style,
                Command = gridFactory.ctl.Button_Excel,
                Visibility = Config.ShowExport  ? Visibility.Visible : Visibility.Collapsed,
            };
            mainStackPanel.Children.Add(buttonExcel);

            // Email button

            var buttonEmail = new Button
            {
                Content = Localization.ExtraAttributes_GridButtonBar_Email,
                Style = form.TryFindResource(StyleName) as Style,
                Command = gridFactory.ctl.Button_Email,
                Visibility = Config.ShowEmail && gridFactory.ctl.EmailColumns.Count > 0 ? Visibility.Visible : Visibility.Collapsed,
            };
            ButtonEmail = buttonEmail.Command as DelegateCommand;
            mainStackPanel.Children.Add(buttonEmail);

            // Snapshot of grid column names, used to tell grid fields from other form fields in
            // the PropertyChanged handler.
            var gridColumnNames = gridConfig.Columns.Select(c => c.CommonName).ToArray();

            // Index of the row last edited through the form, or -1 when none; shared by the
            // closures below.
            var updateRowIndex = -1;

            // ReSharper disable once AccessToModifiedClosure
            grid.SelectionChanged += (s, e) => { updateRowIndex = -1; invalidateCommands("selectionChanged"); };

            grid.SelectedIndex = 0;

            // ReSharper disable once AccessToModifiedClosure
            itemForm.ErrorsChanged += (s, e) => invalidateCommands("errorsChanged");

            // When focus leaves the form, the row edited through it is written back into its own
            // slot and reselected, then the index is cleared so this runs once per edit.
            itemForm.LostFocus += (s, e) =>
            {
                invalidateCommands("lostFocus");

                if (updateRowIndex != -1)
                {
                    gridFactory.Data[updateRowIndex] = gridFactory.Data[updateRowIndex];
                    grid.SelectedItem = gridFactory.Data[updateRowIndex];
                    updateRowIndex = -1;
                }
            };

            FormDict.PropertyChanged += (s, e) =>
            {
                // A "Values" change means the dictionary's contents changed as a whole, so only
                // the buttons are refreshed.
                if (e.PropertyName == "Values")
                {
                    // Collection has changed
                    invalidateCommands("propertyChanged");
                }
                else
                {
                    // Example: editing the Name field while row 2 is selected sets row 2's Name to
                    // the new value and updateRowIndex to 2 for the LostFocus handler.
                    if (!suspendPropertyChanged && grid.SelectedItem != null && gridColumnNames.Contains(e.PropertyName))
                    {
                        updateRowIndex = gridFactory.Data.IndexOf(grid.SelectedItem);
                        ((IDictionary<string, object>)(gridFactory.Data[updateRowIndex] as CaseInsensitiveExpando))[e.PropertyName] =
                            FormDict[e.PropertyName];
                    }
                }
            };

            itemForm.Loaded += (s, e) => invalidateCommands("loaded");

            return mainStackPanel;
        }

        /// <summary>
        /// Example: calls at 0 s, 1 s and 2 s refresh the buttons at 0 s and once more at about 3
        /// s; that second refresh opens a new 3-second window of its own.
        /// </summary>
        private void invalidateCommands(string source = null)
        {
            // At most one refresh every 3 seconds. Events that come in during that window are
            // folded into a single refresh that runs when the window ends.
            if (throttling)
            {
                refreshPending = true;
                return;
            }

            throttling = true;

            // The flag is reset on the UI thread, which then runs any refresh held back meanwhile.
            Task.Delay(TimeSpan.FromMilliseconds(3000))
                .ContinueWith(_ =>
                {
                    throttling = false;
                    if (refreshPending)
                    {
                        refreshPending = false;
                        // The re-run logs the source of the call that opened the window, not the
                        // sources of the calls that were folded into it.
                        invalidateCommands(source);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

            _log.DebugFunc(() => "invalidateCommands(" + ((object)source).ToStringEx() + ")");

            // Only Add, Delete and Email are re-evaluated here; Clear and Add-link are not told to
            // recheck.
            ButtonAddCommand.RaiseCanExecuteChanged();
            ButtonDelete.RaiseCanExecuteChanged();
            ButtonEmail.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only validation errors on controls bound to grid columns count, so an error in a field
        /// outside the grid does not disable Add. A column whose control cannot be resolved, or
        /// whose lookup throws, is skipped.
        /// </summary>
        private bool HasErrors()
        {
            if (!itemForm.HasErrors) return false;

            foreach (var colDef in gridConfig.Columns)
            {
                _log.DebugFunc(() => "hasErrors(" + ((object)colDef.CommonName).ToStringEx() + ")");

                try
                {
                    var control = itemForm.GetControl(mSupport.GetPath(FormDict, colDef.CommonName));
                    if (control == null) continue;

                    if (Validation.GetHasError(control))
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }

            return false;
        }

        #region Clear button

        private DelegateCommand ButtonClearCommand { get; set; }

        #endregion

        #region Add button

        private void ButtonAddCommand_Execute()
        {
            if(!EmbeddedGrid.CanModify(HierarchyItem)) return;

            // The new row is built from the form's current values, one entry for each grid column.
            IDictionary<string, object> row = new CaseInsensitiveExpando();

            foreach (var colDef in gridConfig.Columns)
            {
                row.Add(colDef.CommonName, FormDict[colDef.CommonName]);
            }

            // The sequence id is blanked so the new row does not carry over the id of the row
            // whose values were in the form.
            if (!string.IsNullOrEmpty(gridConfig.SeqIdColumn))
            {
                row[gridConfig.SeqIdColumn] = null;
            }

            gridFactory.Data.Add(row);
            // Selecting the new row fires SelectionChanged, which clears any pending row index and
            // requests a refresh.
            grid.SelectedItem = row;
            grid.ScrollIntoView(grid.SelectedItem);
            grid.Focus();

            invalidateCommands();
        }

        private bool ButtonAddCommand_CanExecute()
        {
            return !HasErrors();
        }

        private DelegateCommand ButtonAddCommand { get; set; }

        #endregion

        #region AddLink button

        private void ButtonAddLinkCommand_Execute()
        {
            if (!EmbeddedGrid.CanModify(HierarchyItem)) return;

            // Finds the grid's data source by name, ignoring case; throws ArgumentException if
            // none matches or if its config is not a linked grid repository config.
            var gridAttributeDefinition = Attributes.GetByName(Config.GridCommonName);
            var dataSource = CurrentConfig.DataProviderSources
                .FirstOrDefault(d => d.SourceName.Equals(gridAttributeDefinition.DataSourceName,
                    StringComparison.InvariantCultureIgnoreCase));

            if (dataSource == null)
            {
                throw new ArgumentException(
                    "No dataSource found with name " + gridAttributeDefinition.DataSourceName.FormatValue());
            }

            ExtraAttributeDataProviderLinkedGridRepositoryConfig dataSourceConfig =
                dataSource.Config as ExtraAttributeDataProviderLinkedGridRepositoryConfig;

            if (dataSourceConfig == null)
            {
                throw new ArgumentException(
                    $"The dataSource should be of type {typeof(ExtraAttributeDataProviderLinkedGridRepositoryConfig)} but was {dataSource?.GetType().FormatValue()}");
            }

            // Parent sequence ids of rows already in the grid are handed to the add-link editor
            // config before its window opens; Convert.ToInt32 turns a null value into 0.
            var parentSeqIdAttribute = dataSourceConfig.ColumnMappings.GetAttributeName("PARENTSEQID");
            var existingSeqIds = new List<int>();

            foreach (IDictionary<string, object> data in gridFactory.Data)
            {
                var seqId = Convert.ToInt32(data[parentSeqIdAttribute]);
                existingSeqIds.Add(seqId);
            } // end foreach

            var addLinkAttribute =
                Attributes.GetByName(Config.AddLinkedAttributeName);

            (addLinkAttribute.Config as GridButtonBarAddLinkEditorControlConfig).ExistingSeqIds = existingSeqIds;

            var window = new GridButtonBarAddWindow(addLinkAttribute);
            window.Owner = Application.Current.MainWindow;

            // Only a dialog closed with a true result adds a row.
            if (window.ShowDialog() == true)
            {
                var expando = window.expando;

                IDictionary<string, object> newGridItem = new CaseInsensitiveExpando();

                // Example: a column mapped to source SEQID stores the picked record's SEQID under
                // the parent sequence id attribute and blanks the row's own sequence id;
                // PARENTSEQID columns are skipped because that branch fills them; any other column
                // copies the mapped value, or null if the record lacks it.
                foreach (GridColumn colDef in gridConfig.Columns)
                {
                    var fromColDef = dataSourceConfig.ColumnMappings.GetLookupColumnName(colDef.CommonName);

                    if (fromColDef.Equals("SEQID", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (expando.ContainsKey("SEQID"))
                        {
                            newGridItem[dataSourceConfig.ColumnMappings.GetAttributeName("PARENTSEQID")] = expando["SEQID"];
                        }

                        newGridItem[dataSourceConfig.ColumnMappings.GetAttributeName("SEQID")] = null;
                    }
                    else if (fromColDef.Equals("PARENTSEQID", StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }
                    else
                    {
                        newGridItem[colDef.CommonName] = expando.ContainsKey(fromColDef) ? expando[fromColDef] : null;
                    }
                } // end foreach

                gridFactory.Data.Add(newGridItem);
                grid.SelectedItem = newGridItem;
                grid.ScrollIntoView(grid.SelectedItem);
                grid.Focus();

                invalidateCommands();
            } // end if
        }

        /// <summary>
        /// Uses the same rule as Add: enabled unless a grid column field has a validation error.
        /// </summary>
        private bool ButtonAddLinkCommand_CanExecute()
        {
            return !HasErrors();
        }

        private DelegateCommand ButtonAddLinkCommand { get; set; }

        #endregion
    }
}
