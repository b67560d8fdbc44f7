/*
 * Builds the WPF editor for memo extra attributes. GetFactoryControl returns a CreateControl
 * delegate that makes a fresh multi-line column factory each time it is called.
 * MyMemoColumnFactory then post-processes the TextBox the base factory creates: it applies
 * read-only rendering and attaches the attribute's validation rule to the Text binding.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// The export attribute pairs this WPF class with the non-WPF MemoEditorControl, and NonShared
    /// makes MEF create a separate instance for each import.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.MemoEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemoEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Narrows the inherited Base to MemoEditorControl; the as cast yields null when the base
        /// object is of any other type.
        /// </summary>
        private new cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.MemoEditorControl Base
        {
            get { return base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.MemoEditorControl; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // The config is read once per GetFactoryControl call and captured by the delegate, so
            // every factory it creates shares the same Height as its MinHeight.
            var config = Base.GetConfig(attributeDefinition) as MemoEditorControl.MemoEditorControlConfig;

            // The delegate receives the bound object, a fallback header and the property name, and
            // only then resolves the heading and the flags.
            return new CreateControl
            (
                (obj, header, propName) =>
                {
                    // An empty or null definition header falls back to the passed header after
                    // mSupport.CamelToName converts it.
                    string heading = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                    bool isRequired = IsRequired(attributeDefinition);
                    bool isReadonly = IsReadonly(attributeDefinition);
                    // Only a read-only, required field gets the plain MemoColumnFactory; every other
                    // combination uses MyMemoColumnFactory, which applies the configured validation
                    // rule and, for a read-only field, the read-only rendering.
                    if(!isReadonly || !isRequired)
                    {
                        // SuppressHeading is true for a blank heading too: "  " trims to "", so no
                        // heading is shown.
                        return new MyMemoColumnFactory()
                        {
                            ValidationRule = attributeDefinition.ValidationRule,
                            ValidationRuleParam = attributeDefinition.ValidationRuleParam,
                            Path = mSupport.GetPath(obj, propName),
                            SuppressHeading = string.IsNullOrEmpty(heading.Trim()),
                            Header = heading,
                            AcceptsTab = true,
                            AcceptsReturn = true,
                            TextWrapping = TextWrapping.Wrap,
                            MinHeight = config.Height,
                            MaxLength = attributeDefinition.MaxLength,
                            MaxWidth = double.NaN,
                            Stretch = true,
                            IsRequired = isRequired,
                            IsReadonly = isReadonly
                        };
                    }
                    else
                    {
                        // Matches the other branch except that ValidationRule and
                        // ValidationRuleParam are not set.
                        return new MemoColumnFactory()
                        {
                            Path = mSupport.GetPath(obj, propName),
                            SuppressHeading = string.IsNullOrEmpty(heading.Trim()),
                            Header = heading,
                            AcceptsTab = true,
                            AcceptsReturn = true,
                            TextWrapping = TextWrapping.Wrap,
                            MinHeight = config.Height,
                            MaxLength = attributeDefinition.MaxLength,
                            MaxWidth = double.NaN,
                            Stretch = true,
                            IsRequired = isRequired,
                            IsReadonly = isReadonly
                        };
                    }
                }
            );
        }
    }

    public class MyMemoColumnFactory : MemoColumnFactory
    {
        public string ValidationRule { get; set; }

        public string ValidationRuleParam { get; set; }

        /// <summary>
        /// The cast expects the base factory to return a TextBox; any other element throws
        /// InvalidCastException.
        /// </summary>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            var control = (TextBox)base.CreateControl(form);
            MyTextBoxColumnFactory.RenderReadOnly(control, IsReadonly);

            //add validation rule
            if (!string.IsNullOrEmpty(ValidationRule))
            {
                // The Text property must already be bound by the base factory, because the rule is
                // added to that existing Binding's ValidationRules.
                var binding = control.GetBindingExpression(TextBox.TextProperty).ParentBinding;
                if (!string.IsNullOrEmpty(ValidationRule))
                {
                    // The rule name and its parameter are passed together to
                    // GenericValidationRule, which performs the check.
                    binding.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
                }
            }

            return control;
        }
    }
}
