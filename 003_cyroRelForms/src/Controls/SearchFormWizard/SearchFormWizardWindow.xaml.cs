/*
 * Hosts the search form wizard. The constructor builds a view model from a field fetcher over the
 * shared hierarchy provider, the shared localization cache, the form config and an optional
 * existing form. It also passes a callback that closes the window. The view model becomes the
 * DataContext only if that callback did not run during construction. Closing the window disposes
 * the bound view model.
 */
using System;
using System.Windows;
using Nornenia.Unify.Common;
using Serilog;
using SDK=Nornenia.Unify.Common;
using Infragistics.Controls.Editors;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    using SearchForm = Nornenia.Unify.Common.SearchForm;
    public partial class SearchFormWizardWindow : Window
    {
        private static readonly ILogger _log = Log.ForContext<SearchFormWizardWindow>();
        /// <summary>
        /// Created on first access with a one-hour TimeSpan and then shared by every window; it is
        /// never reset.
        /// </summary>
        private static ILocalizationCache _localizationCache;
        public bool IsClosed { get; private set; }
        private SearchFormWizardViewModel ViewModel { get => DataContext as SearchFormWizardViewModel; set => DataContext = value; }

        private static ILocalizationCache LocalizationCache
        {
            get
            {
                if (_localizationCache == null)
                {
                    _localizationCache = new LocalizationCache(HierarchyProviderService.Instance.HierarchyProvider, TimeSpan.FromHours(1));
                }
                return _localizationCache;
            }
        }

        public SearchFormWizardWindow(SearchFormConfig config, SearchForm form = null)
        {
            IsClosed = false;
            InitializeComponent();
            var formFieldsFetcher = new FormFieldsFetcher(HierarchyProviderService.Instance.HierarchyProvider, _log);
            // The callback sets IsClosed before Close so the constructor can tell whether the view
            // model closed the window while it was being built.
            var vm = new SearchFormWizardViewModel(_log, formFieldsFetcher, () =>
            {
                IsClosed = true;
                Close();
            }, this, LocalizationCache, config, form);
            // If the window was already closed, the view model never becomes the DataContext, so
            // it is disposed here instead.
            if (!IsClosed)
                ViewModel = vm;
            else
                vm.Dispose();
        }

        protected override void OnClosed(EventArgs e)
        {
            ViewModel?.Dispose();
            base.OnClosed(e);
        }
    }
}
