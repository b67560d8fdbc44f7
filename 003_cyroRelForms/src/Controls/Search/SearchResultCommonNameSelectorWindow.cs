/*
 * Dialog window for the common-name selector. It gives the view model its own Close(bool?) as the
 * close action and starts loading on first activation. After closing, SearchCommonName holds the
 * chosen field's common name, or null.
 */
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.Search
{
    public partial class SearchResultCommonNameSelectorWindow : Window
    {
        private bool _firstActivated;

        public string SearchCommonName => ViewModel?.SearchCommonName?.FieldCommonName;

        private SearchResultCommonNameSelectorViewModel ViewModel { get; }

        public SearchResultCommonNameSelectorWindow(SearchResultCommonNameSelectorArguments arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException(nameof(arguments));

            InitializeComponent();
            ViewModel = new SearchResultCommonNameSelectorViewModel(arguments, Close, this);
            grid.DataContext = ViewModel;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (!_firstActivated)
            {
                _firstActivated = true;
                // Runs only on the first activation, not each time the window is reactivated. The
                // task is not awaited because OnLoaded handles its own exceptions.
                ViewModel.OnLoaded().ConfigureAwait(false);
            }
        }

        private void Close(bool? result)
        {
            DialogResult = result;
            Close();
        }
    }
}
