/*
 * Holds the top bar's action items, starting with an empty list.
 */
using System.Collections.Generic;

namespace cyroRel.Web.Domain.ConfigDTO
{
    public class TopbarConfig
    {
        public IList<TopbarItemActionConfig> Items { get; set; } = new List<TopbarItemActionConfig>();
    }
}
