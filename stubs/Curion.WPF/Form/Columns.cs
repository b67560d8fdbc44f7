// Stand-in for Curion.WPF (form generator library, not served by any registry here): column
// factories, each creating the editor control of one field bound (two-way) to its Path.
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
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
  /// <summary>Makes the column factory for member propName of obj (header: its display name).</summary>
  public delegate IMakeControl CreateControl(object obj, string header, string propName);

  /// <summary>A field of a generated form: its label, binding path and the control it creates.</summary>
  public interface IMakeControl
  {
    string Header { get; set; }
    string Path { get; set; }
    bool SuppressHeading { get; set; }
    bool Stretch { get; set; }
    FrameworkElement CreateControl(ItemForm form);
  }

  public abstract class BaseColumnFactory : IMakeControl
  {
    /// <summary>Label text of the field.</summary>
    public string Header { get; set; }

    /// <summary>Binding path of the field in the form's data object.</summary>
    public string Path { get; set; }

    /// <summary>Resource key of the control's style (looked up from the form).</summary>
    public string StyleName { get; set; }

    public double Height { get; set; } = double.NaN;
    public double Width { get; set; } = double.NaN;
    public double MaxWidth { get; set; } = double.PositiveInfinity;
    public double MinHeight { get; set; }

    /// <summary>No label is made for the field.</summary>
    public bool SuppressHeading { get; set; }

    /// <summary>The control fills the width of its cell.</summary>
    public bool Stretch { get; set; }

    public bool IsRequired { get; set; }
    public bool IsReadonly { get; set; }

    public abstract FrameworkElement CreateControl(ItemForm form);

    /// <summary>A two-way binding on Path that reports validation errors to the form.</summary>
    protected Binding CreateBinding()
    {
      var binding = new Binding { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, NotifyOnValidationError = true };
      if (!string.IsNullOrEmpty(Path)) binding.Path = new PropertyPath(Path);
      return binding;
    }

    /// <summary>Style, size, tooltip and alignment shared by all columns.</summary>
    protected void ApplyCommon(FrameworkElement control, ItemForm form)
    {
      if (!string.IsNullOrEmpty(StyleName) && form?.TryFindResource(StyleName) is Style style) control.Style = style;
      if (!Stretch && !double.IsNaN(Width)) control.Width = Width;
      if (!double.IsNaN(Height)) control.Height = Height;
      control.MaxWidth = MaxWidth;
      if (MinHeight > 0) control.MinHeight = MinHeight;
      control.HorizontalAlignment = Stretch ? HorizontalAlignment.Stretch : HorizontalAlignment.Left;
      if (form != null && form.ShowTooltips && !string.IsNullOrEmpty(Header)) control.ToolTip = Header;
    }

    protected bool IsReadOnlyIn(ItemForm form) => IsReadonly || (form?.IsReadOnly ?? false);
  }

  /// <summary>Fails for null/empty values, with the "Form.Validator.Required" message.</summary>
  public class RequiredValidationRule : ValidationRule
  {
    private readonly string _title;

    public RequiredValidationRule(string title)
    {
      _title = title;
      ValidatesOnTargetUpdated = true;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var empty = value == null || (value is string s && string.IsNullOrWhiteSpace(s));
      return empty
        ? new ValidationResult(false, string.Format(mGlobal.Defaults.TryGetValue("Form.Validator.Required", out var m) ? m as string ?? "{0}" : "{0}", _title))
        : ValidationResult.ValidResult;
    }
  }

  /// <summary>The required rule of the decimal/currency columns (same check: null/empty fails).</summary>
  public class DoubleRequired : RequiredValidationRule
  {
    public DoubleRequired(string title) : base(title) { }
  }

  /// <summary>The required rule of the integer/slider columns (same check: null/empty fails).</summary>
  public class IntegerRequired : RequiredValidationRule
  {
    public IntegerRequired(string title) : base(title) { }
  }

  /// <summary>Fails for texts longer than the maximum, with the "Form.Validator.MaxLength" message.</summary>
  public class MaxLengthValidationRule : ValidationRule
  {
    private readonly string _title;
    private readonly int _maxLength;

    public MaxLengthValidationRule(string title, int maxLength)
    {
      _title = title;
      _maxLength = maxLength;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var text = value as string ?? value?.ToString();
      return text != null && text.Length > _maxLength
        ? new ValidationResult(false, string.Format(mGlobal.Defaults.TryGetValue("Form.Validator.MaxLength", out var m) ? m as string ?? "{0}" : "{0}", _title, _maxLength))
        : ValidationResult.ValidResult;
    }
  }

  /// <summary>A single-line TextBox (defaults "Form.Column.TextBox.*").</summary>
  public class TextBoxColumnFactory : BaseColumnFactory
  {
    public TextBoxColumnFactory()
    {
      StyleName = mGlobal.Defaults["Form.Column.TextBox.StyleName"] as string;
      Height = mGlobal.GetDouble("Form.Column.TextBox.Height", double.NaN);
      Width = mGlobal.GetDouble("Form.Column.TextBox.Width", double.NaN);
      SuppressHeading = (bool)mGlobal.Defaults["Form.Column.TextBox.SuppressHeading"];
      Stretch = (bool)mGlobal.Defaults["Form.Column.TextBox.Stretch"];
      IsRequired = (bool)mGlobal.Defaults["Form.Column.TextBox.IsRequired"];
      IsReadonly = (bool)mGlobal.Defaults["Form.Column.TextBox.IsReadonly"];
      MaxLength = Convert.ToInt32(mGlobal.Defaults["Form.Column.TextBox.MaxLength"]);
    }

    /// <summary>0: no limit.</summary>
    public int MaxLength { get; set; }

    public override FrameworkElement CreateControl(ItemForm form)
    {
      var textBox = new TextBox { IsReadOnly = IsReadOnlyIn(form) };
      ApplyCommon(textBox, form);
      var binding = CreateBinding();
      if (IsRequired) binding.ValidationRules.Add(new RequiredValidationRule(Header));
      if (MaxLength > 0)
      {
        textBox.MaxLength = MaxLength;
        binding.ValidationRules.Add(new MaxLengthValidationRule(Header, MaxLength));
      }
      textBox.SetBinding(TextBox.TextProperty, binding);
      return textBox;
    }
  }

  /// <summary>A text column for string members.</summary>
  public class CStringColumnFactory : TextBoxColumnFactory
  {
  }

  /// <summary>A multi-line TextBox.</summary>
  public class MemoColumnFactory : TextBoxColumnFactory
  {
    public MemoColumnFactory()
    {
      Height = double.NaN;
      MinHeight = 60;
    }

    public bool AcceptsReturn { get; set; } = true;
    public bool AcceptsTab { get; set; }
    public TextWrapping TextWrapping { get; set; } = TextWrapping.Wrap;

    /// <summary>0: no limit.</summary>
    public int MaxLines { get; set; }

    public override FrameworkElement CreateControl(ItemForm form)
    {
      var textBox = (TextBox)base.CreateControl(form);
      textBox.AcceptsReturn = AcceptsReturn;
      textBox.AcceptsTab = AcceptsTab;
      textBox.TextWrapping = TextWrapping;
      textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
      if (MaxLines > 0) textBox.MaxLines = MaxLines;
      return textBox;
    }
  }

  /// <summary>A CheckBox bound to a bool member.</summary>
  public class BooleanCheckBoxColumnFactory : BaseColumnFactory
  {
    public override FrameworkElement CreateControl(ItemForm form)
    {
      var checkBox = new CheckBox { IsEnabled = !IsReadOnlyIn(form), VerticalAlignment = VerticalAlignment.Center };
      ApplyCommon(checkBox, form);
      checkBox.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding());
      return checkBox;
    }
  }

  /// <summary>A ToggleButton bound to a bool member.</summary>
  public class BooleanToggleColumnFactory : BaseColumnFactory
  {
    public override FrameworkElement CreateControl(ItemForm form)
    {
      var toggle = new ToggleButton { IsEnabled = !IsReadOnlyIn(form), Content = Header };
      ApplyCommon(toggle, form);
      toggle.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding());
      return toggle;
    }
  }

  /// <summary>
  /// A list of choices (ItemsSource; DisplayPath shown, ValuePath stored in the member), laid out
  /// horizontally or vertically (defaults "Form.Column.ComboBox.*").
  /// </summary>
  public class ListBoxColumnFactory : BaseColumnFactory
  {
    public ListBoxColumnFactory()
    {
      StyleName = mGlobal.Defaults["Form.Column.ComboBox.StyleName"] as string;
      Height = double.NaN;
      Width = mGlobal.GetDouble("Form.Column.ComboBox.Width", double.NaN);
      SuppressHeading = (bool)mGlobal.Defaults["Form.Column.ComboBox.SuppressHeading"];
      Stretch = (bool)mGlobal.Defaults["Form.Column.ComboBox.Stretch"];
      IsRequired = (bool)mGlobal.Defaults["Form.Column.ComboBox.IsRequired"];
      IsReadonly = (bool)mGlobal.Defaults["Form.Column.ComboBox.IsReadonly"];
      DisplayPath = mGlobal.Defaults["Form.Column.ComboBox.DisplayPath"] as string;
      ValuePath = mGlobal.Defaults["Form.Column.ComboBox.ValuePath"] as string;
    }

    public IEnumerable ItemsSource { get; set; }
    public string DisplayPath { get; set; }
    public string ValuePath { get; set; }
    public Orientation Orientation { get; set; } = Orientation.Vertical;

    public override FrameworkElement CreateControl(ItemForm form)
    {
      var listBox = new ListBox
      {
        ItemsSource = ItemsSource,
        DisplayMemberPath = DisplayPath,
        SelectedValuePath = ValuePath,
        IsEnabled = !IsReadOnlyIn(form),
        ItemsPanel = new ItemsPanelTemplate(CreatePanelFactory(Orientation))
      };
      ApplyCommon(listBox, form);
      var binding = CreateBinding();
      if (IsRequired) binding.ValidationRules.Add(new RequiredValidationRule(Header));
      listBox.SetBinding(Selector.SelectedValueProperty, binding);
      return listBox;
    }

    private static FrameworkElementFactory CreatePanelFactory(Orientation orientation)
    {
      var factory = new FrameworkElementFactory(typeof(StackPanel));
      factory.SetValue(StackPanel.OrientationProperty, orientation);
      return factory;
    }
  }
}
