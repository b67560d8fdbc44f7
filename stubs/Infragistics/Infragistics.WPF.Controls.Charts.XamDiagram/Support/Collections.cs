// Stand-in for the Infragistics XamDiagram collections (Infragistics.WPF.Controls.Charts.XamDiagram), not served by any registry.
// Used by part 068 (XamDiagram): the item collection and the selection.
namespace Infragistics.Controls.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    /// <summary>The items of a diagram; read-only for the user while the diagram takes its items from ItemsSource.</summary>
    public class DiagramItemsCollection : ObservableCollection<DiagramItem>
    {
        private readonly XamDiagram owner;

        public DiagramItemsCollection(XamDiagram owner)
        {
            this.owner = owner;
        }

        /// <summary>True while the items come from the diagram's ItemsSource/ConnectionsSource.</summary>
        public bool IsReadOnly { get; internal set; }

        /// <summary>True while the diagram itself changes the collection (then IsReadOnly does not apply).</summary>
        internal bool IsInternalOperation { get; set; }

        protected override void InsertItem(int index, DiagramItem item)
        {
            this.CheckWritable();
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this.CheckWritable();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, DiagramItem item)
        {
            this.CheckWritable();
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            this.CheckWritable();
            base.ClearItems();
        }

        private void CheckWritable()
        {
            if (this.IsReadOnly && !this.IsInternalOperation)
                throw new InvalidOperationException("The items of a diagram that uses ItemsSource cannot be changed directly.");
        }
    }

    /// <summary>The selected items of a diagram. Changes made between BeginSelectionChange and EndSelectionChange raise one SelectionChanged.</summary>
    public class SelectedDiagramItemCollection : Infragistics.Collections.CollectionBase<DiagramItem>
    {
        private readonly XamDiagram owner;
        private readonly List<DiagramItem> added = new List<DiagramItem>();
        private readonly List<DiagramItem> removed = new List<DiagramItem>();
        private int changeDepth;

        public SelectedDiagramItemCollection(XamDiagram owner)
        {
            this.owner = owner;
        }

        public void BeginSelectionChange()
        {
            this.changeDepth++;
        }

        public void EndSelectionChange()
        {
            if (this.changeDepth > 0)
                this.changeDepth--;
            if (this.changeDepth == 0)
                this.RaiseSelectionChanged();
        }

        /// <summary>Selects <paramref name="item"/> (or toggles it off when <paramref name="toggle"/> and it is selected).</summary>
        public void SelectItem(DiagramItem item, bool toggle)
        {
            if (item == null)
                return;
            if (this.Contains(item))
            {
                if (toggle)
                    this.Remove(item);
                return;
            }

            this.Add(item);
        }

        public void AddRange(IEnumerable<DiagramItem> items)
        {
            this.BeginSelectionChange();
            try
            {
                foreach (var item in items)
                {
                    if (!this.Contains(item))
                        this.Add(item);
                }
            }
            finally
            {
                this.EndSelectionChange();
            }
        }

        /// <summary>Removes the item at <paramref name="index"/> without a SelectionChanged (used when the item leaves the diagram).</summary>
        internal void InternalRemoveItemSilently(int index)
        {
            if (index < 0 || index >= this.Count)
                return;
            var item = this[index];
            base.RemoveItem(index);
            ((ISelectableObject)item).SetSelected(false);
        }

        protected override void InsertItem(int index, DiagramItem item)
        {
            base.InsertItem(index, item);
            ((ISelectableObject)item).SetSelected(true);
            this.Track(this.added, this.removed, item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            ((ISelectableObject)item).SetSelected(false);
            this.Track(this.removed, this.added, item);
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            foreach (var item in items)
            {
                ((ISelectableObject)item).SetSelected(false);
                this.Track(this.removed, this.added, item);
            }
        }

        private void Track(List<DiagramItem> into, List<DiagramItem> other, DiagramItem item)
        {
            if (!other.Remove(item))
                into.Add(item);
            if (this.changeDepth == 0)
                this.RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            if (this.added.Count == 0 && this.removed.Count == 0)
                return;
            var removedItems = this.removed.ToArray();
            var addedItems = this.added.ToArray();
            this.removed.Clear();
            this.added.Clear();
            this.owner?.RaiseSelectionChanged(removedItems, addedItems);
        }
    }
}

namespace Infragistics.Collections
{
    using System.Collections.ObjectModel;

    /// <summary>Base of the Infragistics observable collections.</summary>
    public class CollectionBase<T> : ObservableCollection<T>
    {
    }
}
