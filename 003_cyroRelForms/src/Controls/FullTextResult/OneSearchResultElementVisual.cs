/*
 * View model for an element hit in a full-text search result. It keeps the full breadcrumb and
 * routes preview clicks to the base title command, which publishes an open request.
 */
namespace cyroRel.Forms.Controls.FullTextResult {
    using Nornenia.Unify.Common;
    using System.Windows.Input;

    public class OneSearchResultElementVisual : OneSearchResultVisual {
        /// <summary>
        /// The base constructor reads IsElement, which is already overridden here, so
        /// resultItem.ElementType must have a value.
        /// </summary>
        public OneSearchResultElementVisual(SearchResultItem resultItem, string searchString)
            : base(searchString, resultItem.ItemUri, resultItem.Title, resultItem.ExtraFields, resultItem.ElementType) {
            _searchResultType = SearchResultType.Element;

            _breadcrumb = cyroRel.Common.BreadcrumbData.New(resultItem.Breadcrumb, resultItem.ItemUri);
        }

        public override bool IsElement {
            get {
                return true;
            }
        }

        public override bool IsDocument {
            get {
                return false;
            }
        }

        public ICommand OpenDocPreviewCommand {
            get {
                return TitleClickCommand;
            }
        }
    }
}
