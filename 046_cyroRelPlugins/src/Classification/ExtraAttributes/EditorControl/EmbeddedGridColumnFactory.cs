/*
 * Builds the editor for a grid-format extra attribute: an EmbeddedGrid whose columns come from
 * Config.Columns, plus a repeater form, both showing the same Data collection. CreateControl
 * checks each configured column against Attributes and adds one grid column per accepted
 * attribute. It seeds Data with one row holding those attributes' current values. Grid edits,
 * focus loss and item changes write Data back into the form's dictionary under Path and set
 * IsValidLocal to false. Selection changes copy the selected row's values into that dictionary.
 * GetTemplateColumn picks the display and editing templates for each attribute format.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Editors;


namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Holds the created control in ctl and the rows in Data, so the event handlers wired in
    /// CreateControl can still reach them after it returns.
    /// </summary>
    public class EmbeddedGridColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Assigned by CreateControl and null before it runs; the handlers and GetTemplateColumn's
        /// callers read it.
        /// </summary>
        public EmbeddedGrid ctl;
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.Classification.ExtraAttributes.EmbeddedGridColumnFactory");
        private readonly IHierarchyProvider _provider;
        private readonly IImageUtils _imageUtils;

        public IExtraAttributeDataAuditLog AuditLog { get; set; }
        public GridEditorControl.GridEditorControlConfig Config { get; set; }
        public ExtraAttributeDefinition Attribute { get; set; }
        public List<ExtraAttributeDefinition> Attributes { get; set; }
        public HierarchyItem HierarchyItem { get;}
        /// <summary>
        /// The repeater form's view, captured in CreateControl; Grid_SelectionChanged casts it to
        /// ListCollectionView to compare counts.
        /// </summary>
        private ICollectionView _view;
        /// <summary>
        /// Rows shown by both the grid and the repeater form. This same instance, not a copy, is
        /// written into the form dictionary under Path.
        /// </summary>
        public ObservableCollection<object> Data = new ObservableCollection<object>();

        public Action<List<string>> EmailAction { get; set; }

        /// <summary>
        /// Throws ArgumentNullException for a null provider or image utils; the hierarchy item is
        /// stored without a check.
        /// </summary>
        public EmbeddedGridColumnFactory(IHierarchyProvider provider, IImageUtils imageUtils,HierarchyItem _hierarchyItem)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _imageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            HierarchyItem = _hierarchyItem;


            // Defaults to an editable, optional grid; callers can change these before
            // CreateControl reads them.
            this.IsRequired = false;
            this.IsReadonly = false;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            // Strips brackets so Path can serve as a property path, a grid name and a dictionary
            // key, e.g. "[Contacts]" becomes "Contacts". Running this again leaves Path unchanged.
            this.Path = this.Path.Replace("[", string.Empty).Replace("]", string.Empty);
            ctl = new EmbeddedGrid(this.IsReadonly,this.Attributes,this.HierarchyItem)
            {
                
                AuditLog = this.AuditLog,
                EmailAction = EmailAction,
                Config = this.Config,
                Attribute = this.Attribute,
                GridCommonName = this.Path,
                Tag = new Binding() { Path = new PropertyPath(this.Path) }
            };

            // Once loaded, Height is reset to NaN, so the control then sizes to its content.
            ctl.Loaded += (s, e) =>
            {
                ctl.Height = double.NaN;
            };

            ctl.IsRequired = this.IsRequired;

            // This binding has no Source, so it resolves against DataContext. That is set to ctl
            // itself at the end of this method, which ties IsValidProperty two-way to
            // ctl.IsValidLocal.
            Binding b = new Binding();
            b.Mode = BindingMode.TwoWay;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            b.Path = new PropertyPath(nameof(ctl.IsValidLocal));
            b.ValidatesOnDataErrors = true;
            b.NotifyOnValidationError = true;
            b.ValidatesOnExceptions = true;
            b.ValidatesOnNotifyDataErrors = true;
            ctl.SetBinding(EmbeddedGrid.IsValidProperty, b);

            // set style

            if (!string.IsNullOrEmpty(this.StyleName))
            {
                // The looked-up resource goes onto the control as it is. The inner grid gets it
                // only if it is a Style with no TargetType or a TargetType matching the grid.
                dynamic style = form.TryFindResource(this.StyleName);
                ctl.Style = style;
                Style gridStyle = style as Style;
                if (gridStyle != null && (gridStyle.TargetType == null || gridStyle.TargetType.IsInstanceOfType(ctl.grid)))
                    ctl.grid.Style = style;
            }




            // Accepted attributes in column order; the repeater form builds its columns from this
            // list.
            List<ExtraAttributeDefinition> columnAttributes = new List<ExtraAttributeDefinition>();

            // Template row with one entry per accepted attribute name, keyed case-insensitively.
            // It becomes the first row of Data and is the fallback source in
            // Grid_SelectionChanged.
            IDictionary<string, object> expando = new CaseInsensitiveExpando();
            // The stored index is i, the position in Config.Columns, counting skipped columns. If
            // a skipped column precedes the sort column, it therefore differs from the grid column
            // index.
            Config.SortColumnIndex = -1; // none

            for (int i = 0; i < Config.Columns.Count; i++)
            {
                var col = Config.Columns[i];

                var attr = Attributes.GetByName(col.CommonName);
                // An unknown attribute is reported and skipped, leaving no grid column and no row
                // key.
                if (attr == null)
                {
                    Stuff.Error(string.Format(Localization.ExtraAttributes_Error_CannotFindAttribute, col.CommonName));
                    continue;
                }

                // A grid cannot nest inside a grid, so such a column is reported and dropped.
                if (attr.Format == ExtraAttributeFormat.Grid.ToString()) 
                {
                    Stuff.Error("Grid " + this.Attribute.Name + " cannot contain another Grid!");
                    continue;
                }
                   
              


                // Email-format column names are collected on the control.
                if (attr.Format == ExtraAttributeFormat.Email.ToString())
                    this.ctl.EmailColumns.Add(attr.Name);

                // This changes the shared definition in Attributes, so checkbox columns start with
                // a null value in the seed row.
                if (attr.Format==ExtraAttributeFormat.Boolean_Checkbox.ToString()) { 
                
                attr.Value = null;
                }

                 

                // IDictionary.Add is specified to throw on an existing key, so two columns naming
                // the same attribute (ignoring case) would stop the loop here.
                expando.Add(attr.Name, attr.Value);
                

                var tpl = GetTemplateColumn(IsReadonly, col.Visible, attr,ctl.repeaterForm);

                // Only a positive configured width is applied; zero or negative widths leave the
                // column's default.
                if (col.Width > 0)
                    tpl.Width = new DataGridLength(col.Width);

                ctl.grid.Columns.Add(tpl);
                columnAttributes.Add(attr);


                // Compared ignoring case; if several columns match, the last one wins.
                if (col.CommonName.Equals(Config.SortColumn, StringComparison.OrdinalIgnoreCase))
                    Config.SortColumnIndex = i;
            }

            // Data starts with exactly one row, the seed built above.
            Data.Add(expando);

            ctl.grid.ItemsSource = Data;


            // Null if the form's data context is not this dictionary type; the handlers below
            // write into whatever is captured here.
            var dictionary = form.DataContext as ObservableDictionary<string, object>;
            // The handlers are attached only after LoadDataWork returns, so changes made while
            // loading do not write back to the dictionary.
            Task.Run(() =>
            {
                ctl.LoadDataWork();

                // The handler captures the seed row and the dictionary, passing them on to
                // Grid_SelectionChanged.
                ctl.grid.SelectionChanged += (s, e) => Grid_SelectionChanged(s, expando, dictionary);
              
               
                // Only editable grids push Data back when a row edit ends or the grid loses focus.
                if (!IsReadonly)
                {
                   
                  ctl.grid.RowEditEnding += (s, e) =>
                    {
                            // Storing Data under Path hands the live collection to the form.
                            // Clearing IsValidLocal then flows through the TwoWay binding to
                            // IsValidProperty.
                            dictionary[this.Path] = Data;
                            ctl.IsValidLocal = false;
                    };

                  ctl.grid.LostFocus += (s, e) =>
                   {
                      
                            dictionary[this.Path] = Data;
                            ctl.IsValidLocal = false;
                       
                   };

                
                }

                ((INotifyCollectionChanged)this.ctl.grid.Items).CollectionChanged += (s, e) => Grid_Items_CollectionChanged(e, dictionary);
            });



            // The repeater form is set up inside a suspension scope, so its column maker, items
            // and form maker are all in place before generation resumes on dispose.
            using (new SuspendFormGeneration(ctl.repeaterForm))
            {
                var col = ViewModel.GetColumnCollection(columnAttributes);
                ctl.repeaterForm.ColumnMaker = col;
                ctl.repeaterForm.ItemsSource = Data;
                // Read after ItemsSource is set, so it is the view over Data.
                this._view = ctl.repeaterForm.View;

                ctl.repeaterForm.FormMaker = Form.FormMaker(null);
            }
            // Needed for the IsValidLocal binding above to find its source.
            ctl.DataContext = ctl;
            return (ctl);
        }

        /// <summary>
        /// In read-only mode, ViewModel property-changed notifications are suspended around the
        /// value copying and turned back on at the end. In edit mode, Data is stored under Path,
        /// the repeater view moves to the selected row and its form is rebuilt. With no selection,
        /// SelectedIndex is -1, which passes the count check, so MoveCurrentToPosition(-1) puts the
        /// view before its first item.
        /// </summary>
        private void Grid_SelectionChanged(object s, IDictionary<string, object> expando, ObservableDictionary<string, object> dictionary)
        {

            var grid = s as DataGrid;
            if (IsReadonly)
            {
                ViewModel.suspendPropertyChanged = true;
            }
            else
            { 
                dictionary[Path] = Data;
                if (grid.SelectedIndex< ((ListCollectionView)_view).Count)
                {
                    _view.MoveCurrentToPosition(grid.SelectedIndex);
                    this.ctl.repeaterForm.MakeForm(true);
                }
            }

            // refresh positions
            if (grid.SelectedItem==null) 
            {
                foreach (GridEditorControl.GridColumn c in Config.Columns)
                    dictionary[c.CommonName] = null;
            }
            else
            {
                // For each seed-row key, the selected row's value is copied if it has the key;
                // otherwise the seed value is used. For example, if a row lacks "Status",
                // dictionary["Status"] gets the seed row's "Status".
                if (grid.SelectedIndex < Data.Count)
                {
                    var current = grid.SelectedItem as IDictionary<string, object>;
                    foreach (var key in expando.Keys)
                    {
                        if (!current.TryGetValue(key, out var val))
                            val = expando[key];

                        dictionary[key] = val;
                    }
                }
            }
          
            if (IsReadonly)
            {
                ViewModel.suspendPropertyChanged = false;
            }


        }
        

        /// <summary>
        /// Does nothing while ctl.SuspendCollectionChanged is set. Otherwise it logs the action,
        /// republishes Data under Path and clears IsValidLocal.
        /// </summary>
        private void Grid_Items_CollectionChanged(NotifyCollectionChangedEventArgs e, ObservableDictionary<string, object> dictionary)
        {
            if (!ctl.SuspendCollectionChanged)
            {
                _log.DebugFunc(() => $"GridEditorControl.CollectionChanged: {e.Action.ToStringEx()}");
                dictionary[this.Path] = Data;
                ctl.IsValidLocal = false;
            }
        }

       

        /// <summary>
        /// Every column gets a header from the display name and sorts and copies by attr.Name. The
        /// cell template depends on attr.Format. An editing template is added only for editable
        /// grids, and ImageBasedValue columns get null there.
        /// </summary>
        private DataGridTemplateColumn GetTemplateColumn(bool gridIsReadOnly, bool colIsVisible, ExtraAttributeDefinition attr,ItemForm form)
        {
            DataGridTemplateColumn tpl = new DataGridTemplateColumn();

            tpl.Visibility = colIsVisible ? Visibility.Visible : Visibility.Collapsed;
            tpl.Header = attr.GetDisplayName();
            tpl.SortMemberPath = attr.Name;
           tpl.CanUserSort=true;
            tpl.ClipboardContentBinding = new Binding(attr.Name);

            // b is a one-way binding to the attribute name; only the plain-text branch at the end
            // uses it.
            var dt = TemplateGenerator.CreateDataTemplate(() =>
            {
                Binding b = new Binding(attr.Name);
                b.Mode = BindingMode.OneWay;

                FrameworkElement result;
                // Boolean formats reuse the attribute's own editor control, centred, and it takes
                // clicks only when the grid is editable.
                if (attr.Format.Equals(ExtraAttributeFormat.Boolean_Checkbox.ToString()) ||
                    attr.Format.Equals(ExtraAttributeFormat.Boolean_Toggle.ToString()))
                {
                    result = ViewModel.getCreateControlFactory(attr).Invoke(attr, attr.Name, attr.Name).CreateControl(form);
                    result.VerticalAlignment = VerticalAlignment.Center;
                    result.HorizontalAlignment = HorizontalAlignment.Center;
                    result.IsHitTestVisible = !gridIsReadOnly;
                }
                else if (attr.Format.Equals(ExtraAttributeFormat.List_Combo.ToString()))
                {
                    // This sets IsReadonly on the shared definition before the combo is created
                    // from it.
                    attr.IsReadonly = (gridIsReadOnly);
                    var c = ViewModel.getCreateControlFactory(attr).Invoke(attr, attr.Name, attr.Name).CreateControl(form);

                    // The combo stays in the tree but Hidden, while a TextBlock shows its
                    // selection. On each LayoutUpdated the text is rebuilt, e.g. selected values
                    // "A" and "B" show as "A, B".
                    if (c is XamComboEditor combo)
                    {
                        Grid grd = new Grid();
                        combo.Visibility = Visibility.Hidden;
                        grd.Children.Add(combo);

                        TextBlock txt = new TextBlock();
                        txt.TextTrimming = TextTrimming.CharacterEllipsis;
                        txt.Margin = new Thickness(4.0, 0.0, 0.0, 0.0);
                        txt.VerticalAlignment = VerticalAlignment.Center;
                        txt.HorizontalAlignment = HorizontalAlignment.Left;
                        grd.Children.Add(txt);


                        combo.LayoutUpdated += (s, e) =>
                        {
                            List<string> list = new List<string>();

                            // List combo items are KeyValuePair<string, string>, and the Value
                            // part is what gets shown.
                            if (combo.AllowMultipleSelection)
                            {
                                foreach (KeyValuePair<string, string> item in combo.SelectedItems)
                                        list.Add(item.Value);
                            }
                            else if (combo.SelectedItem != null)
                            {
                                var val = (KeyValuePair<string, string>)combo.SelectedItem;
                                list.Add(val.Value);
                            }

                            txt.Text = list.ToStringJoin(", ");
                        };


                        result = grd; 
                    }
                    else
                    {
                        result = (FrameworkElement)c;
                        result.VerticalAlignment = VerticalAlignment.Center;
                        result.HorizontalAlignment = HorizontalAlignment.Left;
                        result.IsHitTestVisible = !gridIsReadOnly;
                    }
                }
                else if (attr.Format.Equals(ExtraAttributeFormat.Lookup_Combo.ToString()))
                {
                    // Same pattern as the list combo, but the selected items are LookupValueVisual
                    // and their Value is shown.
                    attr.IsReadonly=(gridIsReadOnly);
                    var c = ViewModel.getCreateControlFactory(attr).Invoke(attr, attr.Name, attr.Name).CreateControl(form);

                    if (c is XamComboEditor combo)
                    {
                        Grid grd = new Grid();
                        combo.Visibility = Visibility.Hidden;
                        grd.Children.Add(combo);

                        TextBlock txt = new TextBlock();
                        txt.TextTrimming = TextTrimming.CharacterEllipsis;
                        txt.Margin = new Thickness(4.0, 0.0, 0.0, 0.0);
                        txt.VerticalAlignment = VerticalAlignment.Center;
                        txt.HorizontalAlignment = HorizontalAlignment.Left;
                        grd.Children.Add(txt);


                        combo.LayoutUpdated += (s, e) => 
                        { 
                            List<string> list = new List<string>();

                            if (combo.AllowMultipleSelection)
                            {
                                for (int i = 0; i < combo.SelectedItems.Count; i++)
                                   list.Add(((LookupComboEditorControl.LookupValueVisual)combo.SelectedItems[i]).Value);
                            }
                            else if (combo.SelectedItem != null)
                            {
                                var val = (LookupComboEditorControl.LookupValueVisual)combo.SelectedItem;     
                                list.Add(val.Value);
                            }

                            txt.Text = list.ToStringJoin(", ");
                        };


                        result = grd;
                    }
                    else
                    {
                        result = (FrameworkElement)c;
                        result.VerticalAlignment = VerticalAlignment.Center;
                        result.HorizontalAlignment = HorizontalAlignment.Left;
                        result.IsHitTestVisible=!gridIsReadOnly;
                    }
                }
                else if (attr.Format == ExtraAttributeFormat.ImageBasedValue.ToString())
                {
                    Image img = new Image();

                    // If FormatParam holds exactly one brace token, the image binds to that
                    // property through the converter, which gets the full FormatParam. Otherwise a
                    // single image is loaded from FormatParam; on failure the error is reported
                    // and the Image stays empty.
                    var tokens = Tokenizer.GetTokens(attr.FormatParam, '{', '}');
                    if (tokens.Count == 1)
                    {
                        Binding bImage = new Binding(tokens.First());
                        bImage.Mode = BindingMode.OneWay;
                        bImage.ConverterParameter = attr.FormatParam;
                        bImage.Converter = new ImageBasedValueConverter(this._provider, this._imageUtils, false);
                        img.SetBinding(Image.SourceProperty, bImage);
                    }
                    else
                    {
                        try
                        {
                            img.Source = (System.Windows.Media.ImageSource)_imageUtils.GetImage(attr.FormatParam, 0, 0, false).Image;
                        }
                        catch (Exception ex)
                        {
                            Stuff.Error(string.Format(Localization.ExtraAttributes_Error_LoadImage, ex.Message), ex);
                        }
                    }

                    result = img;
                }
                else if(attr.Format==ExtraAttributeFormat.Link.ToString())
                {
                    // Links always take clicks, even when the grid is read-only, so they can be
                    // followed.
                    result = ViewModel.getCreateControlFactory(attr).Invoke(attr, attr.Name, attr.Name).CreateControl(form);
                    result.VerticalAlignment = VerticalAlignment.Center;
                    result.Margin = new Thickness(4.0, 0.0, 0.0, 0.0);
                    result.IsHitTestVisible = true;
                }
                else
                {
                    // Any other format is shown as one-way, ellipsis-trimmed text.
                    TextBlock txt = new TextBlock();

                    txt.TextTrimming = TextTrimming.CharacterEllipsis;
                    txt.Margin = new Thickness(4.0, 0.0, 0.0, 0.0);
                    txt.VerticalAlignment = VerticalAlignment.Center;

                    // Dates use the format from a DateEditorControlConfig if there is one,
                    // otherwise FormatParam.
                    if (attr.Format == ExtraAttributeFormat.Date.ToString())
                    {
                        var cfg = attr.Config as DateEditorControl.DateEditorControlConfig;
                        if (cfg != null)
                            b.StringFormat = DateEditorControl.ToFormatString(cfg.DateTimeFormat);
                        else
                            b.StringFormat = attr.FormatParam;
                    }

                    txt.SetBinding(TextBlock.TextProperty, b);

                    result = txt;
                }

                return (result);
            });

            tpl.CellTemplate = dt;

            if (!gridIsReadOnly)
            {
                // ImageBasedValue columns get a null editing template, so they keep their display
                // template while editing.
                var editDt = attr.Format == ExtraAttributeFormat.ImageBasedValue.ToString() ?
                    null :
                    TemplateGenerator.CreateDataTemplate(() =>
                    {
                        // Each template instance creates a new editor from the attribute's
                        // factory.
                        var result = ViewModel.getCreateControlFactory(attr).Invoke(attr, attr.Name, attr.Name).CreateControl(form); ;

                        result.VerticalAlignment = VerticalAlignment.Center;

                        if(attr.Format == ExtraAttributeFormat.Link.ToString())
                        {
                            result.VerticalAlignment = VerticalAlignment.Center;
                            result.Margin = new Thickness(5.0, 5.0, 0.0, 0.0);
                            result.IsHitTestVisible = true;
                        }

                        // Checkboxes are centred. Combos open their dropdown on load. Date editors
                        // stay in edit mode and open their dropdown. Anything else that is a
                        // Control takes focus on load, so input goes straight into the cell.
                        if (result is CheckBox checkBox)
                        {
                            checkBox.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        else
                        {
                            if (result is XamComboEditor combo)
                            {
                                combo.Loaded += (s, e) =>
                                {
                                    (s as XamComboEditor).IsDropDownOpen = true;
                                };
                            }
                            else if (result is XamDateTimeEditor dateEditor)
                            {
                                dateEditor.IsAlwaysInEditMode = true;
                                dateEditor.Loaded += (s, e) =>
                                {
                                    (s as XamDateTimeEditor).IsDropDownOpen = true;
                                };

                            }
                            else
                            {
                                result.Loaded += (s, e) =>
                                {
                                    if (s is Control ctl1)
                                        ctl1.Focus();
                                };
                            }
                        }

                        return (result);
                    });

                tpl.CellEditingTemplate = editDt;
            }

            return (tpl);
        }


    }
}
