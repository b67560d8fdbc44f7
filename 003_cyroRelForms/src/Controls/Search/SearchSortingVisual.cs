/*
 * Represents one sorting choice as a ribbon button. It keeps the combined common-name-and-type
 * string, shows only the name part, and publishes the combined string through
 * SearchSortingChangeRequestEvent when clicked. GetXML renders the button's ribbon markup, with an
 * id taken from a static counter.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Prism.Events;
using System.Net;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Search
{
    public class SearchSortingVisual : cyroRel.Forms.ViewModel.ViewModelBase
    {
        private const string ribbonButtonPrefix = "UnRibbonButtonSorting";
        /// <summary>
        /// Shared by all instances and incremented per construction, so the first instance gets id
        /// UnRibbonButtonSorting0, the next UnRibbonButtonSorting1.
        /// </summary>
        private static int _idCount = 0;
        private int _id;
        private string _commonNameAndType;
        private string _name;

        public ICommand SearchSortingClick { get; set; }

        public SearchSortingVisual(string commonNameAndType)
        {
            _commonNameAndType = commonNameAndType;
            Name = commonNameAndType.ExtractNameAndType().Item1;
            SearchSortingClick = new DelegateCommand(SearchSortingClick_Execute);
            _id = _idCount++;
        }

        private void SearchSortingClick_Execute()
        {
            _eventAggregator.GetEvent<SearchSortingChangeRequestEvent>().Publish(_commonNameAndType);
        }

        public string Name
        {
            // Doubles underscores, so "Geaendert_am" shows as "Geaendert__am"; WPF treats a single
            // underscore as an access-key marker.
            get { return _name.Replace("_","__"); }
            set { _name = value; }
        }

        public string XMLID
        {
            get { return ribbonButtonPrefix + _id.ToString(); }
        }

        public string GetXML()
        {
            // Uses the raw name, HTML-encoded for the attribute, not the underscore-doubled
            // display form.
            return "<button id=\"" + XMLID + "\" label=\"" + WebUtility.HtmlEncode(_name) + "\" onAction=\"OnActionSearchSorting\"></button>";
        }
    }
}
