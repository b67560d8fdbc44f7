/*
 * Links a settings combo box to a stored string value through pluggable converters. Each
 * IComboControlConverter maps between the items in ItemsSource and the settings string, says
 * whether an item counts as a value, and picks a default item; string and integer converters are
 * provided, along with a typed generic base. ComboControl keeps Value, HasValue and SelectedItem
 * in step: setting any one of them recomputes the others through ComboConverter, and every
 * SelectedItem change feeds back into Value. A new non-empty ItemsSource with nothing selected
 * forces Value to be looked up again.
 */
namespace cyroRel.Forms.Controls.Settings;

using System.Linq;
using System.Windows;
using Nornenia.Unify.Common;

/// <summary>
/// Contract used by ComboControl: get the settings string from an item, find the item for a
/// settings string, and choose a default item when HasValue is toggled.
/// </summary>
public interface IComboControlConverter
{
    string GetSettingsValue(object item);
    bool HasValue(object item);
    object FindItem(object[] items, string settingsValue);
    object ToDefaultItem(object[] items, bool hasValue);
}

public class StringComboControlConverterBase : IComboControlConverter
{
    /// <summary>
    /// A non-string item, including a boxed number, yields null.
    /// </summary>
    public virtual string GetSettingsValue(object item) => item as string;

    public virtual bool HasValue(object item) => !string.IsNullOrEmpty(item as string);

    /// <summary>
    /// Comparison is ordinal, and OfType drops null entries, so a null settingsValue finds nothing.
    /// </summary>
    public virtual object FindItem(object[] items, string settingsValue) =>
        items?.OfType<string>()?.FirstOrDefault(i => string.Equals(i, settingsValue));

    /// <summary>
    /// With hasValue true the first string item is the default, and false means no selection.
    /// </summary>
    public virtual object ToDefaultItem(object[] items, bool hasValue) =>
        hasValue ? items?.OfType<string>()?.FirstOrDefault() : null;
}

public class IntegerComboControlConverterBase : IComboControlConverter
{
    /// <summary>
    /// A boxed int unboxes into int?, so 5 becomes "5"; any other object gives null.
    /// </summary>
    public virtual string GetSettingsValue(object item) => (item as int?)?.ToString();

    public virtual bool HasValue(object item) => item != null;

    public virtual object FindItem(object[] items, string settingsValue)
    {
        // Unparsable text matches no item.
        if (!int.TryParse(settingsValue, out var parsedValue))
            return null;
        // Items are lifted to int? so a miss yields null rather than 0.
        return items?.OfType<int>()?.Cast<int?>()?.FirstOrDefault(i => i == parsedValue);
    }

    public virtual object ToDefaultItem(object[] items, bool hasValue) =>
        hasValue ? items?.OfType<int>()?.FirstOrDefault() : null;
}

/// <summary>
/// Adapts the object-based interface to typed members: each object overload casts and forwards, so
/// items that are not TItem fail the cast.
/// </summary>
public abstract class
    ComboControlConverter<TItem> : IComboControlConverter
{
    public abstract string GetSettingsValue(TItem item);
    public abstract TItem FindItem(System.Collections.Generic.IEnumerable<TItem> items, string settingsValue);
    public abstract TItem ToDefaultItem(System.Collections.Generic.IEnumerable<TItem> items, bool hasValue);

    public virtual string GetSettingsValue(object item) => GetSettingsValue((TItem)item);

    public virtual bool HasValue(object item) => HasValue((TItem)item);
    public virtual bool HasValue(TItem item) => item != null;

    public virtual object FindItem(object[] items, string settingsValue) =>
        FindItem(items?.Cast<TItem>(), settingsValue);

    public virtual object ToDefaultItem(object[] items, bool hasValue) =>
        ToDefaultItem(items?.Cast<TItem>(), hasValue);
}

public partial class ComboControl : SettingUIBaseControl
{
    /// <summary>
    /// Shared fallback, used both as the metadata default and when null is assigned to
    /// ComboConverter.
    /// </summary>
    private static readonly IComboControlConverter _defaultComboConverter = new StringComboControlConverterBase();
    /// <summary>
    /// The backing fields let Value and HasValue be updated together before either change is
    /// announced.
    /// </summary>
    private string? _value;
    private bool _hasValue;

