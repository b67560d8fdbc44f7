/*
 * Exposes one dependency property of one element as a Setting. Reads go straight to the element on
 * every get. Each set first passes the value through ConvertValue to the property's registered
 * type, then calls SetValue. Both the element and the property must be given.
 */
using System;
using System.Windows;

namespace cyroRel.Configuration
{
  /// <summary>A setting bound to a dependency property of an element (used by DependencyPropertySettingCollector).</summary>
  public class DependencyPropertySetting : Setting
  {
    private readonly DependencyObject _dependencyObject;
    private readonly DependencyProperty _dependencyProperty;

    public DependencyPropertySetting(string name, DependencyObject dependencyObject, DependencyProperty dependencyProperty)
      : base(name, null)
    {
      _dependencyObject = dependencyObject ?? throw new ArgumentNullException(nameof(dependencyObject));
      _dependencyProperty = dependencyProperty ?? throw new ArgumentNullException(nameof(dependencyProperty));
    }

    public DependencyObject DependencyObject => _dependencyObject;

    public DependencyProperty DependencyProperty => _dependencyProperty;

    /// <summary>
    /// The reported type is the property's registered type, which is also the target type of the
    /// conversion done on every set.
    /// </summary>
    public override Type ValueType => _dependencyProperty.PropertyType;

    public override object Value
    {
      get => _dependencyObject.GetValue(_dependencyProperty);
      set => _dependencyObject.SetValue(_dependencyProperty, ConvertValue(value, _dependencyProperty.PropertyType));
    }
  }
}
