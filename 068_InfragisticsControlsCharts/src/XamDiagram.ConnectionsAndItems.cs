/*
 * Keeps the diagram's items in step with bound data and handles item-level editing for the
 * XamDiagram control. Changes in the connections source flow from
 * ConnectionsSourceWeakCollectionChanged into InsertConnections and RemoveConnections. Those two
 * share the _createdConnections and _notAddedConnections maps, so a data item keeps one
 * DiagramConnection across removal and re-insertion, and AssignConnectionDefinition resolves that
 * connection's end nodes through _createdNodes. Removing or re-attaching items works the other way
 * round: the diagram edits the bound IList and, for sources without change notifications, removes
 * the generated items itself. Node and connection registration pairs connections with nodes by
 * key, parking connections whose node is not yet known, while the remaining methods move, select,
 * copy and lay out items and keep BoundsManager and WorldRect current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Collections;
using Infragistics.Windows.Licensing;
using System.Linq;
using Infragistics.Controls.Editors;
using Infragistics.DragDrop;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// The <see cref="XamDiagram"/> is an element that is intended to display diagrams.
    /// </summary>
    public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
    {
        #region Connections source regions
        /// <summary>
        /// Dispatches connections-source changes. Replace is handled as a removal followed by an
        /// insertion, so a replaced data item loses its connection unless the new items contain it
        /// again. Move and any other action fall through the switch and change nothing.
        /// </summary>
        private void ConnectionsSourceWeakCollectionChanged(Infragistics.IFastItemsSource fastItemsSource,
            object sender, NotifyCollectionChangedEventArgs args)
        {
            // The cast assumes the source handed in is the concrete FastItemsSource; any other
            // implementation makes it throw InvalidCastException.
            var fastItemsSource1 = (FastItemsSource)fastItemsSource;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    InsertConnections(fastItemsSource1, args.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveConnections(fastItemsSource1, args.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    RemoveConnections(fastItemsSource1, args.OldItems);
                    InsertConnections(fastItemsSource1, args.NewItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no old items, so every connection created from this source
                    // is removed. The keys are copied to a list first because RemoveConnections
                    // modifies _createdConnections, which would otherwise be enumerated while it
                    // changes.
                    var elementsToRemove = _createdConnections.Select(kvp => kvp.Key).ToList();
                    RemoveConnections(fastItemsSource1, elementsToRemove);
                    // Re-inserting from the current ItemsSource revives the instances just parked
                    // in _notAddedConnections for data items that are still present.
                    InsertConnections(fastItemsSource1, fastItemsSource1.ItemsSource);
                    break;
            }
        }

        /// <summary>
        /// Creates or revives one DiagramConnection per non-null data item and then refreshes its
        /// origin flags and definition-driven properties. An item already in _createdConnections
        /// only gets that refresh, so inserting the same item twice does not add a second
        /// connection.
        /// </summary>
        private void InsertConnections(FastItemsSource fastItemsSource, IEnumerable items)
        {
            foreach (var item in items)
            {
                if (item != null)
                {
                    DiagramConnection connection = null;
                    if (_createdConnections.ContainsKey(item))
                    {
                        connection = _createdConnections[item];
                    }
                    else if (_notAddedConnections.ContainsKey(item))
                    {
                        // A connection parked by RemoveConnections moves back to the created map
                        // and is re-added to the diagram, so state set on it earlier survives a
                        // remove and re-insert of the same data item.
                        connection = _notAddedConnections[item];
                        _notAddedConnections.Remove(item);
                        _createdConnections.Add(item, connection);

                        InternalAddItem(connection);
                    }
                    else
                    {
                        // A data item seen for the first time becomes the connection's Content,
                        // which is also the value RemoveDiagramItem later removes from
                        // ConnectionsSource.
                        connection = new DiagramConnection()
                        {
                            Content = item,
                        };
                        _createdConnections.Add(item, connection);

                        InternalAddItem(connection);
                    }
                    // These flags are set on every pass, revived connections included, because
                    // RemoveDiagramItem reads Origin == ConnectionsSource to decide that deleting
                    // the connection means deleting its data item.
                    connection.Origin = ConnectionOrigin.ConnectionsSource;
                    connection.IsItemsSourceGenerated = true;
                    connection.HasDataItem = true;
                    // The definition is applied last, after the connection is in the diagram,
                    // since it was cleared when the connection was parked.
                    AssignConnectionDefinition(connection, item);
                }
            }
        }

        /// <summary>
        /// Applies each ConnectionSourceDefinition whose TargetType accepts the item's runtime
        /// type, reading the item's members by path. Every matching definition is applied in turn,
        /// so with two matches the later one in ConnectionDefinitions becomes the
        /// ConnectionDefinition and overwrites any value both define. A definition with a null
        /// TargetType never matches. Example: with TargetType object and StartNodeMemberPath
        /// "From", an item whose From value is a data object already turned into a node gets that
        /// node as StartNode.
        /// </summary>
        private void AssignConnectionDefinition(DiagramConnection connection, object dataItem)
        {
            var dataType = dataItem.GetType();
            foreach (var definition in ConnectionDefinitions.OfType<ConnectionSourceDefinition>())
            {
                if (definition.TargetType != null && definition.TargetType.IsAssignableFrom(dataType))
                {
                    connection.ConnectionDefinition = definition;
                    // A node member path takes precedence over a key member path; the key path is
                    // read only when the node path is empty. The value read is looked up in
                    // _createdNodes, which is keyed by node data items, so it must equal a node's
                    // data item. If no such node exists yet, StartNode is left as it was.
                    if (!string.IsNullOrEmpty(definition.StartNodeMemberPath))
                    {
                        var sourceKey = new FastReflectionHelper(false, definition.StartNodeMemberPath)
                            .GetPropertyValue(dataItem);
                        if (sourceKey != null && _createdNodes.ContainsKey(sourceKey))
                        {
                            connection.StartNode = _createdNodes[sourceKey];
                        }
                    }
                    else if (!string.IsNullOrEmpty(definition.StartNodeKeyMemberPath))
                    {
                        // The key-path value is used only when it is a non-empty string. Any other
                        // type yields null through the as cast and leaves StartNodeKey untouched.
                        var sourceKey = new FastReflectionHelper(false, definition.StartNodeKeyMemberPath)
                            .GetPropertyValue(dataItem) as string;
                        if (!string.IsNullOrEmpty(sourceKey))
                        {
                            connection.StartNodeKey = sourceKey;
                        }
                    }

                    // The same rules as the start side apply: the node path wins over the key
                    // path, and an unresolved value leaves EndNode unchanged.
                    if (!string.IsNullOrEmpty(definition.EndNodeMemberPath))
                    {
                        var targetKey = new FastReflectionHelper(false, definition.EndNodeMemberPath)
                            .GetPropertyValue(dataItem);
                        if (targetKey != null && _createdNodes.ContainsKey(targetKey))
                        {
                            connection.EndNode = _createdNodes[targetKey];
                        }
                    }
                    else if (!string.IsNullOrEmpty(definition.EndNodeKeyMemberPath))
                    {
                        var targetKey = new FastReflectionHelper(false, definition.EndNodeKeyMemberPath)
                            .GetPropertyValue(dataItem) as string;
                        if (!string.IsNullOrEmpty(targetKey))
                        {
                            connection.EndNodeKey = targetKey;
                        }
                    }

                    // Connection point names are read independently of how the node was chosen.
                    // They are skipped when the value is null, empty or not a string.
                    if (!string.IsNullOrEmpty(definition.StartNodeConnectionPointNameMemberPath))
                    {
                        var pointName = new FastReflectionHelper(false, definition.StartNodeConnectionPointNameMemberPath)
                            .GetPropertyValue(dataItem) as string;
                        if (!string.IsNullOrEmpty(pointName))
                        {
                            connection.StartNodeConnectionPointName = pointName;
                        }
                    }

                    if (!string.IsNullOrEmpty(definition.EndNodeConnectionPointNameMemberPath))
                    {
                        var pointName = new FastReflectionHelper(false, definition.EndNodeConnectionPointNameMemberPath)
                            .GetPropertyValue(dataItem) as string;
                        if (!string.IsNullOrEmpty(pointName))
                        {
                            connection.EndNodeConnectionPointName = pointName;
                        }
                    }

                    // Both templates are built from the same display path, so the text shown and
                    // the text edited come from one member of the data item.
                    if (!string.IsNullOrEmpty(definition.DisplayMemberPath))
                    {
                        connection.DisplayTemplate = GenerateContentTemplate(definition.DisplayMemberPath);
                        connection.EditTemplate = GenerateConnectionEditTemplate(definition.DisplayMemberPath);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the connections for the given data items out of the diagram but keeps them in
        /// _notAddedConnections so InsertConnections can revive them. Null items and items that
        /// never got a connection are skipped.
        /// </summary>
        private void RemoveConnections(FastItemsSource fastItemsSource, IEnumerable items)
        {
            foreach (var item in items)
            {
                if (item != null)
                {
                    if (_createdConnections.ContainsKey(item))
                    {
                        var connection = _createdConnections[item];
                        // Clearing the definition first makes
                        // ConnectionPropertyChangedWeakCollectionChanged return early for the
                        // parked connection, so later property changes on its data item no longer
                        // move its ends.
                        connection.ConnectionDefinition = null;
                        // A data item lives in at most one of the two maps. InsertConnections
                        // takes it out of _notAddedConnections before adding it to
                        // _createdConnections, and this method does the reverse, so this Add does
                        // not meet a duplicate key.
                        _notAddedConnections.Add(item, connection);

                        InternalRemoveItem(connection);

                        _createdConnections.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a property change on a connection's data item by updating the matching end of
        /// the connection. The sender is expected to be a data item currently in
        /// _createdConnections. The property name is compared with each configured path in a fixed
        /// order and the first match wins, so a name used for two paths only updates the earlier
        /// one.
        /// </summary>
        private void ConnectionPropertyChangedWeakCollectionChanged(Infragistics.IFastItemsSource fastItemsSource, 
            object sender, PropertyChangedEventArgs args)
        {
            var connection = _createdConnections[sender];
            // A parked connection has a null definition, which ends the handler here.
            var definition = (ConnectionSourceDefinition)connection.ConnectionDefinition;
            if (definition == null)
            {
                return;
            }
            // Unlike AssignConnectionDefinition, an unresolved value here clears StartNode.
            // Pointing the data at an unknown or null node therefore detaches the start of the
            // connection.
            if (args.PropertyName == definition.StartNodeMemberPath)
            {
                var sourceKey = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
                if (sourceKey != null && _createdNodes.ContainsKey(sourceKey))
                {
                    connection.StartNode = _createdNodes[sourceKey];
                }
                else
                {
                    connection.StartNode = null;
                }
            }
            else if (args.PropertyName == definition.EndNodeMemberPath)
            {
                var targetKey = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
                if (targetKey != null && _createdNodes.ContainsKey(targetKey))
                {
                    connection.EndNode = _createdNodes[targetKey];
                }
                else
                {
                    connection.EndNode = null;
                }
            }
            else if (args.PropertyName == definition.StartNodeKeyMemberPath)
            {
                // Key and point-name values are assigned as read, null included, so clearing the
                // member on the data item also clears the connection's key. Key values are not
                // narrowed to strings here.
                var sourceKey = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
                connection.StartNodeKey = sourceKey;
            }
            else if (args.PropertyName == definition.EndNodeKeyMemberPath)
            {
                var targetKey = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
                connection.EndNodeKey = targetKey;
            }
            else if (args.PropertyName == definition.StartNodeConnectionPointNameMemberPath)
            {
                var sourcePointName = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender) as string;
                connection.StartNodeConnectionPointName = sourcePointName;
            }
            else if (args.PropertyName == definition.EndNodeConnectionPointNameMemberPath)
            {
                var targetPointName = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender) as string;
                connection.EndNodeConnectionPointName = targetPointName;
            }
        }

        /// <summary>
        /// Asks every connection currently in Items to rerun its collision detection, one by one in
        /// Items order.
        /// </summary>
        private void UpdateCollisionsForAllConnections()
        {
            foreach (var connection in this.Items.OfType<DiagramConnection>())
            {
                connection.DetectCollisions();
            }
        }
        #endregion

        /// <summary>
        /// Used to add an item to the diagram.
        /// </summary>
        /// <param name="item"></param>
        internal bool AddDiagramItem(DiagramItem item)
        {
            // The handler passes a null old value and the item's current content, so a content
            // change made during the adding event is reported as new content. It is attached only
            // while OnItemAdding runs, and only when binding to an ItemsSource. It is detached on
            // both the cancel path and the success path, so it never outlives this call.
            EventHandler<EventArgs> contentChangedHandler = (o, e) => this.DiagramItemContentChanged(item, oldValue: null, newValue: item.Content);
            if (this._isUsingItemsSource)
            {
                item.ContentChanged += contentChangedHandler;
            }
            // A false result from OnItemAdding cancels the add: the item is not added and
            // ItemAdded is not raised.
            if (!this.OnItemAdding(item))
            {
                if (this._isUsingItemsSource)
                {
                    item.ContentChanged -= contentChangedHandler;
                }
                return false;
            }
            if (this._isUsingItemsSource)
            {
                item.ContentChanged -= contentChangedHandler;
            }
            // The item is added before ItemAdded is raised, so handlers of that event already see
            // it in the diagram.
            this.InternalAddItem(item);
            this.OnItemAdded(item);
            return true;
        }

        /// <summary>
        /// Removes a <see cref="DiagramItem"/> from the Diagram.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        /// <returns>True if the item has been successfully removed from the diagram, false otherwise.</returns>
        internal bool RemoveDiagramItem(DiagramItem item)
        {
            // The result is true when at least one removal step ran: a source edit, a direct
            // InternalRemoveItem or Items.Remove. A null item returns false without raising
            // events. A refused delete or a cancelled removing event returns false before anything
            // changes.
            if (item != null)
            {
                // Items whose resolved delete permission is off are refused before the removing
                // event is raised, so that event never fires for them.
                if (!item.AllowDeleteResolved)
                {
                    return false;
                }

                if (!this.OnItemRemoving(item))
                {
                    return false;
                }

                var result = false;
                var node = item as DiagramNode;
                // For bound nodes, the data item is removed from its source collections instead of
                // removing the node directly. The node's own removal follows from those collection
                // changes or from the RemoveNodes call below.
                if (node != null && this.ItemsSource != null)
                {
                    var dataItem = item.Content;

                    if (_nodeContainingItemsSources.ContainsKey(node))
                    {
                        //// There is a case where a node may be contained in more than one ItemsSource, each with a different count of that item.
                        for (int i = _nodeContainingItemsSources[node].Count - 1; i >= 0; i--)
                        {
                            // The loop walks the map backwards by position. Each Remove call drops
                            // one occurrence of the data item, so the recorded count is the number
                            // of removals from that source. Example: a source holding the item
                            // twice has count 2 and gets two Remove calls and, if it is not
                            // observable, two RemoveNodes calls.
                            var containingItemsSource = _nodeContainingItemsSources[node].ElementAt(i);
                            int count = _nodeContainingItemsSources[node].ElementAt(i).Value;
                            // A source that is not an IList cannot be edited, so its entry is
                            // skipped and the data item stays in it.
                            var collection = containingItemsSource.Key.ItemsSource as IList;
                            var collectionChanged = containingItemsSource.Key.ItemsSource as INotifyCollectionChanged;

                            // first try to remove it from its parent collection - this would initiate removal of the element only if the
                            // source implements INotifyCollectionChanged collection. Otherwise all elements would remain at their
                            // positions and we'll need to remove them manually below.
                            if (collection != null)
                            {
                                for (int index = 0; index < count; index++)
                                {
                                    collection.Remove(dataItem);
                                    result = true;

                                    // Without change notifications nothing else reacts to the
                                    // removal, so the node is removed from the diagram for this
                                    // source directly.
                                    if (collectionChanged == null)
                                    {
                                        this.RemoveNodes(containingItemsSource.Key, new List<object>() { dataItem });
                                    }
                                }
                            }
                        }

                        //// There is a case where a node may be associated for childKeys on a ItemsSource
                        var key = node.Key;
                        // Key-based child links store the node's Key inside other nodes' child-key
                        // collections. Those collections lose the key as well, following the same
                        // count and observable rules as above.
                        Dictionary<FastItemsSource, int> keyContainingItemsSource = null;
                        if (key != null && _keyContainingItemsSources.TryGetValue(key, out keyContainingItemsSource))
                        {
                            for (int i = keyContainingItemsSource.Count - 1; i >= 0; i--)
                            {
                                var key_containingItemsSource = keyContainingItemsSource.ElementAt(i).Key;
                                int count = keyContainingItemsSource.ElementAt(i).Value;
                                var key_collection = key_containingItemsSource.ItemsSource as IList;
                                var key_collectionChanged = key_containingItemsSource.ItemsSource as INotifyCollectionChanged;

                                // first try to remove it from its parent collection - this would initiate removal of the element only if the
                                // source implements INotifyCollectionChanged collection. Otherwise all elements would remain at their
                                // positions and we'll need to remove them manually below.
                                if (key_collection != null)
                                {
                                    for (int index = 0; index < count; index++)
                                    {
                                        key_collection.Remove(key);
                                        result = true;

                                        if (key_collectionChanged == null)
                                        {
                                            // Without change notifications, the removal is
                                            // mirrored by looking up this child-key source in
                                            // _nodeChildKeysCollectionsForward and removing the
                                            // key through RemoveChildNodesByKeys.
                                            var childNode = this._nodeChildKeysCollectionsForward[key_containingItemsSource];
                                            this.RemoveChildNodesByKeys(childNode, new List<object>() { key });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A bound node that came from no tracked source is removed from the
                        // diagram directly.
                        this.InternalRemoveItem(node);
                        result = true;
                    }
                }

                var connection = item as DiagramConnection;
                // Connections are only turned into data edits when the diagram is bound, and the
                // branch taken depends on how the connection was generated.
                if (connection != null && this._isUsingItemsSource)
                {
                    if (connection.Origin == ConnectionOrigin.Children)
                    {
                        var fromNode = connection.StartNode;
                        var toNode = connection.EndNode;

                        if (fromNode != null && toNode != null)
                        {
                            // A Children connection exists because the end node's data item sits
                            // in the start node's children collection. Removing that data item
                            // breaks the link in the data as well.
                            var content = toNode.Content;
                            if (this._nodeChildrenItemsSourcesReverse.ContainsKey(fromNode))
                            {
                                var fastItemsSource = this._nodeChildrenItemsSourcesReverse[fromNode];
                                var collection = fastItemsSource.ItemsSource as IList;
                                if (collection != null)
                                {
                                    // The flag is true only for the duration of this edit of the
                                    // bound collection and is reset right after it.
                                    this._isInternalCollectionOperation = true;
                                    collection.Remove(content);
                                    this._isInternalCollectionOperation = false;
                                }
                            }
                        }

                        // The connection is removed from the diagram here even when the start node
                        // has no bound children collection.
                        this.InternalRemoveItem(item);
                        result = true;
                    }
                    else if (connection.Origin == ConnectionOrigin.ChildKeys)
                    {
                        var fromNode = connection.StartNode;
                        var toNode = connection.EndNode;

                        if (fromNode != null && toNode != null)
                        {
                            // A ChildKeys connection is stored as the end node's Key in the start
                            // node's child-key collection, and only a writable collection is
                            // edited.
                            var childKey = toNode.Key;
                            FastItemsSource fastItemsSource = null;
                            if (this._nodeChildKeysCollectionsReverse.TryGetValue(fromNode, out fastItemsSource))
                            {
                                var collection = fastItemsSource.ItemsSource as IList;
                                if (collection != null && !collection.IsReadOnly)
                                {
                                    this._isInternalCollectionOperation = true;
                                    collection.Remove(childKey);
                                    this._isInternalCollectionOperation = false;
                                }
                            }
                        }

                        InternalRemoveItem(item);
                        result = true;
                    }
                    else if (connection.Origin == ConnectionOrigin.ConnectionsSource)
                    {
                        // The data item is removed from ConnectionsSource. Observable sources are
                        // left to their collection-change notification; for the others
                        // RemoveConnections is called directly. If ConnectionsSource is not an
                        // IList, nothing is removed and the result stays false.
                        var dataItem = connection.Content;
                        var collection = this.ConnectionsSource as IList;
                        var collectionChanged = this.ConnectionsSource as INotifyCollectionChanged;
                        if (collection != null)
                        {
                            collection.Remove(dataItem);
                            result = true;

                            if (collectionChanged == null)
                            {
                                this.RemoveConnections(this._connectionsFastItemsSource, new List<object>() { dataItem });
                            }
                        }
                    }
                    else
                    {
                        // Connections of any other origin are removed from the diagram without
                        // touching data.
                        this.InternalRemoveItem(item);
                        result = true;
                    }
                }

                // An unbound diagram owns its items, so removal is a plain Items.Remove.
                if (!this._isUsingItemsSource)
                {
                    this.Items.Remove(item);
                    result = true;
                }

                // ItemRemoved is raised for every item that got past the removing event, whatever
                // the result.
                this.OnItemRemoved(item);
                return result;
            }
            return false;
        }

        /// <summary>
        /// Updates the child origin connections by synchronizing them with the bound Items in their nodes.
        /// </summary>
        /// <param name="connection">The changed node which Content will be updated.</param>
        /// <param name="previousNode">The previous node.</param>
        /// <param name="side">The side of the diagram connection.</param>
        internal void UpdateChildrenOriginConnection(DiagramConnection connection, DiagramNode previousNode, DiagramConnectionHandleType side)
        {
            // Re-homes a Children-origin connection in the data after one of its handles was
            // dragged to another node. previousNode is the node that end was attached to before,
            // while the connection already holds the new node. Dragging the end swaps the child
            // data item in the start node's children collection. Dragging the start moves the end
            // node's data from the old parent's collection to the new one's. Other origins are
            // ignored.
            if (connection.Origin == ConnectionOrigin.Children)
            {
                if (side == DiagramConnectionHandleType.End)
                {
                    var fromNode = connection.StartNode;
                    var previousToNode = previousNode;
                    // Dropping the handle back on the same node needs no data change.
                    if (previousToNode == connection.EndNode)
                    {
                        return;
                    }

                    if (fromNode != null && previousToNode != null)
                    {
                        object previousContent = previousToNode.Content;
                        object newContent = connection.EndNode.Content;

                        if (this._nodeChildrenItemsSourcesReverse.ContainsKey(fromNode))
                        {
                            var fastItemsSource = this._nodeChildrenItemsSourcesReverse[fromNode];
                            var collection = fastItemsSource.ItemsSource as IList;
                            if (collection != null && !collection.IsReadOnly)
                            {
                                this._isInternalCollectionOperation = true;
                                // Example: for a connection from A to B whose end is dragged to C,
                                // B's data item is removed from A's children collection and C's is
                                // added, so the data again describes A to C.
                                collection.Remove(previousContent);
                                collection.Add(newContent);
                                this._isInternalCollectionOperation = false;
                            }
                        }
                    }
                }
                else if (side == DiagramConnectionHandleType.Start)
                {
                    var fromPreviousNode = previousNode;
                    var toNode = connection.EndNode;
                    var fromNode = connection.StartNode;
                    if (fromPreviousNode == fromNode)
                    {
                        return;
                    }

                    if (fromPreviousNode != null && toNode != null && fromNode != null)
                    {
                        object toNodeData = toNode.Content;

                        // The previous parent loses the child and the new parent gains it. Each
                        // side is edited only when it has a writable IList, so with a read-only
                        // new parent the child is removed but not re-added.
                        if (this._nodeChildrenItemsSourcesReverse.ContainsKey(fromPreviousNode))
                        {
                            var fastItemsSource = this._nodeChildrenItemsSourcesReverse[fromPreviousNode];
                            var collection = fastItemsSource.ItemsSource as IList;
                            if (collection != null && !collection.IsReadOnly)
                            {
                                this._isInternalCollectionOperation = true;
                                collection.Remove(toNodeData);
                                this._isInternalCollectionOperation = false;
                            }
                        }

                        if (this._nodeChildrenItemsSourcesReverse.ContainsKey(fromNode))
                        {
                            var fastItemsSource = this._nodeChildrenItemsSourcesReverse[fromNode];
                            var collection = fastItemsSource.ItemsSource as IList;
                            if (collection != null && !collection.IsReadOnly)
                            {
                                this._isInternalCollectionOperation = true;
                                collection.Add(toNodeData);
                                this._isInternalCollectionOperation = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the child origin connections by synchronizing them with the bound Items in their nodes.
        /// </summary>
        /// <param name="connection">The changed node which Content will be updated.</param>
        /// <param name="previousNode">The previous node.</param>
        /// <param name="side">The side of the diagram connection.</param>
        internal void UpdateChildKeysOriginConnection(DiagramConnection connection, DiagramNode previousNode, DiagramConnectionHandleType side)
        {
            // Works like UpdateChildrenOriginConnection for ChildKeys-origin connections, except
            // that the collections hold node Keys rather than node data items. The keys of the
            // previous and new nodes are what get removed and added.
            if (connection.Origin == ConnectionOrigin.ChildKeys)
            {
                if (side == DiagramConnectionHandleType.End)
                {
                    var fromNode = connection.StartNode;
                    var previousToNode = previousNode;
                    if (previousToNode == connection.EndNode)
                    {
                        return;
                    }

                    if (fromNode != null && previousToNode != null)
                    {
                        object previousContent = previousToNode.Key;
                        object newContent = connection.EndNode.Key;

                        FastItemsSource fastItemsSource = null;
                        if (this._nodeChildKeysCollectionsReverse.TryGetValue(fromNode, out fastItemsSource))
                        {
                            var collection = fastItemsSource.ItemsSource as IList;
                            if (collection != null && !collection.IsReadOnly)
                            {
                                this._isInternalCollectionOperation = true;
                                // Example: if A's child keys hold "B" and the end is dragged from
                                // B to C, "B" is removed from A's collection and "C" is added.
                                collection.Remove(previousContent);
                                collection.Add(newContent);
                                this._isInternalCollectionOperation = false;
                            }
                        }
                    }
                }
                else if (side == DiagramConnectionHandleType.Start)
                {
                    var fromPreviousNode = previousNode;
                    var toNode = connection.EndNode;
                    var fromNode = connection.StartNode;
                    if (fromPreviousNode == fromNode)
                    {
                        return;
                    }

                    if (fromPreviousNode != null && toNode != null && fromNode != null)
                    {
                        object toNodeKey = toNode.Key;

                        FastItemsSource fastItemsSource = null;
                        // The key leaves the previous start node's collection and joins the new
                        // start node's, each only if that collection is a writable IList.
                        if (this._nodeChildKeysCollectionsReverse.TryGetValue(fromPreviousNode, out fastItemsSource))
                        {
                            var collection = fastItemsSource.ItemsSource as IList;
                            if (collection != null && !collection.IsReadOnly)
                            {
                                this._isInternalCollectionOperation = true;
                                collection.Remove(toNodeKey);
                                this._isInternalCollectionOperation = false;
                            }
                        }

                        fastItemsSource = null;
                        if (this._nodeChildKeysCollectionsReverse.TryGetValue(fromNode, out fastItemsSource))
                        {
                            var collection = fastItemsSource.ItemsSource as IList;
                            if (collection != null && !collection.IsReadOnly)
                            {
                                this._isInternalCollectionOperation = true;
                                collection.Add(toNodeKey);
                                this._isInternalCollectionOperation = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the node's children can be edited through the data, which means the node
        /// has a bound children source that is a writable IList. A null node, or a node without
        /// such a source, gives false.
        /// </summary>
        internal bool CheckIfNodeChildrenSupportAddRemove(DiagramNode node)
        {
            FastItemsSource fastItemsSource = null;
            if (node != null && _nodeChildrenItemsSourcesReverse.TryGetValue(node, out fastItemsSource))
            {
                var collection = fastItemsSource.ItemsSource as IList;
                if (collection != null && !collection.IsReadOnly)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as above, applied to the node's child-key collection.
        /// </summary>
        internal bool CheckIfNodeChildKeysSupportAddRemove(DiagramNode node)
        {
            FastItemsSource fastItemsSource = null;
            if (node != null && _nodeChildKeysCollectionsReverse.TryGetValue(node, out fastItemsSource))
            {
                var collection = fastItemsSource.ItemsSource as IList;
                if (collection != null && !collection.IsReadOnly)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lays out the diagram. When the render is dirty, the bounds index and presenters are
        /// rebuilt first. Nodes are then measured and arranged, and the view is told arrangement
        /// has finished. In an invalid state the method returns without doing anything.
        /// </summary>
        internal void ArrangeDiagram()
        {
            if (!IsValid())
            {
                return;
            }

            if (this.IsRenderDirty)
            {
                // Bounds and the world rectangle are brought up to date before the presenters are
                // cleared and recreated. The dirty flag is reset only after all three steps.
                this.InitializeBoundsValues();
                this.ClearPresenters();
                this.CreatePresenters();
                this.IsRenderDirty = false;
            }

            MeasureAndArrangeNodes();
            View.ArrangeCompleted();
        }

        #region BoundsManager
        /// <summary>
        /// Moves an item to its correct stacking position. An item in view is taken out of the
        /// drawing panel and reinserted by AddContainerInZIndex, and the index that call returns is
        /// passed on for the preview item. Items out of view pass null.
        /// </summary>
        internal void UpdateZIndex(DiagramItem item)
        {
            int? newContainerZIndex = null;
            if (item.IsInView)
            {
                this.View.DrawingPanel.Children.Remove(item);
                newContainerZIndex = this.AddContainerInZIndex(item);
            }
            this.AddPreviewItemInZIndex(item, newContainerZIndex);
        }

        /// <summary>
        /// Applies pending removals and additions to the BoundsManager in two batched range calls,
        /// then recomputes WorldRect from the updated edges. Removals go first, skipping items
        /// without indexes. Each removed item's BoundIndexes is cleared after the batch, so it
        /// carries no stale indexes. Each pending addition gets a new BoundIndexes built from the
        /// item.
        /// </summary>
        private void InitializeBoundsValues()
        {
            if (this.BoundsManager == null)
            {
                this.BoundsManager = new BoundsManager();
            }

            List<BoundIndexes> indices = new List<BoundIndexes>(this._itemsToRemove.Count);
            foreach (var diagramItem in this._itemsToRemove)
            {
                if (diagramItem.BoundIndexes != null)
                {
                    indices.Add(diagramItem.BoundIndexes);
                }
            }
            this.BoundsManager.RemoveBoundsIndexesRange(indices);

            foreach (var diagramItem in this._itemsToRemove)
            {
                diagramItem.BoundIndexes = null;
            }

            this._itemsToRemove.Clear();

            var indicesToAdd = new List<BoundIndexes>();
            foreach (var diagramItem in this._itemsToAdd)
            {
                var boundIndexes = new BoundIndexes(diagramItem);

                diagramItem.BoundIndexes = boundIndexes;

                indicesToAdd.Add(boundIndexes);
            }

            this.BoundsManager.InsertBoundsIndexesRange(indicesToAdd);

            this.RecalculateWorldRect();
        }
        #endregion

        /// <summary>
        /// Moves each selected item by the given offset, raising a cancellable moving event before
        /// the move and a moved event after it. A cancelled item is skipped while the rest still
        /// move. A connection raises its moving event only when SimulateMove reports true, using
        /// the positions the simulation computed.
        /// </summary>
        internal void MoveSelectedDiagramItems(double offsetX, double offsetY)
        {
            foreach (var item in this.SelectedItems)
            {
                DiagramNode node = item as DiagramNode;
                Point oldPosition = new Point();
                Point newPosition = new Point();
                if (node != null)
                {
                    oldPosition = node.Position;
                    newPosition = new Point(node.Position.X, node.Position.Y);
                    newPosition.Offset(offsetX, offsetY);
                    var movingArgs = new DiagramNodeMovingEventArgs(node, oldPosition, newPosition);
                    this.RaiseNodeMoving(movingArgs);

                    if (movingArgs.Cancel)
                    {
                        continue;
                    }
                }

                Point simulatedEndPosition = new Point();
                Point simulatedStartPosition = new Point();
                var connection = item as DiagramConnection;
                if (connection != null && connection.SimulateMove(offsetX, offsetY, out simulatedStartPosition, out simulatedEndPosition))
                {
                    // These two variables capture the connection's end and start positions before
                    // the move. The moved event later receives old start, old end, new start and
                    // new end, in that order.
                    oldPosition = connection.EndPosition;
                    newPosition = connection.StartPosition;

                    var movingArgs = new DiagramConnectionMovingEventArgs(connection, connection.StartPosition, connection.EndPosition, simulatedStartPosition, simulatedEndPosition);
                    this.RaiseConnectionMoving(movingArgs);

                    if (movingArgs.Cancel)
                    {
                        continue;
                    }
                }

                item.Move(offsetX, offsetY);

                if (node != null)
                {
                    // node.Position is read again after Move, so the event reports where the node
                    // actually ended up.
                    DiagramNodeMovedEventArgs arg = new DiagramNodeMovedEventArgs(node, oldPosition, node.Position);
                    this.RaiseNodeMoved(arg);
                }

                if (connection != null)
                {
                    DiagramConnectionMovedEventArgs arg = new DiagramConnectionMovedEventArgs(connection, newPosition, oldPosition, connection.StartPosition, connection.EndPosition);

                    this.RaiseConnectionMoved(arg);
                }
            }
        }

        /// <summary>
        /// Nudges the selection with the arrow keys by 5 units per press, or 1 unit with Shift
        /// held. The first arrow press opens an undo transaction kept in _itemsMovingTransaction,
        /// and later presses reuse it while it is set, grouping consecutive nudges. Only arrow keys
        /// return true, so other keys are left to other handlers.
        /// </summary>
        internal bool HandleKeyDown(Key key)
        {
            bool shiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            double offset = 5;
            if (shiftPressed)
            {
                offset = 1;
            }

            if (key == Key.Up || key == Key.Right || key == Key.Down || key == Key.Left)
            {
                if (this._itemsMovingTransaction == null)
                {
                    this._itemsMovingTransaction = this.StartUndoTransaction(GetString("MoveAction"), GetString("MoveActionLongDescription"));
                }

                // The options pane is closed before the move and repositioned afterwards, so its
                // position is recomputed for the new layout.
                if (this.View.OptionsPanePopup.IsOpen)
                {
                    this.View.OptionsPanePopup.IsOpen = false;
                }

                switch (key)
                {
                    case Key.Left:
                        this.MoveSelectedDiagramItems(-offset, 0);
                        break;
                    case Key.Right:
                        this.MoveSelectedDiagramItems(offset, 0);
                        break;
                    case Key.Up:
                        this.MoveSelectedDiagramItems(0, -offset);
                        break;
                    case Key.Down:
                        this.MoveSelectedDiagramItems(0, offset);
                        break;
                    default:
                        break;
                }

                this.RepositionOptionsPane();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds WorldRect from the BoundsManager's edge values: the first Top and Left values
        /// and the last Bottom and Right values become its corners. Example: tops starting at 10,
        /// lefts starting at 5, bottoms ending at 90 and rights ending at 200 give a rect from
        /// (5,10) to (200,90). An edge with no values stays 0, so an empty manager gives a
        /// zero-size rect at the origin. With no manager, WorldRect is left unchanged.
        /// </summary>
        internal void RecalculateWorldRect()
        {
            var manager = this.BoundsManager;
            if (manager == null)
            {
                return;
            }

            double top = 0;
            double left = 0;
            double bottom = 0;
            double right = 0;

            var topValues = manager.GetValues(EdgeType.Top);
            if (topValues.Count > 0)
            {
                top = (double)topValues[0];
            }

            var leftValues = manager.GetValues(EdgeType.Left);
            if (leftValues.Count > 0)
            {
                left = (double)leftValues[0];
            }

            var bottomValues = manager.GetValues(EdgeType.Bottom);
            if (bottomValues.Count > 0)
            {
                bottom = (double)bottomValues[bottomValues.Count - 1];
            }

            var rightValues = manager.GetValues(EdgeType.Right);
            if (rightValues.Count > 0)
            {
                right = (double)rightValues[rightValues.Count - 1];
            }

            WorldRect = new Rect(new Point(left, top), new Point(right, bottom));
        }

        /// <summary>
        /// Selects the items lying wholly inside the rectangle; items the finder returns that only
        /// partly overlap are filtered out by RectUtil.Contains. Single mode selects only the first
        /// fully contained item. The other modes select all such items inside one
        /// Begin/EndSelectionChange batch, and None selects nothing.
        /// </summary>
        internal void SelectItemsInRect(Rect rect)
        {
            if (this.SelectionMode == DiagramSelectionMode.None)
            {
                return;
            }

            IEnumerable<DiagramItem> itemsInRect = this.FindDiagramItemsInRect<DiagramItem>(rect);
            if (this.SelectionMode == DiagramSelectionMode.Single)
            {
                var item = itemsInRect.FirstOrDefault(i => RectUtil.Contains(rect, i.Bounds));
                if (item != null)
                {
                    this.SelectedItems.SelectItem(item, false);
                }
            }
            else
            {
                this.SelectedItems.BeginSelectionChange();
                foreach (var item in itemsInRect)
                {
                    if (RectUtil.Contains(rect, item.Bounds))
                    {
                        this.SelectedItems.SelectItem(item, false);
                    }
                }

                this.SelectedItems.EndSelectionChange();
            }
        }

        /// <summary>
        /// Reshapes a rectangle to the viewport's aspect ratio around the same center, keeping its
        /// width or height as chosen, then passes the result through FitRectInZoom. Biggest,
        /// Smallest, Best and Worst pick Width or Height and recurse once. With an empty viewport,
        /// the rect reaches FitRectInZoom unchanged.
        /// </summary>
        internal Rect Adjust(Rect rect, AdjustmentPriority adjustmentPriority)
        {
            Rect viewportRect = ViewportRect;
            if (!viewportRect.IsEmpty)
            {
                double centerX = rect.Left + 0.5 * rect.Width;
                double centerY = rect.Top + 0.5 * rect.Height;
                double width = rect.Width;
                double height = rect.Height;
                switch (adjustmentPriority)
                {
                    case AdjustmentPriority.Biggest:
                        return this.Adjust(rect, (rect.Width > rect.Height) ? AdjustmentPriority.Width : AdjustmentPriority.Height);
                    case AdjustmentPriority.Smallest:
                        return this.Adjust(rect, (rect.Width > rect.Height) ? AdjustmentPriority.Height : AdjustmentPriority.Width);
                    case AdjustmentPriority.Best:
                        // The ratio compares the viewport's aspect with the rect's; above 1 the
                        // viewport is relatively wider, so Best keeps the width and Worst keeps
                        // the height. Example: an 800 by 400 viewport and a 100 by 100 rect give
                        // (800*100)/(400*100) = 2, so Best keeps the width.
                        return this.Adjust(rect, ((((viewportRect.Width * height) / (viewportRect.Height * width)) > 1.0) ? AdjustmentPriority.Width : AdjustmentPriority.Height));
                    case AdjustmentPriority.Worst:
                        return this.Adjust(rect, ((((viewportRect.Width * height) / (viewportRect.Height * width)) > 1.0) ? AdjustmentPriority.Height : AdjustmentPriority.Width));
                    case AdjustmentPriority.Width:
                        // Example: an 800 by 400 viewport turns a 100 by 100 rect at (0,0) into
                        // 100 by 50. The center (50,50) is kept, so the result starts at (0,25).
                        height = (width * viewportRect.Height) / viewportRect.Width;
                        rect.Height = height;
                        break;
                    case AdjustmentPriority.Height:
                        width = (height * viewportRect.Width) / viewportRect.Height;
                        break;
                }
                // The rect is rebuilt from the center computed before the switch and the new width
                // and height.
                rect = new Rect(centerX - (0.5 * width), centerY - (0.5 * height), width, height);
            }
            return this.FitRectInZoom(rect);
        }

        /// <summary>
        /// Attaches a connection end to the registered node whose key the connection names for that
        /// end. If no such node is registered, the connection is parked under that key in the
        /// unresolved sources or targets map, which groups all connections waiting for the same
        /// node. RegisterNode later hands each new node to UpdateUnresolvedConnections.
        /// </summary>
        internal void RegisterConnection(DiagramConnection connection, DiagramConnectionHandleType connectionType)
        {
            var connectionCollection = connectionType == DiagramConnectionHandleType.End ? _unresolvedConnectionTargets : _unresolvedConnectionSources;

            var nodeId = connection.GetNodeId(connectionType);

            DiagramNode node;
            if (this._nodeIdsDictionary.TryGetValue(nodeId, out node))
            {
                connection.SetNode(node, connectionType);
            }
            else
            {
                if (connectionCollection.ContainsKey(nodeId))
                {
                    connectionCollection[nodeId].Add(connection);
                }
                else
                {
                    connectionCollection.Add(nodeId, new List<DiagramConnection>() { connection });
                }
            }
        }

        /// <summary>
        /// Takes a connection off the unresolved list for its old key on the given side. When that
        /// list holds a single connection, the whole entry is dropped; otherwise only this
        /// connection is removed. Keys with no pending list are ignored.
        /// </summary>
        internal void UnregisterConnection(object oldNodeKey, DiagramConnection connection, DiagramConnectionHandleType connectionType)
        {
            var connectionCollection = connectionType == DiagramConnectionHandleType.End ? _unresolvedConnectionTargets : _unresolvedConnectionSources;
            List<DiagramConnection> connections;
            if (connectionCollection.TryGetValue(oldNodeKey, out connections))
            {
                if (connections.Count == 1)
                {
                    connectionCollection.Remove(oldNodeKey);
                }
                else
                {
                    connectionCollection[oldNodeKey].Remove(connection);
                }
            }
        }

        /// <summary>
        /// Dictionary.Add means a second node with the same Key, or a null Key, throws instead of
        /// replacing the first. The node is already in _nodeIdsDictionary when
        /// UpdateUnresolvedConnections runs, so connections registered afterwards resolve at once.
        /// </summary>
        internal void RegisterNode(DiagramNode node)
        {
            _nodeIdsDictionary.Add(node.Key, node);
            this.UpdateUnresolvedConnections(node);
        }

        /// <summary>
        /// Called with the node's previous id. Every incoming connection's end key and every
        /// outgoing connection's start key are set to the node's current Key, then the old id is
        /// removed from the registry. The new key is not registered here.
        /// </summary>
        internal void SynchronizeNodeKey(object nodeId, DiagramNode node)
        {
            var nodeKey = node.Key;
            //// if the node key has changed we update our incoming and outgoing connections.
            foreach (var item in node.IncomingConnections)
            {
                item.EndNodeKey = nodeKey;
            }

            foreach (var item in node.OutgoingConnections)
            {
                item.StartNodeKey = nodeKey;
            }

            this.UnregisterNode(nodeId);
        }

        internal void UnregisterNode(object nodeKey)
        {
            this._nodeIdsDictionary.Remove(nodeKey);
        }

        /// <summary>
        /// Forgets every registered node and every pending connection for both sources and targets;
        /// connections already attached to nodes keep their nodes.
        /// </summary>
        internal void ClearRegisteredItems()
        {
            this._nodeIdsDictionary.Clear();
            this._unresolvedConnectionSources.Clear();
            this._unresolvedConnectionTargets.Clear();
        }

        /// <summary>
        /// Records a clone of the item in _copiedItems, marked as selected. For a cut, items that
        /// may not be deleted are not copied either. A null item is ignored.
        /// </summary>
        internal void CopyItem(DiagramItem diagramItem, bool isCutOperation)
        {
            if (diagramItem != null)
            {
                if (isCutOperation && !diagramItem.AllowDeleteResolved)
                {
                    return;
                }

                var cloned = diagramItem.Clone();
                cloned.IsSelected = true;
                this._copiedItems.Add(cloned);
            }
        }

        /// <summary>
        /// Returns the square of side 2 * spacing centered on the point. Rect orders its two
        /// corners, so a negative spacing gives the same square. Example: point (10,20) with
        /// spacing 5 gives a rect at (5,15) of size 10 by 10.
        /// </summary>
        internal static Rect GetInflatedRectFromPoint(Point point, double spacing)
        {
            return new Rect(
                new Point(point.X - spacing, point.Y - spacing),
                new Point(point.X + spacing, point.Y + spacing));
        }
    }
}
