/*
 * Builds an EmbeddedGrid control for a grid-format attribute by turning each configured GridColumn
 * into a DataGridTemplateColumn backed by its sub-attribute definition. It also seeds the shared
 * Data collection with one expando row that holds each sub-attribute's current value, and binds
 * that same collection to the repeater form. CreateControl reads Path, Config, Attribute, Scope
 * and the base class's flags, so these must be set before it is called. GetTemplateColumn supplies
 * the display template and, when editable, the editing template for each column format. After a
 * background load, grid edits write the Data collection into the parent form's record under Path
 * and clear IsValidLocal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using CheckBox = System.Windows.Controls.CheckBox;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGridLength = System.Windows.Controls.DataGridLength;
using DataGridRow = System.Windows.Controls.DataGridRow;
using DataGridTemplateColumn = System.Windows.Controls.DataGridTemplateColumn;
using Grid = System.Windows.Controls.Grid;
using Image = System.Windows.Controls.Image;
using ItemForm = Curion.WPF.Controls.Form.ItemForm;
using Panel = System.Windows.Controls.Panel;
using Style = System.Windows.Style;
using TextBlock = System.Windows.Controls.TextBlock;
using XamComboEditor = Infragistics.Controls.Editors.XamComboEditor;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public partial class EmbeddedGridColumnFactory : BaseColumnFactory
    {
        #region Static members

        /// <summary>
        /// The logger takes GridEditorControlWPF's context, not this factory's type, so its entries
        /// appear under that source.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<GridEditorControlWPF>();

        #endregion

        /// <summary>
        /// The view is taken from the repeater form right after its ItemsSource is set to Data
        /// inside CreateControl.
        /// </summary>
        private ICollectionView _view;

        /// <summary>
        /// This is the grid from the latest CreateControl call. Handlers read this field rather
        /// than a local, so they act on whichever grid was created last.
        /// </summary>
        public EmbeddedGrid ctl;

        #region Constructors

        /// <summary>
        /// A null scope or imageUtils throws ArgumentNullException, but viewModelWpf is stored
        /// unchecked. The required and read-only flags start false and can be changed before
        /// CreateControl.
        /// </summary>
        public EmbeddedGridColumnFactory(IExtraAttributesScope scope, ViewModelWPF viewModelWpf, IImageUtilsWPF imageUtils)
        {
            ViewModelWPF = viewModelWpf;
            Scope = scope ?? throw new ArgumentNullException(nameof(scope));
            ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            IsRequired = false;
            IsReadonly = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// One collection serves as ItemsSource for both the DataGrid and the repeater form, and
        /// its reference is the value stored in the record under Path. Each CreateControl call
        /// appends one more expando row to it.
        /// </summary>
        public ObservableCollection<object> Data = new ObservableCollection<object>();
        private IImageUtilsWPF ImageUtils { get; }

        public IExtraAttributeDataAuditLog AuditLog { get; set; }

        private ViewModelWPF ViewModelWPF { get; }

        /// <summary>
        /// Must be set before CreateControl, which reads Columns and SortColumn and overwrites
        /// SortColumnIndex.
        /// </summary>
        public GridEditorControlConfig Config { get; set; }

        /// <summary>
        /// Attribute is dereferenced when a nested grid is reported, so it must be set before
        /// CreateControl.
        /// </summary>
        public ExtraAttributeDefinition Attribute { get; set; }

        private IExtraAttributesScope Scope { get; }

        /// <summary>
        /// Passed on unchanged to the EmbeddedGrid, together with the email column names gathered
        /// during column creation.
        /// </summary>
        public Action<List<string>> EmailAction {  get; set; }

        #endregion

        public override FrameworkElement CreateControl(ItemForm form)
        {
            // Strips square brackets so the same text works as a plain dictionary key and a
            // binding path, for example "[Items]" becomes "Items".
            Path = Path.Replace("[", string.Empty).Replace("]", string.Empty);

            // Create the control
            ctl = new EmbeddedGrid(Scope, IsReadonly, Scope.CurrentConfig.Attributes, Scope.CurrentHierarchyItem)
            {
                AuditLog = AuditLog,
                EmailAction = EmailAction,
                Config             = Config,
                Attribute          = Attribute,
                GridCommonName     = Path,
                Tag        = new Binding { Path = new PropertyPath(Path) }
            };

            //  otherwise row grows downward forever
            ctl.Loaded += (s, e) => 
            { 
                // NaN means Auto in WPF, so after loading the grid sizes to its content instead of
                // keeping a fixed height.
                ctl.Height = double.NaN; 
            };

            // Valid?
            ctl.IsRequired = IsRequired;
            // The grid's IsValid property is bound two-way to its own IsValidLocal. The path
            // resolves because DataContext is set to the control itself at the end of
            // CreateControl.
            Binding b =
                new Binding
                {
                    Mode                       = BindingMode.TwoWay,
                    UpdateSourceTrigger        = UpdateSourceTrigger.PropertyChanged,
                    Path                       = new PropertyPath(nameof(EmbeddedGrid.IsValidLocal)),
                    ValidatesOnDataErrors      = true,
                    NotifyOnValidationError    = true,
                    ValidatesOnExceptions      = true,
                    ValidatesOnNotifyDataErrors= true
                };
            ctl.SetBinding(EmbeddedGrid.IsValidProperty, b);

            // Styles
            if (!string.IsNullOrEmpty(StyleName))
            {
                // TryFindResource returns object, so dynamic allows the assignment without a cast.
                // The inner grid gets the resource too when the style can apply to it.
                dynamic resource = form.TryFindResource(StyleName);
                ctl.Style = resource;
                Style gridStyle = resource as Style;
                // A null TargetType marks an untyped style. The instance check keeps WPF from
                // throwing when a style's target type does not match the inner grid.
                if (gridStyle != null && (gridStyle.TargetType == null || gridStyle.TargetType.IsInstanceOfType(ctl.grid)))
                    ctl.grid.Style = resource;
            }

            // Create datagrid columns
            List<ExtraAttributeDefinition> attrs = new List<ExtraAttributeDefinition>();
            // This expando becomes the first data row, mapping each included sub-attribute's name
            // to its current value.
            IDictionary<string, object>    expando  = new CaseInsensitiveExpando();
            // A value of -1 means no sort column and stays so if SortColumn matches no entry. The
            // index counts Config.Columns, not grid columns: if column A is skipped and B is the
            // sort column, SortColumnIndex is 1 while B is grid column 0.
            Config.SortColumnIndex = -1;
            for (int cIdx = 0; cIdx < Config.Columns.Count; cIdx++)
            {
                // Grid attribute
                GridColumn gridColumn = Config.Columns[cIdx];
                // A name with no matching definition is reported and skipped, so the remaining
                // columns are still built.
                ExtraAttributeDefinition subAttr = Scope.CurrentConfig.Attributes.GetByName(gridColumn.CommonName);
                if (subAttr==null)
                {
                    WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindAttribute, gridColumn.CommonName));
                    continue;
                }

                // avoid recursion
                if (subAttr.Format == ExtraAttributeFormat.Grid.ToString())
                {
                    // Refusing a Grid-format column stops a grid from building an embedded grid
                    // inside itself.
                    WpfStuff.Error("Grid " + Attribute.Name + " cannot contain another Grid!");
                    continue;
                }

                if (subAttr.Format == ExtraAttributeFormat.Email.ToString())
                {
                    ctl.EmailColumns.Add(subAttr.Name);
                }

                if (subAttr.Format == "VersionMark")
                {
                    // VersionMark columns start out null in the seed row. This changes the
                    // definition object taken from Scope's attribute list, not a copy.
                    subAttr.Value = null;
                }

                // Expando columns + a new property in expando
                expando.Add(subAttr.Name, subAttr.Value);

                // DataGridTemplateColumn for this.Column
                DataGridTemplateColumn templateColumn = GetTemplateColumn(IsReadonly, gridColumn.Visible, subAttr, ctl.repeaterForm);
                // A width of zero or less keeps the column's default width.
                if (gridColumn.Width > 0)
                {
                    templateColumn.Width = new DataGridLength(gridColumn.Width);
                }
                // Columns are appended in Config order, so skipped entries move the later columns
                // left.
                ctl.grid.Columns.Add(templateColumn);
                attrs.Add(subAttr);

                // sort column index
                if (gridColumn.CommonName.Equals(Config.SortColumn, StringComparison.OrdinalIgnoreCase))
                {
                    Config.SortColumnIndex = cIdx;
                }
            }

            // The row is added only after the loop, so it holds a key for every column that passed
            // the checks.
            Data.Add(expando);
            ctl.grid.ItemsSource = Data;

            // The form's DataContext is the parent record, which the handlers below update under
            // Path.
            ObservableDictionary<string, object> record = form.DataContext as ObservableDictionary<string, object>;

            // Handlers are attached only after LoadDataWork returns, so item changes made while
            // loading do not write to the record.
            Task.Run(() => {
                // this code is cooking the data in a way it is passed          
                // to the sub grid .... added TASK because of needed cooking work heavy
                ctl.LoadDataWork();

                // subscriptions 
                // selected item changed event     -> first-row (copy) editor   
                ctl.grid.SelectionChanged += (s, e) => Grid_SelectionChanged(s, expando, record);
                // edit event                      -> triggers chanes on main grid, saves data   
                if (!IsReadonly)
                {
                    ctl.grid.RowEditEnding += (s, e) =>
                    {
                        // The record gets the Data collection reference itself, replacing any
                        // earlier value under Path.
                        record[Path] = Data;
                        ctl.IsValidLocal = false;
                    };
                    // LostFocus is a bubbling routed event, so this write also runs when focus
                    // moves between cells and when it leaves the grid without ending a row edit.
                    ctl.grid.LostFocus   += (s, e) =>
                    {
                        record[Path] = Data;
                        ctl.IsValidLocal = false;
                    };
                }
                // items changed event    -> keyboard enter on last row triggers this event, updates main grid record 
                ((INotifyCollectionChanged)ctl.grid.Items).CollectionChanged += (s, e) => Grid_Items_CollectionChanged(e, record);

            });


            // Create data grid form for multi-record list 
            using (new SuspendFormGeneration(ctl.repeaterForm))
            {
                // The column set is built only from attributes that passed the checks above, so
                // the repeater form matches the grid's columns.
                MakeSimpleColumns makeColumns = ViewModelWPF.GetColumnCollection(attrs);
                ctl.repeaterForm.ColumnMaker = makeColumns;
                ctl.repeaterForm.ItemsSource = Data;

                _view = ctl.repeaterForm.View;

                // FormMaker is assigned inside the same suspended block as the columns and items
                // source.
                ctl.repeaterForm.FormMaker = WpfForm.FormMaker();
            }

            // The control is its own DataContext so that the IsValidLocal binding path resolves
            // against it.
            ctl.DataContext = ctl;
            return ctl;
        }

        #region Events

        /// <summary>
        /// Runs for every change to the grid's items. While ctl.SuspendCollectionChanged is set,
        /// EmbeddedGrid can change items without writing Data back to the record.
        /// </summary>
        private void Grid_Items_CollectionChanged(NotifyCollectionChangedEventArgs e, ObservableDictionary<string, object> record)
        {
            if (!ctl.SuspendCollectionChanged)
            {
                _log.Debug("GridEditorControl.CollectionChanged: {Action}", e.Action);
                // update root grid
                record[Path] = Data;
                ctl.IsValidLocal = false;
            }
        }

        #endregion

        /// <summary>
        /// Builds one column: its header comes from the display name, and attr.Name is the sort
        /// path and clipboard binding on each row. The cell template is chosen by attr.Format, and
        /// an editing template is added only when the grid is editable.
        /// </summary>
        private DataGridTemplateColumn GetTemplateColumn(bool gridIsReadOnly,
                                                         bool colIsVisible,
                                                         ExtraAttributeDefinition attr,
                                                         ItemForm form)
        {
            DataGridTemplateColumn result =
                new DataGridTemplateColumn()
                {
                    Visibility = colIsVisible ? Visibility.Visible : Visibility.Collapsed,
                    Header =
                        attr.GetDisplayName(),
                    SortMemberPath = attr.Name,
                    CanUserSort = true,
                    ClipboardContentBinding = new Binding(attr.Name)
                };

            // Construct a template for single data row management
            DataTemplate dataTemplate
                = WpfHelpers.TemplateGenerator.CreateDataTemplate(() =>
                {
                    // A one-way binding by attribute name, used only by the TextBlock fallback
                    // branch.
                    Binding b = new Binding(attr.Name) { Mode = BindingMode.OneWay };

                    FrameworkElement control;
                    // Turning off hit testing in a read-only grid blocks clicks, so the boolean
                    // control cannot be toggled.
                    if (attr.Format.Equals("Boolean_Checkbox")
                        || attr.Format.Equals("Boolean_Toggle"))
                    {
                        control = 
                            ViewModelWPF.GetCreateControlFactory(attr)(attr, attr.Name, attr.Name)
                                .CreateControl(form);
                        control.VerticalAlignment   = VerticalAlignment.Center;
                        control.HorizontalAlignment = HorizontalAlignment.Center;
                        control.IsHitTestVisible    = !gridIsReadOnly;
                    }
                    else if (attr.Format.Equals("List_Combo"))
                    {
                        // This sets IsReadonly on the shared definition before the factory builds
                        // the editor from it.
                        attr.IsReadonly = gridIsReadOnly;
                        var factory = ViewModelWPF.GetCreateControlFactory(attr);
                        var innerControl = factory(attr, attr.Name, attr.Name).CreateControl(form);
                        if (innerControl is XamComboEditor comboEditor)
                        {
                            // Editor control visible in hover or focus
                            Grid grid = new Grid ();
                            comboEditor.Visibility = Visibility.Collapsed;
                            grid.Children.Add(comboEditor);
                            // Text control visible "at rest"
                            TextBlock txt = new TextBlock
                            {
                                TextTrimming        = TextTrimming.CharacterEllipsis,
                                Margin              = new Thickness(4, 0, 0, 0),
                                VerticalAlignment   = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            grid.Children.Add(txt);
                            // Keeping the textblock text sync with the editor's Image/Text property
                            comboEditor.LayoutUpdated += (s, e) =>
                            {
                                // The text is rebuilt on every layout pass. With multi-select,
                                // selected values "Red" and "Blue" show as "Red, Blue"; a single
                                // selection shows its Value, and none shows an empty string. Items
                                // must be KeyValuePair<string, string>, or the cast throws.
                                List<string> strings = new List<string>();
                                if (comboEditor.AllowMultipleSelection == true)
                                {
                                    foreach (KeyValuePair<string, string> itemWrapper in comboEditor.SelectedItems)
                                    {
                                        strings.Add(itemWrapper.Value);
                                    }
                                }
                                else if (comboEditor.SelectedItem != null)
                                {
                                    KeyValuePair<string, string> item = (KeyValuePair<string, string>)comboEditor.SelectedItem;
                                    strings.Add(item.Value);
                                }
                                txt.Text = strings.ToStringJoin(", ");
                            };
                            control = grid;
                        }
                        else
                        {
                            control = innerControl;
                            control.VerticalAlignment = VerticalAlignment.Center;
                            control.HorizontalAlignment = HorizontalAlignment.Left;
                            control.IsHitTestVisible = !gridIsReadOnly;
                        }
                    }
                    else if (attr.Format.Equals("Lookup_Combo"))
                    {
                        attr.IsReadonly = gridIsReadOnly;
                        var factory = ViewModelWPF.GetCreateControlFactory(attr);
                        var innerControl = factory(attr, attr.Name, attr.Name).CreateControl(form);
                        if (innerControl is XamComboEditor comboEditor)
                        {
                            // Editor control visible in hover or focus
                            Grid grid = new Grid();
                            comboEditor.Visibility = Visibility.Collapsed;
                            grid.Children.Add(comboEditor);
                            // Text control visible "at rest"
                            TextBlock txt = new TextBlock
                            {
                                TextTrimming        = TextTrimming.CharacterEllipsis,
                                Margin              = new Thickness(4, 0, 0, 0),
                                VerticalAlignment   = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            grid.Children.Add(txt);
                            // Keeping the textblock text sync with the editor's Image/Text property
                            comboEditor.LayoutUpdated += (s, e) =>
                            {
                                List<string> strings = new List<string>();
                                if (comboEditor.AllowMultipleSelection == true)
                                {
                                    // Follows the same logic as the list combo, but the selected
                                    // items are LookupValueVisual objects.
                                    foreach (LookupComboEditorControl.LookupValueVisual itemWrapper in comboEditor.SelectedItems)
                                    {
                                        strings.Add(itemWrapper.Value);
                                    }
                                }
                                else if (comboEditor.SelectedItem != null)
                                {
                                    LookupComboEditorControl.LookupValueVisual item = (LookupComboEditorControl.LookupValueVisual)comboEditor.SelectedItem;
                                    strings.Add(item.Value);
                                }
                                txt.Text = strings.ToStringJoin(", ");
                            };
                            control = grid;
                        }
                        else
                        {
                            control = innerControl;
                            control.VerticalAlignment = VerticalAlignment.Center;
                            control.HorizontalAlignment = HorizontalAlignment.Left;
                            control.IsHitTestVisible = !gridIsReadOnly;
                        }
                    }
                    else if (attr.Format == "IconBadge")
                    {
                        Image img = new Image();
                        // When FormatParam yields exactly one token, the image binds to that
                        // property through ImageBasedValueConverter, with the full FormatParam as
                        // the parameter. Otherwise FormatParam names a fixed image, and a load
                        // failure is reported while the image stays empty.
                        var tokens = Tokenizer.GetTokens(attr.FormatParam, '{', '}');
                        if (tokens.Count == 1)
                        {
                            Binding binding = new Binding(tokens.First())
                            {
                                Mode = BindingMode.OneWay,
                                ConverterParameter = attr.FormatParam,
                                Converter = new ImageBasedValueConverter(Scope, ImageUtils, false)
                            };
                            img.SetBinding(Image.SourceProperty, binding);
                        }
                        else
                        {
                            try
                            {
                                var imgageData = ImageUtils.GetImage(attr.FormatParam);
                                img.Source = imgageData.Image ;
                            }
                            catch (Exception e)
                            {
                                WpfStuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, e.Message), e);
                            }
                        }
                        control = img;
                    }
                    else if (attr.Format == ExtraAttributeFormat.Link.ToString())
                    {
                        // Hit testing stays on even in a read-only grid, so the link remains
                        // clickable.
                        control = ViewModelWPF.GetCreateControlFactory(attr)(attr, attr.Name, attr.Name).CreateControl(form);
                        control.VerticalAlignment   = VerticalAlignment.Center;
                        control.Margin              = new Thickness(4, 0, 0, 0);
                        control.IsHitTestVisible    = true;
                    }
                    else
                    {
                        TextBlock control1 = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
                        // A Date column takes its format from DateEditorControlConfig when present
                        // and otherwise uses FormatParam directly as the StringFormat. Other
                        // formats show the bound value as plain text.
                        if (attr.Format == ExtraAttributeFormat.Date.ToString())
                        {
                            if (attr.Config is DateEditorControl.DateEditorControlConfig config)
                            {
                                b.StringFormat = DateEditorControl.ToFormatString(config.DateTimeFormat);
                            }
                            else
                            {
                                b.StringFormat = attr.FormatParam;
                            }
                        }
                        control1.SetBinding(TextBlock.TextProperty, b);
                        control = control1;
                    }
                    return control;
                });

            result.CellTemplate = dataTemplate;

            // Construct a template for data editing
            if (!gridIsReadOnly)
            {
                // IconBadge gets no editing template, so WPF keeps showing the cell template while
                // the row is being edited.
                DataTemplate editingTemplate = 
                        attr.Format == "IconBadge"
                            ? null
                            : WpfHelpers.TemplateGenerator.CreateDataTemplate(() =>
                            {
                                // A fresh editor is built through the same factory. No read-only
                                // handling is needed because this template exists only for
                                // editable grids.
                                FrameworkElement control = 
                                        ViewModelWPF.GetCreateControlFactory(attr)(attr, attr.Name, attr.Name)
                                            .CreateControl(form);
                                    
                                control.VerticalAlignment = VerticalAlignment.Center;

                                if (attr.Format == ExtraAttributeFormat.Link.ToString())
                                {
                                    control.VerticalAlignment = VerticalAlignment.Center;
                                    control.Margin = new Thickness(5, 5, 0, 0);
                                    control.IsHitTestVisible = true;
                                }
                                if (control is CheckBox checkBox)
                                {
                                    checkBox.HorizontalAlignment = HorizontalAlignment.Center;
                                }
                                else if (control is XamComboEditor xamComboEditor)
                                {
                                    // Opening the drop-down on load shows the choices as soon as
                                    // the cell enters edit mode.
                                    xamComboEditor.Loaded += (s, e) => (s as XamComboEditor).IsDropDownOpen = true;
                                }
                                else if (control is XamDateTimeEditor xamDateTimeEditor)
                                {
                                    // The date editor is held in edit mode and opens its calendar
                                    // on load, so a single entry into the cell is enough to pick a
                                    // date.
                                    xamDateTimeEditor.IsAlwaysInEditMode = true;
                                    xamDateTimeEditor.Loaded += (s, e) => (s as XamDateTimeEditor).IsDropDownOpen = true;
                                }
                                else
                                {
                                    // Other editors take focus on load so typing goes straight
                                    // into them. The as-cast with ?. skips elements that are not
                                    // Control.
                                    control.Loaded += (s, e) => (s as Control)?.Focus();
                                }
                                return control;
                            });

                result.CellEditingTemplate = editingTemplate;
            }

            return result;
        }
    }
}
