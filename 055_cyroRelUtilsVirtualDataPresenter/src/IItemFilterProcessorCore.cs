/*
 * Tests one property value against one filter; null means an undefined result.
 */
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter
{
    public interface IItemFilterProcessorCore
    {
        bool? FilterMatches(object valueOfProperty0, VirtualPresenterFilter filter);
    }
}
