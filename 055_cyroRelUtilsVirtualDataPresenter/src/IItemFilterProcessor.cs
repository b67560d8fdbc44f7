/*
 * Declares the three steps over items held as dictionaries keyed by property name: ordering,
 * filtering and paging, each taking an item sequence and returning one.
 */
using System.Collections;
using System.Collections.Generic;

namespace cyroRel.Utils.VirtualDataPresenter
{
    public interface IItemFilterProcessor
    {

        IEnumerable<Dictionary<string, object>> Sort(List<VirtualPresenterSort> sort, IEnumerable<Dictionary<string, object>> items);
        
        IEnumerable<Dictionary<string, object>> Filter(List<VirtualPresenterFilter> filter, IEnumerable<Dictionary<string, object>> items);

        IEnumerable<Dictionary<string, object>> Page(int startIndex, int pageSize,
            IEnumerable<Dictionary<string, object>> items);
    }
}