    public ComboControl()
    {
        InitializeComponent();
    }

    public new string? Value
    {
        get => _value;
        set
        {
            // Returning early on equal values also ends the round trip through selectedItemChanged
            // when the found item maps back to the same string.
            if (!string.Equals(_value, value))
            {
                _value = value;
                var item = ComboConverter.FindItem(ItemsSource, value);
                _hasValue = ComboConverter.HasValue(item);
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(HasValue));
                // This is assigned last so the fields are already consistent. When the item
                // changes, selectedItemChanged writes Value again: a string that is not in the
                // list gives a null item, and if something was selected before, Value becomes
                // null.
                SelectedItem = item;
            }
        }
    }

    public bool HasValue
    {
        get => _hasValue;
        set
        {
            if (_hasValue != value)
            {
                _hasValue = value;

                // If _hasValue and Value match, then we are good.
                if (ComboConverter.HasValue(SelectedItem) == value)
                {
                    RaisePropertyChanged(nameof(HasValue));
                    return;
                }

                // Otherwise the selection is replaced. With string items {"a","b"} and nothing
                // selected, setting true selects "a" and Value becomes "a"; setting false clears
                // both.
                var item = ComboConverter.ToDefaultItem(ItemsSource, value);
                _value = ComboConverter.GetSettingsValue(item);
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(HasValue));
                SelectedItem = item;
            }
        }
    }

    /// <summary>
    /// Every selection change, whether from the UI or from the setters above, is turned back into
    /// the settings string.
    /// </summary>
    private void selectedItemChanged(object oldValue, object newValue) =>
        Value = ComboConverter.GetSettingsValue(newValue);

    private void itemsSourceChanged(object[] oldValue, object[] newValue)
    {
        // Nornenia.Setting has a mechanishm to update/refresh contols holding invalid values.
        // However it doesn't invalidate them just because a list of possible values have been changed.
        // So we have to do it manually by setting an invalid value.
        if (newValue?.Any() == true && SelectedItem == null)
        {
            // The suffix makes the stored value differ from originalValue (a null becomes
            // "_invalidated"), so the Value setter does not return early and looks the value up in
            // the new list.
            string originalValue = _value!;
            _value += "_invalidated";
            Value = originalValue;
        }
    }

    public SettingsName SettingsName
    {
        get => (SettingsName)GetValue(SettingsNameProperty);
        set => SetValue(SettingsNameProperty, value);
    }

    public static readonly DependencyProperty SettingsNameProperty =
        DependencyProperty.Register("SettingsName", typeof(SettingsName), typeof(ComboControl));

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register("Label", typeof(string), typeof(ComboControl));

    public object[] ItemsSource
    {
        get => (object[])GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    /// <summary>
    /// The static change callback forwards to the instance handler.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource", typeof(object[]), typeof(ComboControl),
                                    new PropertyMetadata(null,
                                                         (d, e) =>
                                                             (d as ComboControl)?.itemsSourceChanged((object[])e.OldValue,
                                                                 (object[])e.NewValue)));

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    /// <summary>
    /// The static callback runs only when the selected item actually changes, which is what ends
    /// the Value/SelectedItem round trip.
    /// </summary>
    public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register("SelectedItem", typeof(object), typeof(ComboControl),
                                    new PropertyMetadata(null,
                                                         (d, e) =>
                                                             (d as ComboControl)?.selectedItemChanged(e.OldValue,
                                                                 e.NewValue)));

    public IComboControlConverter ComboConverter
    {
        get => (IComboControlConverter)GetValue(ComboConverterProperty);
        // Null falls back to the shared string converter.
        set => SetValue(ComboConverterProperty, value ?? _defaultComboConverter);
    }

    public static readonly DependencyProperty ComboConverterProperty =
        DependencyProperty.Register("ComboConverter", typeof(IComboControlConverter), typeof(ComboControl),
                                    new PropertyMetadata(_defaultComboConverter));
}
