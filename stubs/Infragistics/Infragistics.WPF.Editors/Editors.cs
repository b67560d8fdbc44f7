// Stand-in for the Infragistics WPF editors (Infragistics.WPF.Editors, namespace Infragistics.Windows.Editors), not served by any registry.
// Only the members the product uses; masked text goes through the stand-in mask engine (ParsedMask).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml/wpf", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows.Editors
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using Infragistics.Controls.Editors;

    /// <summary>Base of the value editors: holds a Value and shows it as Text.</summary>
    public abstract class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(ValueEditor),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).OnValueChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(ValueEditor), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(ValueEditor), new PropertyMetadata(false));

        public static readonly DependencyProperty IsAlwaysInEditModeProperty =
            DependencyProperty.Register(nameof(IsAlwaysInEditMode), typeof(bool), typeof(ValueEditor), new PropertyMetadata(false));

        public static readonly DependencyProperty FormatProviderProperty =
            DependencyProperty.Register(nameof(FormatProvider), typeof(IFormatProvider), typeof(ValueEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty ValueTypeProperty =
            DependencyProperty.Register(nameof(ValueType), typeof(Type), typeof(ValueEditor), new PropertyMetadata(typeof(string)));

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        public object Value { get => this.GetValue(ValueProperty); set => this.SetValue(ValueProperty, value); }
        public string Text { get => (string)this.GetValue(TextProperty); set => this.SetValue(TextProperty, value); }
        public bool IsReadOnly { get => (bool)this.GetValue(IsReadOnlyProperty); set => this.SetValue(IsReadOnlyProperty, value); }
        public bool IsAlwaysInEditMode { get => (bool)this.GetValue(IsAlwaysInEditModeProperty); set => this.SetValue(IsAlwaysInEditModeProperty, value); }
        public IFormatProvider FormatProvider { get => (IFormatProvider)this.GetValue(FormatProviderProperty); set => this.SetValue(FormatProviderProperty, value); }
        public Type ValueType { get => (Type)this.GetValue(ValueTypeProperty); set => this.SetValue(ValueTypeProperty, value); }

        protected CultureInfo Culture => this.FormatProvider as CultureInfo ?? CultureInfo.CurrentCulture;

        protected virtual void OnValueChanged(object oldValue, object newValue)
        {
            this.Text = this.FormatValue(newValue);
            this.ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(oldValue, newValue));
        }

        protected virtual string FormatValue(object value) => Convert.ToString(value, this.Culture) ?? string.Empty;
    }

    /// <summary>A text editor whose text follows <see cref="Mask"/>.</summary>
    public class XamMaskedEditor : ValueEditor
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(nameof(Mask), typeof(string), typeof(XamMaskedEditor), new PropertyMetadata(null, (d, e) => ((XamMaskedEditor)d).Text = ((XamMaskedEditor)d).FormatValue(((XamMaskedEditor)d).Value)));

        public string Mask { get => (string)this.GetValue(MaskProperty); set => this.SetValue(MaskProperty, value); }

        protected override string FormatValue(object value)
        {
            string text = base.FormatValue(value);
            return string.IsNullOrEmpty(this.Mask) ? text : new ParsedMask(this.Mask, this.Culture).ApplyMask(text, InputMaskMode.IncludeLiterals);
        }
    }

    /// <summary>A date/time editor with a drop-down calendar.</summary>
    public class XamDateTimeEditor : XamMaskedEditor
    {
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool), typeof(XamDateTimeEditor), new PropertyMetadata(false));

        public XamDateTimeEditor()
        {
            this.ValueType = typeof(DateTime);
        }

        public bool IsDropDownOpen { get => (bool)this.GetValue(IsDropDownOpenProperty); set => this.SetValue(IsDropDownOpenProperty, value); }

        public DateTime? DateValue => this.Value is DateTime d ? d : (DateTime?)null;

        protected override string FormatValue(object value)
        {
            return value is DateTime d ? d.ToString(this.Culture.DateTimeFormat.ShortDatePattern, this.Culture) : base.FormatValue(value);
        }
    }

    /// <summary>A numeric editor.</summary>
    public class XamNumericEditor : XamMaskedEditor
    {
        public XamNumericEditor()
        {
            this.ValueType = typeof(decimal);
        }
    }

    public class XamTextEditor : ValueEditor
    {
    }

    /// <summary>The drop-down editor of the data presenter's cells (the Infragistics.Controls.Editors one is another class).</summary>
    public class XamComboEditor : ValueEditor
    {
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(XamComboEditor), new PropertyMetadata(false));

        public bool IsEditable { get => (bool)this.GetValue(IsEditableProperty); set => this.SetValue(IsEditableProperty, value); }
    }
}
