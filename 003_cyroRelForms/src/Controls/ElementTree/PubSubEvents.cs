using System;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API.Events;

namespace cyroRel.Forms.Controls.ElementTree
{
    /// <summary>
    /// Marked obsolete with the error flag set, so any remaining reference fails to compile;
    /// publish TreeItemUriRefresh(UpdateChildren) instead.
    /// </summary>
    [Obsolete("Replaced by TreeItemUriRefresh(UpdateChildren). NOT IN USE ANYMORE! This event will be removed 2015!", true)]
    public class RefreshCurrentSelectedNodeChilds : MonitorPubSubEvent<object>
    {
    }

    /// <summary>
    /// Obsolete only as a warning, so existing publishers and subscribers still compile while
    /// moving to TreeItemUriRefresh(UpdateItem).
    /// </summary>
    [Obsolete("Replaced by TreeItemUriRefresh(UpdateItem). This event will be removed in the future!")]
    public class RefreshCurrentSelectedNodeItem : MonitorPubSubEvent<object>
    {
    }

    public class SelectNodeAfterElementTreeChangedEvent : MonitorPubSubEvent<object>
    {
    }

    /// <summary>
    /// Also a compile error on use; TreeItemUriRefresh(UpdateParent) carries this case.
    /// </summary>
    [Obsolete("Replaced by TreeItemUriRefresh(UpdateParent). NOT IN USE ANYMORE! This event will be removed 2015", true)]
    public class RefreshCurrentSelectedNodeParent : MonitorPubSubEvent<object>
    {
    }

    /// <summary>
    /// A Event to navigete to the nearest selectable element in the tree hierarchie if the hierarchie was changed
    /// by implementing a "mulitple node add/remove" ex: PAPAARCHDELNODE, PAPAARCHADDNODE,...
    /// </summary>
    public class FocusSelectedNode : MonitorPubSubEvent<object>
    {
    }

    public class JumpToNode : MonitorPubSubEvent<string>
    {
    }

    public class JumpToNodeKidsGrid : MonitorPubSubEvent<string>
    {
    }

    /// <summary>
    /// Payload is a parsed ItemURI, not a string as in JumpToNode and JumpToNodeKidsGrid.
    /// </summary>
    public class TreeTryOpenItemUriForceUpdate : MonitorPubSubEvent<ItemURI>
    {
    }

    /// <summary>
    /// Any use fails to compile; publish TreeReInitializeAndSelect instead.
    /// </summary>
    [Obsolete("Replaced by event TreeReInitializeAndSelect. NOT IN USE ANYMORE! This event will be removed 2015!", true)]
    public class TreeReInitialize : MonitorPubSubEvent<HierarchySiteType>
    {
    }

    /// <summary>
    /// Activates the nodes nornenia-item://${Hierarchy}@sl=0 or ´nornenia-item://hierarchy=0@sf=${FolderId} == 0´ when true passed
    /// depending on the infomediary setting
    /// ´REPOSITORYNETID´ event publisher must pass this event together with the value same to infomediary settings
    /// </summary>
    public class TreeActiveCurrentSelectedNode : MonitorPubSubEvent<bool> 
    {
    }

    /// <summary>
    /// Activates the node
    /// </summary>
    public class KidsGridActivateSelectedNode : MonitorPubSubEvent<bool>
    {
    }

    /// <summary>
    /// Carries all URIs of one request in a single publish instead of one event per item.
    /// </summary>
    public class OpenItemURIsRequested2ndStepEvent : MonitorPubSubEvent<ItemURI[]>
    {
    }
}
