/*
 * An ItemURI pub/sub event marked obsolete as a warning, so code that uses it still compiles but
 * is flagged.
 */
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;

namespace cyroRel.API.Events;

[Obsolete("Replaced by OpenItemURIsRequestedEvent. Can still be fired but do not subscribe anymore. Will be removed after 2024.3!")]
public class OpenItemURIRequestedEvent : MonitorPubSubEvent<ItemURI>
{
}
