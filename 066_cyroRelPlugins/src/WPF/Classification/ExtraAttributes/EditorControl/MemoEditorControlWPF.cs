/*
 * Exports, through MEF, the WPF editor for memo extra attributes, with a new instance for each
 * import because creation is NonShared. GetFactoryControl returns a CreateControl delegate that
 * builds one column factory per object and property, choosing the factory from the attribute's
 * required and read-only flags. MyMemoColumnFactory lets the base factory build the TextBox, then
 * applies the shared read-only rendering and, when a rule name is set, adds a
 * GenericValidationRule to the Text binding.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(MemoEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class MemoEditorControlWPF : BaseEditorControlWpf
	{
		/// <summary>
		/// The cast throws InvalidCastException if the inherited Base is not a MemoEditorControl.
		/// </summary>
		MemoEditorControl Base => (MemoEditorControl)base.Base;
				
		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			// The config is read once per attribute definition, outside the delegate, so every
			// control the delegate creates gets the same Height.
			MemoEditorControl.MemoEditorControlConfig config = (MemoEditorControl.MemoEditorControlConfig)Base.GetConfig(attributeDefinition);
			return new CreateControl((obj, header, propName) =>
			{
				// A non-empty Header on the definition wins; otherwise the header argument goes
				// through mSupport.CamelToName.
				string headerValue = !string.IsNullOrEmpty(attributeDefinition.Header) ? attributeDefinition.Header ?? string.Empty : mSupport.CamelToName(header);
				bool isRequired = IsRequired(attributeDefinition);
				bool isReadonly = IsReadonly(attributeDefinition);

				// Only read-only, required memos use the plain factory; every other combination goes
				// through MyMemoColumnFactory, which applies the configured validation rule and, for
				// read-only memos, the shared read-only rendering.
				// In both, config.Height is a minimum height, so wrapped text can grow the box.
				if (!isReadonly || !isRequired)
				{
					// A header that is empty after trimming suppresses the heading instead of
					// showing a blank label.
					return new MyMemoColumnFactory(Scope, attributeDefinition.ValidationRule, attributeDefinition.ValidationRuleParam)
					{
						Path = mSupport.GetPath(obj, propName),
						SuppressHeading = string.IsNullOrEmpty(headerValue.Trim()),
						Header = headerValue,
						AcceptsTab = true,
						AcceptsReturn = true,
						TextWrapping = System.Windows.TextWrapping.Wrap,
						MinHeight = config.Height,
						MaxLength = attributeDefinition.MaxLength,
						MaxWidth = double.NaN,
						Stretch = true,
						IsRequired = isRequired,
						IsReadonly = isReadonly
					};
				}

				return new MemoColumnFactory
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = string.IsNullOrEmpty(headerValue.Trim()),
					Header = headerValue,
					AcceptsTab = true,
					AcceptsReturn = true,
					TextWrapping = System.Windows.TextWrapping.Wrap,
					MinHeight = config.Height,
					MaxLength = attributeDefinition.MaxLength,
					MaxWidth = double.NaN,
					Stretch = true,
					IsRequired = isRequired,
					IsReadonly = isReadonly
				};
			});
		}
	}

	public class MyMemoColumnFactory : MemoColumnFactory
	{
		/// <summary>
		/// Scope supplies the rules loader and form dictionary, so it must be non-null whenever
		/// ValidationRule is set.
		/// </summary>
		private IInitializeScope Scope { get; }
		private string ValidationRule { get; }
		private string ValidationRuleParam { get; }

		public MyMemoColumnFactory(IInitializeScope scope, string validationRule = default, string validationRuleParam = default) : base()
		{
			Scope = scope;
			ValidationRule = validationRule;
			ValidationRuleParam = validationRuleParam;
		}

		public override System.Windows.FrameworkElement CreateControl(ItemForm form)
		{
			// The cast assumes the base memo factory always builds a TextBox.
			var result = (TextBox)base.CreateControl(form);
			MyTextBoxColumnFactory.RenderReadOnly(result, IsReadonly);

			if (!string.IsNullOrEmpty(ValidationRule))
			{
				// GetBindingExpression returns null when Text is unbound, and ParentBinding would
				// then throw.
				var binding = result.GetBindingExpression(TextBox.TextProperty).ParentBinding;
				if (!string.IsNullOrEmpty(ValidationRule))
					binding.ValidationRules.Add(new GenericValidationRule(Scope.ValidationRulesLoader, Scope.FormDict, ValidationRule, ValidationRuleParam));
			}

			return result;
		}
	}
}
