/*
 * Wraps one search form description as a ribbon button. The button label is copied once from the
 * form header, and each instance gets an id from a counter shared by the class. Clicking publishes
 * a request carrying the form id.
 */
using Prism.Mvvm;


using System.Windows.Input;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;


using cyroRel.Forms.Controls.Search;

namespace cyroRel.Forms.ViewModel
{
    public class SearchFormInfoViewModel : ViewModelBase
    {
        public ICommand SearchFormClick { get; set; }

        private const string ribbonButtonPrefix = "UnRibbonButtonSearchFormsItem";
        /// <summary>
        /// Shared by every instance, so ids run 0, 1, 2… in construction order.
        /// </summary>
        private static int _idCount = 0;
        private int _id;
        private SearchFormInfo _info;

        public SearchFormInfoViewModel(SearchFormInfo info)
        {
            _info = info;

            // Copied once; a later change to the header does not reach Name, and a null info
            // throws here.
            Name = info.Header;
            SearchFormClick = new DelegateCommand(SearchFormClick_Execute);

            _id = _idCount++;
        }

        private void SearchFormClick_Execute()
        {
            var payLoad = new SearchFormRequestedEventPayLoad() { FormID = _info.FormID };
            _eventAggregator.GetEvent<SearchFormRequestedEvent>().Publish(payLoad);           
        }

        public string Name { get; set; }

        public string XMLID
        {
            get
            {
                return ribbonButtonPrefix + _id.ToString();
            }
        }

        public string GetXML()
        {
            // Only Name is HTML-encoded; the id is the prefix plus an integer, so it holds no
            // characters that need escaping.
            return "<button id=\"" + XMLID + "\" label=\"" + System.Net.WebUtility.HtmlEncode(Name) + "\" onAction=\"OnActionSearchForms\"></button>";
        }
    }
}
