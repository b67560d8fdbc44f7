using System.ComponentModel;
using System.Collections.ObjectModel;
using Infragistics.Controls.Interactions;
using System.Windows;
using System;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Event arguments for a <see cref="DiagramToolboxCategory"/> that has been added
    /// </summary>
    public class DiagramToolboxCategoryAddedEventArgs : EventArgs
    {
        /// <summary>
        /// The added category
        /// </summary>
        public DiagramToolboxCategory Category { get; private set; }

        /// <summary>
        /// Creates a new <see cref="DiagramToolboxCategoryAddedEventArgs"/>
        /// </summary>
        /// <param name="category">The added <see cref="DiagramToolboxCategory"/></param>
        public DiagramToolboxCategoryAddedEventArgs(DiagramToolboxCategory category)
        {
            this.Category = category;
        }
    }

    /// <summary>
    /// Event arguments for <see cref="DiagramToolboxCategoryCollection.CategoryAdding"/>
    /// </summary>
    public class DiagramToolboxCategoryAddingEventArgs : Infragistics.CancellableEventArgs
    {
        /// <summary>
        /// The category being added to the diagram
        /// </summary>
        public DiagramToolboxCategory Category { get; private set; }

        /// <summary>
        /// Creates a new <see cref="DiagramToolboxCategoryAddingEventArgs"/>
        /// </summary>
        /// <param name="category">The <see cref="DiagramToolboxCategory"/> being added</param>
        public DiagramToolboxCategoryAddingEventArgs(DiagramToolboxCategory category)
        {
            this.Category = category;
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="DiagramToolboxCategory"/> instances.
    /// </summary>
    public class DiagramToolboxCategoryCollection : ObservableCollection<DiagramToolboxCategory>
    {
        /// <summary>
        /// Creates a new <see cref="DiagramToolboxCategoryCollection"/>
        /// </summary>
        public DiagramToolboxCategoryCollection()
        {
        }

        /// <summary>
        /// Creates a new <see cref="DiagramToolboxCategoryCollection"/>
        /// </summary>
        /// <param name="collection">The initial collection of <see cref="DiagramToolboxCategory"/> instances</param>
        public DiagramToolboxCategoryCollection(System.Collections.Generic.IEnumerable<DiagramToolboxCategory> collection) : base(collection)
        {
        }

        /// <summary>
        /// Occurs before a <see cref="DiagramToolboxCategory"/> is added. Allows the ability to cancel it.
        /// </summary>
        public event EventHandler<DiagramToolboxCategoryAddingEventArgs> CategoryAdding;

        /// <summary>
        /// Called before a category is added. Raises the <see cref="CategoryAdding"/> event.
        /// </summary>
        /// <param name="category">The <see cref="DiagramToolboxCategory"/> instance that will be added</param>
        /// <returns>Indicates whether or not the add was cancelled</returns>
        protected virtual bool OnCategoryAdding(DiagramToolboxCategory category)
        {
            // With no handlers the add is never cancelled. All handlers share one args object, so
            // the last handler to set Cancel decides.
            if (this.CategoryAdding != null)
            {
                DiagramToolboxCategoryAddingEventArgs args =
                    new DiagramToolboxCategoryAddingEventArgs(category);
                this.CategoryAdding(this, args);
                return args.Cancel;
            }
            return false;
        }

        /// <summary>
        /// Inserts a <see cref="DiagramToolboxCategory"/> at the given index.
        /// </summary>
        /// <param name="index">The index for insertion</param>
        /// <param name="category">The <see cref="DiagramToolboxCategory"/> to insert</param>
        protected override void InsertItem(int index, DiagramToolboxCategory category)
        {
            // Add and Insert both go through InsertItem, so a vetoed category is dropped silently,
            // with no CollectionChanged notification. Items given to the constructor do not pass
            // through here. Replacing an item by index goes through SetItem and is not offered to
            // CategoryAdding either.
            if (OnCategoryAdding(category))
            {
                return;
            }
            base.InsertItem(index, category);
        }

        /// <summary>
        /// Clears all the items from this collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Removing one item at a time raises a Remove notification per item, each carrying the
            // removed category, instead of a single Reset that carries none.
            while (this.Count > 0)
            {
                this.RemoveAt(0);
            }
        }
    }
}
