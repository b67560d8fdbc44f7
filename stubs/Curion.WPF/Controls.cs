// Stand-in for Curion.WPF (form generator library, not served by any registry here): the global
// defaults the column factories read, helper functions and scoped defaults.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#if MELRIRIA
namespace Melriria.WPF.Controls
#else
namespace Curion.WPF.Controls
#endif
{
  /// <summary>
  /// Global defaults of the form generator, by key ("Form.Column.TextBox.Width", ...). Column
  /// factories read them in their constructors; callers change them (usually inside a
  /// ContextDefaults scope).
  /// </summary>
  public static class mGlobal
  {
    public static DefaultsDictionary Defaults { get; } = CreateDefaults();

    internal static DefaultsDictionary CreateDefaults()
    {
      var d = new DefaultsDictionary
      {
        ["Form.ShowTooltips"] = false,
        ["Form.MaxWidth"] = double.PositiveInfinity,
        ["Form.Column.SimpleHeader.Alignment"] = HorizontalAlignment.Left,
        ["Form.Column.SimpleHeader.Padding"] = new Thickness(0, 3, 10, 0),
        ["Form.Column.SimpleHeader.Width"] = 120d,
        ["Form.Column.Expander.StyleName"] = null,
        ["Form.Column.GroupBox.StyleName"] = null,
        ["Form.Validator.Required"] = "{0} is required.",
        ["Form.Validator.MaxLength"] = "{0} must not be longer than {1} characters.",
        ["Form.SimpleMakeColumns.Date"] = null,
      };
      foreach (var column in new[] { "TextBox", "Date", "Decimal", "ComboBox", "IntegerSlider" })
      {
        d[$"Form.Column.{column}.StyleName"] = null;
        d[$"Form.Column.{column}.Height"] = 23d;
        d[$"Form.Column.{column}.Width"] = column == "TextBox" || column == "ComboBox" || column == "IntegerSlider" ? 200 : 120;
        d[$"Form.Column.{column}.SuppressHeading"] = false;
        d[$"Form.Column.{column}.Stretch"] = false;
        d[$"Form.Column.{column}.IsRequired"] = false;
        d[$"Form.Column.{column}.IsReadonly"] = false;
      }
      d["Form.Column.TextBox.MaxLength"] = 0;
      d["Form.Column.Date.Format"] = "{date}";
      d["Form.Column.Date.MinValue"] = DateTime.MinValue;
      d["Form.Column.Date.MaxValue"] = DateTime.MaxValue;
      d["Form.Column.ComboBox.DisplayPath"] = "Value";
      d["Form.Column.ComboBox.ValuePath"] = "Key";
      d["Form.Column.IntegerSlider.MinValue"] = 0;
      d["Form.Column.IntegerSlider.MaxValue"] = 100;
      d["Form.Column.IntegerSlider.SmallChange"] = 1;
      d["Form.Column.IntegerSlider.LargeChange"] = 10;
      d["Form.Column.IntegerSlider.TickFrequency"] = 10;
      d["Form.Column.IntegerSlider.TickPlacement"] = TickPlacement.None;
      return d;
    }

    internal static double GetDouble(string key, double fallback)
    {
      return Defaults.TryGetValue(key, out var value) && value != null ? Convert.ToDouble(value) : fallback;
    }
  }

  /// <summary>The defaults table: keys ignore case; Contains(key) as the callers test for optional keys.</summary>
  public class DefaultsDictionary : Dictionary<string, object>
  {
    public DefaultsDictionary() : base(StringComparer.OrdinalIgnoreCase) { }
    public bool Contains(string key) => ContainsKey(key);
  }

  /// <summary>Changes made to mGlobal.Defaults inside the scope are undone when it is disposed.</summary>
  public sealed class ContextDefaults : IDisposable
  {
    private readonly KeyValuePair<string, object>[] _saved = mGlobal.Defaults.ToArray();

    public void Dispose()
    {
      mGlobal.Defaults.Clear();
      foreach (var pair in _saved) mGlobal.Defaults[pair.Key] = pair.Value;
    }
  }

  public static class mSupport
  {
    /// <summary>"firstName" / "first_name" → "First Name". An extension, as the callers use it (header.CamelToName()).</summary>
    public static string CamelToName(this string value)
    {
      if (string.IsNullOrEmpty(value)) return string.Empty;
      var result = new StringBuilder();
      for (var i = 0; i < value.Length; i++)
      {
        var c = value[i];
        if (c == '_') { result.Append(' '); continue; }
        if (i > 0 && char.IsUpper(c) && char.IsLower(value[i - 1])) result.Append(' ');
        result.Append(i == 0 ? char.ToUpper(c) : c);
      }
      return result.ToString();
    }

    /// <summary>
    /// The binding path of a member of obj: "[name]" for dictionaries (indexer), the plain name
    /// for objects and dynamic (expando) objects.
    /// </summary>
    public static string GetPath(this object obj, string name)
    {
      if (obj is IDynamicMetaObjectProvider) return name;
      if (obj is IDictionary<string, object> || obj is System.Collections.IDictionary) return "[" + name + "]";
      return name;
    }

    /// <summary>A title text element.</summary>
    public static TextBlock StringTitle(string text, TextAlignment alignment)
    {
      return new TextBlock
      {
        Text = text ?? string.Empty,
        TextAlignment = alignment,
        FontWeight = FontWeights.Bold,
        TextWrapping = TextWrapping.Wrap,
        Margin = new Thickness(0, 0, 0, 6)
      };
    }
  }
}
