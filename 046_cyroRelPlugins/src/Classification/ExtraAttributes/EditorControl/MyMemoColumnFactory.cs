/*
 * Extends the memo column factory so its TextBox honours the column's read-only flag and, when
 * ValidationRule names a rule, checks its text with that rule.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class MyMemoColumnFactory : MemoColumnFactory
    {
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            TextBox ctl = (TextBox)base.CreateControl(form);
            MyTextBoxColumnFactory.RenderReadOnly(ctl, IsReadonly);
            if (!string.IsNullOrEmpty(ValidationRule))
            {
                // The rule is appended to the binding that the base factory already placed on
                // Text, with ValidationRuleParam passed along.
                Binding binding = ctl.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).ParentBinding;
                if (!string.IsNullOrEmpty(ValidationRule))
                    binding.ValidationRules.Add(new GenericValidationRule(ValidationRule, ValidationRuleParam));
            }
            return ctl;
        }
    }
}
