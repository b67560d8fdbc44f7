/*
 * Builds an Infragistics date-time editor bound two-way to a field of the form item, using
 * date-column defaults, including the format mask, from mGlobal.Defaults. Read-only state disables
 * the editor. A required field is wrapped in a border that MyDateRequired paints red while the
 * value is null, and that wrapper is returned in place of the editor. A generic rule can also be
 * attached, and the binding is kept in the editor's Tag.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Media;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.API;
using log4net;

using Infragistics.Windows.Editors;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Infragistics.Controls.Editors;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class igDateColumnFactory : BaseColumnFactory
    {
        public string Format { get; set; }
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }

        //for field validation
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        public igDateColumnFactory()
        {
            // Each default is unboxed with an exact cast: Height must be stored as a double, Width
            // as an int and the two limits as DateTime, or construction throws.
            StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.StyleName"] as string;
            Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.Height"];
            Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.Width"];
            SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.SuppressHeading"];
            Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.Stretch"];
            IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.IsRequired"];
            IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.IsReadonly"];

            Format = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.Format"] as string;
            MinValue = (DateTime)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.MinValue"];
            MaxValue = (DateTime)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.Date.MaxValue"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var c = new XamDateTimeEditor();

            if (form.ShowTooltips)
            {
                c.ToolTip = Header;
            }
            // Either the column's own flag or a read-only form is enough to disable the editor and
            // remove it from hit testing and tab order.
            if (IsReadonly || form.IsReadOnly)
            {
                c.IsHitTestVisible = false;
                c.IsTabStop = false;
                c.IsEnabled = false;
            }

            var b = new Binding();
            b.Mode = BindingMode.TwoWay;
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

            c.HorizontalAlignment = HorizontalAlignment.Left;
            // The format default is used as the input mask.
            c.Mask = Format;

            // Stays null for optional fields, so the return falls back to the bare editor.
            Border targetControl = null;
            if (IsRequired)
            {
                targetControl = new Border();
                targetControl.BorderThickness = new Thickness(1);
                targetControl.Margin = new Thickness(-1, -5, -5, -3);
                targetControl.Padding = new Thickness(0, 4, 4, 2);
                targetControl.CornerRadius = new CornerRadius(0);
                targetControl.Child = c;
                targetControl.SnapsToDevicePixels = true;
                targetControl.VerticalAlignment = VerticalAlignment.Center;
                // The wrapper's size is pinned to the column's Width and Height, so the border
                // cannot grow beyond the editor's box.
                targetControl.Width = Width;
                targetControl.Height = Height;
                targetControl.MaxWidth = Width;
                targetControl.MaxHeight = Height;

                c.VerticalAlignment = VerticalAlignment.Center;
                c.VerticalContentAlignment = VerticalAlignment.Center;
                // The rule gets the editor and this border so Validate can recolor the border
                // itself; Path serves as the message title.
                b.ValidationRules.Add(new MyDateRequired(Path, c, targetControl));
            }

            if (!string.IsNullOrEmpty(ValidationRule))
            {
                b.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            }

            // Source and target notifications are enabled only when a rule exists, keeping
            // optional, unchecked fields free of validation events.
            if (b.ValidationRules.Count > 0)
            {
                b.NotifyOnSourceUpdated = true;
                b.NotifyOnTargetUpdated = true;
                b.ValidatesOnDataErrors = true;
                b.NotifyOnValidationError = true;
            }
            // Attached only after all rules are added, since WPF seals a binding once it is in use
            // and later changes would throw.
            c.SetBinding(XamDateTimeEditor.ValueProperty, b);

            // The size is set on the editor whether or not it sits inside the border.
            c.Width = Width;
            c.MaxWidth = MaxWidth;
            c.Height = Height;
            c.Tag = b;

            Stuff.SetIGBorderStyle(c, "MainBorder");
            // The cast gives both operands of ?? a common type, since Border and the editor share
            // no narrower one.
            return targetControl ?? (FrameworkElement)c;
        }

    }

    /// <summary>
    /// Required-date rule that reports failure on null and shows it by recoloring the border it was
    /// given.
    /// </summary>
    public class MyDateRequired : ValidationRule
    {

        public readonly string Title;
        public readonly XamDateTimeEditor Ctl;
        public readonly Border Border;

        public MyDateRequired() : this(string.Empty, null, null)
        {
        }

        public MyDateRequired(string title, XamDateTimeEditor ctl, Border border)
        {
            // Validation also runs when the source value reaches the editor, so an empty required
            // date shows red as soon as the form loads.
            ValidatesOnTargetUpdated = true;

            Title = title;
            Ctl = ctl;
            Border = border;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Any non-null value passes and clears the border to transparent; null fails and
            // paints it red.
            var result = (value != null);
            if (value != null)
            {
                Border.BorderBrush = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                Border.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            // Title is the only format argument given to the "Form.Validator.Required" template.
            return new ValidationResult(result, string.Format(Curion.WPF.Controls.mGlobal.Defaults["Form.Validator.Required"] as string, Title));
        }

    }

}
