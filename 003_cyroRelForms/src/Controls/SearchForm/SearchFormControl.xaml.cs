/*
 * Renders a search form from the SearchFormViewModel held by its ShowSearchFormViewModel data
 * context, and rebuilds it when the context changes or raises a change for SearchForm. CreateForm
 * picks a form maker from the layout string. It turns the attribute list into an ExpandoObject
 * keyed by field common name, and registers a column factory for each key so every field is drawn
 * as a SearchFormAttributeControl bound to its attribute view model. The finished ItemForm is
 * published through the SearchFormItemForm dependency property. Loaded and Unloaded are forwarded
 * to the view model, and each new instance replaces the static Instance.
 */
using Curion.WPF.Controls.Form;
using cyroRel.Forms.ViewModel;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Serilog;
using System.Collections.Generic;
using System;
using Curion.WPF.Controls;
using System.ComponentModel;
using System.Dynamic;
using static cyroRel.Forms.Controls.SearchForm.SearchFormControl;
using cyroRel.Forms.Controls.Search;

namespace cyroRel.Forms.Controls.SearchForm
{
    /// <summary>
    /// Interaction logic for SearchFormControl.xaml
    /// </summary>
    public partial class SearchFormControl : UserControl
    {
        private static readonly Serilog.ILogger _log = Log.ForContext<SearchFormControl>();

        /// <summary>
        /// Column factory for one search-form attribute; its size, style and flags start from the
        /// ComboBox column defaults in mGlobal.Defaults and can be changed before CreateControl is
        /// called.
        /// </summary>
        public class SearchFormAttributeColumnFactory : BaseColumnFactory
        {
            public SearchFormAttributeColumnFactory()
            {
                StyleName = mGlobal.Defaults["Form.Column.ComboBox.StyleName"] as string;
                Height = (double)mGlobal.Defaults["Form.Column.ComboBox.Height"];
                Width = (int)mGlobal.Defaults["Form.Column.ComboBox.Width"];
                SuppressHeading = (bool)mGlobal.Defaults["Form.Column.ComboBox.SuppressHeading"];
                Stretch = (bool)mGlobal.Defaults["Form.Column.ComboBox.Stretch"];
                IsRequired = (bool)mGlobal.Defaults["Form.Column.ComboBox.IsRequired"];
                IsReadonly = (bool)mGlobal.Defaults["Form.Column.ComboBox.IsReadonly"];
            }

            public override FrameworkElement CreateControl(ItemForm form)
            {
                var theControl = new SearchFormAttributeControl();
                var fwEl = ((FrameworkElement)theControl);

                // Two-way binding on DataContext with no explicit source, so it resolves against
                // the inherited data context; with an empty Path the control receives that whole
                // context instead of one property of it.
                var binding = new Binding()
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                if (!string.IsNullOrEmpty(Path))
                    binding.Path = new PropertyPath(Path);
                
                fwEl.SetBinding(FrameworkElement.DataContextProperty, binding);

                if (form.ShowTooltips)
                    fwEl.ToolTip = Header;

                // A read-only flag on either the column or the whole form disables hit testing,
                // tab focus and the control itself.
                if (IsReadonly || form.IsReadOnly)
                {
                    theControl.IsHitTestVisible = false;
                    theControl.IsTabStop = false;
                    theControl.IsEnabled = false;
                }

                if (! string.IsNullOrEmpty(StyleName))
                {
                    // TryFindResource returns null when the key is missing, which leaves the
                    // control with its default style.
                    var style = form.TryFindResource(StyleName) as Style;
                    fwEl.Style = style;
                }

                // These are local values, so they take precedence over any setters in the style
                // assigned above.
                fwEl.HorizontalAlignment = HorizontalAlignment.Left;
                fwEl.Width = Width;
                fwEl.MaxWidth = MaxWidth;
                fwEl.Height = Height;

                return fwEl;
            }
        }

        public static SearchFormControl Instance { get; private set; }

        /// <summary>
        /// An empty or null layout gives the simple maker; text starting with "&lt;layout&gt;" in
        /// any casing, for example "&lt;LAYOUT&gt;…", gives the XML maker; any other text is handed
        /// to the CSV maker.
        /// </summary>
        public static IMakeForm FormMaker(string layout = null)
        {
            if (string.IsNullOrEmpty(layout))
                return new MakeSimpleForm();

            if(layout.StartsWith("<layout>", StringComparison.InvariantCultureIgnoreCase))
                return new MakeXmlForm() { LayoutXML = layout };
            return new MakeCsvForm() { LayoutText = layout };
        }

        public ItemForm SearchFormItemForm
        {
            get
            {
                return (ItemForm)GetValue(SearchFormItemFormProperty);
            }
            set
            {
                SetValue(SearchFormItemFormProperty, value);
            }
        }

