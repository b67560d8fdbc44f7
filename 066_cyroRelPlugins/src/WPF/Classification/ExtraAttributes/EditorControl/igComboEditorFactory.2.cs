/*
 * Builds Infragistics XamComboEditor controls for a form column and supplies the validation and
 * conversion helpers they use. The factory takes its style, size and flag defaults from
 * mGlobal.Defaults, then CreateControl binds the editor two-way to Path. That binding targets
 * SelectedValues when IsMultiple is set and SelectedValue otherwise, and has a required-value rule
 * when IsRequired is set. Layout depends on Stretch and MaxWidth, and UseContains adds a
 * case-insensitive contains filter on DisplayPath. ComboEditorConverter maps values between two
 * fixed types, first through the target type's TypeConverter and then through Convert.ChangeType.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    using System;
    using Curion.WPF.Controls;
    using Curion.WPF.Controls.Form;
    using Infragistics.Controls.Editors;
    using Infragistics.Controls.Editors.Primitives;
    using Infragistics.Controls.Primitives;
    using cyroRel.Common.WPF;
    using log4net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class igComboEditorFactory : Curion.WPF.Controls.Form.BaseColumnFactory
    {
        public string DisplayPath { get; set; }

        public string ValuePath { get; set; }

        public System.Collections.IEnumerable ItemsSource { get; set; }

        /// <summary>
        /// Receives the sender editor on every selection change, forwarded by ctl_SelectionChanged.
        /// </summary>
        public Action<object> SelectionChanged { get; set; }

        /// <summary>
        /// Runs last in CreateControl, after all settings and the binding are applied, so callers
        /// can adjust the finished editor.
        /// </summary>
        public Action<XamComboEditor> ControlCreated { get; set; }

        public bool IsMultiple { get; set; }
        public bool UseContains { get; set; }
        public igComboEditorFactory() : base()
        {
            this.StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.StyleName"] as string;
            // These defaults are unboxed, so each stored value must be exactly the cast type
            // (double for Height, int for Width, bool for the flags), or the constructor throws
            // InvalidCastException.
            this.Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.Height"];
            this.Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.Width"];
            this.SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.SuppressHeading"];
            this.Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.Stretch"];
            this.IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.IsRequired"];
            this.IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.IsReadonly"];
            DisplayPath = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.DisplayPath"] as string;
            ValuePath = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.ValuePath"] as string;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            XamComboEditor retval = new XamComboEditor();
            retval.AllowMultipleSelection = IsMultiple;
            retval.CheckBoxVisibility = IsMultiple ? Visibility.Visible : Visibility.Collapsed;
            retval.SelectionChanged += ctl_SelectionChanged;

            if (form.ShowTooltips)
                retval.ToolTip = this.Header;

            // Either the column or the whole form being read-only makes the editor inert: no hit
            // testing, no tab stop and disabled.
            if (IsReadonly || form.IsReadOnly)
            {
                retval.IsHitTestVisible = false;
                retval.IsTabStop = false;
                retval.IsEnabled = false; // also makes text grey
            }

            Binding b = new Binding();
            b.Mode = BindingMode.TwoWay;
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // With no Path, the binding has no path and binds to the DataContext itself.
            if (!string.IsNullOrEmpty(Path))
                b.Path = new PropertyPath(Path);

            // The rule receives Path as its title, so the required message names the bound
            // property.
            if (IsRequired)
                b.ValidationRules.Add(new ComboRequiredValidation(Path));

            if (b.ValidationRules.Count > 0)
            {
                b.ValidatesOnDataErrors = true;
                b.NotifyOnValidationError = true;
            }

            // Multi-select binds the collection of selected values, single-select binds one value;
            // the same binding carries the rule either way.
            retval.SetBinding(IsMultiple ? XamComboEditor.SelectedValuesProperty : XamComboEditor.SelectedValueProperty, b);

            // Apply ControlStyle
            if (!string.IsNullOrEmpty(this.StyleName))
                retval.Style = (Style)form.TryFindResource(this.StyleName);

            // Stretching applies only when no MaxWidth is set; a finite MaxWidth forces left
            // alignment with a fixed Width.
            if (Stretch && double.IsNaN(MaxWidth))
            {
                retval.HorizontalAlignment = HorizontalAlignment.Stretch;
                // Width then acts as a floor: with Width 120 the editor fills the column but never
                // shrinks below 120.
                if (!double.IsNaN(Width))
                    retval.MinWidth = Width; // With no column style, and stretch = true: Forces combobox to have minimum width
            }
            else
            {
                retval.HorizontalAlignment = HorizontalAlignment.Left;
                retval.Width = Width;
                retval.MaxWidth = MaxWidth;
            }

            retval.ItemsSource = ItemsSource;
            retval.DisplayMemberPath = DisplayPath;
            retval.SelectedValuePath = ValuePath;
            if (UseContains)
            {
                // Matches items whose DisplayPath value contains the typed text, ignoring case, in
                // place of the editor's default filtering.
                var filter = new ComboItemFilter
                {
                    FieldName = DisplayPath,
                    Conditions = {
                        new Infragistics.ComparisonCondition()
                        {
                            CaseSensitive = false,
                            Operator = Infragistics.ComparisonOperator.Contains
                            }
                        }
                };
                retval.ItemFilters.Add(filter);
            }

            retval.Foreground = SystemColors.ControlTextBrush;
            retval.OpenDropDownOnTyping = true;
            retval.Height = this.Height;
            // The binding object is kept on the control's Tag.
            retval.Tag = b;

            Plugins.WPF.WpfHelpers.WpfStuff.SetIGBorderStyle(retval, "borderEditMode");

            ControlCreated?.Invoke(retval);

            return retval;
        }

        public void ctl_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(sender);
        }
    }

    /// <summary>
    /// Fails only on a null value; any non-null value, including an empty string, passes.
    /// </summary>
    public class ComboRequiredValidation : ValidationRule
    {
        public string Title;

        public ComboRequiredValidation(string title)
        {
            Title = title;
            // The rule also runs when the target is updated from the source, so an unset value
            // shows the required error as soon as it is bound.
            ValidatesOnTargetUpdated = true;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
                return new ValidationResult(false, string.Format(mGlobal.Defaults["Form.Validator.Required"] as string, Title));
            return ValidationResult.ValidResult;
        }
    }

    /// <summary>
    /// Converts values to To on the way to the target and back to From on the way to the source;
    /// null passes through both ways unchanged.
    /// </summary>
    internal class ComboEditorConverter : System.Windows.Data.IValueConverter
    {
        private static System.ComponentModel.TypeConverter TypeConverter = new System.ComponentModel.TypeConverter();

        public Type From { get; }

        public Type To { get; }

        public ComboEditorConverter(Type from, Type to)
        {
            // Both types are mandatory, since each conversion direction depends on one of them.
            this.From = from ?? throw new ArgumentNullException("from");
            this.To = to ?? throw new ArgumentNullException("to");
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // Uses the target type's own converter, falling back to IConvertible conversion.
            return ChangeType(value, this.To, culture);
        }

        private static object ChangeType(object value, Type type, System.Globalization.CultureInfo culture)
        {
            // A value that already has the requested type is returned unchanged.
            if (type.IsInstanceOfType(value))
                return value;
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(type);
            // The type's own converter is tried first; Int32Converter, for example, turns the
            // string "42" into 42.
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, culture, value);
            // Fallback for pairs the converter cannot handle: a long 5 headed for int goes through
            // Convert.ChangeType and becomes 5, and nullable targets convert to their underlying
            // type.
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            return ChangeType(value, this.From, culture);
        }
    }
}
