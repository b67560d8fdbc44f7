/*
 * Builds the WPF form column for an integer extra attribute edited with a slider.
 * GetFactoryControl reads the slider config once and returns a CreateControl callback. Each run of
 * that callback builds an igSliderColumnFactory with the config's range and unit steps. The
 * factory starts from IntegerSlider defaults in mGlobal.Defaults. Its CreateControl returns a
 * DockPanel holding a Label and a Slider bound to the same path, so the label shows the number the
 * slider selects.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControlWpf(typeof(NumberSliderEditorControl))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class NumberSliderEditorControlWPF : BaseEditorControlWpf
	{
		NumberSliderEditorControl Base => (NumberSliderEditorControl)base.Base;
						
		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			NumberSliderEditorControl.NumberSliderEditorControlConfig config = Base.GetConfig(attributeDefinition) as NumberSliderEditorControl.NumberSliderEditorControlConfig;

			CreateControl cnt = new CreateControl((obj, header, propName) =>
			{
				string headerValue = !string.IsNullOrEmpty(attributeDefinition.Header) ? attributeDefinition.Header ?? string.Empty : mSupport.CamelToName(header);

				// TickFrequency, SmallChange and LargeChange of 1 replace any configured defaults.
				// Combined with IsSnapToTickEnabled in CreateControl, the slider lands only on
				// whole steps: a config with Min 0 and Max 5 allows exactly 0, 1, 2, 3, 4 and 5.
				return new igSliderColumnFactory()
				{
					Path = mSupport.GetPath(obj, propName),
					SuppressHeading = string.IsNullOrEmpty(headerValue.Trim()),
					Header = headerValue,
					MinValue = config.Min,
					MaxValue = config.Max,
					TickPlacement = System.Windows.Controls.Primitives.TickPlacement.BottomRight,
					TickFrequency = 1,
					SmallChange = 1,
					LargeChange = 1,
					IsRequired = IsRequired(attributeDefinition),
					IsReadonly = IsReadonly(attributeDefinition)
				};
			});
			return cnt;
		}
	}

	public class igSliderColumnFactory : BaseColumnFactory
	{
		public int MinValue { get; set; }

		public int MaxValue { get; set; }

		public int LargeChange { get; set; }
		
		public int SmallChange { get; set; }

		public int TickFrequency { get; set; }

		public System.Windows.Controls.Primitives.TickPlacement TickPlacement { get; set; }

		/// <summary>
		/// MinValue and MaxValue are read unconditionally, while the four step and tick keys are
		/// optional. When a key is absent, the property keeps its CLR default: 0 for the ints and
		/// TickPlacement.None for the placement.
		/// </summary>
		public igSliderColumnFactory() : base()
		{
			StyleName = mGlobal.Defaults["Form.Column.IntegerSlider.StyleName"] as string;
			Height = (double)mGlobal.Defaults["Form.Column.IntegerSlider.Height"];
			Width = (int)mGlobal.Defaults["Form.Column.IntegerSlider.Width"];
			SuppressHeading = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.SuppressHeading"];
			Stretch = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.Stretch"];
			IsRequired = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.IsRequired"];
			IsReadonly = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.IsReadonly"];
			MinValue = (int)mGlobal.Defaults["Form.Column.IntegerSlider.MinValue"];
			MaxValue = (int)mGlobal.Defaults["Form.Column.IntegerSlider.MaxValue"];
			if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.LargeChange"))
				LargeChange = (int)mGlobal.Defaults["Form.Column.IntegerSlider.LargeChange"];
			if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.SmallChange"))
				SmallChange = (int)mGlobal.Defaults["Form.Column.IntegerSlider.SmallChange"];
			if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.TickFrequency"))
				TickFrequency = (int)mGlobal.Defaults["Form.Column.IntegerSlider.TickFrequency"];
			if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.TickPlacement"))
				TickPlacement = (System.Windows.Controls.Primitives.TickPlacement)mGlobal.Defaults["Form.Column.IntegerSlider.TickPlacement"];
		}
		
		public override System.Windows.FrameworkElement CreateControl(ItemForm form)
		{
			// LastChildFill gives the remaining space to the slider, which is added second. The
			// label docks left, the DockPanel default.
			DockPanel panel = new DockPanel()
			{
				LastChildFill = true
			};
			Label label = new Label();
			label.Padding = new System.Windows.Thickness(0, 5, 5, 5);
			// This second binding drives the label's Content from the same path, so the shown
			// number follows the slider. It carries no validation rules.
			Binding binding1 = new Binding();
			binding1.Mode = BindingMode.TwoWay;
			binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			binding1.Path = new System.Windows.PropertyPath(Path);
			label.SetBinding(ContentControl.ContentProperty, binding1);
			panel.Children.Add(label);
						
			System.Windows.FrameworkElement result;

			Slider slider = new Slider();
			if (form.ShowTooltips)
				slider.ToolTip = Header;
			// Slider has no read-only mode, so when either the attribute or the whole form is
			// read-only, the code turns off hit testing, tab focus and the control itself.
			if (IsReadonly || form.IsReadOnly)
			{
				slider.IsHitTestVisible = false;
				slider.IsTabStop = false;
				slider.IsEnabled = false;
			}
			Binding binding = new Binding();
			binding.Mode = BindingMode.TwoWay;
			binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

			if (!string.IsNullOrEmpty(StyleName))
				slider.Style = form.TryFindResource(StyleName) as System.Windows.Style;
			if (!string.IsNullOrEmpty(Path))
				binding.Path = new System.Windows.PropertyPath(Path);
			if (IsRequired)
				binding.ValidationRules.Add(new IntegerRequired(Path));
			// Error notification is enabled only when IntegerRequired was added above, which
			// happens only for required columns.
			if (binding.ValidationRules.Count > 0)
			{
				binding.ValidatesOnDataErrors = true;
				binding.NotifyOnValidationError = true;
			}
					
			slider.SetBinding(Slider.ValueProperty, binding);
			slider.HorizontalAlignment = HorizontalAlignment.Left;
			slider.Margin = new System.Windows.Thickness(0, 4, 0, 0);
			slider.Minimum = MinValue;
			slider.Maximum = MaxValue;
			slider.LargeChange = LargeChange;
			slider.SmallChange = SmallChange;
			slider.TickPlacement = TickPlacement;
			slider.TickFrequency = TickFrequency;
			// The drag tooltip is hidden because the label beside the slider already shows the
			// value.
			slider.AutoToolTipPlacement = System.Windows.Controls.Primitives.AutoToolTipPlacement.None;
			slider.IsSnapToTickEnabled = true;
			// Width and Height are fixed sizes from the defaults, so the slider keeps that size
			// even though it is the panel's filling child.
			slider.Width = Width;
			slider.Height = Height;
			slider.Tag = binding;
			panel.Children.Add(slider);
			result = panel;

			return result;
		}
	}
}
