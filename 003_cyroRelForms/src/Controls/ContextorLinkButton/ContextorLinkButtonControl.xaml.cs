/*
 * Wraps a link-style button that starts a category search. The CategoryTerm, ValueTerm and
 * SearchParam dependency properties each forward changes through a static callback into a
 * ContextorLinkButtonViewModel, which lives as the DataContext of the inner
 * ContextorLinkButtonGrid. The constructor creates that view model, copies its SearchCommand into
 * Command, and binds LinkToolTip to the view model's ToolTip so the text computed there flows back
 * out to whoever reads LinkToolTip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.ContextorLinkButton
{
    /// <summary>
    /// Interaction logic for ContextorLinkButtonControl.xaml
    /// </summary>
    public partial class ContextorLinkButtonControl : UserControl
    {
        #region Properties
        /// <summary>
        /// WPF does not run the change callback for the default value, so the view model's
        /// CategoryTerm stays null, and its tooltip empty, until a value is actually assigned here.
        /// </summary>
        public static readonly DependencyProperty CategoryTermProperty = DependencyProperty.Register("CategoryTerm", typeof(string), typeof(ContextorLinkButtonControl),
                                                                                    new PropertyMetadata(string.Empty, new PropertyChangedCallback(categoryTermChanged)));
        public static readonly DependencyProperty ValueTermProperty = DependencyProperty.Register("ValueTerm", typeof(string), typeof(ContextorLinkButtonControl),
                                                                                    new PropertyMetadata(string.Empty, new PropertyChangedCallback(valueTermChanged)));
        /// <summary>
        /// No change callback: the constructor fills this with the view model's command, and it is
        /// what the button in the template invokes.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ContextorLinkButtonControl),
                                                                                    new PropertyMetadata(null));

        public static readonly DependencyProperty ShowToolTipProperty = DependencyProperty.Register("ShowToolTip", typeof(bool), typeof(ContextorLinkButtonControl),
                                                                                                            new PropertyMetadata(false));
        /// <summary>
        /// Filled by the binding created in the constructor rather than set directly.
        /// </summary>
        public static readonly DependencyProperty LinkToolTipProperty = DependencyProperty.Register("LinkToolTip", typeof(string), typeof(ContextorLinkButtonControl),
                                                                                    new PropertyMetadata(string.Empty));

        //Für künftige KategorienSuchen
        public static readonly DependencyProperty SearchParamProperty = DependencyProperty.Register("SearchParam", typeof(Nornenia.Unify.Common.Search.SearchParam), typeof(ContextorLinkButtonControl),
                                                                                    new PropertyMetadata(null, new PropertyChangedCallback(searchParamChanged)));

        /// <summary>
        /// The cast relies on the property being registered with this control as owner; clearing
        /// the property arrives here as a null NewValue and is passed on as null.
        /// </summary>
        static void valueTermChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ContextorLinkButtonControl).SetValueTerm(e.NewValue as string);
        }

        static void categoryTermChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ContextorLinkButtonControl).SetCategoryTerm(e.NewValue as string);
        }

        /// <summary>
        /// Same forwarding pattern as the term callbacks, so a SearchParam set in XAML or by
        /// binding reaches the view model.
        /// </summary>
        static void searchParamChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ContextorLinkButtonControl).SetSearchParam(e.NewValue as Nornenia.Unify.Common.Search.SearchParam);
        }

        public string CategoryTerm
        {
            get { return (string)GetValue(CategoryTermProperty); }
            set { SetValue(CategoryTermProperty, value); }
        }

        public string ValueTerm
        {
            get { return (string)GetValue(ValueTermProperty); }
            set { SetValue(ValueTermProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string LinkToolTip
        {
            get { return (string)GetValue(LinkToolTipProperty); }
            set { SetValue(LinkToolTipProperty, value); }
        }

        public bool ShowToolTip
        {
            get { return (bool)GetValue(ShowToolTipProperty); }
            set { SetValue(ShowToolTipProperty, value); }
        }

        public Nornenia.Unify.Common.Search.SearchParam SearchParam
        {
            get { return (Nornenia.Unify.Common.Search.SearchParam)GetValue(SearchParamProperty); }
            set { SetValue(SearchParamProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because the VM setter writes to
        /// ContextorLinkButtonGrid, which exists only after the XAML is loaded.
        /// </summary>
        public ContextorLinkButtonControl()
        {
            InitializeComponent();



            VM = new ContextorLinkButtonViewModel();

            // SearchCommand is created lazily on first access, so this line fixes the one command
            // instance used for the lifetime of this view model.
            Command = VM.SearchCommand;

            //Binding für aktuelles VM ToolTip: z.B. Finde Objekte in Kategorie Fotografen
            Binding bindToolTip = new Binding("ToolTip");
            bindToolTip.Source = VM;
            this.SetBinding(LinkToolTipProperty, bindToolTip);
        }

        #endregion

        #region Get/Set

        /// <summary>
        /// Holds no field of its own; the view model is read back from the grid's DataContext, so
        /// the Set methods below require that DataContext still holds a
        /// ContextorLinkButtonViewModel.
        /// </summary>
        public ContextorLinkButtonViewModel VM
        {
            get
            {
                return ContextorLinkButtonGrid.DataContext as ContextorLinkButtonViewModel;
            }
            set
            {
                ContextorLinkButtonGrid.DataContext = value;
            }
        }

        /// <summary>
        /// The view model recomputes both the truncated display text and the tooltip from this
        /// value.
        /// </summary>
        public void SetValueTerm(string valueTerm)
        {
            VM.ValueTerm = valueTerm;
        }

        public void SetCategoryTerm(string categoryTerm)
        {
            VM.CategoryTerm = categoryTerm;
        }

        /// <summary>
        /// Setter der SearchParam. Ist SearchParam vorhanden, so wird der SearchParam für die Suche verwendet. Ansonsten wird aus den VM Parameter ein SearchParam erzeuegt.
        /// </summary>
        /// <param name="newParam"></param>
        public void SetSearchParam(Nornenia.Unify.Common.Search.SearchParam newParam)
        {
            // Plain assignment in the view model without change notification; the value is only
            // read when the search command runs.
            VM.SearchParam = newParam;
        }

        #endregion

    }
}
