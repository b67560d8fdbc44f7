// Stand-in for Curion.WPF (form generator library, not served by any registry here): the makers
// that turn a data object into columns (MakeSimpleColumns), labels (MakeSimpleHeader) and a layout
// (MakeSimpleForm: one field per row; MakeCsvForm: one line per row, fields separated by commas;
// MakeXmlForm: <layout> with <box title="..."> groups holding <csv> blocks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
#if MELRIRIA
using Melriria.WPF.Controls;
#else
using Curion.WPF.Controls;
#endif

#if MELRIRIA
namespace Melriria.WPF.Controls.Form
#else
namespace Curion.WPF.Controls.Form
#endif
{
  public interface IMakeColumns
  {
    /// <summary>The column factories for the members of obj.</summary>
    IList<IMakeControl> MakeColumns(object obj);
  }

  public interface IMakeHeader
  {
    /// <summary>The label of a column.</summary>
    FrameworkElement MakeHeader(ItemForm form, IMakeControl column);
  }

  public interface IMakeForm
  {
    /// <summary>Arranges the labels and controls of the columns.</summary>
    FrameworkElement MakeForm(ItemForm form, IList<IMakeControl> columns);
  }

  /// <summary>
  /// One column per member (dictionary key or public property): bool → check box, DateTime → the
  /// "Form.SimpleMakeColumns.Date" factory (if set), everything else → text box. A factory in
  /// ColumnMapperExceptions wins for its member name; a factory returning null drops the member.
  /// </summary>
  public class MakeSimpleColumns : IMakeColumns
  {
    public Dictionary<string, CreateControl> ColumnMapperExceptions { get; } = new Dictionary<string, CreateControl>(StringComparer.OrdinalIgnoreCase);

    public IList<IMakeControl> MakeColumns(object obj)
    {
      var columns = new List<IMakeControl>();
      if (obj == null) return columns;
      foreach (var (name, type) in GetMembers(obj))
      {
        var header = mSupport.CamelToName(name);
        var factory = ColumnMapperExceptions.TryGetValue(name, out var create) ? create(obj, header, name) : DefaultColumn(obj, header, name, type);
        if (factory == null) continue;
        factory.Header ??= header;
        factory.Path ??= mSupport.GetPath(obj, name);
        columns.Add(factory);
      }
      return columns;
    }

    private static IMakeControl DefaultColumn(object obj, string header, string name, Type type)
    {
      type = Nullable.GetUnderlyingType(type ?? typeof(object)) ?? type ?? typeof(object);
      if (type == typeof(bool)) return new BooleanCheckBoxColumnFactory();
      if (type == typeof(DateTime) && mGlobal.Defaults.TryGetValue("Form.SimpleMakeColumns.Date", out var date) && date is CreateControl createDate)
        return createDate(obj, header, name);
      return new TextBoxColumnFactory();
    }

    private static IEnumerable<(string Name, Type Type)> GetMembers(object obj)
    {
      if (obj is IDictionary<string, object> dictionary)
        return dictionary.Select(pair => (pair.Key, pair.Value?.GetType() ?? typeof(object))).ToList();
      if (obj is IDictionary plain)
        return plain.Keys.Cast<object>().Select(key => (key.ToString(), plain[key]?.GetType() ?? typeof(object))).ToList();
      return obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
        .Select(p => (p.Name, p.PropertyType)).ToList();
    }
  }

  /// <summary>A TextBlock label (defaults "Form.Column.SimpleHeader.Alignment/Padding/Width").</summary>
  public class MakeSimpleHeader : IMakeHeader
  {
    public FrameworkElement MakeHeader(ItemForm form, IMakeControl column)
    {
      var label = new TextBlock { Text = column.Header ?? string.Empty, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Top };
      if (mGlobal.Defaults.TryGetValue("Form.Column.SimpleHeader.Alignment", out var alignment) && alignment is HorizontalAlignment horizontal)
        label.TextAlignment = horizontal switch { HorizontalAlignment.Right => TextAlignment.Right, HorizontalAlignment.Center => TextAlignment.Center, _ => TextAlignment.Left };
      if (mGlobal.Defaults.TryGetValue("Form.Column.SimpleHeader.Padding", out var padding) && padding is Thickness thickness)
        label.Padding = thickness;
      var width = mGlobal.GetDouble("Form.Column.SimpleHeader.Width", double.NaN);
      if (width > 0) label.Width = width;
      return label;
    }
  }

  /// <summary>Every column on its own row.</summary>
  public class MakeSimpleForm : IMakeForm
  {
    public FrameworkElement MakeForm(ItemForm form, IList<IMakeControl> columns) =>
      FormLayout.MakeRows(form, columns.Select(c => (IList<IMakeControl>)new[] { c }));
  }

  /// <summary>One row per line of LayoutText; the line names the fields of the row, separated by commas.</summary>
  public class MakeCsvForm : IMakeForm
  {
    public string LayoutText { get; set; }

    public FrameworkElement MakeForm(ItemForm form, IList<IMakeControl> columns) => FormLayout.MakeCsv(form, columns, LayoutText);
  }

  /// <summary>
  /// LayoutXML: &lt;layout&gt; holding &lt;box title="..."&gt; (a group box; "expander="true"" makes
  /// it collapsible) and &lt;csv&gt; blocks (rows as in MakeCsvForm); boxes may nest.
  /// </summary>
  public class MakeXmlForm : IMakeForm
  {
    public string LayoutXML { get; set; }

    public FrameworkElement MakeForm(ItemForm form, IList<IMakeControl> columns)
    {
      var root = XElement.Parse(LayoutXML ?? "<layout/>");
      return Build(form, columns, root);
    }

    private static FrameworkElement Build(ItemForm form, IList<IMakeControl> columns, XElement element)
    {
      var name = element.Name.LocalName.ToLowerInvariant();
      if (name == "csv") return FormLayout.MakeCsv(form, columns, element.Value);

      var panel = new StackPanel();
      foreach (var child in element.Elements()) panel.Children.Add(Build(form, columns, child));
      if (name != "box" && name != "group" && name != "expander") return panel;

      var title = (string)element.Attribute("title") ?? string.Empty;
      var asExpander = name == "expander" || string.Equals((string)element.Attribute("expander"), "true", StringComparison.OrdinalIgnoreCase);
      var styleKey = mGlobal.Defaults.TryGetValue(asExpander ? "Form.Column.Expander.StyleName" : "Form.Column.GroupBox.StyleName", out var key) ? key as string : null;
      HeaderedContentControl box = asExpander ? new Expander { IsExpanded = true } : new GroupBox();
      box.Header = title;
      box.Content = panel;
      box.Margin = new Thickness(0, 0, 0, 6);
      if (!string.IsNullOrEmpty(styleKey) && form.TryFindResource(styleKey) is Style style) box.Style = style;
      return box;
    }
  }

  internal static class FormLayout
  {
    public static FrameworkElement MakeCsv(ItemForm form, IList<IMakeControl> columns, string text)
    {
      var rows = new List<IList<IMakeControl>>();
      foreach (var line in (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
      {
        var row = line.Split(',', ';')
          .Select(n => n.Trim())
          .Where(n => n.Length > 0)
          .Select(n => Find(columns, n))
          .Where(c => c != null)
          .ToList();
        if (row.Count > 0) rows.Add(row);
      }
      return MakeRows(form, rows);
    }

    /// <summary>The column whose member name (path without brackets) or header is name.</summary>
    public static IMakeControl Find(IEnumerable<IMakeControl> columns, string name) =>
      columns.FirstOrDefault(c => string.Equals(c.Path?.Trim('[', ']'), name, StringComparison.OrdinalIgnoreCase))
      ?? columns.FirstOrDefault(c => string.Equals(c.Header, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>A grid: label column + field column; further fields of a row follow inline with their labels.</summary>
    public static FrameworkElement MakeRows(ItemForm form, IEnumerable<IList<IMakeControl>> rows)
    {
      var grid = new Grid();
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      var rowIndex = 0;
      foreach (var row in rows)
      {
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        var first = row[0];
        var cells = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
        for (var i = 0; i < row.Count; i++)
        {
          var column = row[i];
          if (i > 0 && !column.SuppressHeading && form.HeaderMaker != null)
          {
            var label = form.HeaderMaker.MakeHeader(form, column);
            label.Margin = new Thickness(8, 0, 0, 0);
            cells.Children.Add(label);
          }
          cells.Children.Add(form.CreateField(column));
        }

        if (!first.SuppressHeading && form.HeaderMaker != null)
        {
          var header = form.HeaderMaker.MakeHeader(form, first);
          Grid.SetRow(header, rowIndex);
          grid.Children.Add(header);
          Grid.SetColumn(cells, 1);
        }
        else
        {
          Grid.SetColumnSpan(cells, 2);
        }
        if (row.Count == 1 && first.Stretch) cells.Orientation = Orientation.Vertical;
        Grid.SetRow(cells, rowIndex);
        grid.Children.Add(cells);
        rowIndex++;
      }
      return grid;
    }
  }
}
