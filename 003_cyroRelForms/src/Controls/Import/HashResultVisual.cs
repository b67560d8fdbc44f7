/*
 * Wraps one hash search hit for the result list, exposing the raw item and a display path.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Import
{
    public class HashResultVisual
    {
        private SearchResultItem _item;

        public HashResultVisual(SearchResultItem item)
        {
            _item = item;
        }

        public SearchResultItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// Appends the title when present: breadcrumb Projects/Specs with title Plan gives
        /// Projects/Specs/Plan; a null or empty title returns the breadcrumb alone.
        /// </summary>
        public string Breadcrumb
        {
            get
            {
                if (!string.IsNullOrEmpty(_item.Title))
                {
                    return _item.Breadcrumb + "/" + _item.Title;
                }
                else
                {
                    return _item.Breadcrumb;
                }
            }
        }
    }
}
