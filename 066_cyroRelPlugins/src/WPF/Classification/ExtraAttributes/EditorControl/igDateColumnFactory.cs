/*
 * Creates a date-time editor for a form column and binds its Value two-way to Path, using defaults
 * taken from the shared settings table in the constructor. Required columns are wrapped in a
 * border whose brush MyDateRequired turns transparent or red as the value validates. A named rule,
 * if one is set, is added as a generic validation rule. CreateControl returns the border when one
 * was built, otherwise the editor itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.CSharp.RuntimeBinder;
using Curion.WPF.Controls.Form;
using Curion.WPF.Controls;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using cyroRel.API;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.WPF.WpfHelpers;
using Serilog;
using EAValidation = cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class igDateColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Used only to build the generic validation rule together with FormDict.
        /// </summary>
        private IValidationRulesLoader ValidationRulesLoader { get; }
        private ObservableDictionary<string, object> FormDict { get; }
        public string Format { get; set; }
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        public igDateColumnFactory(IValidationRulesLoader validationRulesLoader, ObservableDictionary<string, object> formDict)
        {
            ValidationRulesLoader = validationRulesLoader;
            FormDict = formDict;

            // The "as string" reads give null when a value is missing, while the direct casts
            // below throw when a stored value is null or of another type.
            StyleName = mGlobal.Defaults["Form.Column.Date.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.Date.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.Date.Width"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.Date.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.Date.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.Date.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.Date.IsReadonly"];
            Format = mGlobal.Defaults["Form.Column.Date.Format"] as string;
            MinValue = (DateTime)mGlobal.Defaults["Form.Column.Date.MinValue"];
            MaxValue = (DateTime)mGlobal.Defaults["Form.Column.Date.MaxValue"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var xctl = new Infragistics.Windows.Editors.XamDateTimeEditor();

            cyroRel.Common.WPF.Helper.FixCalendar(xctl);
            if (form.ShowTooltips)
                xctl.ToolTip = Header;
            // Read-only comes from either the factory or the whole form, and it blocks clicks,
            // tabbing and input alike.
            if (IsReadonly || form.IsReadOnly)
            {
                xctl.IsHitTestVisible = false;
                xctl.IsTabStop = false;
                xctl.IsEnabled = false;
            }
            // PropertyChanged pushes every edit to the source at once, so the validation rules run
            // on each change rather than on focus loss.
            var binding = new Binding()
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            Border border = null;
            // If the resource is not found, TryFindResource returns null and the editor gets no
            // style.
            if (!string.IsNullOrEmpty(StyleName))
                xctl.Style = (Style)form.TryFindResource(StyleName);

            // With no Path, the binding has no path and binds to the data context object itself.
            if (!string.IsNullOrEmpty(Path))
                binding.Path = new PropertyPath(Path);

            xctl.HorizontalAlignment = HorizontalAlignment.Left;
            xctl.Mask = Format;

            if (IsRequired)
            {
                // The border takes the column's Width and Height and is capped at them. The
                // negative margin and the padding offset it around the editor it holds.
                border = new Border()
                {
                    BorderThickness = new Thickness(1),
                    Margin = new Thickness(-1, -5, 0, -3),
                    Padding = new Thickness(0, 4, 4, 2),
                    CornerRadius = new CornerRadius(0),
                    Child = xctl,
                    SnapsToDevicePixels = true,
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = Width,
                    Height = Height,
                    MaxWidth = Width,
                    MaxHeight = Height,
                };

                xctl.VerticalAlignment = VerticalAlignment.Center;
                xctl.VerticalContentAlignment = VerticalAlignment.Center;

                // The binding path is passed as the title that goes into the required message.
                binding.ValidationRules.Add(new MyDateRequired(Path, xctl, border));
            }

            if (!string.IsNullOrEmpty(ValidationRule))
            {
                binding.ValidationRules.Add(new EAValidation.GenericValidationRule(ValidationRulesLoader, FormDict, ValidationRule, ValidationRuleParam));
            }

            // The notification and error flags are set only when at least one rule exists, so
            // plain columns keep a bare binding.
            if (binding.ValidationRules.Count > 0)
            {
                binding.NotifyOnSourceUpdated = true;
                binding.NotifyOnTargetUpdated = true;
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }

            // The binding is attached after all rules are added, so they apply from the first
            // transfer.
            xctl.SetBinding(Infragistics.Windows.Editors.ValueEditor.ValueProperty, binding);
            xctl.Width = Width;
            xctl.MaxWidth = MaxWidth;
            xctl.Height = Height;
            xctl.Tag = binding;

            WpfStuff.SetIGBorderStyle(xctl, "MainBorder");

            // The caller places the border when one exists, since the editor is already its child.
            return border ?? (FrameworkElement)xctl;
        }
    }

    public class MyDateRequired : ValidationRule
    {
        public readonly string Title;
        public readonly Infragistics.Windows.Editors.XamDateTimeEditor Ctl;
        public readonly Border Border;

        /// <summary>
        /// The parameterless form has an empty title and no editor or border, so it never changes
        /// any brush.
        /// </summary>
        public MyDateRequired() : this(string.Empty, null, null) { }

        public MyDateRequired(string title, Infragistics.Windows.Editors.XamDateTimeEditor ctl, Border border)
        {
            // This makes the rule also run when the source value reaches the editor. An empty
            // required date is therefore marked red on load, before any edit.
            ValidatesOnTargetUpdated = true;
            Title = title;
            Ctl = ctl;
            Border = border;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Only a DateTime counts as a value. Null or any other type fails, and valid and
            // hasvalue always hold the same result.
            var n = value as DateTime?;
            var valid = n.HasValue;
            bool hasvalue = valid;

            if (Border != null)
                if (valid && hasvalue) Border.BorderBrush = new SolidColorBrush(Colors.Transparent);
                else Border.BorderBrush = new SolidColorBrush(Colors.Red);

            // The required-message default is formatted with Title as {0}. If the default is
            // missing, the format string is empty.
            return new ValidationResult(valid && hasvalue, string.Format(mGlobal.Defaults["Form.Validator.Required"] as string ?? string.Empty, Title));
        }
    }
}
