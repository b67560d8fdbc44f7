/*
 * Holds a node's connection points, treated as unique by Name, and forwards each point's property
 * changes to the owning node. The InsertItem, SetItem, RemoveItem and ClearItems overrides keep
 * PropertyChanged subscriptions matched to the points currently held. InsertItem turns the insert
 * of an already present name into a replace at that name's position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Represents collection of <see cref="DiagramConnectionPoint"/> instances.
    /// </summary>
    public class DiagramConnectionPointCollection : ObservableCollection<DiagramConnectionPoint>
    {
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramConnectionPointCollection"/> class.
        /// </summary>
        public DiagramConnectionPointCollection()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramConnectionPointCollection"/> class.
        /// </summary>
        /// <param name="collection">Collection used to create initial content of this instance.</param>
        public DiagramConnectionPointCollection(IEnumerable<DiagramConnectionPoint> collection)
            : base()
        {
            // Items are added one by one through Add, so the name-replacement rule in InsertItem
            // also applies to the initial content.
            if (collection == null)
                throw new ArgumentNullException("collection");
            foreach (DiagramConnectionPoint item in collection)
                this.Add(item);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Node that receives forwarded changes; while it is null, item property changes are
        /// ignored.
        /// </summary>
        internal DiagramNode OwnerNode
        { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Passes the changed point and the property name on to OwnerNode.OnConnectionPointUpdated.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.OwnerNode != null)
                this.OwnerNode.OnConnectionPointUpdated((DiagramConnectionPoint)sender, e.PropertyName);
        }

        #endregion

        #region Protected Methods
        protected override void InsertItem(int index, DiagramConnectionPoint item)
        {
            // Linear search by Name. With points named "top" and "left", adding another "left"
            // calls SetItem(1, item), so Count stays 2 and the requested index is ignored.
            for (int c = 0; c < this.Count; c++)
            {
                if (this[c].Name == item.Name)
                {
                    this.SetItem(c, item);
                    return;
                }
            }

            item.PropertyChanged += Item_PropertyChanged;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Moves the subscription from the outgoing point to the incoming one, so a replaced point
        /// stops notifying the owner node.
        /// </summary>
        protected override void SetItem(int index, DiagramConnectionPoint item)
        {
            if (this[index] != null)
                this[index].PropertyChanged -= Item_PropertyChanged;
            if (item != null)
                item.PropertyChanged += Item_PropertyChanged;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        /// <summary>
        /// Handlers are removed before the base clears the list, because afterwards the items can
        /// no longer be reached from here.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (DiagramConnectionPoint item in this)
            {
                if (item != null)
                    item.PropertyChanged -= Item_PropertyChanged;
            }
            base.ClearItems();
        }
        #endregion


    }
}
