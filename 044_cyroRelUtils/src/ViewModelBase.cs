/*
 * Base for bindable objects that raise PropertyChanging and PropertyChanged around each actual
 * value change. The SetProperty methods compare the old and new value and return false without
 * raising anything when they are equal. Otherwise they raise Changing, assign the value, then
 * raise Changed, so handlers see the old value first and the new one after. Overloads that take
 * several names raise one event per name, in the given order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace cyroRel.Utils
{
    [DataContract]
    public class ViewModelBase : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public event PropertyChangingEventHandler PropertyChanging;
        protected void RaisePropertyChanging([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
        protected void RaisePropertyChanging(IEnumerable<string> propertyNames)
        {
            var handler = this.PropertyChanging;
            if (handler != null && propertyNames != null)
                foreach (string propertyName in propertyNames)
                    handler(this, new PropertyChangingEventArgs(propertyName));
        }
        /// <summary>
        /// Null extra names count as none, so the two fixed names still raise two events.
        /// </summary>
        protected void RaisePropertyChanging(string propertyName1, string propertyName2, params string[] propertyNames)
        {
            this.RaisePropertyChanging(new[] { propertyName1, propertyName2 }.Concat(propertyNames ?? new string[] { }));
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected void RaisePropertyChanged(string propertyName1, string propertyName2, params string[] propertyNames)
        {
            // The handler is read into a local once, so subscribers added or removed during the
            // loop do not change who receives the remaining events.
            var handler = this.PropertyChanged;
            if (handler != null)
                foreach (string propertyName in new[] { propertyName1, propertyName2 }.Concat(propertyNames))
                    handler(this, new PropertyChangedEventArgs(propertyName));
        }


        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, [CallerMemberName] string propertyName = null)
        {
            return SetProperty<TValue>(ref backingField, newValue, null, propertyName);
        }
        /// <summary>
        /// actionBeforeNotification runs after the field holds the new value but before
        /// PropertyChanged, so any dependent state it updates is already current when handlers read
        /// it. Equality uses EqualityComparer&lt;TValue&gt;.Default.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, Action actionBeforeNotification, [CallerMemberName] string propertyName = null)
        {
            var comparer = EqualityComparer<TValue>.Default;
            if (comparer.Equals(backingField, newValue))
                return false;

            RaisePropertyChanging(propertyName);
            backingField = newValue;
            actionBeforeNotification?.Invoke();
            RaisePropertyChanged(propertyName);
            return true;
        }
        /// <summary>
        /// Marked obsolete as an error, so any call site fails to compile; it forwards to
        /// SetPropertyArrayNull.
        /// </summary>
        [Obsolete("Replaced by SetPropertyArrayNull, Will be removed 2026.3!", true)]
        protected bool SetProperty<TValue>(ref TValue[] backingField, TValue[] newValue, [CallerMemberName] string propertyName = null)
        {
            return SetPropertyArrayNull<TValue>(ref backingField, newValue, propertyName);
        }
        /// <summary>
        /// Equality goes through ArrayEquals with false as its second argument, then follows the
        /// same order: changing, assign, changed.
        /// </summary>
        protected bool SetPropertyArray<TValue>(ref TValue[] backingField, TValue[] newValue, [CallerMemberName] string propertyName = null)
        {
            if (backingField.ArrayEquals(newValue, false))
                return false;

            RaisePropertyChanging(propertyName);
            backingField = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }
        protected bool SetPropertyArrayNull<TValue>(ref TValue[] backingField, TValue[] newValue, [CallerMemberName] string propertyName = null)
        {
            if (backingField.ArrayEquals(newValue, false))
                return false;

            RaisePropertyChanging(propertyName);
            backingField = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Sets a property on another object selected by an expression, passing this view model's
        /// raise methods and propertyName to PropertyExtensions.SetPropertyValue, which decides
        /// when to call them.
        /// </summary>
        protected bool SetProperty<TModel, TValue>(TModel target, Expression<Func<TModel, TValue>> propertyExpression, TValue newValue, [CallerMemberName] string propertyName = null)
        {
            return PropertyExtensions.SetPropertyValue<TModel, TValue>(target, propertyExpression, newValue, this.RaisePropertyChanging, this.RaisePropertyChanged, propertyName);
        }
        /// <summary>
        /// Array variant of the expression overload, forwarding to
        /// PropertyExtensions.SetPropertyArrayNull.
        /// </summary>
        protected bool SetProperty<TModel, TValue>(TModel target, Expression<Func<TModel, TValue[]>> propertyExpression, TValue[] newValue, [CallerMemberName] string propertyName = null)
        {
            return PropertyExtensions.SetPropertyArrayNull<TModel, TValue>(target, propertyExpression, newValue, this.RaisePropertyChanging, this.RaisePropertyChanged, propertyName);
        }
    }
}
