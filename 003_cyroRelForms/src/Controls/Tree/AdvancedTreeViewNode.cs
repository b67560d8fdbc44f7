/*
 * Base view model for a node in a tree whose children load on demand. Each node keeps its children
 * in an observable collection, and each child that is an IAdvancedTreeViewNode has its weak Parent
 * reference pointed back at this node. Setting Children moves the CollectionChanged subscription
 * from the old collection to the new one, then stamps this node as parent on the existing
 * children. Later changes go through the same handler, which clears Parent on removed items and
 * stamps the whole collection again. UpdateChildren is the hook subclasses override to load
 * children.
 */
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace cyroRel.Forms.Controls.Tree
{
    public abstract class AdvancedTreeViewNode<TChildren> : ViewModelBase, IAdvancedTreeViewNode
    {
        protected static readonly ILogger _log = Serilog.Log.ForContext<AdvancedTreeViewNode<TChildren>>();

        /// <summary>
        /// Weak, so a child does not keep its parent alive; it has no target until a parent's
        /// collection claims the child.
        /// </summary>
        public WeakReference<IAdvancedTreeViewNode> Parent { get; } = new WeakReference<IAdvancedTreeViewNode>(null);

        public abstract string ItemUri { get; }

        public abstract bool Matches(string pattern);

        bool _isLoading;
        public virtual bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            protected set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        bool _isExpanded;
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }

        bool _hasChildren;
        public bool HasChildren
        {
            get =>
                _hasChildren;
            set
            {
                DispatcherHelper.InvokeUi(() =>
                  SetProperty(ref _hasChildren, value)
                );
            }
        }

        IEnumerable IAdvancedTreeViewNode.Children => Children;

        ObservableCollection<TChildren> _children;
        public ObservableCollection<TChildren> Children
        {
            get
            {
                // The first read creates an empty collection through the setter, so the change
                // handler gets wired up as well.
                return _children ?? (Children = new ObservableCollection<TChildren>());
            }
            protected internal set
            {
                register(_children, value);
                SetProperty(ref _children, value ?? new ObservableCollection<TChildren>());
            }
        }

        void register(ObservableCollection<TChildren> oldChildren, ObservableCollection<TChildren> newChildren)
        {
            if (oldChildren != null)
                oldChildren.CollectionChanged -= fixParentOfAllChildren;
            if (newChildren != null)
                newChildren.CollectionChanged += fixParentOfAllChildren;
            fixParentOfAllChildren(newChildren, null);
        }

        void fixParentOfAllChildren(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e?.OldItems != null)
                foreach (IAdvancedTreeViewNode item in e.OldItems) if (item != null)
                        item.Parent.SetTarget(null);

            // Every remaining item is stamped, not only the added ones, so moves and resets end
            // with correct parents too.
            if (sender is ObservableCollection<TChildren> children)
                foreach (TChildren item in children) if (item is IAdvancedTreeViewNode node)
                        node.Parent.SetTarget(this);
        }

        public virtual async Task UpdateChildren()
        {
            // Only yields and finishes; the base node has nothing to load.
            await Task.Yield();
        }

        public override string ToString()
        {
            // Gives the runtime type name followed by ItemUri in parentheses.
            return this.GetType().Name + "(" + ItemUri + ")";
        }

    }

}
