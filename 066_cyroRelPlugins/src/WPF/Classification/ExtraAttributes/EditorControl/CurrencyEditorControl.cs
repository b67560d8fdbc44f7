/*
 * Registers the WPF editor plugin for currency extra attributes. GetFactoryControl reads the
 * attribute's config once and returns a CreateControl delegate. Each time the item form calls that
 * delegate with an object, a header and a property name, it builds an igCurrencyColumnFactory. The
 * factory starts from the form-wide decimal column defaults, which the attribute's settings then
 * override. Its own CreateControl later builds a XamCurrencyInput with a two-way binding on Value,
 * optional validation rules and layout. The scope handed to the factory supplies the validation
 * rule loader and form dictionary used when the control is built.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Plugin which renders the extra attribute with type CurrencyEditorControl
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(
        typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.CurrencyEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class CurrencyEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Casts the base class's Base to the currency editor type, so a differently typed Base
        /// throws InvalidCastException here.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.CurrencyEditorControl Base
        {
            get { return (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.CurrencyEditorControl)base.Base; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // The as cast gives null for a config of another type, and config?.Mask then leaves
            // the mask null.
            var config = Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.CurrencyEditorControl.CurrencyEditorControlConfig;

            // create ItemForm CreateControl delegate with captured igCurrencyColumnFactory 
            return new CreateControl((obj, header, propName) =>
            {
                // The attribute's own header wins; otherwise the property header goes through
                // CamelToName. A header of only spaces is kept but sets SuppressHeading. The
                // initializer runs after the constructor, so these values replace the defaults it
                // loaded. Stretch true with a NaN MaxWidth selects the stretch branch in
                // CreateControl.
                var localHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

                // return configured igCurrencyColumnFactory
                return new igCurrencyColumnFactory(this.Scope)
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(localHeader.Trim()),
                    IsRequired = Base.IsRequired(attributeDefinition),
                    IsReadonly = Base.IsReadonly(attributeDefinition),
                    Stretch = true,
                    MaxWidth = double.NaN,
                    Header = localHeader,
                    Height = 24d,
                    Mask = config?.Mask,
                    ValidationRule = attributeDefinition.ValidationRule,
                    ValidationRuleParam = attributeDefinition.ValidationRuleParam
                };
            });
        }
    }

    /// <summary>
    /// Holds the column settings and turns them into a bound XamCurrencyInput when the form calls
    /// CreateControl.
    /// </summary>
    public class igCurrencyColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Used only to build the generic validation rule from its loader and form dictionary.
        /// </summary>
        private IInitializeScope ViewModel { get; }
        public string Mask { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        public igCurrencyColumnFactory(IInitializeScope scope)
            : base()
        {
            ViewModel = scope;
            // The style name uses as and may end up null. The unboxing casts below throw if a key
            // is missing or holds a value of another type.
            StyleName = mGlobal.Defaults["Form.Column.Decimal.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.Decimal.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.Decimal.Width"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.Decimal.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.Decimal.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.Decimal.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.Decimal.IsReadonly"];
        }

        /// <summary>
        /// Create control override with custom adapter for IG XamMaskedInput wrapper
        /// </summary>
        /// <param name="form">Rendering form</param>
        /// <returns></returns>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            XamCurrencyInput Control = new XamCurrencyInput();
            Control.DisplayMode = Infragistics.Controls.Editors.InputMaskMode.IncludeLiterals;
            Control.InvalidValueBehavior = Infragistics.Controls.Editors.InvalidValueBehavior.RetainValue;
            Control.Mask = this.Mask;

            // render tooltip
            if (form.ShowTooltips)
            {
                Control.ToolTip = this.Header;
            }

            // set readonly
            MyTextBoxColumnFactory.RenderReadOnly(Control, this.IsReadonly);

            // Form-wide read-only mode locks the control completely, whatever this column's own
            // IsReadonly says.
            if (form.IsReadOnly)
            {
                Control.IsHitTestVisible = false;
                Control.IsTabStop = false;
                Control.IsEnabled = false;
                Control.IsReadOnly = true;
            }

            Binding Binding = new Binding();
            Binding.Mode = BindingMode.TwoWay;
            Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // set optional style for control
            if (!string.IsNullOrEmpty(this.StyleName))
            {
                // TryFindResource returns null for an unknown key, and the cast then leaves the
                // control without an explicit style.
                Control.Style = (System.Windows.Style)form.TryFindResource(StyleName);
            }

            // path provided, create binding        
            if (!string.IsNullOrEmpty(this.Path))
            {
                // With no path, the binding has no Path and binds to the data context itself.
                Binding.Path = new PropertyPath(this.Path);
            }

            // add hookup for required textboxes
            if (this.IsRequired)
            {
                // This rule runs in addition to any generic rule added next; both run on each
                // value change because of the PropertyChanged trigger.
                Binding.ValidationRules.Add(new DoubleRequired(this.Path));
            }

            if (!string.IsNullOrEmpty(ValidationRule))
            {
                Binding.ValidationRules.Add(new Plugins.Classification.ExtraAttributes.EAValidation.GenericValidationRule(this.ViewModel.ValidationRulesLoader, this.ViewModel.FormDict, ValidationRule, ValidationRuleParam));
            }

            // The error flags are set only when a rule exists, so a plain binding raises no
            // validation events.
            if (Binding.ValidationRules.Count > 0)
            {
                Binding.ValidatesOnDataErrors = true;
                Binding.NotifyOnValidationError = true;
            }

            Control.SetBinding(ValueInput.ValueProperty, Binding);
            // horizontal stretch of the control
            Control.HorizontalAlignment = HorizontalAlignment.Left;
            // Stretching needs both Stretch and a NaN MaxWidth. Controls from GetFactoryControl
            // therefore stretch, with the default Width as their minimum width.
            if (this.Stretch && double.IsNaN(this.MaxWidth))
            {
                Control.HorizontalAlignment = HorizontalAlignment.Stretch;

                if (!double.IsNaN(this.Width))
                {
                    Control.MinWidth = this.Width;
                }
            }
            else
            { // otherwise stretch horizontally with width constraint
                // A fixed width and max width apply here, and the control stays left-aligned.
                Control.HorizontalAlignment = HorizontalAlignment.Left;
                Control.Width = this.Width;
                Control.MaxWidth = this.MaxWidth;
            }
            Control.Padding = new Thickness(2.0d);
            Control.Height = this.Height;
            // Keeps the Binding object reachable through the control's Tag after creation.
            Control.Tag = Binding;
            WpfStuff.SetIGBorderStyle(Control, "BgBorder");

            return Control;
        }

    }
}
