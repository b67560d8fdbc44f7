/*
 * Supplies a WPF currency editor for extra attributes, built on the Infragistics XamCurrencyInput.
 * CurrencyEditorControlWPF reads the mask from the attribute config and passes it to an
 * igCurrencyColumnFactory for each field, together with the header, required, read-only and
 * validation-rule settings. The factory starts from the Form.Column.Decimal defaults in
 * mGlobal.Defaults. CreateControl then builds the input, binds its Value two-way to the field path
 * with the required and generic validation rules, and sizes it either by stretching or by a fixed
 * width.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(CurrencyEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	class CurrencyEditorControlWPF : BaseEditorControlWpf
	{
		CurrencyEditorControl Base => base.Base as CurrencyEditorControl;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			// The config is read once and shared by every control that the delegate creates.
			var config = Base.GetConfig(attributeDefinition) as CurrencyEditorControl.CurrencyEditorControlConfig;

			return new CreateControl((obj, header, propName) =>
			{
				var actualHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

				return new igCurrencyColumnFactory
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = string.IsNullOrEmpty(actualHeader.Trim()),
					IsRequired = Base.IsRequired(attributeDefinition),
					IsReadonly = Base.IsReadonly(attributeDefinition),
					Stretch = true,
					MaxWidth = double.NaN,
					Header = actualHeader,
					Height = 24,
					Mask = config.Mask,
					ValidationRule = attributeDefinition.ValidationRule,
					ValidationRuleParam = attributeDefinition.ValidationRuleParam
				};
			});
		}
	}

	public class igCurrencyColumnFactory : BaseColumnFactory
	{
		/// <summary>
		/// The constructor sets the defaults first, and the object initializer in GetFactoryControl
		/// assigns its values afterwards and overrides them. For example, Height = 24 replaces the
		/// default height.
		/// </summary>
		public igCurrencyColumnFactory()
		{
			StyleName = mGlobal.Defaults["Form.Column.Decimal.StyleName"] as string;
			Height = (double)mGlobal.Defaults["Form.Column.Decimal.Height"];
			// The default is unboxed as int and then widened to Width, so a stored value of any
			// other type makes the unboxing throw.
			Width = (int)mGlobal.Defaults["Form.Column.Decimal.Width"];
			SuppressHeading = (bool)mGlobal.Defaults["Form.Column.Decimal.SuppressHeading"];
			Stretch = (bool)mGlobal.Defaults["Form.Column.Decimal.Stretch"];
			IsRequired = (bool)mGlobal.Defaults["Form.Column.Decimal.IsRequired"];
			IsReadonly = (bool)mGlobal.Defaults["Form.Column.Decimal.IsReadonly"];
		}

		public string Mask { get; set; }
		public string ValidationRule { get; set; }
		public string ValidationRuleParam { get; set; }

		public override FrameworkElement CreateControl(ItemForm form)
		{
			var ctrl = new XamCurrencyInput();

			ctrl.DisplayMode = InputMaskMode.IncludeLiterals;
			ctrl.InvalidValueBehavior = InvalidValueBehavior.RetainValue;

			ctrl.Mask = Mask;

			if (form.ShowTooltips)
				ctrl.ToolTip = Header;

			MyTextBoxColumnFactory.RenderReadOnly(ctrl, IsReadonly);

			// A read-only form disables the input entirely, on top of the per-field read-only
			// rendering above.
			if (form.IsReadOnly)
			{
				ctrl.IsHitTestVisible = false;
				ctrl.IsTabStop = false;
				ctrl.IsEnabled = false;
				ctrl.IsReadOnly = true;
			}

			var bind = new Binding();
			bind.Mode = BindingMode.TwoWay;
			bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

			if (!string.IsNullOrEmpty(StyleName))
				ctrl.Style = (dynamic)form.TryFindResource(StyleName);

			if (!string.IsNullOrEmpty(Path))
				bind.Path = new PropertyPath(Path);

			if (IsRequired)
				bind.ValidationRules.Add(new DoubleRequired(Path));

			if (!string.IsNullOrEmpty(ValidationRule))
				bind.ValidationRules.Add(new cyroRel.Plugins.Classification.ExtraAttributes.EAValidation.GenericValidationRule(ValidationRule, ValidationRuleParam));

			// The error notification flags are turned on only when at least one rule was added.
			if (bind.ValidationRules.Count > 0)
			{
				bind.ValidatesOnDataErrors = true;
				bind.NotifyOnValidationError = true;
			}

			ctrl.SetBinding(ValueInput.ValueProperty, bind);

			ctrl.HorizontalAlignment = HorizontalAlignment.Left;
			// Stretching applies only when MaxWidth is NaN, as GetFactoryControl sets it, and
			// Width then acts as a minimum. With Stretch true, MaxWidth NaN and Width 120, the
			// input stretches and stays at least 120 wide. With MaxWidth 200, the width is fixed
			// at 120 with a cap of 200.
			if (Stretch && Double.IsNaN(MaxWidth))
			{
				ctrl.HorizontalAlignment = HorizontalAlignment.Stretch;
				if (!Double.IsNaN(Width))
					ctrl.MinWidth = Width;
			}
			else
			{
				ctrl.HorizontalAlignment = HorizontalAlignment.Left;
				ctrl.Width = Width;
				ctrl.MaxWidth = MaxWidth;
			}

			ctrl.Padding = new System.Windows.Thickness(2);

			ctrl.Height = Height;

			ctrl.Tag = bind;

			cyroRel.Plugins.WPF.WpfHelpers.WpfStuff.SetIGBorderStyle(ctrl, "BgBorder");

			return ctrl;
		}
	}
}
