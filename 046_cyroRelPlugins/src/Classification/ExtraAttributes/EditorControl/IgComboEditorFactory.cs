/*
 * Builds an Infragistics XamComboEditor for a form column, along with a rule that requires a
 * selection. The constructor reads every layout and behaviour setting from the shared Defaults
 * table under the ComboBox keys. Callers then set ItemsSource, the display and value paths and the
 * flags before the form calls CreateControl. CreateControl binds Path to the selected value, or to
 * the selected values when IsMultiple is set. It then applies the style, sizing and an optional
 * contains filter, and passes the finished editor to ControlCreated.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls.Form;
using Infragistics;
using Infragistics.Controls.Editors;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class igComboEditorFactory : BaseColumnFactory
    {
        public string DisplayPath { get; set; }
        public string ValuePath { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public Action<object> SelectionChanged { get; set; }
        public Action<XamComboEditor> ControlCreated { get; set; }
        public bool IsMultiple { get; set; }
        public bool UseContains { get; set; }

        public igComboEditorFactory()
        {
            // Each unboxing cast throws unless the stored value has exactly that type, so Width
            // must be stored as an int.
            StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.StyleName"] as string;
            Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.Height"];
            Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.Width"];
            SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.SuppressHeading"];
            Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.Stretch"];
            IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.IsRequired"];
            IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.IsReadonly"];
            DisplayPath = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.DisplayPath"] as string;
            ValuePath = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.ComboBox.ValuePath"] as string;
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var ctl = new XamComboEditor();
            ctl.AllowMultipleSelection = IsMultiple;
            ctl.CheckBoxVisibility = IsMultiple ? Visibility.Visible : Visibility.Collapsed;
            ctl.SelectionChanged += ctl_SelectionChanged;

            if (form.ShowTooltips)
                ctl.ToolTip = Header;

            // Either the column's own flag or a read-only form locks the editor by removing mouse
            // hits, keyboard focus and enabled state together.
            if (IsReadonly || form.IsReadOnly)
            {
                ctl.IsHitTestVisible = false;
                ctl.IsTabStop = false;
                ctl.IsEnabled = false;
            }

            var binding = new Binding();
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            if (!string.IsNullOrEmpty(Path))
                binding.Path = new PropertyPath(Path);
            if (IsRequired)
                binding.ValidationRules.Add(new ComboRequiredValidation(Path));
            // Data-error reporting is switched on only when a rule exists, which here means only
            // for required columns.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }
            // A multi-select editor keeps its choice in SelectedValues and a single-select one in
            // SelectedValue, so the binding target must follow IsMultiple.
            ctl.SetBinding(IsMultiple ? XamComboEditor.SelectedValuesProperty : XamComboEditor.SelectedValueProperty, binding);

            if (!string.IsNullOrEmpty(StyleName))
                ctl.Style = form.TryFindResource(StyleName) as Style;

            // Stretch takes effect only while MaxWidth is unset (NaN). Example: with Stretch true,
            // MaxWidth NaN and Width 120, the editor stretches and is at least 120 wide; with
            // MaxWidth 300 it goes to the fixed branch instead, left aligned, 120 wide and capped
            // at 300.
            if (Stretch && double.IsNaN(MaxWidth))
            {
                ctl.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (!double.IsNaN(Width))
                    ctl.MinWidth = Width;
            }
            else
            {
                ctl.HorizontalAlignment = HorizontalAlignment.Left;
                ctl.Width = Width;
                ctl.MaxWidth = MaxWidth;
            }

            ctl.ItemsSource = ItemsSource;
            ctl.DisplayMemberPath = DisplayPath;
            ctl.SelectedValuePath = ValuePath;
            // Filters on the display field with a case-insensitive Contains, so typed text matches
            // anywhere in an item's shown text.
            if (UseContains)
            {
                ComboItemFilter ctlfilter = new ComboItemFilter()
                {
                    FieldName = DisplayPath,
                };
                ctlfilter.Conditions.Add(new ComparisonCondition() { CaseSensitive = false, Operator = ComparisonOperator.Contains });
                ctl.ItemFilters.Add(ctlfilter);
            }

            // These local values are set after the Style, so they override any setter for the same
            // property in that style.
            ctl.Foreground = SystemColors.ControlTextBrush;
            ctl.OpenDropDownOnTyping = true;
            ctl.Height = Height;

            ctl.Tag = binding;

            cyroRel.Plugins.Helpers.Stuff.SetIGBorderStyle(ctl, "borderEditMode");
            // Invoked last, so the callback sees the fully configured editor.
            ControlCreated?.Invoke(ctl);

            return ctl;
        }
        
        /// <summary>
        /// Passes on only the sender; the event arguments are dropped.
        /// </summary>
        public void ctl_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(sender);
        }
    }
    
    public class ComboRequiredValidation : System.Windows.Controls.ValidationRule
    {
        public string Title;

        public ComboRequiredValidation(string title)
        {
            Title = title;
            // Also validates when the source pushes a value into the control, so an empty required
            // combo is flagged on load and not only after an edit.
            ValidatesOnTargetUpdated = true;
        }

        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value != null)
                return System.Windows.Controls.ValidationResult.ValidResult;

            // Title, which is the column's Path, fills the placeholder of the
            // Form.Validator.Required message format.
            return new System.Windows.Controls.ValidationResult(false, string.Format(Curion.WPF.Controls.mGlobal.Defaults["Form.Validator.Required"] as string, Title));
        }
    }
}
