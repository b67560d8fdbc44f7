// Stand-in for the Infragistics XamDiagram undo units (Infragistics.WPF.Controls.Charts.XamDiagram), not served by any registry.
// Used by part 068 (XamDiagram); the undo framework itself is in Infragistics.WPF (Infragistics.Undo).
namespace Infragistics.Controls.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using Infragistics.Undo;

    /// <summary>A change of a dependency property of a diagram object.</summary>
    internal class DiagramDependencyPropertyChangeUndoUnit : UndoUnit
    {
        private readonly XamDiagram diagram;
        private readonly DependencyObject owner;
        private readonly DependencyProperty property;
        private readonly object oldValue;
        private readonly object newValue;

        internal DiagramDependencyPropertyChangeUndoUnit(XamDiagram diagram, DependencyObject owner, DependencyPropertyChangedEventArgs args)
        {
            this.diagram = diagram;
            this.owner = owner;
            this.property = args.Property;
            this.oldValue = args.OldValue;
            this.newValue = args.NewValue;
        }

        public override object Target => this.owner;

        public override void Execute(bool isUndo)
        {
            this.owner.SetValue(this.property, isUndo ? this.oldValue : this.newValue);
        }
    }

    /// <summary>A change of a CLR property of a diagram object.</summary>
    internal class DiagramPropertyChangeUndoUnit<TOwner, TProperty> : UndoUnit where TOwner : class
    {
        private readonly XamDiagram diagram;
        private readonly TOwner owner;
        private readonly string propertyName;
        private readonly TProperty oldValue;
        private readonly TProperty newValue;

        internal DiagramPropertyChangeUndoUnit(XamDiagram diagram, TOwner owner, string propertyName, TProperty oldValue, TProperty newValue)
        {
            this.diagram = diagram;
            this.owner = owner;
            this.propertyName = propertyName;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public override object Target => this.owner;

        public override void Execute(bool isUndo)
        {
            var pi = this.owner.GetType().GetProperty(this.propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            pi?.SetValue(this.owner, isUndo ? this.oldValue : this.newValue);
        }
    }

    /// <summary>Items added to or removed from a diagram collection.</summary>
    internal class DiagramCollectionChangedUndoUnit<TItem> : UndoUnit
    {
        private readonly XamDiagram diagram;
        private readonly ICollection<TItem> collection;
        private readonly NotifyCollectionChangedAction action;
        private readonly TItem[] items;
        private readonly int index;

        internal DiagramCollectionChangedUndoUnit(XamDiagram diagram, ICollection<TItem> collection, NotifyCollectionChangedEventArgs args)
            : this(diagram, collection, args.Action,
                  (args.Action == NotifyCollectionChangedAction.Remove ? args.OldItems : args.NewItems)?.Cast<TItem>().ToArray() ?? new TItem[0],
                  args.Action == NotifyCollectionChangedAction.Remove ? args.OldStartingIndex : args.NewStartingIndex)
        {
        }

        internal DiagramCollectionChangedUndoUnit(XamDiagram diagram, ICollection<TItem> collection, NotifyCollectionChangedAction action, TItem[] items, int index)
        {
            this.diagram = diagram;
            this.collection = collection;
            this.action = action;
            this.items = items;
            this.index = index;
        }

        public override object Target => this.diagram;

        public override void Execute(bool isUndo)
        {
            bool add = (this.action == NotifyCollectionChangedAction.Add) != isUndo;
            var list = this.collection as IList<TItem>;
            for (int i = 0; i < this.items.Length; i++)
            {
                var item = add ? this.items[i] : this.items[this.items.Length - 1 - i];
                if (add)
                {
                    if (list != null && this.index >= 0 && this.index + i <= list.Count)
                        list.Insert(this.index + i, item);
                    else
                        this.collection.Add(item);
                }
                else
                    this.collection.Remove(item);
            }
        }
    }
}
