/*
 * Builds the editor for a grid-format extra attribute. CreateControl creates an EmbeddedGrid, adds
 * one template column for each configured column it can resolve in Attributes, and seeds Data with
 * a single row holding those attributes' current values. The same Data collection feeds both the
 * grid and its repeater form. Row edits, focus loss and item changes write Data back into the
 * form's record under Path and clear IsValidLocal. GetTemplateColumn picks each column's display
 * and editing templates by attribute format. Config, Attributes and Path must be set before
 * CreateControl is called, because it reads them without null checks.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ComboEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ExtraAttributeDisplayEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LookupComboEditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl.ComboEditorControl;
using cyroRel.Utils;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Editors;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Action = System.Action;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

public partial class EmbeddedGridColumnFactory : BaseColumnFactory
{
    /// <summary>
    /// Within this class the logger is used to trace item collection changes at debug level.
    /// </summary>
    private static readonly log4net.ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.EmbeddedGridColumnFactory");
    private ICollectionView _view;

    private IHierarchyProvider Provider { get; }
    private IUIStateService UiStateService { get; }
    private IImageUtilsWPF ImageUtils { get; }

    public IExtraAttributeDataAuditLog AuditLog { get; set; }
    public new GridEditorControlConfig Config { get; set; }
    public ExtraAttributeDefinition Attribute { get; set; }
    public List<ExtraAttributeDefinition> Attributes { get; set; }
    public HierarchyItem HierarchyItem { get; }
    public Action<List<string>> EmailAction { get; set; }
    /// <summary>
    /// This one collection is the ItemsSource of both the grid and the repeater form, and the whole
    /// collection is stored into the form's record whenever the grid reports a change.
    /// </summary>
    public ObservableCollection<object> Data = new();

    /// <summary>
    /// The three services are required and throw when null, but the hierarchy item is stored as
    /// given. IsRequired and IsReadonly start false, and callers may change them before
    /// CreateControl reads them.
    /// </summary>
    public EmbeddedGridColumnFactory(IHierarchyProvider provider, IUIStateService uIStateService, IImageUtilsWPF imageUtils, HierarchyItem _hierarchyItem)
    {
        Provider = provider ?? throw new ArgumentNullException(nameof(provider));
        UiStateService = uIStateService ?? throw new ArgumentNullException(nameof(uIStateService));
        ImageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
        HierarchyItem = _hierarchyItem;
        IsRequired = false;
        IsReadonly = false;
    }

    public EmbeddedGrid ctl;
    public override FrameworkElement CreateControl(ItemForm form)
    {
        // Square brackets are stripped from Path, so "[Contacts]" becomes "Contacts". The cleaned
        // value is then used as the grid name, the Tag binding path and the record key.
        Path = Path.Replace("[", String.Empty).Replace("]", String.Empty);

        ctl = new EmbeddedGrid(IsReadonly, Attributes, HierarchyItem)
        {
            AuditLog = AuditLog,
            EmailAction = EmailAction,
            Config = Config,
            Attribute = Attribute,
            GridCommonName = Path,
            Tag = new Binding { Path = new PropertyPath(Path) }
        };

        ctl.Loaded += (s, e) =>
        {
            // After loading, the height is reset to NaN, which WPF treats as Auto, so the grid
            // sizes to its rows instead of keeping any fixed height.
            ctl.Height = double.NaN;
        };

        ctl.IsRequired = IsRequired;

        // The binding has no explicit source, so it resolves against the DataContext, which is set
        // to the control itself further down. IsValidProperty therefore mirrors the control's own
        // IsValidLocal in both directions.
        ctl.SetBinding(EmbeddedGrid.IsValidProperty, new Binding
        {
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Path = new PropertyPath("IsValidLocal"),
            ValidatesOnDataErrors = true,
            NotifyOnValidationError = true,
            ValidatesOnExceptions = true,
            ValidatesOnNotifyDataErrors = true
        });

        if (!String.IsNullOrEmpty(StyleName))
        {
            // TryFindResource returns null when no resource has the key, and assigning null clears
            // any style. The same resource is applied to both the outer control and its inner
            // grid.
            dynamic resource = form.TryFindResource(StyleName);
            ctl.Style = resource;
            ctl.grid.Style = resource;
        }

        var list = new List<ExtraAttributeDefinition>();
        IDictionary<string, object> expando = new CaseInsensitiveExpando();

        // The value -1 means that no column matched SortColumn. A match stores the position in
        // Config.Columns, and skipped columns are counted too. With columns A, B (unknown) and C
        // and SortColumn "c", the index is 2.
        Config.SortColumnIndex = -1;
        for (var colIdx = 0; colIdx < Config.Columns.Count; colIdx++)
        {
            GridColumn col = Config.Columns[colIdx];

            // A configured column whose name has no attribute definition is reported and skipped,
            // so the grid gets no column for it.
            ExtraAttributeDefinition extraAttr = Attributes.GetByName(col.CommonName);
            if (extraAttr == null)
            {
                WpfHelpers.WpfStuff.Error(String.Format(Localization.ExtraAttributes_Error_CannotFindAttribute, col.CommonName));
                continue;
            }

            // A grid nested inside a grid is refused, and that column is skipped.
            if (extraAttr.Format == ExtraAttributeFormat.Grid.ToString())
            {
                WpfHelpers.WpfStuff.Error("Grid " + Attribute.Name + " cannot contain another Grid!");
                continue;
            }
            // Email columns are recorded on the control by attribute name.
            if (extraAttr.Format == ExtraAttributeFormat.Email.ToString())
                ctl.EmailColumns.Add(extraAttr.Name);

            // Label attributes are only for display, so their value is nulled before it goes into
            // the seed row.
            if (extraAttr.Format == ExtraAttributeFormat.Label.ToString())
                extraAttr.Value = null;

            expando.Add(extraAttr.Name, extraAttr.Value);

            // Cell editors are created against the repeater form, not against the outer form.
            var newCol = GetTemplateColumn(IsReadonly, col.Visible, extraAttr, ctl.repeaterForm);

            // A zero or negative width leaves the column at its default width.
            if (col.Width > 0)
                newCol.Width = new DataGridLength(col.Width);

            ctl.grid.Columns.Add(newCol);
            list.Add(extraAttr);

            if (col.CommonName.Equals(Config.SortColumn, StringComparison.OrdinalIgnoreCase))
                Config.SortColumnIndex = colIdx;
        }

        // Data now holds exactly one row, the expando, with one entry for each accepted column.
        Data.Add(expando);
        ctl.grid.ItemsSource = Data;


        Utils.ObservableDictionary<string, object> record = form.DataContext as Utils.ObservableDictionary<string, object>;


        // The handlers are attached only after LoadDataWork returns. Changes made while loading
        // therefore do not reach the record through these handlers.
        Task.Run(() =>
        {
            ctl.LoadDataWork();

            // The selection handler receives the seed row and the record captured above.
            ctl.grid.SelectionChanged += (s, e) => Grid_SelectionChanged(s, expando, record);

            // A read-only grid gets no write-back on row edit or focus loss, but the item-change
            // handler below is still attached.
            if (!IsReadonly)
            {
                ctl.grid.RowEditEnding += (s, e) =>
                {
                    // The whole Data collection is stored, not just the edited row. Clearing
                    // IsValidLocal flows back through the two-way binding set up earlier.
                    record[Path] = Data;
                    ctl.IsValidLocal = false;
                };

                ctl.grid.LostFocus += (s, e) =>
                {
                    record[Path] = Data;
                    ctl.IsValidLocal = false;
                };
            }

            // Adds and removals in the grid go through Grid_Items_CollectionChanged, which can be
            // muted with SuspendCollectionChanged.
            ctl.grid.Items.CollectionChanged += (s, e) => Grid_Items_CollectionChanged(e, record);
        });

        // The column maker, items source and form maker are all assigned inside the suspension
        // scope, so none of them is applied on its own before the others are set.
        using (new SuspendFormGeneration(ctl.repeaterForm))
        {
            // The column maker is built from the accepted attributes only, in the same order as
            // the grid columns.
            MakeSimpleColumns maker = ViewModelWPF.GetColumnCollection(list);
            ctl.repeaterForm.ColumnMaker = maker;
            ctl.repeaterForm.ItemsSource = Data;
            _view = ctl.repeaterForm.View;
            ctl.repeaterForm.FormMaker = WpfHelpers.WpfForm.FormMaker();
        }

        // The DataContext is set to the control itself, so the IsValidLocal binding resolves
        // against this control.
        ctl.DataContext = ctl;

        return ctl;
    }

    /// <summary>
    /// While the control sets SuspendCollectionChanged, item changes are ignored. Otherwise it does
    /// the same write-back as a row edit: the whole of Data goes into record[Path], and
    /// IsValidLocal becomes false.
    /// </summary>
    private void Grid_Items_CollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e, Utils.ObservableDictionary<string, object> record)
    {
        if (ctl.SuspendCollectionChanged)
            return;

        _log.DebugFunc(() => $"GridEditorControl.CollectionChanged: {e.Action.ToStringEx()}");

        record[Path] = Data;
        ctl.IsValidLocal = false;
    }

    /// <summary>
    /// Builds one column for an attribute. The column sorts and copies to the clipboard by the
    /// attribute's name. Its display template depends on the format. An editing template is added
    /// only when the grid is editable and the format is not Image.
    /// </summary>
    private DataGridTemplateColumn GetTemplateColumn(bool gridIsReadOnly, bool colIsVisible, ExtraAttributeDefinition attr, ItemForm form)
    {
        var col = new DataGridTemplateColumn
        {
            Visibility = colIsVisible ? Visibility.Visible : Visibility.Collapsed,
            Header = attr.GetDisplayName(),
            SortMemberPath = attr.Name,
            CanUserSort = true,
            ClipboardContentBinding = new Binding(attr.Name),
        };

        var dt = TemplateGenerator.CreateDataTemplate(() =>
        {
            // This one-way binding is used only by the plain-text branch at the end.
            var b = new Binding(attr.Name) { Mode = BindingMode.OneWay };

            FrameworkElement fe;
            // Boolean formats show the real editor in display mode. When the grid is read-only,
            // hit testing is turned off so the box is visible but cannot be clicked.
            if (attr.Format.Equals(ExtraAttributeFormat.Boolean_Checkbox.ToString()) || attr.Format.Equals(ExtraAttributeFormat.Boolean_Toggle.ToString()))
            {
                fe = ViewModelWPF.getCreateControlFactory(attr)(attr, attr.Name, attr.Name).CreateControl(form);
                fe.VerticalAlignment = VerticalAlignment.Center;
                fe.HorizontalAlignment = HorizontalAlignment.Center;

                fe.IsHitTestVisible = !gridIsReadOnly;
            }
            else if (attr.Format.Equals(ExtraAttributeFormat.List_Combo.ToString()))
            {
                // This sets IsReadonly on the shared definition itself, so the editing template
                // built later for this attribute sees the same flag.
                attr.IsReadonly = gridIsReadOnly;
                FrameworkElement editor = ViewModelWPF.getCreateControlFactory(attr)(attr, attr.Name, attr.Name).CreateControl(form);
                // The combo stays collapsed in the cell to hold the selection, while a text block
                // beside it shows the selected display values. Each layout pass rebuilds that
                // text.
                if (editor is XamComboEditor combo)
                {
                    var grid2 = new Grid();
                    combo.Visibility = Visibility.Collapsed;
                    grid2.Children.Add(combo);

                    var txt = new TextBlock
                    {
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Margin = new Thickness(4, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Left
                    };
                    grid2.Children.Add(txt);

                    combo.LayoutUpdated += (s, e) =>
                    {
                        List<string> textList = new();
                        // In multi-select mode, every selected item is cast to a string pair and
                        // its Value is collected. With ("1","Red") and ("2","Blue") selected, both
                        // "Red" and "Blue" are joined into the text.
                        if (combo.AllowMultipleSelection)
                        {
                            foreach (var item in (ObservableCollection<Object>)combo.SelectedItems)
                            {
                                var kv = (KeyValuePair<string, string>)item;
                                textList.Add(kv.Value);
                            }
                        }
                        else if (combo.SelectedItem != null)
                        {
                            var kv = (KeyValuePair<string, string>)combo.SelectedItem;
                            textList.Add(kv.Value);
                        }
                        txt.Text = textList.ToStringJoin();
                    };

                    fe = grid2;
                }
                else
                {
                    fe = editor;
                    fe.VerticalAlignment = VerticalAlignment.Center;
                    fe.HorizontalAlignment = HorizontalAlignment.Left;
                    fe.IsHitTestVisible = !gridIsReadOnly;
                }
            }
            else if (attr.Format.Equals(ExtraAttributeFormat.Lookup_Combo.ToString()))
            {
                attr.IsReadonly = gridIsReadOnly;
                FrameworkElement editor = ViewModelWPF.getCreateControlFactory(attr)(attr, attr.Name, attr.Name).CreateControl(form);
                if (editor is XamComboEditor combo)
                {
                    var grid2 = new Grid();
                    combo.Visibility = Visibility.Collapsed;
                    grid2.Children.Add(combo);

                    var txt = new TextBlock
                    {
                        TextTrimming = TextTrimming.CharacterEllipsis,
                        Margin = new Thickness(4, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Left
                    };
                    grid2.Children.Add(txt);

                    combo.LayoutUpdated += (s, e) =>
                    {
                        List<string> textList = new();
                        if (combo.AllowMultipleSelection)
                        {
                            foreach (var item in (ObservableCollection<Object>)combo.SelectedItems)
                            {
                                LookupValueVisual kv = (LookupValueVisual)item;
                                textList.Add(kv.Value);
                            }
                        }
                        else if (combo.SelectedItem != null)
                        {
                            LookupValueVisual kv = (LookupValueVisual)combo.SelectedItem;
                            textList.Add(kv.Value);
                        }
                        txt.Text = textList.ToStringJoin();
                    };

                    fe = grid2;
                }
                else
                {
                    fe = editor;
                    fe.VerticalAlignment = VerticalAlignment.Center;
                    fe.HorizontalAlignment = HorizontalAlignment.Left;
                    fe.IsHitTestVisible = !gridIsReadOnly;
                }
            }
            else if (attr.Format == ExtraAttributeFormat.Image.ToString())
            {
                var img = new Image();

                // If FormatParam yields exactly one token, the image is bound to that property
                // through the converter. Otherwise, FormatParam is loaded once as a fixed image,
                // and a load failure is reported and leaves the image empty.
                var tokens = Tokenizer.GetTokens(attr.FormatParam);
                if (tokens.Count == 1)
                {
                    var bind = new Binding(tokens.First())
                    {
                        Mode = BindingMode.OneWay,
                        ConverterParameter = attr.FormatParam,
                        Converter = new ImageBasedValueConverter(Provider, UiStateService, ImageUtils, false)
                    };

                    img.SetBinding(Image.SourceProperty, bind);
                }
                else
                {
                    try
                    {
                        var src = ImageUtils.GetImage(attr.FormatParam, 0, 0, false);
                        img.Source = src.Image;
                    }
                    catch (Exception ex)
                    {
                        WpfHelpers.WpfStuff.Error(String.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex);
                    }
                }

                fe = img;
            }
            else if (attr.Format == ExtraAttributeFormat.Button.ToString())
            {
                fe = ViewModelWPF.getCreateControlFactory(attr)(attr, attr.Name, attr.Name).CreateControl(form);
                fe.VerticalAlignment = VerticalAlignment.Center;
                fe.Margin = new Thickness(4, 0, 0, 0);
                fe.IsHitTestVisible = true;
            }
            else
            {
                var text = new TextBlock
                {
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };

                // A date editor config supplies the display format. Without one, FormatParam is
                // used as the format string.
                if (attr.Format == ExtraAttributeFormat.Date.ToString())
                {
                    var dateConfig = attr.Config as DateEditorControl.DateEditorControlConfig;
                    if (dateConfig != null)
                        b.StringFormat = dateConfig.DateTimeFormat.ToFormatString();
                    else
                        b.StringFormat = attr.FormatParam;
                }

                text.SetBinding(TextBlock.TextProperty, b);
                fe = text;
            }

            return fe;

        });

        col.CellTemplate = dt;

        if (!gridIsReadOnly)
        {
            // Image columns get a null editing template. Every other format gets a new editor from
            // its control factory.
            DataTemplate dtEdit = attr.Format == ExtraAttributeFormat.Image.ToString() ? null : TemplateGenerator.CreateDataTemplate(() =>
            {
                var fe = ViewModelWPF.getCreateControlFactory(attr)(attr, attr.Name, attr.Name).CreateControl(form);
                fe.VerticalAlignment = VerticalAlignment.Center;

                if (attr.Format == ExtraAttributeFormat.Button.ToString())
                {
                    fe.VerticalAlignment = VerticalAlignment.Center;
                    fe.Margin = new Thickness(5, 5, 0, 0);

                    fe.IsHitTestVisible = true;
                }

                if (fe is CheckBox checkBox)
                {
                    checkBox.HorizontalAlignment = HorizontalAlignment.Center;
                }
                else if (fe is XamComboEditor combo)
                {
                    // Combos and date editors open their drop-down as soon as they load. Other
                    // editors that are Controls take keyboard focus instead, so editing starts
                    // without an extra click.
                    combo.Loaded += (s, e) =>
                    {
                        (s as XamComboEditor).IsDropDownOpen = true;
                    };
                }
                else if (fe is XamDateTimeEditor dte)
                {
                    dte.IsAlwaysInEditMode = true;
                    dte.Loaded += (s, e) =>
                    {
                        (s as XamDateTimeEditor).IsDropDownOpen = true;
                    };
                }
                else
                    fe.Loaded += (s, e) =>
                    {
                        if (s is Control cp)
                            cp.Focus();
                    };

                return fe;
            });

            col.CellEditingTemplate = dtEdit;
        }

        return col;
    }
}
