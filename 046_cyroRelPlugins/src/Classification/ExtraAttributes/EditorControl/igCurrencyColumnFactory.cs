/*
 * Builds an Infragistics currency editor bound two-way to a field of the form item. The
 * constructor takes its defaults from the decimal-column settings in mGlobal.Defaults.
 * CreateControl applies the mask, tooltip and read-only state, adds a required rule and an
 * optional generic rule, then sizes the editor as stretching or fixed width. The binding is also
 * stored in the editor's Tag.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Controls;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.API;
using log4net;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class igCurrencyColumnFactory : BaseColumnFactory
    {
        public string Mask { get; set; }

        //for field validation
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        public igCurrencyColumnFactory()
        {
            // The unboxing casts need exact stored types: Height must be a boxed double and Width
            // a boxed int, or construction throws InvalidCastException. A missing bool key makes
            // its cast throw NullReferenceException.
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
            var c = new XamCurrencyInput();
            c.DisplayMode = Infragistics.Controls.Editors.InputMaskMode.IncludeLiterals;
            c.InvalidValueBehavior = Infragistics.Controls.Editors.InvalidValueBehavior.RetainValue;
            c.Mask = Mask;

            if (form.ShowTooltips)
            {
                c.ToolTip = Header;
            }

            // Column-level read-only goes through the shared text-box helper. Form-level
            // read-only, below, additionally disables the editor and removes it from hit testing
            // and tab order.
            MyTextBoxColumnFactory.RenderReadOnly(c, IsReadonly);

            if (form.IsReadOnly)
            {
                c.IsHitTestVisible = false;
                c.IsTabStop = false;
                c.IsEnabled = false;
                c.IsReadOnly = true;
            }

            var b = new Binding();
            b.Mode = BindingMode.TwoWay;
            // PropertyChanged pushes each edit to the source immediately, so the validation rules
            // run as the user types, not on focus loss.
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            if (!string.IsNullOrEmpty(StyleName))
            {
                dynamic o = form.TryFindResource(StyleName);
                c.Style = o;
            }

            if (!string.IsNullOrEmpty(Path))
            {
                b.Path = new PropertyPath(Path);
            }

            // Path doubles as the field title in the required-value message.
            if (IsRequired) b.ValidationRules.Add(new DoubleRequired(Path));

            if (!string.IsNullOrEmpty(ValidationRule)) b.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));

            // Error notification is turned on only when at least one rule was added.
            if (b.ValidationRules.Count > 0)
            {
                b.ValidatesOnDataErrors = true;
                b.NotifyOnValidationError = true;
            }

            c.SetBinding(XamCurrencyInput.ValueProperty, b);

            c.HorizontalAlignment = HorizontalAlignment.Left;
            // Stretching applies only when MaxWidth is unset (NaN), and Width then becomes a
            // minimum. For example, Stretch true with MaxWidth 300 takes the else branch, fixing
            // Width and capping at 300.
            if (Stretch == true && double.IsNaN(MaxWidth))
            {
                c.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (!double.IsNaN(Width))
                    c.MinWidth = Width;
            }
            else
            {
                c.HorizontalAlignment = HorizontalAlignment.Left;
                c.Width = Width;
                c.MaxWidth = MaxWidth;
            }
            c.Padding = new Thickness(2, 2, 2, 2);
            c.Height = Height;
            // The binding is kept in Tag, where other code holding the control can reach it.
            c.Tag = b;

            Helpers.Stuff.SetIGBorderStyle(c, "BgBorder");
            return c;
        }

    }

}
