/*
 * A pub/sub event that carries an ItemURI array. Its helpers wrap a single item or convert strings
 * before publishing, and a null string sequence publishes an empty array.
 */
using cyroRel.API.Events;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.API.Events;

public class OpenItemURIsRequestedEvent : MonitorPubSubEvent<ItemURI[]>
{
    public void PublishOne(ItemURI itemUri)
    {
        this.Publish(new ItemURI[] { itemUri });
    }

    public void PublishOneS(string itemUri)
    {
        this.Publish(new ItemURI[] { new ItemURI(itemUri) });
    }

    public void PublishS(IEnumerable<string> itemUris)
    {
        this.Publish(itemUris?.Select(a => new ItemURI(a))?.ToArray() ?? []);
    }
}
