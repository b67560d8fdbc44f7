/*
 * Builds an Infragistics date editor for a form column and binds it two-way to the item property
 * named by Path. The constructor loads every setting from mGlobal.Defaults. CreateControl then
 * applies the form's tooltip and read-only state, the style and the mask, and adds validation
 * rules before binding. When the column is required, the editor is wrapped in a Border. A
 * MyDateRequired rule holds that border and recolours it on each validation, and the caller gets
 * the border instead of the bare editor.
 */
using System;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.WPF.WpfHelpers;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;


using Infragistics.Windows.Editors;

using cyroRel.Common.WPF;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;



namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public class igDateColumnFactory : BaseColumnFactory
    {
        public string Format { get;set; }
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }
        

        public igDateColumnFactory()
        {
            // The direct casts throw if a default is null or stored as another type, while the "as
            // string" reads just yield null.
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

            var ctl = new XamDateTimeEditor();
            cyroRel.Common.WPF.Helper.FixCalendar(ctl);
            
            // The tooltip repeats the column header only when the whole form asks for tooltips.
            if (form.ShowTooltips) ctl.ToolTip = Header;

            // Either the column's own flag or a read-only form disables the editor, and it also
            // drops out of hit testing and tab order; the binding and rules are still attached
            // below.
            if (IsReadonly || form.IsReadOnly)
            {
                ctl.IsHitTestVisible = false;
                ctl.IsTabStop = false;
                ctl.IsEnabled = false;
            }

            

            // binding for the value
            var valueBinding = new Binding()
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            
            // attach style
            if (!string.IsNullOrEmpty(StyleName)) ctl.Style = (dynamic)form.TryFindResource(StyleName);
            // set the source path
            if (!string.IsNullOrEmpty(Path)) valueBinding.Path = new PropertyPath(Path);


            ctl.HorizontalAlignment = HorizontalAlignment.Left;



            // Format goes to the editor's input mask, so it must be a mask the editor accepts.
            ctl.Mask = Format;

            
            FrameworkElement borderterad = null;
            if (IsRequired)
            {
                // The negative margin and the padding together let the one-pixel border surround
                // the editor without moving it; the border is also held to the column's Width and
                // Height.
                var requiredBorder = new Border()
                {
                    BorderThickness=new Thickness(1),
                    Margin = new Thickness(-1,-5,0,-3),
                    Padding=new Thickness(0,4,4,2),
                    CornerRadius=new CornerRadius(0)
                };
                requiredBorder.Child = ctl;
                requiredBorder.SnapsToDevicePixels = true;
                requiredBorder.VerticalAlignment = VerticalAlignment.Center;
                requiredBorder.Width = Width;
                requiredBorder.Height = Height;
                requiredBorder.MaxWidth=Width;
                requiredBorder.MaxHeight=Height;

                borderterad = requiredBorder;
                ctl.VerticalAlignment = VerticalAlignment.Center;
                ctl.VerticalContentAlignment = VerticalAlignment.Center;
                // The rule is handed the border so it can paint it red or transparent as the value
                // changes; Path becomes the name shown in its message.
                valueBinding.ValidationRules.Add(new MyDateRequired(Path, ctl, requiredBorder));
            }

            if (!String.IsNullOrEmpty(ValidationRule))
            {
                valueBinding.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            }

            // The notification and data-error flags are turned on only when at least one rule
            // exists, so plain columns bind without validation events.
            if (valueBinding.ValidationRules.Count > 0)
            {
                valueBinding.NotifyOnSourceUpdated = true;
                valueBinding.NotifyOnTargetUpdated = true;
                valueBinding.ValidatesOnDataErrors = true;
                valueBinding.NotifyOnValidationError = true;
            }

            
            // The binding sets no Source, so it resolves Path against the editor's DataContext.
            ctl.SetBinding(XamDateTimeEditor.ValueProperty, valueBinding);


            

            ctl.Width = Width;
            ctl.MaxWidth = MaxWidth;
            ctl.Height = Height;

            // The Binding object is kept in Tag, so it stays reachable from the control after
            // creation.
            ctl.Tag = valueBinding;

            ctl.SetIGBorderStyle("MainBorder");

            // For a required column, the border (with the editor inside) is what gets placed in
            // the form.
            return borderterad??ctl;
        }
    }

    /// <summary>
    /// Marks a date as required: it paints the border and reports an empty value or a non-date as
    /// invalid.
    /// </summary>
    public class MyDateRequired : ValidationRule
    {
        public readonly string Title;
        public readonly XamDateTimeEditor Ctl;
        public readonly Border Border;

        // default ctor for use with xaml
        public MyDateRequired(): this(String.Empty, null, null)
        {
        }
        public MyDateRequired(string title, XamDateTimeEditor ctl, Border border)
        {
            // Running on target updates means an empty value loaded from the source already paints
            // the border red, before the user edits anything.
            ValidatesOnTargetUpdated = true;
            Title = title;
            Ctl = ctl;
            Border = border;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A value that is not a DateTime, such as text, becomes null here and is treated the
            // same as an empty date.
            var dateTimeNulbale = value as DateTime?;
            if (dateTimeNulbale != null && dateTimeNulbale.HasValue)
            {
                Border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
            else
            {
                Border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            
            // The "Form.Validator.Required" default is formatted with Title in place of {0}; for a
            // column bound to "DueDate", the message names DueDate.
            return new ValidationResult(dateTimeNulbale.HasValue, string.Format(mGlobal.Defaults["Form.Validator.Required"] as string, Title));
        }
    }
}
