/*
 * Keeps three editable collections of diagram definitions in step with the XamDiagram they belong
 * to, and also offers a read-only view of connections. Each editable collection overrides
 * OnCollectionChanged and first raises the base notification. It then passes every added item to
 * PresentationUtilities.ReparentElement with the diagram's HelperPanel and true, and sets the
 * item's Diagram. Every removed item is passed with false and has its Diagram cleared. After that,
 * the diagram's InitializeItemsSource is called. None of this diagram work runs until the Diagram
 * property has been assigned, so items added before then are not attached by these overrides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Represents a read only collection of <see cref="DiagramConnection"/> instances.
    /// </summary>
    public class ReadOnlyDiagramConnectionCollection : ReadOnlyObservableCollection<DiagramConnection>
    {
        /// <summary>
        /// Wraps the given observable list, so callers see its changes but cannot modify it;
        /// changes are still made through the list that was passed in.
        /// </summary>
        public ReadOnlyDiagramConnectionCollection(ObservableCollection<DiagramConnection> list) : base(list) { }
    }

    /// <summary>
    /// Represents collection of <see cref="ConnectionPointDefinition"/> instances.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Cleaner just to create a typed collection.  This is the same functionality as IList<T>.")]
    public class ConnectionPointDefinitionCollection : ObservableCollection<ConnectionPointDefinition>
    {
        /// <summary>
        /// Owning diagram; while it is null, collection changes only raise the normal collection
        /// notifications.
        /// </summary>
        internal XamDiagram Diagram
        { get; set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base notification is raised first, so listeners see the change before the
            // diagram re-initializes its items source.
            base.OnCollectionChanged(e);

            // A Reset that leaves the collection empty, such as Clear, returns here, so neither
            // the attach and detach loops nor InitializeItemsSource run; a Reset event carries no
            // NewItems or OldItems in any case.
            if (this.Count == 0 && e.Action == NotifyCollectionChangedAction.Reset)
                return;

            if (this.Diagram == null)
                return;

            // Add and Replace events fill NewItems; each such item is reparented with the
            // diagram's helper panel and pointed at the diagram.
            if (e.NewItems != null)
            {
                foreach (ConnectionPointDefinition item in e.NewItems)
                {
                    PresentationUtilities.ReparentElement(this.Diagram.HelperPanel, item, true);
                    item.Diagram = this.Diagram;
                }
            }

            // Remove and Replace events fill OldItems; these items are handed to ReparentElement
            // with false and lose their diagram reference. For a Replace both loops run, new items
            // first.
            if (e.OldItems != null)
            {
                foreach (ConnectionPointDefinition item in e.OldItems)
                {
                    PresentationUtilities.ReparentElement(this.Diagram.HelperPanel, item, false);
                    item.Diagram = null;
                }
            }

            // Re-initializes the diagram's items source after every change that got this far, so
            // the diagram picks up the edited definitions.
            if (this.Diagram != null)
                this.Diagram.InitializeItemsSource();
        }
    }

    /// <summary>
    /// Represents collection of <see cref="ConnectionDefinitionBase"/> instances.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Cleaner just to create a typed collection.  This is the same functionality as IList<T>.")]
    public class ConnectionDefinitionCollection : ObservableCollection<ConnectionDefinitionBase>
    {
        internal XamDiagram Diagram
        { get; set; }

        /// <summary>
        /// Same flow as the connection point definitions: attach new items, detach old ones, then
        /// re-initialize the diagram's items source.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (this.Count == 0 && e.Action == NotifyCollectionChangedAction.Reset)
                return;

            if (this.Diagram == null)
                return;

            if (e.NewItems != null)
            {
                foreach (ConnectionDefinitionBase item in e.NewItems)
                {
                    PresentationUtilities.ReparentElement(this.Diagram.HelperPanel, item, true);
                    item.Diagram = this.Diagram;
                }
            }

            if (e.OldItems != null)
            {
                foreach (ConnectionDefinitionBase item in e.OldItems)
                {
                    PresentationUtilities.ReparentElement(this.Diagram.HelperPanel, item, false);
                    item.Diagram = null;
                }
            }

            this.Diagram.InitializeItemsSource();
        }
    }

    /// <summary>
    /// Represents collection of <see cref="NodeDefinition"/> instances.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Cleaner just to create a typed collection.  This is the same functionality as IList<T>.")]
    public class NodeDefinitionCollection : ObservableCollection<NodeDefinition>
    {
        internal XamDiagram Diagram
        { get; set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (this.Count == 0 && e.Action == NotifyCollectionChangedAction.Reset)
                return;

            // Unlike the other two collections, the whole update is nested inside this check
            // instead of using an early return; the effect is the same.
            if (this.Diagram != null)
            {
                if (e.NewItems != null)
                {
                    foreach (NodeDefinition item in e.NewItems)
                    {
                        PresentationUtilities.ReparentElement(this.Diagram.HelperPanel, item, true);
                        item.Diagram = this.Diagram;
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (NodeDefinition item in e.OldItems)
                    {
                        PresentationUtilities.ReparentElement(this.Diagram.HelperPanel, item, false);
                        item.Diagram = null;
                    }
                }

                this.Diagram.InitializeItemsSource();
            }
        }
    }
}
