/*
 * Provides small view-model building blocks for list-style controls. MicroItem is a named value
 * that turns mouse enter, leave and down commands from the view into an IsMouseOver property and a
 * MouseDown event. MicroViewModelBase lets callers subscribe to changes of one property, keyed by
 * the name taken from an expression. It also offers a general value-changed channel that derived
 * classes raise themselves. Each subscription returns the CancellationTokenSource produced by the
 * callback collection. The generic variant offers only a typed value-changed channel.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.Services.Caches;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading;

namespace cyroRel.Forms.Controls.MicroControls
{
    [DebuggerDisplay("MicroItem({Name}: {Value})")]
    public class MicroItem : MicroViewModelBase
    {
        private bool _isMouseOver = false;

        public event EventHandler MouseDown;

        public MicroItem(string name, object value = null)
        {
            Name = name;
            Value = value;
            MouseEnterCommand = new DelegateCommand(MouseEnter_Execute);
            MouseLeaveCommand = new DelegateCommand(MouseLeave_Execute);
            MouseDownCommand = new DelegateCommand(MouseDown_Execute);
        }

        /// <summary>
        /// Any direct call to this constructor fails to compile; it forwards a null name and a null
        /// value.
        /// </summary>
        [Obsolete("Use ctor with name", error: true)]
        public MicroItem() : this(default, default)
        {
        }

        void MouseDown_Execute()
        {
            MouseDown?.Invoke(this, EventArgs.Empty);
        }

        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set
            {
                // The PropertyChanged raised here reaches callbacks registered through
                // OnPropertyChanged, such as the hover tracking in the list view model.
                SetProperty(ref _isMouseOver, value);
            }
        }

        void MouseEnter_Execute()
        {
            IsMouseOver = true;
        }

        void MouseLeave_Execute()
        {
            IsMouseOver = false;
        }

        public DelegateCommand MouseEnterCommand { get; set; }
        public DelegateCommand MouseLeaveCommand { get; set; }
        public DelegateCommand MouseDownCommand { get; set; }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class MicroViewModelBase : ViewModel.ViewModelBase
    {
        private class PropertyChangedCallbackData
        {
			public CancelableCallbackCollection<object> CBColl { get; set; }
			public Expression<Func<object>> Expr { get; set; }
        }

        /// <summary>
        /// Derived classes invoke this collection themselves, for example when a selection changes.
        /// Nothing in this base class raises it.
        /// </summary>
        protected CancelableCallbackCollection<object> valueChangedCallbacks = null;
        private Dictionary<string, PropertyChangedCallbackData> propertyChangedCallbacks = null;

        /// <summary>
		/// Will be invoked after a subscription in OnPropertyChanged
        /// </summary>
        protected Action OnCallbackAdded;

		public MicroViewModelBase()
        {
            valueChangedCallbacks = new CancelableCallbackCollection<object>();
            propertyChangedCallbacks = new Dictionary<string, PropertyChangedCallbackData>();
            // Subscribing to its own PropertyChanged sends every notification through the callback
            // lookup below.
            this.PropertyChanged += MicroViewModelBase_PropertyChanged;
        }

        private void MicroViewModelBase_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Notifications for properties nobody subscribed to are ignored. The new value is read
            // again through the stored expression, not taken from the event arguments.
            if (propertyChangedCallbacks.TryGetValue(e.PropertyName, out var data))
            {
                var newValue = data.Expr.GetValue();
                data.CBColl.Invoke(newValue);
            }
        }

        public CancellationTokenSource OnValueChanged(Action<object> callback) => valueChangedCallbacks.Add(callback);

        public CancellationTokenSource OnPropertyChanged(Expression<Func<object>> expr, Action<object> callback)
        {
            CancellationTokenSource ret = null;

            // Expressions that yield the same name from GetLastName share one entry. A second
            // subscription adds to the existing callback collection and replaces the stored
            // expression with the newest one.
            var PropertyName = expr.GetLastName();
            if (propertyChangedCallbacks.TryGetValue(PropertyName, out var cbData))
            {
                cbData.Expr = expr;
                ret = cbData.CBColl.Add(callback);
            }
            else
            {
                var newData = new PropertyChangedCallbackData()
                {
                    CBColl = new CancelableCallbackCollection<object>()
                };
                propertyChangedCallbacks[PropertyName] = newData;

                ret = newData.CBColl.Add(callback);
                newData.Expr = expr;
            }

            // This fires after the callback is stored, for both new and existing entries.
            OnCallbackAdded?.Invoke();

            return ret;
        }
    }

    public class MicroViewModelBase<T> : ViewModel.ViewModelBase
    {
        protected CancelableCallbackCollection<T> valueChangedCallbacks = null;

		public MicroViewModelBase()
		{
			valueChangedCallbacks = new CancelableCallbackCollection<T>();
		}

		public CancellationTokenSource OnValueChanged(Action<T> callback) => valueChangedCallbacks.Add(callback);
	}
}
