/*
 * Declares result layouts numbered explicitly 0 to 7; this enum has no data-contract attributes.
 */
using System.Collections.Generic;

namespace Nornenia.Unify.Common
{
    public enum SearchResultLayout
    {
        List = 0,
        Grid = 1,
        Map = 2,
        Calendar = 3,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        Change = 4,
        Explore = 5,
        Regular = 6,
        Table = 7,
    }
}
