/*
 * Builds the WPF form column for a numeric extra attribute, edited through an Infragistics
 * XamNumericInput with an input mask. GetFactoryControl reads the number config once and returns a
 * CreateControl callback. Each run of that callback creates an igMaskedNumberColumnFactory and
 * passes it the mask, the required and read-only flags, and the definition's validation rule and
 * parameter. The factory's constructor loads decimal-column defaults from mGlobal.Defaults, and
 * the initializer then overrides some of them. CreateControl turns the final settings into an
 * input whose two-way value binding carries the required and named validation rules.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Data;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.WPF.WpfHelpers;
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(NumberEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class NumberEditorControlWPF : BaseEditorControlWpf
	{
		NumberEditorControl Base => (NumberEditorControl)base.Base;
						
		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			// The as-cast yields null for any other config type, and the callback would then throw
			// when it reads config.Mask.
			NumberEditorControl.NumberEditorControlConfig config = Base.GetConfig(attributeDefinition) as NumberEditorControl.NumberEditorControlConfig;
			CreateControl cnt = new CreateControl((obj, header, propName) => {				
				string headerValue = !string.IsNullOrEmpty(attributeDefinition.Header) ? attributeDefinition.Header ?? string.Empty : mSupport.CamelToName(header);
				string path = mSupport.GetPath(obj, propName);
				// Object initializers run after the constructor, so the Height of 24, Stretch,
				// MaxWidth and the flags set here replace the decimal defaults the constructor
				// loaded.
				return new igMaskedNumberColumnFactory(Scope)
				{
					Path = path,
					SuppressHeading = string.IsNullOrEmpty(headerValue.Trim()),
					IsRequired = IsRequired(attributeDefinition),
					IsReadonly = IsReadonly(attributeDefinition),
					Stretch = true,
					MaxWidth = double.NaN,
					Header = headerValue,
					Height = 24,
					Mask = config.Mask,
					ValidationRule = attributeDefinition.ValidationRule,
					ValidationRuleParam = attributeDefinition.ValidationRuleParam
				};
			});
			return cnt;
		}
	}

	public class igMaskedNumberColumnFactory : BaseColumnFactory
	{
		private IInitializeScope Scope { get; }
		public string Mask { get; set; }
		public string ValidationRule { get; set; }
		public string ValidationRuleParam { get; set; }

		public igMaskedNumberColumnFactory(IInitializeScope scope) : base()
		{
			Scope = scope;
			// Each default is unboxed with an exact cast, so a stored value of another type throws
			// InvalidCastException; for example, an int stored under the Height key fails the
			// double cast. Width is unboxed as int and then widened.
			StyleName = mGlobal.Defaults["Form.Column.Decimal.StyleName"] as string;
			Height = (double)mGlobal.Defaults["Form.Column.Decimal.Height"];
			Width = (int)mGlobal.Defaults["Form.Column.Decimal.Width"];
			SuppressHeading = (bool)mGlobal.Defaults["Form.Column.Decimal.SuppressHeading"];
			Stretch = (bool)mGlobal.Defaults["Form.Column.Decimal.Stretch"];
			IsRequired = (bool)mGlobal.Defaults["Form.Column.Decimal.IsRequired"];
			IsReadonly = (bool)mGlobal.Defaults["Form.Column.Decimal.IsReadonly"];
		}
				
		public override System.Windows.FrameworkElement CreateControl(ItemForm form)
		{
			System.Windows.FrameworkElement result;

			XamNumericInput textBox = new XamNumericInput();
			textBox.DisplayMode = InputMaskMode.IncludeLiterals;
			textBox.InvalidValueBehavior = InvalidValueBehavior.AllowRetainEditValue;
			textBox.Mask = Mask;

			if (form.ShowTooltips)
				textBox.ToolTip = Header;

			MyTextBoxColumnFactory.RenderReadOnly(textBox, IsReadonly);
			// A read-only form locks the input completely, even when the attribute itself is
			// editable.
			if (form.IsReadOnly)
			{
				textBox.IsHitTestVisible = false;
				textBox.IsTabStop = false;
				textBox.IsEnabled = false;
				textBox.IsReadOnly = true;
			}

			// The binding has no Source, so Path resolves against the control's inherited
			// DataContext. If Path is empty, the binding targets the DataContext itself.
			Binding binding = new Binding();
			binding.Mode = BindingMode.TwoWay;
			binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

			if (!string.IsNullOrEmpty(StyleName))
				textBox.Style = form.TryFindResource(StyleName) as System.Windows.Style;
			if (!string.IsNullOrEmpty(Path))
				binding.Path = new System.Windows.PropertyPath(Path);
			if (IsRequired)
				binding.ValidationRules.Add(new IntegerRequired(Path));

			if (!string.IsNullOrEmpty(ValidationRule))
				binding.ValidationRules.Add(new GenericValidationRule(Scope.ValidationRulesLoader, Scope.FormDict, ValidationRule, ValidationRuleParam));

			// Error notification is switched on only when at least one rule was added. A column
			// that is neither required nor given a ValidationRule gets a plain two-way binding.
			if (binding.ValidationRules.Count > 0)
			{
				binding.ValidatesOnDataErrors = true;
				binding.NotifyOnValidationError = true;
			}
					
			textBox.SetBinding(XamNumericInput.ValueProperty, binding);
			textBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			// Stretching needs both Stretch and a NaN MaxWidth, and Width then acts only as a
			// floor through MinWidth. The factory built by GetFactoryControl sets both, so its
			// controls take this branch. Otherwise the box gets a fixed Width capped by MaxWidth.
			if (Stretch && double.IsNaN(MaxWidth))
			{
				textBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
				if (!double.IsNaN(Width))
					textBox.MinWidth = Width;
			}
			else
			{
				textBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
				textBox.Width = Width;
				textBox.MaxWidth = MaxWidth;
			}
			textBox.Padding = new System.Windows.Thickness(2);
			textBox.Height = Height;
			// Tag holds the Binding definition, not the BindingExpression that SetBinding created.
			textBox.Tag = binding;
			textBox.SetIGBorderStyle();
			result = textBox;

			return result;
		}
	}
}
