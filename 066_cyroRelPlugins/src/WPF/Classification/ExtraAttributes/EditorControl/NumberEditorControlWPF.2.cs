/*
 * Supplies the WPF editor for numeric extra attributes as an Infragistics masked numeric input.
 * GetFactoryControl reads the config once and returns a delegate that builds an
 * igMaskedNumberColumnFactory with the config's mask and the definition's heading, required,
 * read-only and validation settings. The factory's constructor first loads the Form.Column.Decimal
 * defaults, and the initializer then overrides them field by field. CreateControl turns the
 * factory into a XamNumericInput with a two-way binding on Path that pushes each change at once.
 * It also adds the required and generic validation rules and sets style and layout.
 */
using Curion.WPF.Controls.Form;
using Infragistics.Controls.Editors;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NumberEditorControlWPF : BaseEditorControlWpf
    {
        private new cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberEditorControl Base
        {
            get { return base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberEditorControl; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // A config that is not a NumberEditorControlConfig yields null, and the delegate then
            // throws on config.Mask when it runs.
            var config = Base.GetConfig(attributeDefinition) as NumberEditorControl.NumberEditorControlConfig;
            return new CreateControl
            (
                (obj, header, propName) =>
                {
                    string heading = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

                    string path = mSupport.GetPath(obj, propName);
                    // Initializer values run after the constructor, so Height 24 replaces the
                    // default height while StyleName and Width keep the Decimal defaults.
                    return new igMaskedNumberColumnFactory()
                    {
                        Path = path,
                        SuppressHeading = string.IsNullOrEmpty(heading.Trim()),
                        IsRequired = IsRequired(attributeDefinition),
                        IsReadonly = IsReadonly(attributeDefinition),
                        Stretch = true,
                        MaxWidth = double.NaN,
                        Header = heading,
                        Height = 24,
                        Mask = config.Mask,
                        ValidationRule = attributeDefinition.ValidationRule,
                        ValidationRuleParam = attributeDefinition.ValidationRuleParam
                    };
                }
            );
        }
    }

    public class igMaskedNumberColumnFactory : BaseColumnFactory
    {
        public string Mask { get; set; }

        public string ValidationRule { get; set; }

        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public igMaskedNumberColumnFactory()
        {
            // Each unboxing cast below needs the stored value to be boxed as exactly that type; an
            // int stored for Height, for example, throws InvalidCastException. StyleName uses as,
            // so a non-string value gives null and no style.
            StyleName = mGlobal.Defaults["Form.Column.Decimal.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.Decimal.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.Decimal.Width"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.Decimal.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.Decimal.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.Decimal.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.Decimal.IsReadonly"];
        }

        /// <summary>
        /// Создает элемент управления
        /// </summary>
        /// <returns>Элемент управления</returns>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            XamNumericInput control = new();
            control.DisplayMode = InputMaskMode.IncludeLiterals;
            control.InvalidValueBehavior = InvalidValueBehavior.RetainValue;
            control.Mask = Mask;

            if (form.ShowTooltips)
            {
                control.ToolTip = Header;
            }

            // Column read-only only changes how the editor renders; a read-only form also removes
            // hit testing, tab stop and enabled state.
            MyTextBoxColumnFactory.RenderReadOnly(control, IsReadonly);

            if (form.IsReadOnly)
            {
                control.IsHitTestVisible = false;
                control.IsTabStop = false;
                control.IsEnabled = false;

                control.IsReadOnly = true;
            }

            // No Source is set, so the binding resolves against the control's DataContext; when
            // Path stays empty it binds to that object itself.
            Binding binding = new();
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            if (!String.IsNullOrEmpty(StyleName))
            {
                // TryFindResource returns null for a missing key, which clears Style; a resource
                // that is not a Style makes the dynamic assignment throw at run time.
                dynamic obj = form.TryFindResource(StyleName);
                control.Style = obj;
            }

            if (!String.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }

            if (IsRequired)
            {
                binding.ValidationRules.Add(new IntegerRequired(Path));
            }

            //add validation rule
            if (!string.IsNullOrEmpty(ValidationRule))
            {
                binding.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            }

            // The error flags are turned on only when at least one rule exists;
            // NotifyOnValidationError lets the Validation.Error event be raised when a rule fails.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }

            // Every binding setting is made before SetBinding, because WPF does not allow a
            // Binding to change once it has been applied.
            control.SetBinding(ValueInput.ValueProperty, binding);

            control.HorizontalAlignment = HorizontalAlignment.Left;
            // Stretching needs both Stretch and a NaN MaxWidth, which the delegate above always
            // supplies. Width then acts only as a minimum, so Width 120 lets the box grow but
            // never shrink below 120. Otherwise Width and MaxWidth fix the size.
            if (Stretch && double.IsNaN(MaxWidth))
            {
                control.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (!double.IsNaN(Width))
                {
                    control.MinWidth = Width;
                }
            }
            else
            {
                control.HorizontalAlignment = HorizontalAlignment.Left;
                control.Width = Width;
                control.MaxWidth = MaxWidth;
            }
            control.Padding = new Thickness(2);
            control.Height = Height;
            // Tag keeps the Binding object reachable from the control.
            control.Tag = binding;

            WpfStuff.SetIGBorderStyle(control, "BgBorder");

            return control;
        }
    }
}
