// Stand-in for Curion.WPF (form generator library, not served by any registry here): ItemForm
// generates an editing form for its DataContext with the column/header/form makers; ItemsForm does
// the same for the current item of a collection; SuspendFormGeneration batches changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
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
  [ContentProperty(nameof(ExtraContent))]
  public class ItemForm : UserControl
  {
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
      nameof(Title), typeof(object), typeof(ItemForm), new PropertyMetadata(null));

    public static readonly DependencyProperty ExtraContentProperty = DependencyProperty.Register(
      nameof(ExtraContent), typeof(object), typeof(ItemForm), new PropertyMetadata(null));

    private readonly Dictionary<string, FrameworkElement> _controls = new Dictionary<string, FrameworkElement>(StringComparer.OrdinalIgnoreCase);
    private readonly List<IMakeControl> _columns = new List<IMakeControl>();
    private IMakeHeader _headerMaker;
    private IMakeForm _formMaker;
    private IMakeColumns _columnMaker;
    private bool _isReadOnly;
    private int _suspendCount;
    private bool _pending;
    private object _builtFor;
    private int _errorCount;

    public ItemForm()
    {
      ShowTooltips = mGlobal.Defaults.TryGetValue("Form.ShowTooltips", out var tips) && tips is bool b && b;
      Container = new Grid();
      var title = new ContentPresenter();
      title.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(Title)) { Source = this });
      var extra = new ContentPresenter();
      extra.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(ExtraContent)) { Source = this });
      var root = new DockPanel { LastChildFill = true };
      DockPanel.SetDock(title, Dock.Top);
      DockPanel.SetDock(extra, Dock.Top);
      root.Children.Add(title);
      root.Children.Add(extra);
      root.Children.Add(Container);
      Content = root;

      DataContextChanged += (s, e) => RequestBuild();
      AddHandler(Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>(OnValidationError));
    }

    /// <summary>Shown above the form (text or element).</summary>
    public object Title
    {
      get => GetValue(TitleProperty);
      set => SetValue(TitleProperty, value);
    }

    /// <summary>Content given in XAML, shown between title and form (e.g. a toolbar).</summary>
    public object ExtraContent
    {
      get => GetValue(ExtraContentProperty);
      set => SetValue(ExtraContentProperty, value);
    }

    /// <summary>The panel that holds the generated form.</summary>
    public Panel Container { get; }

    public IMakeHeader HeaderMaker
    {
      get => _headerMaker;
      set { _headerMaker = value; RequestBuild(); }
    }

    public IMakeForm FormMaker
    {
      get => _formMaker;
      set { _formMaker = value; RequestBuild(); }
    }

    public IMakeColumns ColumnMaker
    {
      get => _columnMaker;
      set { _columnMaker = value; RequestBuild(); }
    }

    public bool ShowTooltips { get; set; }

    /// <summary>All fields read-only (regardless of their own IsReadonly).</summary>
    public bool IsReadOnly
    {
      get => _isReadOnly;
      set { _isReadOnly = value; RequestBuild(); }
    }

    /// <summary>The columns of the last generated form.</summary>
    public IReadOnlyList<IMakeControl> Columns => _columns;

    public bool HasErrors => _errorCount > 0;

    /// <summary>Raised when a field's validation error appears or disappears.</summary>
    public event EventHandler ErrorsChanged;

    /// <summary>The object the fields are made for and bound to.</summary>
    protected virtual object FormData => DataContext;

    /// <summary>
    /// Generates the form (columns from ColumnMaker, layout from FormMaker, labels from
    /// HeaderMaker). Without force nothing happens when the form was already made for the same
    /// data object. Explicit calls build even while generation is suspended.
    /// </summary>
    public void MakeForm(bool force)
    {
      var data = FormData;
      if (!force && _builtFor != null && ReferenceEquals(_builtFor, data)) return;
      _pending = false;
      Container.Children.Clear();
      _controls.Clear();
      _columns.Clear();
      _errorCount = 0;
      _builtFor = data;
      if (data == null || ColumnMaker == null) return;

      _columns.AddRange(ColumnMaker.MakeColumns(data));
      var content = (FormMaker ?? new MakeSimpleForm()).MakeForm(this, _columns);
      var maxWidth = mGlobal.GetDouble("Form.MaxWidth", double.PositiveInfinity);
      if (maxWidth > 0) content.MaxWidth = maxWidth;
      Container.Children.Add(content);
    }

    /// <summary>The control made for the field with this binding path (or member name); null when there is none.</summary>
    public FrameworkElement GetControl(string path)
    {
      if (path == null) return null;
      return _controls.TryGetValue(path, out var control) || _controls.TryGetValue(path.Trim('[', ']'), out control) ? control : null;
    }

    /// <summary>The column of a member (by member name or path); compiled as get_Column (an indexer named Column).</summary>
    [System.Runtime.CompilerServices.IndexerName("Column")]
    public IMakeControl this[string name] => FormLayout.Find(_columns, name);

    /// <summary>Creates the control of one column and remembers it for GetControl.</summary>
    public FrameworkElement CreateField(IMakeControl column)
    {
      var control = column.CreateControl(this);
      if (!string.IsNullOrEmpty(column.Path))
      {
        _controls[column.Path] = control;
        _controls[column.Path.Trim('[', ']')] = control;
      }
      return control;
    }

    internal void Suspend() => _suspendCount++;

    internal void Resume()
    {
      if (--_suspendCount == 0 && _pending) MakeForm(false);
    }

    protected void RequestBuild()
    {
      if (_suspendCount > 0)
      {
        _pending = true;
        return;
      }
      if (ColumnMaker != null) MakeForm(true);
    }

    private void OnValidationError(object sender, ValidationErrorEventArgs e)
    {
      _errorCount = Math.Max(0, _errorCount + (e.Action == ValidationErrorEventAction.Added ? 1 : -1));
      ErrorsChanged?.Invoke(this, EventArgs.Empty);
    }
  }

  /// <summary>An ItemForm for the current item of ItemsSource (View: its collection view, for navigation).</summary>
  public class ItemsForm : ItemForm
  {
    private IEnumerable _itemsSource;

    public IEnumerable ItemsSource
    {
      get => _itemsSource;
      set
      {
        if (View != null) View.CurrentChanged -= OnCurrentChanged;
        _itemsSource = value;
        View = value == null ? null : CollectionViewSource.GetDefaultView(value);
        if (View != null)
        {
          if (View.CurrentItem == null) View.MoveCurrentToFirst();
          View.CurrentChanged += OnCurrentChanged;
        }
        Container.DataContext = View?.CurrentItem;
        RequestBuild();
      }
    }

    public ICollectionView View { get; private set; }

    protected override object FormData => View?.CurrentItem;

    private void OnCurrentChanged(object sender, EventArgs e)
    {
      // The fields stay; they bind to the new current item.
      Container.DataContext = View.CurrentItem;
      if (Columns.Count == 0) RequestBuild();
    }
  }

  /// <summary>While alive, property changes of the form do not regenerate it; disposing generates once if needed.</summary>
  public sealed class SuspendFormGeneration : IDisposable
  {
    private ItemForm _form;

    public SuspendFormGeneration(ItemForm form)
    {
      _form = form ?? throw new ArgumentNullException(nameof(form));
      _form.Suspend();
    }

    public void Dispose()
    {
      _form?.Resume();
      _form = null;
    }
  }
}