        /// <summary>
        /// Holds the last successfully built form; it stays null until CreateForm first succeeds.
        /// </summary>
        public static DependencyProperty SearchFormItemFormProperty =
            DependencyProperty.Register("SearchFormItemForm", typeof(ItemForm), typeof(SearchFormControl), new PropertyMetadata(null));

        ResourceDictionary _resources;

        public SearchFormControl()
        {
            InitializeComponent();
            DataContextChanged += SearchFormControl_DataContextChanged;

            // Loaded once per control; CreateForm takes the header text box style from this
            // dictionary.
            _resources = new ResourceDictionary() { Source = new Uri("pack://application:,,,/cyroRel.Forms;Component/Resources/CommonResources.xaml", UriKind.RelativeOrAbsolute) };

            Loaded += SearchFormControl_Loaded;
            Unloaded += SearchFormControl_Unloaded;

            Instance = this;
        }

        private void SearchFormControl_Loaded(object sender, RoutedEventArgs e)
        {
            Context.OnLoad();
        }

        private void SearchFormControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Context.OnUnload();
        }

        public ShowSearchFormViewModel Context
        {
            get { return this.DataContext as ShowSearchFormViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Runs on the dispatcher, subscribes to the new context's change notifications and builds
        /// the form at once if a SearchForm is already present.
        /// </summary>
        void SearchFormControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                if (Context == null)
                    return;

                Context.PropertyChanged += Context_PropertyChanged;

                if (Context.SearchForm != null)
                    CreateForm(Context.SearchForm);
            });
        }
 
        /// <summary>
        /// Only a change of "SearchForm" to a non-null value triggers a rebuild; a null value keeps
        /// the previous form on screen.
        /// </summary>
        void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                if (e.PropertyName == "SearchForm")
                    if (Context.SearchForm != null)
                        CreateForm(Context.SearchForm);
            });
        }

        private void CreateForm(SearchFormViewModel form)
        {
            try
            {
                using (new ContextDefaults())
                {
                    var tmpItemForm = new ItemForm();
                    using (new SuspendFormGeneration(tmpItemForm))
                    {

                        // A LabelWidth of 0 keeps the current global header width default.
                        if (form.LabelWidth != 0)
                        {
                            mGlobal.Defaults["Form.Column.SimpleHeader.Width"] = form.LabelWidth;
                        }

                        tmpItemForm.HeaderMaker = new MakeSimpleHeader();

                        tmpItemForm.FormMaker = FormMaker(form.Layout);

                        var colMaker = new MakeSimpleColumns();

                        var headerTextbox = mSupport.StringTitle(form.Header, TextAlignment.Left);
                        // ResourceDictionary returns null for a missing key, leaving the title
                        // unstyled.
                        headerTextbox.Style = _resources["SearchFormHeaderTextBoxStyle"] as Style;

                        if (!form.SuppressTitle)
                            tmpItemForm.Title = headerTextbox;

                        tmpItemForm.ColumnMaker = colMaker;

                        // GetObject fills colMaker's exception map, and that has to happen before
                        // MakeForm so each attribute key gets the attribute factory instead of a
                        // generic column.
                        tmpItemForm.DataContext = GetObject(colMaker, form.Attributes);
                        tmpItemForm.HorizontalAlignment = HorizontalAlignment.Left;
                        tmpItemForm.VerticalAlignment = VerticalAlignment.Top;
                        tmpItemForm.MakeForm(true);
                    }

                    // Assigned only after the suspension scope has closed, so bindings see the
                    // completed form; if anything above throws, the previous form stays and the
                    // error path below runs.
                    SearchFormItemForm = tmpItemForm;
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex, "Cannot render form");
                CommonService.MessageBoxHelper.ShowFailure("Cannot render form!");

            }
        }

        /// <summary>
        /// Each attribute becomes an Expando property named by its FieldCommonName whose value is
        /// the attribute view model itself. The same name maps to that attribute's factory. A
        /// duplicate FieldCommonName makes the Expando Add throw, which CreateForm reports as a
        /// render failure.
        /// </summary>
        public static object GetObject(MakeSimpleColumns cfact, List<SearchFormAttributeViewModel> attributeList)
        {
            IDictionary<string, object> attributes = new ExpandoObject();

            foreach (SearchFormAttributeViewModel attribute in attributeList)
            {
                attributes.Add(attribute.FieldCommonName, attribute);
                cfact.ColumnMapperExceptions.Add(attribute.FieldCommonName, CreateSearchFormAttributeFactory(attribute));
            }

            return attributes;
        }

        /// <summary>
        /// Each call of the returned delegate creates a new factory whose Path comes from
        /// mSupport.GetPath; the header argument is ignored in favour of the attribute's own
        /// Header, with null becoming an empty string.
        /// </summary>
        public static CreateControl CreateSearchFormAttributeFactory(SearchFormAttributeViewModel attribute)
        {
            return (obj, header, propName) => new SearchFormAttributeColumnFactory()
            {
                Path = mSupport.GetPath(obj, propName),
                Header = attribute.Header ?? string.Empty
            };
        }
    }
}
