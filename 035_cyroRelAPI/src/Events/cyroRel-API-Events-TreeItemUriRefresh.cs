/*
 * Publishes tree refresh requests for one item URI, each giving a refresh mode and, optionally,
 * item URIs to select. TreeItemUriRefresh builds and publishes one payload per helper, and
 * TreeItemUriRefreshPayload offers a builder that does not publish.
 */
using cyroRel.API.Cache;
using log4net;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;

namespace cyroRel.API.Events;

public class TreeItemUriRefresh : MonitorPubSubEvent<TreeItemUriRefreshPayload>
{
    /// <summary>
    /// This overload leaves ItemUrisToSelect null, while the params overload supplies an array.
    /// </summary>
    public void PublishUpdateChildrenWithoutCheck(string itemUri)
    {
        this.Publish(new TreeItemUriRefreshPayload
        {
            RefreshMode = TreeRefreshMode.UpdateChildrenWithoutCheck,
            ItemUri = itemUri
        });
    }

    public void PublishUpdateChildrenWithoutCheck(string itemUri, params string[] itemUrisToSelect)
    {
        this.Publish(new TreeItemUriRefreshPayload
        {
            RefreshMode = TreeRefreshMode.UpdateChildrenWithoutCheck,
            ItemUri = itemUri,
            ItemUrisToSelect = itemUrisToSelect
        });
    }

    /// <summary>
    /// The event has no selection overload for this mode;
    /// TreeItemUriRefreshPayload.UpdateItemWithChilds builds such a payload with a selection list.
    /// </summary>
    public void PublishUpdateItemWithChilds(string itemUri)
    {
        this.Publish(new TreeItemUriRefreshPayload
        {
            RefreshMode = TreeRefreshMode.UpdateItemWithChilds,
            ItemUri = itemUri
        });
    }

    public void PublishUpdateItem(string itemUri)
    {
        this.Publish(new TreeItemUriRefreshPayload
        {
            RefreshMode = TreeRefreshMode.UpdateItem,
            ItemUri = itemUri,
        });
    }

    public void PublishUpdateItem(string itemUri, params string[] itemUrisToSelect)
    {
        this.Publish(new TreeItemUriRefreshPayload
        {
            RefreshMode = TreeRefreshMode.UpdateItem,
            ItemUri = itemUri,
            ItemUrisToSelect = itemUrisToSelect
        });
    }
}

public class TreeItemUriRefreshPayload
{
    /// <summary>
    /// Builds the payload without publishing it. Called with no extra arguments, ItemUrisToSelect
    /// is an empty array rather than null.
    /// </summary>
    public static TreeItemUriRefreshPayload UpdateItemWithChilds(string itemUri, params string[] itemUrisToSelect)
    {
        return new TreeItemUriRefreshPayload
        {
            RefreshMode = TreeRefreshMode.UpdateItemWithChilds,
            ItemUri = itemUri,
            ItemUrisToSelect = itemUrisToSelect
        };
    }

    public string ItemUri { get; set; }
    public TreeRefreshMode RefreshMode { get; set; }
    /// <summary>
    /// Null or an array, depending on which helper built the payload.
    /// </summary>
    public string[] ItemUrisToSelect { get; set; }
}
