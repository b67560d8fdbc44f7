/*
 * A view model for one context-menu entry: its header, icon, command, enabled and visibility
 * state, and child entries, with sub entries loaded lazily on hover. Hover loading does nothing
 * until ActivateLoadSubItems has run, because it builds the DelayedAction and sets the flags that
 * MouseEnter and MouseLeave check. MouseEnter triggers the delayed loader and MouseLeave stops it.
 * When the loader runs, it marks the item as loaded and passes CommandVerb, the item itself and
 * the stored argument to ContextMenuManagerCommon.LoadSubMenuItems. Later hovers are then ignored
 * until the next activation.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

using cyroRel.Utils;

using Prism.Commands;
using Prism.Mvvm;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
    [DebuggerDisplay("{CommandVerb}({Visibility}, IsEnabled={IsEnabled})")]
    public class ContextMenuItemVisual : ViewModelBase, ICloneable
    {

        public string Header { get; set; }
        public string ImageSource { get; set; }
        public DelegateCommandBase Command { get; set; }
        public string CommandVerb { get; set; }
        public Object CommandParameter { get; set; }
        public bool IsEnabled { get; set; }

        private System.Windows.Visibility _visibility;
        public System.Windows.Visibility Visibility
        {
            get { return _visibility; }
            // Only Visibility and Items raise change notification through SetProperty; the plain
            // auto-properties above give bindings no notice when they change later.
            set { SetProperty(ref _visibility, value); }
        }

        public ContextMenuManagerBase.ShouldBeVisibleDelegate ShouldBeVisible { get; set; }
        public string ConditionParam { get; set; }

        private ObservableCollection<ContextMenuItemVisual> _items = new ObservableCollection<ContextMenuItemVisual>();
        public ObservableCollection<ContextMenuItemVisual> Items
        {
            get
            {
                return _items;
            }
            set
            {
                SetProperty(ref _items, value);
            }
        }
        
        public ContextMenuItemVisual()
        {

        }

        /// <summary>
        /// The copy is shallow: it shares Items, Command and the loader fields, and the loader's
        /// closure refers to the original item.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Passing true to Obsolete makes any call a compile error.
        /// </summary>
        [Obsolete("Use overload with argument (which can be null) to ensure the right sub items are created", true)]
        public void ActivateLoadSubItems()
        {
            this.ActivateLoadSubItems(null);
        }

        private DelayedAction _callGetItems;
        private bool _subItemsLoaded;
        private bool _loadSubItems;
        private object _loadArgument;

        /// <summary>
        /// The delayed loader is built once and uses the argument from the latest call. Later calls
        /// only update the argument and clear the loaded flag so the next hover loads again.
        /// </summary>
        public void ActivateLoadSubItems(object argument)
        {
            {
                if (_callGetItems == null)
                {
                    _callGetItems = new DelayedAction(() =>
                    {
                        // The flag is set before loading, so MouseLeave can no longer stop this
                        // run and MouseEnter does not trigger it again.
                        this._subItemsLoaded = true;
                        ContextMenuManagerBase.ContextMenuManagerCommon.LoadSubMenuItems(this.CommandVerb, this, this._loadArgument);
                    }, 250);
                }
                _loadArgument = argument;
                _loadSubItems = true;
                _subItemsLoaded = false;
            }
        }

        public void MouseEnter()
        { 
            // The trigger fires only after activation and before the current load has run.
            if (! _subItemsLoaded && _loadSubItems)
            {
                _callGetItems?.Trigger();
            }
        }

        public void MouseLeave()
        {
            if (!_subItemsLoaded && _loadSubItems)
            {
                // Leaving before the loader fires cancels that pending load.
                _callGetItems?.Stop();
            }
        }
    }
}
