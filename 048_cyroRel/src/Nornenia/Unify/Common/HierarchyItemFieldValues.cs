using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Writes a field of a HierarchyDocument or HierarchyElement through its indexer (the plug-ins write item[field] =
    /// value, e.g. Stuff.SetStatusAttribute, DocAttributes, ItemFieldsDataProvider).
    /// </summary>
    internal static class HierarchyItemFieldValues
    {
        /// <summary>
        /// A fixed field is the writable property of the field's name (the getters map each fixed field to it);
        /// every other field (Text/Number/Date fields) is kept in ExtraFields as the extra field of its type.
        /// </summary>
        internal static void Set<TField>(object item, TField field, TypeEnum type, Dictionary<TField, HierarchyItemExtraField> extraFields, object value)
        {
            var prop = item.GetType().GetProperty(field.ToString(), BindingFlags.Public | BindingFlags.Instance);
            if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
            {
                prop.SetValue(item, ConvertTo(value, prop.PropertyType));
                return;
            }
            // 066 ExternalSource writes the typed extra field itself (new NumberExtraField { Value = … }): kept as given
            if (value is HierarchyItemExtraField extraField)
            {
                extraFields[field] = extraField;
                return;
            }
            bool empty = value == null || (value is string s && s.Length == 0);
            switch (type)
            {
                case TypeEnum.DateTime:
                    extraFields[field] = new DateTimeExtraField { Value = empty ? null : Convert.ToDateTime(value, CultureInfo.InvariantCulture) };
                    break;
                case TypeEnum.Decimal:
                    extraFields[field] = new NumberExtraField { Value = empty ? null : Convert.ToDecimal(value, CultureInfo.InvariantCulture) };
                    break;
                default:
                    extraFields[field] = new TextExtraField { Value = value?.ToString() };
                    break;
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string s && s.Length == 0 && underlying != typeof(string)))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (underlying.IsEnum)
                return value is string name ? Enum.Parse(underlying, name, true) : Enum.ToObject(underlying, value);
            return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
