/*
 * Supplies a WPF checkbox editor for boolean extra attributes, where a required field is shown by
 * a border that turns red while the bound value is null. BooleanCheckboxEditorControlWPF builds a
 * MyBooleanCheckBoxColumnFactory for each field. When that factory is marked required, it wraps
 * the base checkbox in a Border and rebinds IsChecked with a CheckboxValueRequired rule that holds
 * both controls. The rule recolours the border on each validation but never fails it.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(BooleanCheckboxEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class BooleanCheckboxEditorControlWPF : BaseEditorControlWpf
	{
		BooleanCheckboxEditorControl Base => base.Base as BooleanCheckboxEditorControl;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return new CreateControl((obj, header, propName) =>
			{
				var actualHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

				return new MyBooleanCheckBoxColumnFactory
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = string.IsNullOrEmpty(actualHeader),
					Header = actualHeader,
					IsRequired = IsRequired(attributeDefinition),
					IsReadonly = IsReadonly(attributeDefinition)
				};
			});
		}
	}

	public class MyBooleanCheckBoxColumnFactory : BooleanCheckBoxColumnFactory
	{
		public MyBooleanCheckBoxColumnFactory() : base()
		{
		}

		public override FrameworkElement CreateControl(ItemForm form)
		{
			// The base factory must return a CheckBox, or the cast throws. A field that is not
			// required gets the checkbox back unchanged.
			var result = (CheckBox)base.CreateControl(form);

			if (IsRequired)
			{
				var border = new Border()
				{
					BorderThickness = new Thickness(1),
					Margin = new Thickness(-1, 0, 0, -1),
					Padding = new Thickness(0),
					CornerRadius = new CornerRadius(0),
					Child = result,
					SnapsToDevicePixels = true,
				};

				// TwoWay with PropertyChanged writes each click to the source at once, and each
				// write runs the validation rule again.
				var bind = new Binding()
				{
					Mode = BindingMode.TwoWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
				};

				if (!string.IsNullOrEmpty(StyleName))
					result.Style = (dynamic)form.TryFindResource(StyleName);

				if (!string.IsNullOrEmpty(Path))
					bind.Path = new PropertyPath(Path);


				// Inside this branch the rule is always added, so the notification and error flags
				// below are always set.
				if (IsRequired)
				{
					bind.ValidationRules.Add(new CheckboxValueRequired(Path, result, border));
				}

				if (bind.ValidationRules.Count > 0)
				{
					bind.NotifyOnSourceUpdated = true;
					bind.NotifyOnTargetUpdated = true;
					bind.ValidatesOnDataErrors = true;
					bind.NotifyOnValidationError = true;
				}

				// Setting a binding on IsChecked replaces any binding set on that property before.
				result.SetBinding(CheckBox.IsCheckedProperty, bind);

				// The border is returned, not the checkbox, so the form places the wrapper.
				return border;
			}

			return result;
		}
	}

	public class CheckboxValueRequired : ValidationRule
	{
		public readonly string Title;
		public readonly System.Windows.Controls.CheckBox Ctl;
		public readonly System.Windows.Controls.Border Border;

		public CheckboxValueRequired() : this(string.Empty, null, null)
		{
		}

		public CheckboxValueRequired(string title, CheckBox ctl, Border border)
		{
			// ValidatesOnTargetUpdated makes the rule also run when the source value is pushed
			// into the checkbox, so a null value shows a red border before the user clicks.
			ValidatesOnTargetUpdated = true;
			Title = title;
			Ctl = ctl;
			Border = border;
		}

		/// <summary>
		/// A null value (an indeterminate checkbox) paints the border red, and any other value
		/// makes it transparent. The result is always valid, so the binding records no error and
		/// the formatted Required message, which uses Title (the path), is never shown as one.
		/// </summary>
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value != null)
				Border.BorderBrush = new SolidColorBrush(Colors.Transparent);
			else
				Border.BorderBrush = new SolidColorBrush(Colors.Red);

			return new ValidationResult(true, string.Format(mGlobal.Defaults["Form.Validator.Required"] as string, Title));
		}
	}
}
