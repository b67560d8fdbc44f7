/*
 * Describes one property of a fixed object through reflection for component-model consumers;
 * GetValue and SetValue act on the stored instance and ignore their component argument. The
 * display name and read-only flag are computed on first read and cached. ForceReadonly writes the
 * same field as that cache.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace cyroRel.Utils.PropertySupport
{
    public partial class GenericPropertyDescriptor : PropertyDescriptor
    {
        private readonly object        _instance;
        private readonly PropertyInfo  _pInfo;
        private          string        _displayName;
        private          bool?         _isReadOnly;

        public bool? ForceReadonly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        public override string DisplayName
        {
            get
            {
                if (_displayName != null)
                    return _displayName;

                // DisplayNameLocalizedAttribute is found here too because it derives from
                // DisplayNameAttribute, but its text is cached once, so later culture changes are
                // not picked up.
                _displayName = _pInfo.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName;
                if (_displayName == null)
                    _displayName = _pInfo.Name;

                return _displayName;
            }
        }

        public override bool CanResetValue(object component) => false;

        public override Type ComponentType => _instance.GetType();

        public override object GetValue(object component) => _pInfo.GetValue(_instance);

        public override bool IsReadOnly
        {
            get
            {
                // A value set through ForceReadonly wins; setting it back to null makes the next
                // read recompute the flag.
                if (_isReadOnly.HasValue)
                    return _isReadOnly.Value;

                // A property without a setter counts as read-only; otherwise a ReadOnlyAttribute
                // decides, and without one the property is writable.
                if (!_pInfo.CanWrite)
                    _isReadOnly = true;
                else
                    _isReadOnly = _pInfo.GetCustomAttribute<ReadOnlyAttribute>()?.IsReadOnly ?? false;

                return _isReadOnly.Value;
            }
        }
        public override Type PropertyType => _pInfo.PropertyType;

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value) {  _pInfo.SetValue(_instance, value); }

        public override bool ShouldSerializeValue(object component) => true;
    }
}
