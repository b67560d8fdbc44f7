/*
 * Checkbox column that, for a required field, wraps the base checkbox in a one-pixel border and
 * rebinds IsChecked with a rule that paints that border red while the value is null. Fields that
 * are not required get the base checkbox unchanged. CheckboxValueRequired keeps references to the
 * checkbox and the border, so Validate can recolor the border directly. Its message is built from
 * the "Form.Validator.Required" format default, with the bound path as the argument.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Curion.WPF.Controls.Form;
using cyroRel.Common.WPF;

using Infragistics.Windows.DataPresenter;
using cyroRel.API;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class MyBooleanCheckBoxColumnFactory : BooleanCheckBoxColumnFactory
    {
        public MyBooleanCheckBoxColumnFactory()
        {
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var c = (CheckBox)base.CreateControl(form);

            if (base.IsRequired)
            {
                var p = new Border();
                p.BorderThickness = new Thickness(1);
                // The -1 margin offsets the 1-pixel border so the wrapped checkbox stays where it
                // would sit without it.
                p.Margin = new Thickness(-1, -1, -1, -1);
                p.Padding = new Thickness(0);
                p.CornerRadius = new CornerRadius(0);
                p.Child = c;
                p.SnapsToDevicePixels = true;

                var b = new Binding();
                b.Mode = BindingMode.TwoWay;
                b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                if (!string.IsNullOrEmpty(base.StyleName))
                {
                    dynamic o = form.TryFindResource(base.StyleName);
                    c.Style = o;
                }

                if (!string.IsNullOrEmpty(base.Path))
                {
                    b.Path = new PropertyPath(base.Path);
                }

                // Path is passed as the title that fills the required-field message.
                if (base.IsRequired ) b.ValidationRules.Add(new CheckboxValueRequired(base.Path, c, p));

                if (b.ValidationRules.Count > 0)
                {
                    b.NotifyOnSourceUpdated = true;
                    b.NotifyOnTargetUpdated = true;
                    b.ValidatesOnDataErrors = true;
                    b.NotifyOnValidationError = true;
                }

                // SetBinding replaces any IsChecked binding the base factory set, so this binding
                // with its rule becomes the one in effect.
                c.SetBinding(CheckBox.IsCheckedProperty, b);
                // The border, not the checkbox, becomes the element placed in the form.
                return p;
            }
            else
            {
                return c;
            }
        }

    }

    public class CheckboxValueRequired : ValidationRule
    {

        public readonly string Title;
        public readonly CheckBox Ctl;
        public readonly Border Border;

        public CheckboxValueRequired() : this(string.Empty, null, null)
        {
        }

        public CheckboxValueRequired(string title, System.Windows.Controls.CheckBox ctl, Border border)
        {
            // Also validates when the source pushes a value into the control, such as on first
            // load, so an unset required box is flagged before any click.
            ValidatesOnTargetUpdated = true;

            this.Title = title;
            this.Ctl= ctl;
            this.Border = border;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Only null, an indeterminate IsChecked, fails; false counts as an answer. For
            // example, an unchecked box passes and its border turns transparent.
            var result = (value != null);
            if (value != null)
            {
                Border.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                Border.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            // The message is formatted on every call, but it is only reported when result is
            // false.
            return new ValidationResult(result, string.Format(Curion.WPF.Controls.mGlobal.Defaults["Form.Validator.Required"] as string, this.Title));
        }

    }

}
