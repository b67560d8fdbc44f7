/*
 * Declares the pub-sub event types the forms exchange, each a MonitorPubSubEvent carrying its
 * payload type. It also declares the payload for a selected hierarchy element, which holds the
 * element's URI and its lazily loaded child elements.
 */
namespace cyroRel.Forms.Services;

using cyroRel.API.Events;
using System;
using System.Linq;
using Nornenia.Unify.Common;
using System.Diagnostics;
using cyroRel.API;
using System.Collections.Generic;
using cyroRel.Utils;
using cyroRel.Forms.Controls.ElementTree;

public class SelectedDocumentsItemUrisChangedEvent : MonitorPubSubEvent<List<string>> { }

public class SelectedHierarchyElementStringItemUriChangedEvent : MonitorPubSubEvent<SelectedHierarchyElementEventArg>
{
}

/// <summary>
/// The debugger view shows only the child count, which is null when Childs is null.
/// </summary>
[DebuggerDisplay("Uri:{Uri}, Childs:{Childs?.Length}")]
public class SelectedHierarchyElementEventArg
{
    public SelectedHierarchyElementEventArg(string uri, LazyHierarchyElement[] childs)
    {
        this.Uri = uri;
        this.Childs = childs;
    }

    public string Uri { get; }
    public LazyHierarchyElement[] Childs { get; }

    public override string ToString()
    {
        // A null or empty child array is left out of the text entirely, so only the Uri is
        // formatted.
        if (Childs == null || Childs.Length == 0)
        {
            return this.FormatToString(new
            {
                Uri
            });
        }
        return this.FormatToString(new
        {
            Uri,
            Childs = Childs.Select(a => a?.ItemUri).ToArray()
        });
    }
}

public class SelectedHierarchySiteTypeChangedEvent : MonitorPubSubEvent<HierarchySiteType> { }
public class SearchFormActiveChangedEvent : MonitorPubSubEvent<bool> { }
public class SearchFormAfterLoadEvent : MonitorPubSubEvent<SearchForm> { }
public class ActiveViewChangedEvent : MonitorPubSubEvent<UIStateService.Views?> { }
public class ActiveTreeNodeChangedEvent : MonitorPubSubEvent<ElementTreeNodeVisual> { }
public class AddRecentItem : MonitorPubSubEvent<HierarchyItem> { }
