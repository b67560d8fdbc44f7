/*
 * Backs a dialog that searches Active Directory groups by partial name across every domain
 * supplied by the hierarchy provider. SearchText gates the search command. The search fills
 * SearchResults, and selecting a result enables OK. OK copies the chosen items into
 * SelectedSearchResults, sets Result and calls CloseWindow, which the hosting window must assign
 * before any button runs. Cancel sets Result to false and closes the same way.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.ADSearch
{
using Resources = cyroRel.Resources;
    public class ADSearchViewModel : ViewModelBase
    {
        public DelegateCommand Button_Search { get; set; }
        public DelegateCommand<object> Button_OK { get; set; }
        public ICommand Button_Cancel { get; set; }

        public bool? Result { get; set; }
        public Action CloseWindow { get; set; }

        #region --- Button_Search ---

        /// <summary>
        /// Runs one search per known domain and merges every hit into one list. When nothing is
        /// found, or the domain list is empty, a localized message names the search text.
        /// </summary>
        public void Button_Search_Excecute()
        {
            string text = SearchText;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // Clears the bound collection in place rather than replacing it, so the view keeps the
            // same instance.
            _searchResults.Clear();
            List<Principal> list = new List<Principal>();
            foreach (string domainname in _searchDomains)
            {
                list.AddRange(SearchPrincipal(text, domainname));
            }

            if (list.Count() > 0)
            {
                foreach (Principal group in list)
                {
                    _searchResults.Add(group);
                }
            }
            else
            {
                MessageBox.Show(string.Format(Resources.Localization.ADSearch_Message_NoSearchResult, text));
            }
        }

        private List<Principal> SearchPrincipal(string text, string domainname)
        {
            // Binds to the domain, using a container path derived from its DNS name, for example
            // "sales.example.org" becomes "DC=sales,DC=example,DC=org".
            PrincipalContext principalContext = new PrincipalContext(ContextType.Domain, domainname, GetLdapContainer(domainname));
            PrincipalSearcher principalSearcher = new PrincipalSearcher();
            var groupPrincipal = new GroupPrincipal(principalContext);
            // The wildcards make this a substring match on group names only; with "fin", a group
            // called "Finance" can match.
            groupPrincipal.Name = string.Format("*{0}*", text);
            principalSearcher.QueryFilter = groupPrincipal;
            var searchResult = principalSearcher.FindAll();
            List<Principal> result = new List<Principal>();
            foreach (var c in searchResult)
            {
                result.Add(c);
            }
            return result;
        }

        public static string GetLdapContainer(string domainName)
        {
            bool firstPart = true;
            StringBuilder sb = new StringBuilder();
            foreach (string bit in domainName.Split('.'))
            {
                if (firstPart)
                {
                    sb.Append("DC=");
                    firstPart = false;
                }
                else
                {
                    sb.Append(",DC=");
                }
                sb.Append(bit);
            }

            return sb.ToString();
        }

        public bool Button_Search_CanExecute()
        {
            if (String.IsNullOrEmpty(_searchText))
                return false;

            return true;
        }

        #endregion

        #region --- Button_OK ---

        public void Button_OK_Execute(object o)
        {
            // If the argument is not an enumerable, the previous SelectedSearchResults stays as it
            // was, which is null on first use. Any element that is not a Principal makes Cast
            // throw during ToArray.
            IEnumerable<object> groups = o as IEnumerable<object>;

            if (groups != null)
            {
                _selectedSearchResults = groups.Cast<Principal>().ToArray();
            }

            Result = true;
            CloseWindow.Invoke();
        }

        public bool Button_OK_CanExecute(object SelectedItems)
        {
            // Enablement depends on the single SelectedSearchResult property, not on the
            // SelectedItems argument.
            if(_selectedSearchResult != null)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region --- Button_Cancel ---

        public void Button_Cancel_Excecute()
        {
            Result = false;
            CloseWindow.Invoke();
        }

        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        #endregion

        #region --- SearchText ---

        string _searchText;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                SetProperty(ref _searchText, value);
                // Re-queries Button_Search_CanExecute so the search button enables as soon as text
                // is typed.
                Button_Search.RaiseCanExecuteChanged();
            }
        }
        #endregion
        
        #region --- Results ---

        ObservableCollection<Principal> _searchResults;
        public ObservableCollection<Principal> SearchResults
        {
            get { return _searchResults; }
            set
            {
                SetProperty(ref _searchResults, value);
            }
        }

        Principal _selectedSearchResult;
        public Principal SelectedSearchResult
        {
            get { return _selectedSearchResult; }
            set
            {
                SetProperty(ref _selectedSearchResult, value);
                // Re-queries Button_OK_CanExecute whenever the selection changes.
                Button_OK.RaiseCanExecuteChanged();
            }
        }

        Principal[] _selectedSearchResults;
        public Principal[] SelectedSearchResults
        {
            get { return _selectedSearchResults; }
        }

        /// <summary>
        /// Set once in the constructor and never null afterward: it holds either the provider's
        /// domains or an empty list.
        /// </summary>
        private List<string> _searchDomains;
        #endregion

        #region --- Constructor ---
        public ADSearchViewModel()
        {
            Button_Search = new DelegateCommand(Button_Search_Excecute, Button_Search_CanExecute);
            Button_OK = new DelegateCommand<object>(Button_OK_Execute, Button_OK_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Excecute, Button_Cancel_CanExecute);
            _searchResults = new ObservableCollection<Principal>();
       
            // Fetches the domain list synchronously while the view model is built. A non-success
            // result falls back to an empty list, so later searches find nothing.
            GetAdDomainsCompletedEventArgs _adDomainArgs = HierarchyProviderService.Instance.HierarchyProvider.UserGroup_GetAdDomainsEventArgs(null);
            if (_adDomainArgs.Result == HierarchyProviderOperationResult.Success)
            {
                _searchDomains = _adDomainArgs.Domains;
            }
            else
                _searchDomains = new List<string>();
        }


        #endregion
    }
}
