/*
 * Generic display view model that holds a typed value and notifies subscribers whenever a subclass
 * assigns it. Subscribers register through OnValueChanged and get back a CancellationTokenSource
 * from the callback collection. Subclasses must override Prefill and may override FindValType to
 * map field metadata to a search value type.
 */
namespace cyroRel.Forms.Controls.Display {
    using cyroRel.Forms.Services.Caches;
    using cyroRel.Forms.ViewModel;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;
    using System;
    using System.Threading;

    public class DisplayViewModelBase<T> : DisplayViewModelBase {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<DisplayViewModelBase<T>>();
        private CancelableCallbackCollection<T> valueChangedCallbacks;

        protected T _value;

        public DisplayViewModelBase() : base() {
            valueChangedCallbacks = new CancelableCallbackCollection<T>();
            _value = default(T);
        }

        /// <summary>
        /// The attribute's field type wins over fieldType; with neither, the result is null.
        /// </summary>
        protected virtual Nornenia.Unify.Common.Search.ValueType? FindValType(SearchFormAttribute attribute, SearchFormFieldTypeEnum? fieldType) {
            if (attribute != null) {
                return attribute.FieldType.ToSearchValueType();
            }else if (fieldType != null) {
                return fieldType.Value.ToSearchValueType();
            }

            return null;
        }

        public virtual T Value {
            get {
                return _value;
            }
            // Callbacks fire on every assignment, even when the new value equals the old one.
            protected set {
                _value = value;
                valueChangedCallbacks.Invoke(_value);
            }
        }

        public CancellationTokenSource OnValueChanged(Action<T> callback) {
            CancellationTokenSource token = valueChangedCallbacks.Add(callback);
            // Any OnCallbackAdded handler runs after the callback is stored, so it already sees
            // the new subscriber.
            if (OnCallbackAdded != null) {
                _log.Debug("invoking OnCallbackAdded");
                OnCallbackAdded.Invoke();
            }
            return token;
        }

        public virtual void Prefill(T prefill, out T processed) {
            _log.Error($"Base method not overridden by Superclass");
            throw new NotImplementedException("this method has to be overwritten by specialized display type ViewModel");
        }
    }
}
