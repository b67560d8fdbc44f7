/*
 * Wraps a search link in a WPF control that exposes its inputs as bindable dependency properties.
 * Each changed value is forwarded into a SearchLinkButtonViewModel that the control creates as the
 * DataContext of its inner grid. The mode, term, replacement text, query JSON and form info each
 * have a change callback that copies the new value to the matching view-model property, where the
 * tooltip and display text are derived. The control's Command starts out as the view model's
 * search command, and LinkToolTip is bound to the view model's ToolTip.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Serilog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.SearchLinkButton
{
    /// <summary>
    /// Interaction logic for SearchLinkButtonControl.xaml
    /// </summary>
    public partial class SearchLinkButtonControl : UserControl
    {
        /// <summary>
        /// WPF calls a change callback only when the value actually changes. So assigning NotSet,
        /// the default, never reaches the view model, whose mode also starts at NotSet. The same
        /// holds for the other properties' defaults.
        /// </summary>
        public static readonly DependencyProperty LinkModeProperty =
            DependencyProperty.Register("LinkMode", typeof(SearchLinkButtonMode), typeof(SearchLinkButtonControl),
                new PropertyMetadata(SearchLinkButtonMode.NotSet, LinkModeChanged));

        /// <summary>
        /// A plain flag with no change callback, so setting it does not touch the view model.
        /// </summary>
        public static readonly DependencyProperty ShowToolTipProperty =
            DependencyProperty.Register("ShowToolTip", typeof(bool),
                typeof(SearchLinkButtonControl), new PropertyMetadata(false));

        public static readonly DependencyProperty SearchTermProperty =
            DependencyProperty.Register("SearchTerm", typeof(string), typeof(SearchLinkButtonControl),
                new PropertyMetadata("", SearchTermChanged));

        /// <summary>
        /// Filled from the view model's ToolTip through the binding created in the constructor,
        /// rather than by callers.
        /// </summary>
        public static readonly DependencyProperty LinkToolTipProperty =
            DependencyProperty.Register("LinkToolTip", typeof(string),
                typeof(SearchLinkButtonControl), new PropertyMetadata(""));

        /// <summary>
        /// Changes arrive as raw text; parsing the JSON into a query happens in the view model.
        /// </summary>
        public static readonly DependencyProperty SearchQueryJsonProperty =
            DependencyProperty.Register("SearchQueryJson", typeof(string),
                typeof(SearchLinkButtonControl), new PropertyMetadata("", SearchQueryJsonChanged));

        public static readonly DependencyProperty TextToReplaceProperty =
            DependencyProperty.Register("TextToReplace", typeof(string), typeof(SearchLinkButtonControl),
                new PropertyMetadata("", TextToReplaceChanged));

        /// <summary>
        /// Set in the constructor to the view model's SearchCommand. A binding or assignment from
        /// outside replaces it.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(SearchLinkButtonControl), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Each static callback casts the owning object back to this control and forwards
        /// e.NewValue to an instance setter on the view model.
        /// </summary>
        private static void TextToReplaceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slbc = d as SearchLinkButtonControl;
            slbc.SetTextToReplace(e.NewValue as string);
        }

        private static void SearchTermChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slbc = d as SearchLinkButtonControl;
            slbc.SetTerm(e.NewValue as string);
        }

        public string SearchTerm
        {
            get => (string) GetValue(SearchTermProperty);
            set { SetValue(SearchTermProperty, value); }
        }

        private static void SearchQueryJsonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slbc = d as SearchLinkButtonControl;
            slbc.SetSearchQueryJson(e.NewValue as string);
        }

        public string SearchQueryJson
        {
            get => (string) GetValue(SearchQueryJsonProperty);
            set { SetValue(SearchQueryJsonProperty, value); }
        }

        public string TextToReplace
        {
            get => (string) GetValue(TextToReplaceProperty);
            set { SetValue(TextToReplaceProperty, value); }
        }

        /// <summary>
        /// NewValue is cast directly to the enum because the property is registered with that type.
        /// </summary>
        private static void LinkModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slbc = d as SearchLinkButtonControl;
            slbc.SetMode((SearchLinkButtonMode) e.NewValue);
        }

        public SearchLinkButtonMode LinkMode
        {
            get => (SearchLinkButtonMode) GetValue(LinkModeProperty);
            set { SetValue(LinkModeProperty, value); }
        }

        public string LinkToolTip
        {
            get => (string) GetValue(LinkToolTipProperty);
            set { SetValue(LinkToolTipProperty, value); }
        }

        public bool ShowToolTip
        {
            get => (bool) GetValue(ShowToolTipProperty);
            set { SetValue(ShowToolTipProperty, value); }
        }

        public static readonly DependencyProperty SearchFormInfoProperty =
            DependencyProperty.Register("SearchFormInfo", typeof(SearchFormInfo),
                typeof(SearchLinkButtonControl), new PropertyMetadata(null, SearchFormInfoChanged));

        public SearchFormInfo SearchFormInfo
        {
            get => (SearchFormInfo)GetValue(SearchFormInfoProperty);
            set => SetValue(SearchFormInfoProperty, value);
        }

        private static void SearchFormInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slbc = d as SearchLinkButtonControl;
            slbc.SetSearchFormInfo(e.NewValue as SearchFormInfo);
        }

        /// <summary>
        /// Every change callback dereferences VM, so the view model has to exist before any
        /// property can change. Creating it first in the constructor ensures that.
        /// </summary>
        public SearchLinkButtonControl()
        {
            InitializeComponent();
            SearchLinkButtonGrid.DataContext = new SearchLinkButtonViewModel();

            Command = VM.SearchCommand;

            // With no mode given, this binding is one-way for a property registered with
            // PropertyMetadata, so tooltip changes flow from the view model into the control.
            var searchLinkButtonCtlBinding = new Binding("ToolTip")
            {
                Source = VM
            };

            SetBinding(LinkToolTipProperty, searchLinkButtonCtlBinding);
        }

        /// <summary>
        /// Reads the grid's DataContext on every access, so VM is null if something replaces it
        /// with another type.
        /// </summary>
        public SearchLinkButtonViewModel VM => SearchLinkButtonGrid.DataContext as SearchLinkButtonViewModel;

        public void SetSearchQueryJson(string searchQueryJson)
        {
            VM.SearchQueryJson = searchQueryJson;
        }

        public void SetMode(SearchLinkButtonMode mode)
        {
            VM.Mode = mode;
        }

        public void SetTextToReplace(string textToReplace)
        {
            VM.TextToReplace = textToReplace;
        }

        private void SetTerm(string term)
        {
            VM.Term = term;
        }

        private void SetSearchFormInfo(SearchFormInfo searchFormInfo)
        {
            VM.SearchFormInfo = searchFormInfo;
        }
    }
}
