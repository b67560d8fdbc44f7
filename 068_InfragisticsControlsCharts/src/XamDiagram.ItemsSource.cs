/*
 * Builds and updates the diagram's nodes, connections and connection points from bound data
 * collections, and mirrors the selection back into SelectedDataItems. Each bound collection is
 * wrapped in a FastItemsSource whose weak collection and property change callbacks go to paired
 * insert and remove methods. Replace is handled as a remove then an insert, and Reset as removing
 * everything then inserting again. The methods share state through dictionaries: data item to
 * node, per-node and per-key counts by source, forward and reverse maps between child collections
 * and their parent nodes, and a cache of removed nodes that later inserts reuse. The
 * NodeDefinition chosen for an item's type decides which children, child key, connection point and
 * template members are followed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml.Serialization;
using Infragistics.Controls.Charts.Primitives;
using Infragistics.Windows.Licensing;
using System.Reflection;

namespace Infragistics.Controls.Charts
{
	public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
	{
		#region Methods
		#region Private Methods

		/// <summary>
		/// Copies the data items of the selected diagram items into SelectedDataItems, and writes
		/// only when the list differs in length or at some position. Example: old [a, b] and
		/// selected data items [a, c] have equal length but differ at index 1, so [a, c] is pushed;
		/// [a, b] again pushes nothing. When VerifyPendingSelectedDataItems returns true the method
		/// does nothing.
		/// </summary>
		private void SetSelectedDataItemsInternal()
		{
			if (VerifyPendingSelectedDataItems())
				return;

			// The flag marks SelectedDataItems as being set from here; the finally block clears it
			// even if setting the value throws.
			_isSettingSelectedDataItems = true;

			try
			{
				var oldSelectedDataItems = this.SelectedDataItems;

				int oldLen = null != oldSelectedDataItems ? oldSelectedDataItems.Length : 0;

				List<object> dataItems = null;

				bool pushDataItems = false;

				// The SelectedItems collection may also contain diagram items from an ItemsSource.
				// We want to ignore those when updating the selected data items property.
				var items = this.SelectedItems.Where(i => i.HasDataItem).ToList();
				int newLen = items.Count;

				pushDataItems = oldLen != newLen;

				dataItems = new List<object>(newLen);

				for (int i = 0; i < newLen; i++)
				{
					DiagramItem item = items[i] as DiagramItem;
					if (item != null)
					{
						object dataItem = item.Content;
						dataItems.Add(dataItem);

						// Positions are compared only while the lengths still match, so
						// oldSelectedDataItems[i] stays within range; != on object compares
						// references.
						if (false == pushDataItems)
							pushDataItems = dataItem != oldSelectedDataItems[i];
					}
					else
					{
						// An entry that is not a DiagramItem adds no data item, so the list is
						// always pushed.
						pushDataItems = true;
					}
				}

				if (false == pushDataItems)
					pushDataItems = null != dataItems ? dataItems.Count != oldLen : oldLen > 0;

				if (pushDataItems)
				{
					object[] newSelectedItems = null != dataItems ? dataItems.ToArray() : null;
					// SetCurrentValue changes the effective value without replacing a binding set
					// on SelectedDataItems.
					this.SetCurrentValue(XamDiagram.SelectedDataItemsProperty, newSelectedItems);
				}
			}
			finally
			{
				_isSettingSelectedDataItems = false;
			}
		}

		/// <summary>
		/// Validity is whatever View.Ready() reports.
		/// </summary>
		private bool IsValid()
		{
			return this.View.Ready();
		}


		/// <summary>
		/// Wraps a node collection in a FastItemsSource, registers it and inserts its current
		/// items. A null parent makes it the root node source, replacing any earlier one. Otherwise
		/// both the forward map (source to parent) and the reverse map (parent to source) are
		/// filled; they must stay in step because inserts and removals look up either side. A
		/// parent that already holds a children source is left unchanged.
		/// </summary>
		private void AddNodeItemsSource(DiagramNode parentNode, IEnumerable itemsSource)
		{
			if (null != parentNode && _nodeChildrenItemsSourcesReverse.ContainsKey(parentNode))
				return;

			FastItemsSource fastItemsSource = new FastItemsSource();

			if (null != parentNode)
			{
				_nodeChildrenItemsSourcesForward.Add(fastItemsSource, parentNode);
				_nodeChildrenItemsSourcesReverse.Add(parentNode, fastItemsSource);
			}
			else
			{
				_rootNodesFastItemsSource = fastItemsSource;
			}

			fastItemsSource.Dispatcher = this.Dispatcher;

			fastItemsSource.ItemsSource = itemsSource;
			// Handlers are attached before the first insert, so later collection changes and item
			// property changes reach the methods below.
			fastItemsSource.ItemsSourceEventProxy.WeakCollectionChanged = NodeItemsSourceWeakCollectionChanged;
			fastItemsSource.ItemsSourceEventProxy.WeakPropertyChanged = PropertyChangedWeakCollectionChanged;

			this.InsertNodes(fastItemsSource, itemsSource);
		}

		/// <summary>
		/// Turns collection changes of any node source into node inserts and removals. On Reset,
		/// the removal enumerates the FastItemsSource itself and the insert reads its live
		/// ItemsSource. The wrapper's own change handler is called only after the diagram has been
		/// updated.
		/// </summary>
		void NodeItemsSourceWeakCollectionChanged(IFastItemsSource fastItemsSource, object sender, NotifyCollectionChangedEventArgs args)
		{
			FastItemsSource itemsSource = (FastItemsSource)fastItemsSource;
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					InsertNodes(itemsSource, args.NewItems);
					break;

				case NotifyCollectionChangedAction.Remove:
					RemoveNodes(itemsSource, args.OldItems);
					break;

				case NotifyCollectionChangedAction.Replace:
					RemoveNodes(itemsSource, args.OldItems);
					InsertNodes(itemsSource, args.NewItems);
					break;

				case NotifyCollectionChangedAction.Reset:
					RemoveNodes(itemsSource, itemsSource);
					InsertNodes(itemsSource, itemsSource.ItemsSource);
					break;
			}

			((FastItemsSource)fastItemsSource).OnItemsSourceEventProxyWeakCollectionChanged(fastItemsSource, sender, args);
		}

		/// <summary>
		/// Reacts to a property change on a data item that already has a node; sender must be a key
		/// of _createdNodes. Nodes outside a diagram or without a NodeDefinition are ignored. Only
		/// the definition's children, child keys and key member paths are acted on.
		/// </summary>
		void PropertyChangedWeakCollectionChanged(IFastItemsSource fastItemsSource, object sender, PropertyChangedEventArgs args)
		{
			DiagramNode node = _createdNodes[sender];
			if (null == node.Diagram || null == node.NodeDefinition)
				return;

			// A new children collection replaces the old one. The old nodes and their parent
			// connections are removed and both maps cleared before the new value is wrapped,
			// because AddNodeItemsSource skips a parent that is still registered.
			if (args.PropertyName == node.NodeDefinition.ChildrenMemberPath)
			{
				// remove all the children
				if (_nodeChildrenItemsSourcesReverse.ContainsKey(node))
				{
					FastItemsSource childrenItemsSource = _nodeChildrenItemsSourcesReverse[node];
					RemoveNodes(childrenItemsSource, childrenItemsSource);
					_nodeChildrenItemsSourcesReverse.Remove(node);
					_nodeChildrenItemsSourcesForward.Remove(childrenItemsSource);
				}

				var newValue = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
				IEnumerable newValueEnumerable = newValue as IEnumerable;
				if (newValue != null)
					AddNodeItemsSource(node,newValueEnumerable);
			}
			else if (args.PropertyName == node.NodeDefinition.ChildKeysMemberPath)
			{
				// remove all the children
				if (_nodeChildKeysCollectionsReverse.ContainsKey(node))
				{
					// Child keys follow the same pattern; clearing both maps first matters because
					// AddChildKeysItemsSource adds to them without checking.
					FastItemsSource childKeysCollection = _nodeChildKeysCollectionsReverse[node];
					RemoveChildNodesByKeys(node, childKeysCollection);
					_nodeChildKeysCollectionsReverse.Remove(node);
					_nodeChildKeysCollectionsForward.Remove(childKeysCollection);
				}

				var newValue = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
				IEnumerable newValueEnumerable = newValue as IEnumerable;
				if (newValueEnumerable != null)
					AddChildKeysItemsSource(node,newValueEnumerable);
			}
			else if (args.PropertyName == node.NodeDefinition.KeyMemberPath)
			{
				object key = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender);
				// A null key leaves the node's current key in place.
				if (key != null)
				{
					node.Key = key;
				}
			}
		}

		/// <summary>
		/// Adds or re-attaches a node for each non-null item and records that the item appears in
		/// this source. Nodes are shared: an item already in _createdNodes reuses its node, and one
		/// parked in _notAddedNodes puts the same node back into Items. Only an unknown item gets a
		/// new DiagramNode.
		/// </summary>
		private void InsertNodes(FastItemsSource fastItemsSource, IEnumerable items)
		{
			foreach (object item in items)
			{
				if (item != null)
				{
					DiagramNode node = null;
					if (_createdNodes.ContainsKey(item))
					{
						node = _createdNodes[item];
					}
					else if (_notAddedNodes.ContainsKey(item))
					{
						node = _notAddedNodes[item];
						_notAddedNodes.Remove(item);
						_createdNodes.Add(item, node);
						this.InternalAddItem(node);
					}
					else
					{
						node = new DiagramNode()
						{
							Content = item
						};
						_createdNodes.Add(item, node);
						this.InternalAddItem(node);
					}

					node.IsItemsSourceGenerated = true;
					node.HasDataItem = true;

					// Nodes parked on removal had their definition cleared, so reinserting them
					// assigns a definition again, which also rebuilds their child sources.
					if (null == node.NodeDefinition)
					{
						AssignNodeDefinition(node, item);
					}

					// The counts record how often the node is listed in each source. Example: an
					// item listed twice in the root and once under parent P holds {root: 2, P's
					// source: 1}. RemoveNodes takes the node out only when all counts are gone.
					if (_nodeContainingItemsSources.ContainsKey(node))
					{
						if (_nodeContainingItemsSources[node].ContainsKey(fastItemsSource))
						{
							_nodeContainingItemsSources[node][fastItemsSource]++;
						}
						else
						{
							_nodeContainingItemsSources[node].Add(fastItemsSource, 1);
						}
					}
					else
					{
						_nodeContainingItemsSources.Add(node, new Dictionary<FastItemsSource, int> { { fastItemsSource, 1 } });
					}

					// only generate the connections if we're not inserting into an internal collection
					if (!_isInternalCollectionOperation && _nodeChildrenItemsSourcesForward.ContainsKey(fastItemsSource))
					{
						DiagramNode startNode = _nodeChildrenItemsSourcesForward[fastItemsSource];

						DiagramConnection connection = new DiagramConnection()
						{
							StartNode = startNode,
							EndNode = node,
							IsItemsSourceGenerated = true,
							HasDataItem = false,
							Origin = ConnectionOrigin.Children
						};
						this.AssignHierarchicalConnectionDefinition(connection);
						this.InternalAddItem(connection);
					}
				}
			}
		}

		/// <summary>
		/// Undoes InsertNodes for the given items of one source; items that have no node are
		/// skipped.
		/// </summary>
		private void RemoveNodes(FastItemsSource fastItemsSource, IEnumerable items)
		{
			// True when the source is the children collection of some parent node.
			bool isOtherHierarchy = _nodeChildrenItemsSourcesForward.ContainsKey(fastItemsSource);

			foreach (object item in items)
			{
				if (item != null && _createdNodes.ContainsKey(item))
				{
					DiagramNode node = _createdNodes[item];

					// For a children source, only the one Children connection from that parent is
					// removed; the node's other connections stay.
					if (isOtherHierarchy)
					{
						if (!_isInternalCollectionOperation)
						{
							DiagramNode startNode = _nodeChildrenItemsSourcesForward[fastItemsSource];

							DiagramConnection connectionToRemove = node.IncomingConnections.FirstOrDefault
								(
									c => c.StartNode == startNode && c.Origin == ConnectionOrigin.Children
								);

							if (connectionToRemove != null)
								this.InternalRemoveItem(connectionToRemove);
						}
					}
					else if (fastItemsSource == _rootNodesFastItemsSource)
					{
						// For the root source, every incoming and outgoing connection whose
						// Content is null or not a key of _createdConnections is removed. The
						// lists are copied with ToList before any removal.
						List<DiagramConnection> list = node.IncomingConnections.Where(c=>null == c.Content || _createdConnections.ContainsKey(c.Content) == false).ToList();
						for (int i = list.Count - 1; i >= 0; i--)
						{
							DiagramConnection connectionToRemove = list[i];
							this.InternalRemoveItem(connectionToRemove);
						}

						List<DiagramConnection> list2 = node.OutgoingConnections.Where(c=>null == c.Content || _createdConnections.ContainsKey(c.Content) == false).ToList();
						for (int i = list2.Count - 1; i >= 0; i--)
						{
							DiagramConnection connectionToRemove = list2[i];
							this.InternalRemoveItem(connectionToRemove);
						}
					}

					// Reaching zero drops this source from the node's counts; an empty count map
					// means no source lists the node any more.
					_nodeContainingItemsSources[node][fastItemsSource]--;
					if (_nodeContainingItemsSources[node][fastItemsSource] == 0)
					{
						_nodeContainingItemsSources[node].Remove(fastItemsSource);
					}

					if (_nodeContainingItemsSources[node].Count <= 0)
					{
						_nodeContainingItemsSources.Remove(node);
						// A node leaving a children source stays while the root collection still
						// holds its item. Otherwise its own children are removed recursively, its
						// definition is cleared, and the node is parked in _notAddedNodes so that
						// a later insert of the same item reuses it.
						if (fastItemsSource == _rootNodesFastItemsSource || !_rootNodesFastItemsSource.ItemsSource.Cast<object>().Contains(item))
						{
							// remove all the children that come from items sources
							if (_nodeChildrenItemsSourcesReverse.ContainsKey(node))
							{
								FastItemsSource childrenItemsSource = _nodeChildrenItemsSourcesReverse[node];
								RemoveNodes(childrenItemsSource, childrenItemsSource.ContentsAsIList());
								_nodeChildrenItemsSourcesForward.Remove(childrenItemsSource);
								_nodeChildrenItemsSourcesReverse.Remove(node);
							}
							node.NodeDefinition = null;
							_notAddedNodes.Add(item, node);
							this.InternalRemoveItem(node);
							_createdNodes.Remove(item);
							if (_nodeChildrenItemsSourcesReverse.ContainsKey(node))
							{
								FastItemsSource childrenItemsSource = _nodeChildrenItemsSourcesReverse[node];
								_nodeChildrenItemsSourcesReverse.Remove(node);
								_nodeChildrenItemsSourcesForward.Remove(childrenItemsSource);
							}
							// Clearing the child keys registration lets a later
							// AssignNodeDefinition register a new collection without a
							// duplicate-key failure.
							if (_nodeChildKeysCollectionsReverse.ContainsKey(node))
							{
								FastItemsSource childKeysCollection = _nodeChildKeysCollectionsReverse[node];
								_nodeChildKeysCollectionsReverse.Remove(node);
								_nodeChildKeysCollectionsForward.Remove(childKeysCollection);
							}


						}
					}
				}
			}
		}

		/// <summary>
		/// Marks the add as internal on Items for the length of this one call; InternalRemoveItem
		/// does the same for removals.
		/// </summary>
		private void InternalAddItem(DiagramItem item)
		{
			this.Items.IsInternalOperation = true;
			this.Items.Add(item);
			this.Items.IsInternalOperation = false;
		}

		private void InternalRemoveItem(DiagramItem item)
		{
			this.Items.IsInternalOperation = true;
			this.Items.Remove(item);
			this.Items.IsInternalOperation = false;
		}

		/// <summary>
		/// Detaches every item from the diagram before clearing, with the change marked internal.
		/// </summary>
		private void InternalClearItems()
		{
			Items.IsInternalOperation = true;

			foreach(DiagramItem item in Items)
				item.Diagram = null;

			Items.Clear();
			Items.IsInternalOperation = false;
		}

		/// <summary>
		/// Picks the first NodeDefinition whose TargetType accepts the item's runtime type, so
		/// order matters: with a definition for a base type listed before one for a derived type,
		/// an item of the derived type gets the base definition. The chosen definition then sets
		/// the key and wires children, child keys, connection points and templates. An item
		/// matching no definition keeps a null NodeDefinition.
		/// </summary>
		private void AssignNodeDefinition(DiagramNode node, object dataItem)
		{
			if (dataItem == null)
				return;

			Type nodeType = dataItem.GetType();

			foreach (NodeDefinition nodeDef in this.NodeDefinitions)
			{
				if (nodeDef.TargetType != null && nodeDef.TargetType.IsAssignableFrom(nodeType))
				{
					node.NodeDefinition = nodeDef;

					if (!string.IsNullOrEmpty(nodeDef.KeyMemberPath))
					{
						object key = new FastReflectionHelper(false, nodeDef.KeyMemberPath).GetPropertyValue(dataItem);
						if (key != null)
						{
							node.Key = key;
						}
					}

					// Children are wrapped and inserted at once, so a whole hierarchy is built
					// depth first from a single root item.
					if (!string.IsNullOrEmpty(nodeDef.ChildrenMemberPath))
					{
						IEnumerable childrenEnumerable = new FastReflectionHelper(false, nodeDef.ChildrenMemberPath).GetPropertyValue(dataItem) as IEnumerable;
						if (childrenEnumerable != null)
						{
							this.AddNodeItemsSource(node, childrenEnumerable);
						}
					}

					if (!string.IsNullOrEmpty(nodeDef.ChildKeysMemberPath))
					{
						IEnumerable childKeysEnumerable = new FastReflectionHelper(false, nodeDef.ChildKeysMemberPath).GetPropertyValue(dataItem) as IEnumerable;
						if (childKeysEnumerable != null)
						{
							this.AddChildKeysItemsSource(node, childKeysEnumerable);
						}
					}

					if (!string.IsNullOrEmpty(nodeDef.ConnectionPointsMemberPath))
					{
						IEnumerable connectionPointsEnumerable = new FastReflectionHelper(false, nodeDef.ConnectionPointsMemberPath).GetPropertyValue(dataItem) as IEnumerable;
						if (connectionPointsEnumerable != null)
						{
							// A new collection owned by this node is created before points are
							// added, and it replaces any earlier one.
							node.ConnectionPoints = new DiagramConnectionPointCollection();
							node.ConnectionPoints.OwnerNode = node;
							this.AddConnectionPointsSource(node, connectionPointsEnumerable);
						}
					}

					// DisplayMemberPath yields both a display template and an edit template bound
					// to the same property.
					if (!string.IsNullOrEmpty(nodeDef.DisplayMemberPath))
					{
						node.DisplayTemplate = GenerateContentTemplate(nodeDef.DisplayMemberPath);
						node.EditTemplate = GenerateNodeEditTemplate(nodeDef.DisplayMemberPath);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Builds a template of one wrapped, centred TextBlock bound one way to the named property.
		/// With SupportDataErrorInfo set, the binding also reports IDataErrorInfo errors.
		/// </summary>
		private DataTemplate GenerateContentTemplate(string propertyName)
		{
			FrameworkElementFactory textBlockTree = new FrameworkElementFactory(typeof(TextBlock));
			Binding distanceTextBinding = new Binding(propertyName);
			distanceTextBinding.Mode = BindingMode.OneWay;

			if (SupportDataErrorInfo)
			{
				distanceTextBinding.ValidatesOnDataErrors = true;
			}

			textBlockTree.SetBinding(TextBlock.TextProperty, distanceTextBinding);
			textBlockTree.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);

			textBlockTree.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);


			textBlockTree.SetValue(TextBlock.MarginProperty, ADVANCED_FOCUS_TEXTBOX_MARGIN);
			// The Loaded handler is attached to each TextBlock created from this template.
			textBlockTree.AddHandler(TextBlock.LoadedEvent, new RoutedEventHandler(this.ContentTextBlockLoaded));


			DataTemplate template = new DataTemplate();
			template.VisualTree = textBlockTree;
			return template;
		}

		/// <summary>
		/// Applies _displayErrorTemplate as the validation error template, but only to a TextBlock
		/// without a Style and only when such a template exists.
		/// </summary>
		void ContentTextBlockLoaded(object sender, RoutedEventArgs e)
		{
			TextBlock txt = sender as TextBlock;
			if (null != txt && this.SupportDataErrorInfo)
			{
				if (null == txt.Style)
					if (null != _displayErrorTemplate)
						txt.SetValue(Validation.ErrorTemplateProperty, _displayErrorTemplate);
			}
		}

		/// <summary>
		/// Builds the node edit template: a DiagramItemContentPanel holding a Grid that holds one
		/// named AdvancedFocusTextBox. The panel's vertical alignment follows the
		/// VerticalContentAlignment of the nearest DiagramNode ancestor.
		/// </summary>
		private DataTemplate GenerateNodeEditTemplate(string propertyName)
		{
			FrameworkElementFactory displayPanelTree = new FrameworkElementFactory(typeof(DiagramItemContentPanel));
			displayPanelTree.SetValue(DiagramItemContentPanel.MarginProperty, DIAGRAM_ITEM_CONTENT_PANEL_MARGIN);
			Binding itemContentPanelVerticalContentAlignmentBinding = new Binding(DiagramNode.VerticalContentAlignmentProperty.Name);
			itemContentPanelVerticalContentAlignmentBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DiagramNode), 1);
			displayPanelTree.SetBinding(DiagramItemContentPanel.VerticalAlignmentProperty, itemContentPanelVerticalContentAlignmentBinding);

			FrameworkElementFactory gridTree = new FrameworkElementFactory(typeof(Grid));

			FrameworkElementFactory advancedFocusTextBoxTree = new FrameworkElementFactory(typeof(AdvancedFocusTextBox));
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.NameProperty, ADVANCED_FOCUS_TEXTBOX_NAME);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.MarginProperty, ADVANCED_FOCUS_TEXTBOX_MARGIN);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.TextAlignmentProperty, ADVANCED_FOCUS_TEXTBOX_TEXT_ALIGNMENT);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.OpacityProperty, ADVANCED_FOCUS_TEXTBOX_OPACITY);


			Binding nodeTextBinding = new Binding(propertyName);
			// PropertyChanged pushes each edit to the data item as it is typed rather than waiting
			// for the default trigger.
			nodeTextBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			if (SupportDataErrorInfo)
			{
				nodeTextBinding.ValidatesOnDataErrors = true;
			}

			advancedFocusTextBoxTree.SetBinding(AdvancedFocusTextBox.TextProperty, nodeTextBinding);

			gridTree.AppendChild(advancedFocusTextBoxTree);
			displayPanelTree.AppendChild(gridTree);

			DataTemplate template = new DataTemplate();
			template.VisualTree = displayPanelTree;
			return template;
		}

		/// <summary>
		/// Builds the connection edit template: one centred text box that takes its foreground from
		/// the templated parent's TextElement.Foreground and writes edits back as they are typed.
		/// Unlike the node templates, it does not read SupportDataErrorInfo.
		/// </summary>
		private DataTemplate GenerateConnectionEditTemplate(string propertyName)
		{
			FrameworkElementFactory advancedFocusTextBoxTree = new FrameworkElementFactory(typeof(AdvancedFocusTextBox));
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.NameProperty, ADVANCED_FOCUS_TEXTBOX_NAME);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.MarginProperty, ADVANCED_FOCUS_TEXTBOX_MARGIN);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.TextAlignmentProperty, ADVANCED_FOCUS_TEXTBOX_TEXT_ALIGNMENT);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.VerticalAlignmentProperty, VerticalAlignment.Center);
			advancedFocusTextBoxTree.SetValue(AdvancedFocusTextBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);
			advancedFocusTextBoxTree.SetBinding(AdvancedFocusTextBox.ForegroundProperty, new Binding("TextElement.Foreground") { RelativeSource = RelativeSource.TemplatedParent });
			advancedFocusTextBoxTree.SetBinding(AdvancedFocusTextBox.TextProperty, new Binding(propertyName) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

			DataTemplate template = new DataTemplate();
			template.VisualTree = advancedFocusTextBoxTree;
			return template;
		}

		/// <summary>
		/// Registers a parent's child keys collection in both maps and adds a connection for each
		/// current key. Dictionary.Add throws if the parent already has a registration, so callers
		/// remove the old one first.
		/// </summary>
		private void AddChildKeysItemsSource(DiagramNode parentNode, IEnumerable itemsSource)
		{
			FastItemsSource fastItemsSource = new FastItemsSource();
			_nodeChildKeysCollectionsForward.Add(fastItemsSource, parentNode);
			_nodeChildKeysCollectionsReverse.Add(parentNode, fastItemsSource);

			fastItemsSource.Dispatcher = this.Dispatcher;

			fastItemsSource.ItemsSource = itemsSource;
			fastItemsSource.ItemsSourceEventProxy.WeakCollectionChanged = ChildKeysItemsSourceWeakCollectionChanged;

			this.InsertChildNodesByKeys(parentNode, itemsSource);
		}

		/// <summary>
		/// Routes child key collection changes to key inserts and removals. Reset removes the keys
		/// that the wrapper enumerates and inserts again from the live collection.
		/// </summary>
		void ChildKeysItemsSourceWeakCollectionChanged(IFastItemsSource fastItemsSource, object sender, NotifyCollectionChangedEventArgs args)
		{
			FastItemsSource itemsSource = (FastItemsSource)fastItemsSource;
			DiagramNode node = _nodeChildKeysCollectionsForward[itemsSource];
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					InsertChildNodesByKeys(node, args.NewItems);
					break;

				case NotifyCollectionChangedAction.Remove:
					RemoveChildNodesByKeys(node, args.OldItems);
					break;

				case NotifyCollectionChangedAction.Replace:
					RemoveChildNodesByKeys(node, args.OldItems);
					InsertChildNodesByKeys(node, args.NewItems);
					break;

				case NotifyCollectionChangedAction.Reset:
					RemoveChildNodesByKeys(node, itemsSource);
					InsertChildNodesByKeys(node, itemsSource.ItemsSource);
					break;
			}
		}

		/// <summary>
		/// For each key, counts how often this parent's collection lists it. Outside internal
		/// operations it also adds a ChildKeys connection from the parent's key to that key.
		/// Example: keys [k1, k1] leave a count of 2 and two connections.
		/// </summary>
		private void InsertChildNodesByKeys(DiagramNode node, IEnumerable keys)
		{
			foreach (var key in keys)
			{
				var fastItemsSource = _nodeChildKeysCollectionsReverse[node];
				Dictionary<FastItemsSource, int> dictionary = null;
				if (_keyContainingItemsSources.TryGetValue(key, out dictionary))
				{
					if (dictionary.ContainsKey(fastItemsSource))
						dictionary[fastItemsSource]++;
					else
						dictionary.Add(fastItemsSource, 1);
				}
				else
				{
					_keyContainingItemsSources.Add(key, new Dictionary<FastItemsSource, int> { { fastItemsSource, 1 } });
				}

				if (!_isInternalCollectionOperation)
				{
					DiagramConnection connection = new DiagramConnection()
					{
						StartNodeKey = node.Key,
						EndNodeKey = key,
						Origin = ConnectionOrigin.ChildKeys,
						IsItemsSourceGenerated = true,
						HasDataItem = false
					};
					// Here the connection is added to Items before a definition is assigned, the
					// reverse of the order used for children connections.
					this.InternalAddItem(connection);
					this.AssignHierarchicalConnectionDefinition(connection);
				}
			}
		}

		/// <summary>
		/// Reverses InsertChildNodesByKeys one key at a time. The count falls by one, and the
		/// source entry and then the key entry disappear at zero. The first outgoing ChildKeys
		/// connection to that key is removed, so duplicate keys are undone one connection per
		/// occurrence.
		/// </summary>
		private void RemoveChildNodesByKeys(DiagramNode node, IEnumerable keys)
		{
			foreach (object key in keys)
			{
				if (key != null)
				{
					var fastItemsSource = _nodeChildKeysCollectionsReverse[node];
					Dictionary<FastItemsSource, int> counts = null;

					if (_keyContainingItemsSources.TryGetValue(key, out counts))
					{
						if (counts[fastItemsSource] > 1)
							counts[fastItemsSource]--;
						else
							counts.Remove(fastItemsSource);

						if (counts.Count == 0)
							_keyContainingItemsSources.Remove(key);
					}

					if (!_isInternalCollectionOperation)
					{
						DiagramConnection connectionToRemove = node.OutgoingConnections.FirstOrDefault
							(
								c => c.Origin == ConnectionOrigin.ChildKeys && key.Equals(c.EndNodeKey)
							);

						if (connectionToRemove != null)
							this.InternalRemoveItem(connectionToRemove);
					}
				}
			}
		}

		/// <summary>
		/// Wraps a node's connection point collection, maps the wrapper to the node, hooks its
		/// change handlers and adds points for the current items; a null collection does nothing.
		/// </summary>
		private void AddConnectionPointsSource(DiagramNode node, IEnumerable itemsSource)
		{
			if (itemsSource != null)
			{
				FastItemsSource fastItemsSource = new FastItemsSource();
				_connectionPointCollections.Add(fastItemsSource, node);

				fastItemsSource.Dispatcher = this.Dispatcher;

				fastItemsSource.ItemsSource = itemsSource;
				fastItemsSource.ItemsSourceEventProxy.WeakCollectionChanged = ConnectionPointsSourceWeakCollectionChanged;
				fastItemsSource.ItemsSourceEventProxy.WeakPropertyChanged = ConnectionPointPropertyChangedWeakCollectionChanged;

				this.InsertConnectionPoints(node, itemsSource);
			}
		}

		/// <summary>
		/// Creates a connection point for each item that resolves to a definition and skips the
		/// rest. Position is set only when the member yields a Point, and the name only when it is
		/// non-empty; other values leave the point's defaults.
		/// </summary>
		private void InsertConnectionPoints(DiagramNode node, IEnumerable items)
		{
			foreach (object item in items)
			{
				if (item != null)
				{
					var cpDef = ResolveConnectionPointDefinition(item);
					if (cpDef != null)
					{
						DiagramConnectionPoint connectionPoint = new DiagramConnectionPoint();
						connectionPoint.ConnectionPointDefinition = cpDef;
						if (!string.IsNullOrEmpty(cpDef.PositionMemberPath))
						{
							Point? position = new FastReflectionHelper(false, cpDef.PositionMemberPath).GetPropertyValue(item) as Point?;
							if (position.HasValue)
							{
								connectionPoint.Position = position.Value;
							}
						}

						if (!string.IsNullOrEmpty(cpDef.NameMemberPath))
						{
							string name = new FastReflectionHelper(false, cpDef.NameMemberPath).GetPropertyValue(item) as string;
							if (!string.IsNullOrEmpty(name))
							{
								connectionPoint.Name = name;
							}
						}

						node.ConnectionPoints.Add(connectionPoint);
						// Each data item maps to one connection point; a repeated item maps to the
						// latest one created for it.
						_createdConnectionPoints[item] = connectionPoint;
					}
				}
			}
		}

		/// <summary>
		/// Each item must have been inserted earlier, since its point is looked up with the
		/// dictionary indexer.
		/// </summary>
		private void RemoveConnectionPoints(DiagramNode node, IEnumerable items)
		{
			foreach (object item in items)
			{
				if (item != null)
				{
					DiagramConnectionPoint connectionPoint = _createdConnectionPoints[item];
					node.ConnectionPoints.Remove(connectionPoint);
				}
			}
		}

		/// <summary>
		/// Returns the first definition whose TargetType accepts the item's runtime type, or null
		/// when none does.
		/// </summary>
		private ConnectionPointDefinition ResolveConnectionPointDefinition(object dataItem)
		{
			Type type = dataItem.GetType();
			foreach (ConnectionPointDefinition def in this.ConnectionPointDefinitions)
			{
				if (def.TargetType.IsAssignableFrom(type))
				{
					return def;
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same dispatch as the other collection handlers, applied to the connection
		/// points of the node that owns the collection.
		/// </summary>
		void ConnectionPointsSourceWeakCollectionChanged(IFastItemsSource fastItemsSource, object sender, NotifyCollectionChangedEventArgs args)
		{
			FastItemsSource itemsSource = (FastItemsSource)fastItemsSource;
			DiagramNode node = _connectionPointCollections[itemsSource];
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					InsertConnectionPoints(node, args.NewItems);
					break;

				case NotifyCollectionChangedAction.Remove:
					RemoveConnectionPoints(node, args.OldItems);
					break;

				case NotifyCollectionChangedAction.Replace:
					RemoveConnectionPoints(node, args.OldItems);
					InsertConnectionPoints(node, args.NewItems);
					break;

				case NotifyCollectionChangedAction.Reset:
					RemoveConnectionPoints(node, itemsSource);
					InsertConnectionPoints(node, itemsSource.ItemsSource);
					break;
			}
		}

		/// <summary>
		/// Updates a point when its data item's name or position member changes. An empty name or a
		/// value that is not a Point is ignored, so the previous value stays.
		/// </summary>
		void ConnectionPointPropertyChangedWeakCollectionChanged(IFastItemsSource fastItemsSource, object sender, PropertyChangedEventArgs args)
		{
			DiagramConnectionPoint connectionPoint = _createdConnectionPoints[sender];
			var definition = connectionPoint.ConnectionPointDefinition;
			if (args.PropertyName == definition.NameMemberPath)
			{
				string name = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender) as string;
				if (!String.IsNullOrEmpty(name))
				{
					connectionPoint.Name = name;
				}
			}
			else if (args.PropertyName == definition.PositionMemberPath)
			{
				Point? position = new FastReflectionHelper(false, args.PropertyName).GetPropertyValue(sender) as Point?;
				if (position.HasValue)
				{
					connectionPoint.Position = position.Value;
				}
			}
		}

		/// <summary>
		/// Assigns a definition matched on the runtime types of both ends' Content. The loop does
		/// not stop at a match, so the last matching definition in ConnectionDefinitions wins. A
		/// connection missing either end is left unchanged.
		/// </summary>
		internal void AssignHierarchicalConnectionDefinition(DiagramConnection connection)
		{
			if (null == connection.StartNode || null == connection.EndNode)
				return;

			Type startType = connection.StartNode.Content.GetType();
			Type endType = connection.EndNode.Content.GetType();

			foreach (ConnectionDefinition def in this.ConnectionDefinitions.OfType<ConnectionDefinition>())
			{
				if (def.StartTargetType != null && def.StartTargetType.IsAssignableFrom(startType) &&
					def.EndTargetType != null && def.EndTargetType.IsAssignableFrom(endType))
				{
					connection.ConnectionDefinition = def;
				}
			}
		}
		/// <summary>
		/// Wraps ConnectionsSource, keeps the wrapper in _connectionsFastItemsSource, hooks its
		/// handlers, then adds connections for the items already present.
		/// </summary>
		private void AddConnectionsSource()
		{
			FastItemsSource connectionsSource = new FastItemsSource();
			_connectionsFastItemsSource = connectionsSource;
			connectionsSource.Dispatcher = this.Dispatcher;
			connectionsSource.ItemsSource = this.ConnectionsSource;
			connectionsSource.ItemsSourceEventProxy.WeakCollectionChanged = ConnectionsSourceWeakCollectionChanged;
			connectionsSource.ItemsSourceEventProxy.WeakPropertyChanged = ConnectionPropertyChangedWeakCollectionChanged;
			InsertConnections(connectionsSource, ConnectionsSource);
		}
		#endregion //Private Methods 
		#endregion //Methods
	}
}
