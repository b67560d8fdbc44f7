/*
 * An ItemURI pub/sub event marked obsolete as an error, so any use of it fails to compile.
 */
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;

namespace cyroRel.API.Events;

[Obsolete("Internal event - not fired or subscribed anymore. Will be removed after 2024.3!", true)]
public class OpenItemURIRequested2ndStepEvent : MonitorPubSubEvent<ItemURI>
{
}
