/*
 * Sets a property or field chosen by a member-access lambda, such as m => m.Name, through
 * reflection, and raises optional changing and changed callbacks only when the value actually
 * differs. The public setters compile the lambda to read the current value, compare it with the
 * new one, and then pass the write to the three-argument SetPropertyValue, which resolves the
 * lambda body to a PropertyInfo or FieldInfo. GetPropertyOrFieldName inspects the body the same
 * way to turn a lambda into a member name for matching PropertyChangedEventArgs. Backup and
 * Restore work as a pair to swap a value out and later put it back.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace cyroRel.Utils
{
    public static class PropertyExtensions
    {
        /// <summary>
        /// Change target property to new value if is different, and invoke propertyChanging, propertyChanged action hooks. 
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="target">Object model</param>
        /// <param name="setLamdaExpression">Target expression like: model => model.Name</param>
        /// <param name="newValue">New property value</param>
        /// <param name="propertyChanging">Action is called if value is changing</param>
        /// <param name="propertyChanged">Action is called after has been changed</param>
        /// <param name="propertyName">Property name, better to auto genereted from CallerMemberName attribute</param>
        /// <returns>True if value has changed</returns>
        public static bool SetPropertyValue<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue>> setLamdaExpression, TValue newValue, Action<string> propertyChanging = null, Action<string> propertyChanged = null, [CallerMemberName] string propertyName = null)
        {
            // The lambda is compiled on every call to read the current value. The same expression
            // is inspected again later to perform the write.
            var valueCompiled = setLamdaExpression.Compile();

            var oldValue = valueCompiled.Invoke(target);
            // Uses the default equality comparer for TValue, so reference types compare through
            // their Equals override. An equal value returns false and fires no callbacks.
            if (System.Collections.Generic.EqualityComparer<TValue>.Default.Equals(oldValue, newValue)) return false;

            // propertyName comes from CallerMemberName, so it names the calling member, not the
            // member in the lambda. If it is null, neither callback runs even when one is
            // supplied.
            if (propertyChanging != null && propertyName != null)
                propertyChanging.Invoke(propertyName);

            // With exactly three arguments, overload resolution prefers the reflection setter
            // below over this six-parameter method, because that setter needs no optional
            // parameters filled in. So this is not a recursive call.
            target.SetPropertyValue(setLamdaExpression, newValue);

            if (propertyChanged != null && propertyName != null)
                propertyChanged?.Invoke(propertyName);

            return true;
        }

        [Obsolete("Replaced by SetPropertyArrayNull, Will be removed 2026.3!", error: true)] // SINCE: 2026
        public static bool SetPropertyValue<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue[]>> setLamdaExpression, TValue[] newValue, Action<string> propertyChanging = null, Action<string> propertyChanged = null, [CallerMemberName] string propertyName = null)
        {
            return target.SetPropertyArrayNull(setLamdaExpression, newValue, propertyChanging, propertyChanged, propertyName);
        }

        public static bool SetPropertyArray<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue[]>> setLamdaExpression, TValue[] newValue, Action<string> propertyChanging = null, Action<string> propertyChanged = null, [CallerMemberName] string propertyName = null)
        {
            // Array contents are compared through ArrayEquals rather than by reference. An equal
            // result returns false with no callbacks.
            if (setLamdaExpression.Compile().Invoke(target).ArrayEquals(newValue, true)) return false;

            if (propertyChanging != null && propertyName != null)
                propertyChanging.Invoke(propertyName);

            target.SetPropertyValue(setLamdaExpression, newValue);

            if (propertyChanged != null && propertyName != null)
                propertyChanged?.Invoke(propertyName);

            return true;
        }

        public static bool SetPropertyArrayNull<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue[]>> setLamdaExpression, TValue[] newValue, Action<string> propertyChanging = null, Action<string> propertyChanged = null, [CallerMemberName] string propertyName = null)
        {
            if (setLamdaExpression.Compile().Invoke(target).ArrayEquals(newValue, true)) return false;

            if (propertyChanging != null && propertyName != null)
                propertyChanging.Invoke(propertyName);

            target.SetPropertyValue(setLamdaExpression, newValue);

            if (propertyChanged != null && propertyName != null)
                propertyChanged?.Invoke(propertyName);

            return true;
        }

        public static bool IsProperty<TModel, TValue>(this PropertyChangedEventArgs eventArg, Expression<Func<TModel, TValue>> setLamdaExpression)
        {
            return eventArg.PropertyName == setLamdaExpression.GetPropertyOrFieldName();
        }

        /// <summary>
        /// Returns the current value and overwrites the member with newValue, which is the type's
        /// default when omitted. Pass the returned value to Restore to put it back.
        /// </summary>
        public static TValue Backup<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue>> setLamdaExpression, TValue newValue = default)
        {
            var valueCompiled = setLamdaExpression.Compile();

            var oldValue = valueCompiled.Invoke(target);

            target.SetPropertyValue(setLamdaExpression, newValue);

            return oldValue;
        }

        /// <summary>
        /// Writes the given value unconditionally, with no equality check or callbacks, and returns
        /// that same value.
        /// </summary>
        public static TValue Restore<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue>> setLamdaExpression, TValue newValue)
        {
            target.SetPropertyValue(setLamdaExpression, newValue);

            return newValue;
        }


        public static void SetPropertyValue<TModel, TValue>(this TModel target, Expression<Func<TModel, TValue>> setLamdaExpression, TValue value)
        {
            // Only a lambda whose body is a direct member access qualifies. A body wrapped in a
            // conversion or a method call falls through to the exception at the end.
            var memberExpression = setLamdaExpression.Body as MemberExpression;
            if (memberExpression != null)
            {
                try
                {
                    // The member is written on target itself, so the lambda must access a member
                    // of the model instance, such as m => m.Name, and not a nested one like m =>
                    // m.Address.City.
                    if (memberExpression.Member is PropertyInfo prop)
                        prop.SetValue(target, value, null);
                    else if (memberExpression.Member is FieldInfo fi)
                        fi.SetValue(target, value);
                    else
                        throw new InvalidOperationException(string.Format("Cannot call SetValue on expression: {0} with member of type {1}: Not a field or a property.", setLamdaExpression.FormatValue(), memberExpression.Member?.GetType()));
                }
                catch (TargetInvocationException exc)
                {
                    // Reflection wraps an exception thrown by a property setter in
                    // TargetInvocationException. Rethrowing the inner exception lets callers catch
                    // the setter's own exception type.
                    if (exc.InnerException != null) throw exc.InnerException;
                    throw;
                }
            }
            else
                throw new InvalidOperationException(string.Format("Cannot call SetValue on expression: {0}.", setLamdaExpression.FormatValue()));
        }

        public static string GetPropertyOrFieldName<TModel, TValue>(this Expression<Func<TModel, TValue>> setLamdaExpression)
        {
            var memberExpression = setLamdaExpression.Body as MemberExpression;
            if (memberExpression != null)
            {
                // Example: m => m.Name yields "Name". For m => m.Address.City the body's member is
                // City, so "City" is returned.
                if (memberExpression.Member is PropertyInfo prop)
                    return prop.Name;

                if (memberExpression.Member is FieldInfo fi)
                    return fi.Name;

                throw new InvalidOperationException(string.Format("Cannot get name of property/field in expression: {0} with member of type {1}: Not a field or a property.", setLamdaExpression.FormatValue(), memberExpression.Member?.GetType()));
            }

            throw new InvalidOperationException(string.Format("Cannot get name of property/field in expression: {0}", setLamdaExpression.FormatValue()));
        }
    }
}
