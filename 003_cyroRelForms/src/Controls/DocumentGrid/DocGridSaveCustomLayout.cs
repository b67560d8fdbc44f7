/*
 * Pub/sub event type whose whole payload is one ItemURI.
 */
using cyroRel.API.Events;
using Nornenia.Unify.CommonItemURI;
using System.Runtime.CompilerServices;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    public class DocGridSaveCustomLayout : MonitorPubSubEvent<ItemURI> { }
}
