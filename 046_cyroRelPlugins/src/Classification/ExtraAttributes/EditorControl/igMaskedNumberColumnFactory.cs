/*
 * Builds an Infragistics XamNumericInput for decimal columns, starting from the Decimal entries of
 * the shared Defaults table. CreateControl applies the mask, read-only state and style. It then
 * binds Value to Path with any required and named validation rules, and sizes the editor the same
 * way the combo factory does.
 */
using System.Windows;
using System.Windows.Data;
using Curion.WPF.Controls.Form;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class igMaskedNumberColumnFactory : BaseColumnFactory
    {
        public string Mask { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        public igMaskedNumberColumnFactory()
        {
            StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.StyleName"] as string;
            Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.Height"];
            Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.Width"];
            SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.SuppressHeading"];
            Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.Stretch"];
            IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.IsRequired"];
            IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Decimal.IsReadonly"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var ctl = new XamNumericInput();
            // Literal characters from the mask are shown along with the digits, and a value that
            // does not fit the mask is kept rather than reverted.
            ctl.DisplayMode = InputMaskMode.IncludeLiterals;
            ctl.InvalidValueBehavior = InvalidValueBehavior.RetainValue;
            ctl.Mask = Mask;
            if (form.ShowTooltips)
                ctl.ToolTip = Header;

            // The column's own flag goes through the shared read-only rendering, while a read-only
            // form also disables the editor outright.
            MyTextBoxColumnFactory.RenderReadOnly(ctl, IsReadonly);
            if (form.IsReadOnly)
            {
                ctl.IsHitTestVisible = false;
                ctl.IsTabStop = false;
                ctl.IsEnabled = false;
                ctl.IsReadOnly = true;
            }

            var binding = new Binding();
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            if (!string.IsNullOrEmpty(StyleName))
                ctl.Style = form.TryFindResource(StyleName) as Style;

            if (!string.IsNullOrEmpty(Path))
                binding.Path = new PropertyPath(Path);
            // Rules run in the order added: the required check first, then the named rule with its
            // parameter.
            if (IsRequired)
                binding.ValidationRules.Add(new IntegerRequired(Path));
            if (!string.IsNullOrEmpty(ValidationRule))
                binding.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }
            ctl.SetBinding(XamNumericInput.ValueProperty, binding);

            
            ctl.HorizontalAlignment = HorizontalAlignment.Left;
            // Stretch applies only while MaxWidth is unset (NaN), and Width then acts as a
            // minimum. Otherwise the editor is left aligned at Width and capped at MaxWidth.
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

            ctl.Padding = new Thickness(2);
            ctl.Height = Height;

            ctl.Tag = binding;
            // Uses the BgBorder border key, where the combo factory uses borderEditMode.
            cyroRel.Plugins.Helpers.Stuff.SetIGBorderStyle(ctl, "BgBorder");

            return ctl;
        }
    }
}
