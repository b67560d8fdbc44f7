/*
 * Reads and writes a setting through reflection on one named property of one object, converting
 * assigned values to that property's type.
 */
using System;
using System.Reflection;

namespace cyroRel.Configuration
{
  /// <summary>Binds a setting to a property of an object (by property name).</summary>
  public class PropertySetting : Setting
  {
    private readonly object _component;
    private readonly PropertyInfo _property;

    public PropertySetting(string name, object component, string propertyName, object defaultValue)
      : base(name, defaultValue)
    {
      if (component == null) throw new ArgumentNullException(nameof(component));
      if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException(nameof(propertyName));
      _component = component;
      // The lookup includes non-public instance properties; a name that matches none throws here,
      // so a wrong name fails at construction, not at Load.
      _property = component.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                  ?? throw new ArgumentException($"Property {propertyName} not found on {component.GetType().FullName}.", nameof(propertyName));
    }

    public object Component => _component;

    public string PropertyName => _property.Name;

    public override Type ValueType => _property.PropertyType;

    public override object Value
    {
      get => _property.GetValue(_component);
      // The value is converted first, e.g. an int 5 for a double property becomes 5.0 through
      // Convert.ChangeType; null passes unconverted.
      set => _property.SetValue(_component, ConvertValue(value, _property.PropertyType));
    }
  }
}
