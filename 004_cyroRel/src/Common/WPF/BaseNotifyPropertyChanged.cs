using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Threading;
using Prism.Mvvm;
using cyroRel.Utils;
using cyroRel.Utils.WPF;

namespace cyroRel.Common.WPF
{
    /// <summary>
    /// This class provides update methods for Notify properties, raised with the PropertyChanged event.
    /// It checks whether the value was changed after the update call and only raises the event if necessary.
    /// Use it as base for any win view model classes.
    /// </summary>
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        /// <remarks>
        /// System.ComponentModel.PropertyChangedEventArgs.PropertyName is an empty
        /// System.String object ("") or null because an individual property was not
        /// specified; therefore, all properties on the object must be considered changed.
        /// </remarks>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set a property and replaces it backing field, if the value has changed.
        /// Raises the PropertyChangedEvent.
        /// </summary>
        /// <typeparam name="TValue">The type of the properties field.</typeparam>
        /// <param name="backingField">The reference to the backing field.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <returns>true, if the value has changed, otherwise false.</returns>
        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The default comparer uses Equals, so reference types without an override compare by
            // reference. Two nulls count as equal and raise no event.
            if (EqualityComparer<TValue>.Default.Equals(backingField, newValue))
            {
                return false;
            }

            // The field is assigned before the event is raised, so handlers that read the property
            // see the new value.
            backingField = newValue;
            this.OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// For arrays, contents are compared through ArrayEquals rather than by reference. This
        /// overload passes false as the flag, while the model overload below passes true.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue[] backingField, TValue[] newValue,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (backingField.ArrayEquals(newValue, false))
            {
                return false;
            }

            backingField = newValue;
            this.OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Set a property and replaces it backing field, if the value has changed.
        /// Raises the PropertyChangedEvent.
        /// </summary>
        /// <typeparam name="TModel"> </typeparam>
        /// <typeparam name="TValue">The type of the properties field.</typeparam>
        /// <param name="target"> </param>
        /// <param name="propertyExpression"> </param>
        /// <param name="value"> </param>
        /// <param name="propertyName">The name of the changed property.</param>
        /// <returns>true, if the value has changed, otherwise false.</returns>
        protected bool SetProperty<TModel, TValue>(TModel target, Expression<Func<TModel, TValue>> propertyExpression, TValue value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The expression is compiled on every call, only to read the current value from the
            // target.
            var currentValue = propertyExpression.Compile().Invoke(target);

            if (EqualityComparer<TValue>.Default.Equals(currentValue, value))
            {
                return false;
            }

            // The event carries the caller's member name, not the name of the target property that
            // the expression writes.
            target.SetPropertyValue(propertyExpression, value);
            this.OnPropertyChanged(propertyName);

            return true;
        }

        protected bool SetProperty<TModel, TValue>(TModel target, Expression<Func<TModel, TValue[]>> propertyExpression, TValue[] value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var currentValue = propertyExpression.Compile().Invoke(target);

            if (currentValue.ArrayEquals(value, true))
            {
                return false;
            }

            target.SetPropertyValue(propertyExpression, value);
            this.OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Notifies subscribers of the property change.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners. This
        ///     value is optional and can be provided automatically when invoked from compilers
        ///     that support <see cref="System.Runtime.CompilerServices.CallerMemberNameAttribute"/>.</param>
        /// <remarks>Default implementation is inherent from Prism.Mvvm.BindableBase. For convinience, copied here.</remarks>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The null-conditional operator reads the delegate once, so a handler removed after
            // the check cannot cause a null call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        ///     value is optional and can be provided automatically when invoked from compilers
        ///     that support CallerMemberName.</param>
        /// <remarks>Default implementation is inherent from Prism.Mvvm.BindableBase. For convinience, copied here.</remarks>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// With error set to true, any call fails at compile time. RaisePropertyChanged is the
        /// replacement.
        /// </summary>
        [Obsolete("For convinience with Prism.Mvvm.BindableBase use RaisePropertyChanged()", true)]
        protected void Notify([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Notifies listeners that a property value has changed in the correct order.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        ///     value is optional and can be provided automatically when invoked from compilers
        ///     that support CallerMemberName.</param>
        /// <param name="wait">Synchronous call to prevent changed in wrong order</param>
        /// <param name="dispatcher">Dispatcher for synchronous call to UI thread</param>
        protected void SyncNotify([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null, bool wait = false, Dispatcher dispatcher = null)
        {
            // Returns before resolving a dispatcher when there are no subscribers, so no UI
            // dispatcher is needed in that case.
            if (PropertyChanged == null)
            {
                return;
            }
            // Without an explicit dispatcher, the UI dispatcher registered in DispatcherHelper is
            // used.
            dispatcher = dispatcher ?? DispatcherHelper.UIDispatcher.DispatcherInstance();
            if (dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            else
            {
                // With wait set, the caller blocks until handlers have run, so later notifications
                // cannot overtake this one. Without it, the event is queued and the caller
                // continues at once.
                if (wait)
                {
                    dispatcher.Invoke(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
                }
                else
                {
                    dispatcher.BeginInvoke(PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
