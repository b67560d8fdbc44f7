using System.Collections.Generic;

namespace cyroRel.Utils.VirtualDataPresenter
{
    public interface IItemFilterProcessorInternal
    {
        /// <summary>
        /// Test for matching the supplied collection of filters (that are interpreted as logical AND)
        /// </summary>
        bool FilterMatches(List<VirtualPresenterFilter> filter, Dictionary<string, object> item);

        /// <summary>
        /// Test a single filter against the supplied <paramref name="item"/>.
        /// </summary>
        /// <returns>The comparison result. Null if filter application error happened and is and undefined result.</returns>
        bool? FilterMatches(VirtualPresenterFilter filter, Dictionary<string, object> item);
    }
}
