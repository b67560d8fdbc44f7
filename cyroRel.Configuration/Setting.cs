using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace cyroRel.Configuration
{
  /// <summary>
  /// One named value that an ApplicationSettings loads and saves. Values are stored as invariant
  /// strings and converted back to ValueType on load.
  /// </summary>
  public abstract class Setting
  {
    protected Setting(string name, object defaultValue)
    {
      if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
      Name = name;
      DefaultValue = defaultValue;
    }

    public string Name { get; }

    /// <summary>Applied on load when nothing is stored under Name.</summary>
    public object DefaultValue { get; set; }

    public abstract object Value { get; set; }

    public abstract Type ValueType { get; }

    public ApplicationSettings ApplicationSettings { get; internal set; }

    /// <summary>Reads the stored value (or the default when none is stored) into Value.</summary>
    public virtual void Load()
    {
      var stored = ApplicationSettings.GetStoredValue(Name);
      var value = stored != null ? ConvertFromString(stored, ValueType) : ConvertValue(DefaultValue, ValueType);
      // A null default for a non-nullable value type leaves the current value as it is.
      if (value == null && ValueType.IsValueType && Nullable.GetUnderlyingType(ValueType) == null) return;
      Value = value;
    }

    /// <summary>Writes Value to the store (ApplicationSettings.Save persists it).</summary>
    public virtual void Save()
    {
      ApplicationSettings.SetStoredValue(Name, ConvertToString(Value, ValueType));
    }

    internal static string ConvertToString(object value, Type type)
    {
      if (value == null) return null;
      return TypeDescriptor.GetConverter(type).ConvertToInvariantString(value);
    }

    internal static object ConvertFromString(string value, Type type)
    {
      if (type == typeof(string)) return value;
      if (value.Length == 0 && (!type.IsValueType || Nullable.GetUnderlyingType(type) != null)) return null;
      return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
    }

    protected internal static object ConvertValue(object value, Type type)
    {
      if (value == null || type.IsInstanceOfType(value)) return value;
      var target = Nullable.GetUnderlyingType(type) ?? type;
      if (target.IsEnum) return Enum.ToObject(target, value);
      return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
    }
  }

  /// <summary>The settings of one ApplicationSettings; adding a setting attaches it to its owner.</summary>
  public class SettingCollection : Collection<Setting>
  {
    private readonly ApplicationSettings _owner;

    public SettingCollection(ApplicationSettings owner)
    {
      _owner = owner;
    }

    protected override void InsertItem(int index, Setting item)
    {
      if (item == null) throw new ArgumentNullException(nameof(item));
      item.ApplicationSettings = _owner;
      base.InsertItem(index, item);
    }

    protected override void SetItem(int index, Setting item)
    {
      if (item == null) throw new ArgumentNullException(nameof(item));
      item.ApplicationSettings = _owner;
      base.SetItem(index, item);
    }
  }
}
